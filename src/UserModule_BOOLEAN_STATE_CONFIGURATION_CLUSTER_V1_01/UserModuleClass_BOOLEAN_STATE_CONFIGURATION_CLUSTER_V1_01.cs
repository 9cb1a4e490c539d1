/*
 * Connects a SIMPL program's signals to one SimplBooleanStateConfigurationCluster object held in
 * G_CLUSTER. A push on either digital input sends a cluster command, carrying the value of the
 * matching analog input at that moment. The cluster reports back through delegates that
 * FunctionMain assigns, and each delegate either pulses a digital output or copies a value to an
 * analog or string output. G_CLUSTER is created in LogosSimplSharpInitialize and the signals in
 * LogosSplusInitialize. FunctionMain then assigns the callbacks, waits for initialization and
 * calls Initialise with the DEVICEID and ENDPOINTID parameters.
 */
using System;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.BooleanStateConfiguration;

namespace UserModule_BOOLEAN_STATE_CONFIGURATION_CLUSTER_V1_01
{
    public class UserModuleClass_BOOLEAN_STATE_CONFIGURATION_CLUSTER_V1_01 : SplusObject
    {
        /// <summary>
        /// Static, so every instance of this module class shares this one lock object.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        
        /// <summary>
        /// Signal indexes are counted separately for each kind of signal, starting at 0, except the
        /// outputs. The string output takes index 8, after the analog outputs 0 to 7, so analog and
        /// string outputs share one numbering.
        /// </summary>
        const uint SUPPRESSALARM__DigitalInput__ = 0;
        const uint ENABLEDISABLEALARM__DigitalInput__ = 1;
        const uint ALARMSTOSUPPRESS__POUND____AnalogSerialInput__ = 0;
        const uint ALARMSTOENABLEDISABLE__POUND____AnalogSerialInput__ = 1;
        const uint ALARMSSTATECHANGEDEVENT__DigitalOutput__ = 0;
        const uint SENSORFAULTEVENT__DigitalOutput__ = 1;
        const uint CURRENTSENSITIVITYLEVEL_FB__POUND____AnalogSerialOutput__ = 0;
        const uint SUPPORTEDSENSITIVITYLEVELS_FB__POUND____AnalogSerialOutput__ = 1;
        const uint DEFAULTSENSITIVITYLEVEL_FB__POUND____AnalogSerialOutput__ = 2;
        const uint ALARMSACTIVE_FB__POUND____AnalogSerialOutput__ = 3;
        const uint ALARMSSUPPRESSED_FB__POUND____AnalogSerialOutput__ = 4;
        const uint ALARMSENABLED_FB__POUND____AnalogSerialOutput__ = 5;
        const uint ALARMSSUPPORTED_FB__POUND____AnalogSerialOutput__ = 6;
        const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 7;
        const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 8;
        /// <summary>
        /// The two parameter indexes, 10 and 11, sit apart from the signal indexes. FunctionMain
        /// reads these parameters and passes them to G_CLUSTER.Initialise.
        /// </summary>
        const uint DEVICEID__Parameter__ = 10;
        const uint ENDPOINTID__Parameter__ = 11;
        
        /// <summary>
        /// Each of these digital inputs triggers a command when pushed; LogosSplusInitialize
        /// attaches the handlers.
        /// </summary>
        DigitalInput SUPPRESSALARM;
        DigitalInput ENABLEDISABLEALARM;
        /// <summary>
        /// These analog inputs start nothing themselves. Each is read only when its digital input
        /// is pushed, so it must hold the wanted value before the push.
        /// </summary>
        AnalogInput ALARMSTOSUPPRESS__POUND__;
        AnalogInput ALARMSTOENABLEDISABLE__POUND__;
        /// <summary>
        /// Pulsed high and then low by ONALARMSSTATECHANGEDEVENT and ONSENSORFAULTEVENT; between
        /// events they rest at 0.
        /// </summary>
        DigitalOutput ALARMSSTATECHANGEDEVENT;
        DigitalOutput SENSORFAULTEVENT;
        AnalogOutput CURRENTSENSITIVITYLEVEL_FB__POUND__;
        AnalogOutput SUPPORTEDSENSITIVITYLEVELS_FB__POUND__;
        AnalogOutput DEFAULTSENSITIVITYLEVEL_FB__POUND__;
        AnalogOutput ALARMSACTIVE_FB__POUND__;
        AnalogOutput ALARMSSUPPRESSED_FB__POUND__;
        AnalogOutput ALARMSENABLED_FB__POUND__;
        AnalogOutput ALARMSSUPPORTED_FB__POUND__;
        AnalogOutput COMMANDRESULT_FB__POUND__;
        StringOutput COMMANDRESULT_FB__DOLLAR__;
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// The shared cluster object behind every handler and callback. It must exist before
        /// FunctionMain runs, because FunctionMain assigns its delegates without checking for null.
        /// </summary>
        SimplBooleanStateConfigurationCluster G_CLUSTER;
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Declares no fields, so the module keeps nothing in nonvolatile memory.
        /// LogosSplusInitialize still creates it and assigns it to NVRAM.
        /// </summary>
        [Crestron.Logos.SplusObjects.SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
            
        }
        
        /// <summary>
        /// Exposes the CEvent operations with int results, 1 for true and 0 for false, in place of
        /// bool.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Wraps CMutex the same way, turning the bool from WaitForMutex into 1 or 0.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        
        
        /// <summary>
        /// Runs on a push of SUPPRESSALARM. It reads ALARMSTOSUPPRESS# as it stands at the push and
        /// passes it to SuppressAlarmCommandAsync; the value the call returns is not kept.
        /// Exceptions go to ObjectCatchHandler, and ObjectFinallyHandler runs with the same event
        /// args on every path. The handler returns this.
        /// </summary>
        object SUPPRESSALARM_OnPush_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                 
                    __context__.SourceCodeLine = 100;
                    // For example, if ALARMSTOSUPPRESS# holds 3 when the push arrives, 3 is passed
                    // unchanged as a ushort.
                    G_CLUSTER . SuppressAlarmCommandAsync ( ALARMSTOSUPPRESS__POUND__  .UshortValue ) ; 
                    
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    /// <summary>
    /// Handles a push of ENABLEDISABLEALARM in the same way, passing the current value of
    /// ALARMSTOENABLEDISABLE# to EnableDisableAlarmCommandAsync.
    /// </summary>
    object ENABLEDISABLEALARM_OnPush_1 ( Object __EventInfo__ )
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
             
                __context__.SourceCodeLine = 105;
                G_CLUSTER . EnableDisableAlarmCommandAsync ( ALARMSTOENABLEDISABLE__POUND__  .UshortValue ) ; 
                
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    

/// <summary>
/// Callback for the cluster's AlarmsStateChangedEvent. Writing 1 and then 0 in one call gives the
/// output a rising and a falling edge, so logic driven by it sees one pulse for each event. There
/// is no catch block, so an exception goes back to the caller once ObjectFinallyHandler has run.
/// </summary>
public void ONALARMSSTATECHANGEDEVENT ( ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 110;
        ALARMSSTATECHANGEDEVENT.Value = (ushort) ( 1 ) ; 
        __context__.SourceCodeLine = 111;
        ALARMSSTATECHANGEDEVENT.Value = (ushort) ( 0 ) ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for SensorFaultEvent. It pulses SENSORFAULTEVENT 1 then 0 in the same way, with the
/// same try/finally handling.
/// </summary>
public void ONSENSORFAULTEVENT ( ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 116;
        SENSORFAULTEVENT.Value = (ushort) ( 1 ) ; 
        __context__.SourceCodeLine = 117;
        SENSORFAULTEVENT.Value = (ushort) ( 0 ) ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Copies the value straight through; both sides are ushort.
/// </summary>
public void ONCURRSENSITIVITYLEVEL ( ushort CURRLEVEL ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 122;
        CURRENTSENSITIVITYLEVEL_FB__POUND__.Value = CURRLEVEL ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for SupportedSensitivityLevelsDisplay. The ushort is written to the analog output
/// unchanged, because the analog range 0 to 65535 matches ushort and needs no scaling.
/// </summary>
public void ONSUPPORTEDSENSITIVITYLEVEL ( ushort SUPPORTEDLEVEL ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 127;
        SUPPORTEDSENSITIVITYLEVELS_FB__POUND__.Value = SUPPORTEDLEVEL ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for DefaultSensitivityLevelDisplay; it copies the value to DEFAULTSENSITIVITYLEVEL_FB#.
/// </summary>
public void ONDEFAULTSENSITIVITYLEVEL ( ushort DEFAULTLEVEL ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 132;
        DEFAULTSENSITIVITYLEVEL_FB__POUND__.Value = DEFAULTLEVEL ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for AlarmsActiveDisplay. The parameter has the same name as the output's label, but it
/// is only the incoming ushort, copied to ALARMSACTIVE_FB#.
/// </summary>
public void ONALARMSACTIVE ( ushort ALARMSACTIVE ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 137;
        ALARMSACTIVE_FB__POUND__.Value = ALARMSACTIVE ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for AlarmsSuppressedDisplay; it copies the value to ALARMSSUPPRESSED_FB#.
/// </summary>
public void ONALARMSSUPPRESSED ( ushort ALARMSSUPPRESSED ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 142;
        ALARMSSUPPRESSED_FB__POUND__.Value = ALARMSSUPPRESSED ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for AlarmsEnabledDisplay; it copies the value to ALARMSENABLED_FB#.
/// </summary>
public void ONALARMSENABLED ( ushort ALARMSENABLED ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 147;
        ALARMSENABLED_FB__POUND__.Value = ALARMSENABLED ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for AlarmsSupportedDisplay; it copies the value to ALARMSSUPPORTED_FB#.
/// </summary>
public void ONALARMSSUPPORTED ( ushort ALARMSSUPPORTED ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 152;
        ALARMSSUPPORTED_FB__POUND__.Value = ALARMSSUPPORTED ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for CommandResultDisplay. It turns the SimplSharpString into a .NET string and sets the
/// serial output through UpdateValue.
/// </summary>
public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 157;
        COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE  .ToString ( )  ) ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Callback for CommandEnumDisplay. It puts the numeric result code on COMMANDRESULT_FB#, so the
/// text and the number of a result appear on separate outputs.
/// </summary>
public void ONCOMMANDENUM ( ushort ENUM ) 
    { 
    try 
        { 
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 162;
        COMMANDRESULT_FB__POUND__.Value = ENUM ; 
        
        }
        
    finally 
        { 
        ObjectFinallyHandler();
        } 
        
    }
    

/// <summary>
/// Assigns every callback first, then waits, then initialises, so all handlers are in place before
/// Initialise is called. The parameters are read only after WaitForInitializationComplete returns.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        __context__.SourceCodeLine = 173;
        // The event delegates take no arguments; each maps to one pulsed digital output.
        G_CLUSTER . AlarmsStateChangedEvent = new EventDisplayDelegate ( ONALARMSSTATECHANGEDEVENT ) ; 
        __context__.SourceCodeLine = 174;
        G_CLUSTER . SensorFaultEvent = new EventDisplayDelegate ( ONSENSORFAULTEVENT ) ; 
        __context__.SourceCodeLine = 175;
        // Each IntDisplayDelegate hands over a ushort, which the assigned method copies to one
        // analog output.
        G_CLUSTER . CurrentSensitivityLevelDisplay = new IntDisplayDelegate ( ONCURRSENSITIVITYLEVEL ) ; 
        __context__.SourceCodeLine = 176;
        G_CLUSTER . SupportedSensitivityLevelsDisplay = new IntDisplayDelegate ( ONSUPPORTEDSENSITIVITYLEVEL ) ; 
        __context__.SourceCodeLine = 177;
        G_CLUSTER . DefaultSensitivityLevelDisplay = new IntDisplayDelegate ( ONDEFAULTSENSITIVITYLEVEL ) ; 
        __context__.SourceCodeLine = 178;
        G_CLUSTER . AlarmsActiveDisplay = new IntDisplayDelegate ( ONALARMSACTIVE ) ; 
        __context__.SourceCodeLine = 179;
        G_CLUSTER . AlarmsSuppressedDisplay = new IntDisplayDelegate ( ONALARMSSUPPRESSED ) ; 
        __context__.SourceCodeLine = 180;
        G_CLUSTER . AlarmsEnabledDisplay = new IntDisplayDelegate ( ONALARMSENABLED ) ; 
        __context__.SourceCodeLine = 181;
        G_CLUSTER . AlarmsSupportedDisplay = new IntDisplayDelegate ( ONALARMSSUPPORTED ) ; 
        __context__.SourceCodeLine = 183;
        // The result text and the result code go through separate delegates, one to the string
        // output and one to the analog output.
        G_CLUSTER . CommandResultDisplay = new StringDisplayDelegate ( ONCOMMANDRESULT ) ; 
        __context__.SourceCodeLine = 184;
        G_CLUSTER . CommandEnumDisplay = new IntDisplayDelegate ( ONCOMMANDENUM ) ; 
        __context__.SourceCodeLine = 186;
        // Blocks until the module has finished initializing, so the DEVICEID and ENDPOINTID values
        // read below are ready.
        WaitForInitializationComplete ( ) ; 
        __context__.SourceCodeLine = 187;
        // Tells the cluster which device and endpoint to use. Both values come from the module's
        // parameters.
        G_CLUSTER . Initialise ( DEVICEID.Value, ENDPOINTID.Value) ; 
        
        
        
        }
        
    catch(Exception e) {ObjectCatchHandler(e);}
    finally { ObjectFinallyHandler();}
    // Returns the object passed in, unchanged.
    return __obj__;
    }
    

/// <summary>
/// Builds every signal and parameter with its index constant and adds it to the matching list under
/// that same index. The push handlers are attached only once the inputs exist, and the empty NVRAM
/// structure is set up last.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    
    SUPPRESSALARM = new Crestron.Logos.SplusObjects.DigitalInput( SUPPRESSALARM__DigitalInput__, this );
    m_DigitalInputList.Add( SUPPRESSALARM__DigitalInput__, SUPPRESSALARM );
    
    ENABLEDISABLEALARM = new Crestron.Logos.SplusObjects.DigitalInput( ENABLEDISABLEALARM__DigitalInput__, this );
    m_DigitalInputList.Add( ENABLEDISABLEALARM__DigitalInput__, ENABLEDISABLEALARM );
    
    ALARMSSTATECHANGEDEVENT = new Crestron.Logos.SplusObjects.DigitalOutput( ALARMSSTATECHANGEDEVENT__DigitalOutput__, this );
    m_DigitalOutputList.Add( ALARMSSTATECHANGEDEVENT__DigitalOutput__, ALARMSSTATECHANGEDEVENT );
    
    SENSORFAULTEVENT = new Crestron.Logos.SplusObjects.DigitalOutput( SENSORFAULTEVENT__DigitalOutput__, this );
    m_DigitalOutputList.Add( SENSORFAULTEVENT__DigitalOutput__, SENSORFAULTEVENT );
    
    ALARMSTOSUPPRESS__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( ALARMSTOSUPPRESS__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( ALARMSTOSUPPRESS__POUND____AnalogSerialInput__, ALARMSTOSUPPRESS__POUND__ );
    
    ALARMSTOENABLEDISABLE__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( ALARMSTOENABLEDISABLE__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( ALARMSTOENABLEDISABLE__POUND____AnalogSerialInput__, ALARMSTOENABLEDISABLE__POUND__ );
    
    CURRENTSENSITIVITYLEVEL_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTSENSITIVITYLEVEL_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( CURRENTSENSITIVITYLEVEL_FB__POUND____AnalogSerialOutput__, CURRENTSENSITIVITYLEVEL_FB__POUND__ );
    
    SUPPORTEDSENSITIVITYLEVELS_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( SUPPORTEDSENSITIVITYLEVELS_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( SUPPORTEDSENSITIVITYLEVELS_FB__POUND____AnalogSerialOutput__, SUPPORTEDSENSITIVITYLEVELS_FB__POUND__ );
    
    DEFAULTSENSITIVITYLEVEL_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( DEFAULTSENSITIVITYLEVEL_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( DEFAULTSENSITIVITYLEVEL_FB__POUND____AnalogSerialOutput__, DEFAULTSENSITIVITYLEVEL_FB__POUND__ );
    
    ALARMSACTIVE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ALARMSACTIVE_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ALARMSACTIVE_FB__POUND____AnalogSerialOutput__, ALARMSACTIVE_FB__POUND__ );
    
    ALARMSSUPPRESSED_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ALARMSSUPPRESSED_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ALARMSSUPPRESSED_FB__POUND____AnalogSerialOutput__, ALARMSSUPPRESSED_FB__POUND__ );
    
    ALARMSENABLED_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ALARMSENABLED_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ALARMSENABLED_FB__POUND____AnalogSerialOutput__, ALARMSENABLED_FB__POUND__ );
    
    ALARMSSUPPORTED_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ALARMSSUPPORTED_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ALARMSSUPPORTED_FB__POUND____AnalogSerialOutput__, ALARMSSUPPORTED_FB__POUND__ );
    
    COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
    
    COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
    
    DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
    m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
    
    ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
    m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
    
    
    // The handlers are attached to OnDigitalPush only, so a command is sent on a push and nothing
    // happens on release.
    SUPPRESSALARM.OnDigitalPush.Add( new InputChangeHandlerWrapper( SUPPRESSALARM_OnPush_0, false ) );
    ENABLEDISABLEALARM.OnDigitalPush.Add( new InputChangeHandlerWrapper( ENABLEDISABLEALARM_OnPush_1, false ) );
    
    // Called even though SplusNVRAM declares no fields.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    // Hands the structure to the base class's NVRAM.
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Creates the cluster with no arguments; its device and endpoint are supplied later, in
/// FunctionMain.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.BooleanStateConfiguration.SimplBooleanStateConfigurationCluster();
    
    
}

/// <summary>
/// Passes the instance name, reference ID and string encoding straight to SplusObject.
/// </summary>
public UserModuleClass_BOOLEAN_STATE_CONFIGURATION_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}

        /// <summary>
        /// Returns 1 when obj is null and 0 otherwise, an int result in the same style as the
        /// wrapper classes.
        /// </summary>
        public int IsNull(object obj)
        {
        	return (obj == null) ? 1 : 0;
        }


        
        
        
        
        
}

}
