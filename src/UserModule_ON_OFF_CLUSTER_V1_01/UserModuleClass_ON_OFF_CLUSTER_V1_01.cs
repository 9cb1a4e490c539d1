/*
 * Bridges a module's signals to a SimplOnOffCluster instance. Six digital input pushes each start
 * one cluster command, and the cluster's display delegates write values back onto digital, analog
 * and string outputs. LogosSplusInitialize builds every input, output and parameter and hooks up
 * the push handlers, and LogosSimplSharpInitialize constructs the cluster. FunctionMain then wires
 * the feedback delegates before calling Initialise with the device and endpoint parameters.
 * G_CLUSTER is the one piece of state the handlers share: push handlers read analog inputs at the
 * moment of the push, and feedback methods copy the value they receive to one output.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using Zenvatix.SimplSharp.Matter.Clusters.OnOff;

namespace UserModule_ON_OFF_CLUSTER_V1_01
{
    /// <summary>
    /// Each module instance owns its own cluster and signal objects, but g_criticalSection is
    /// static and so is one object common to every instance of this class.
    /// </summary>
    public class UserModuleClass_ON_OFF_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        /// <summary>
        /// Wraps CEvent so that Reset, Set and Wait report their boolean results as 1 or 0, letting
        /// integer-only callers test them directly.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            	public void Close() { base.Close(); }
        	public int Reset() { return base.Reset() ? 1 : 0; }
        	public int Set() { return base.Set() ? 1 : 0; }
        	public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs) ? 1 : 0; }
        }
        /// <summary>
        /// Same bool-to-int adaptation as the event wrapper; WaitForMutex gives 1 when the base
        /// call returns true and 0 otherwise.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
        	public void ReleaseMutex() { base.ReleaseMutex(); }
        	public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
         /// <summary>
         /// Returns 1 for a null reference and 0 for anything else, so the check can be used where
         /// an integer is expected.
         /// </summary>
         public int IsNull( object obj ){ return ( obj == null ) ? 1 : 0; }
        /// <summary>
        /// Declares no members of its own; LogosSplusInitialize still creates it, fills its
        /// attribute list and assigns it to NVRAM.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        
        #pragma warning disable 219
        /// <summary>
        /// Each signal family is numbered from 0 in declaration order, and these numbers are the
        /// keys used when the signals are added to their lists. The string output takes index 4
        /// because it shares the analog/serial output numbering with the four analog outputs at 0
        /// to 3.
        /// </summary>
        const uint TURNON__DigitalInput__ = 0;
        const uint TURNOFF__DigitalInput__ = 1;
        const uint OFFWITHEFFECT__DigitalInput__ = 2;
        const uint TOGGLE__DigitalInput__ = 3;
        const uint ONWITHRECALLGLOBALSCENE__DigitalInput__ = 4;
        const uint ONWITHTIMEDOFF__DigitalInput__ = 5;
        const uint ONOFFEFFECTIDENTIFIER__POUND____AnalogSerialInput__ = 0;
        const uint EFFECTVARIANT__POUND____AnalogSerialInput__ = 1;
        const uint ONTIME__POUND____AnalogSerialInput__ = 2;
        const uint OFFWAITTIME__POUND____AnalogSerialInput__ = 3;
        const uint ONOFF_FB__DigitalOutput__ = 0;
        const uint GLOBALSCENESCONTROL_FB__DigitalOutput__ = 1;
        const uint STARTUPONOFF_FB__POUND____AnalogSerialOutput__ = 0;
        const uint ONTIME_FB__POUND____AnalogSerialOutput__ = 1;
        const uint OFFWAITTIME_FB__POUND____AnalogSerialOutput__ = 2;
        const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 3;
        const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 4;
        /// <summary>
        /// Parameters have their own list and use 10 and 11 rather than continuing any signal
        /// numbering.
        /// </summary>
        const uint DEVICEID__Parameter__ = 10;
        const uint ENDPOINTID__Parameter__ = 11;
        
            
            /// <summary>
            /// Stays null until LogosSimplSharpInitialize assigns it, and every push handler and
            /// FunctionMain dereference it.
            /// </summary>
            SimplOnOffCluster G_CLUSTER;
            
            DigitalInput TURNON;
            DigitalInput TURNOFF;
            DigitalInput OFFWITHEFFECT;
            DigitalInput TOGGLE;
            DigitalInput ONWITHRECALLGLOBALSCENE;
            DigitalInput ONWITHTIMEDOFF;
            AnalogInput ONOFFEFFECTIDENTIFIER__POUND__;
            AnalogInput EFFECTVARIANT__POUND__;
            AnalogInput ONTIME__POUND__;
            AnalogInput OFFWAITTIME__POUND__;
            DigitalOutput ONOFF_FB;
            DigitalOutput GLOBALSCENESCONTROL_FB;
            AnalogOutput STARTUPONOFF_FB__POUND__;
            AnalogOutput ONTIME_FB__POUND__;
            AnalogOutput OFFWAITTIME_FB__POUND__;
            AnalogOutput COMMANDRESULT_FB__POUND__;
            StringOutput COMMANDRESULT_FB__DOLLAR__;
            UShortParameter DEVICEID;
            UShortParameter ENDPOINTID;
            /// <summary>
            /// Pattern shared by all six push handlers: cast the event info, start the execution
            /// context, issue one cluster command, pass any exception to ObjectCatchHandler, and
            /// always run ObjectFinallyHandler with the same event args. Each handler returns the
            /// module itself.
            /// </summary>
            object TURNON_OnPush_0 ( Object __EventInfo__ )
            
            { 
                SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
                try
                {
                    SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                    
                    
                        __context__.SourceCodeLine = 101;
                        // The value returned by the async call is discarded, so the handler
                        // neither waits for the command nor reports its outcome. The result
                        // outputs are written only by ONCOMMANDRESULT and ONCOMMANDENUM.
                        G_CLUSTER . OnCommandAsync ( ) ; 
                    
                    
                }
                catch(Exception __e__)
                {
                    ObjectCatchHandler(__e__);
                }
                finally
                {
                    ObjectFinallyHandler(__SignalEventArg__);
                }
                return this;
                
            }
            
        object TURNOFF_OnPush_1 ( Object __EventInfo__ )
        
        { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                
                    __context__.SourceCodeLine = 106;
                    G_CLUSTER . OffCommandAsync ( ) ; 
                
                
            }
            catch(Exception __e__)
            {
                ObjectCatchHandler(__e__);
            }
            finally
            {
                ObjectFinallyHandler(__SignalEventArg__);
            }
            return this;
            
        }
        
    object OFFWITHEFFECT_OnPush_2 ( Object __EventInfo__ )
    
    { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            
            
                __context__.SourceCodeLine = 111;
                // Both analog inputs are read at the instant of the push, so they must be set
                // before OFFWITHEFFECT is pulsed. Changing them afterwards affects only the next
                // push.
                G_CLUSTER . OffWithEffectCommandAsync ( ONOFFEFFECTIDENTIFIER__POUND__  .UshortValue , EFFECTVARIANT__POUND__  .UshortValue ) ; 
            
            
        }
        catch(Exception __e__)
        {
            ObjectCatchHandler(__e__);
        }
        finally
        {
            ObjectFinallyHandler(__SignalEventArg__);
        }
        return this;
        
    }
    
object TOGGLE_OnPush_3 ( Object __EventInfo__ )

{ 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
            __context__.SourceCodeLine = 116;
            G_CLUSTER . ToggleCommandAsync ( ) ; 
        
        
    }
    catch(Exception __e__)
    {
        ObjectCatchHandler(__e__);
    }
    finally
    {
        ObjectFinallyHandler(__SignalEventArg__);
    }
    return this;
    
}

object ONWITHRECALLGLOBALSCENE_OnPush_4 ( Object __EventInfo__ )

{ 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
            __context__.SourceCodeLine = 121;
            G_CLUSTER . OnWithRecallGlobalSceneCommandAsync ( ) ; 
        
        
    }
    catch(Exception __e__)
    {
        ObjectCatchHandler(__e__);
    }
    finally
    {
        ObjectFinallyHandler(__SignalEventArg__);
    }
    return this;
    
}

object ONWITHTIMEDOFF_OnPush_5 ( Object __EventInfo__ )

{ 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        
        
            __context__.SourceCodeLine = 126;
            // Timing values are also sampled at push time. For example, with ONTIME# at 300 and
            // OFFWAITTIME# at 0 when ONWITHTIMEDOFF is pushed, the call receives 300 and 0, even
            // if the inputs change a moment later.
            G_CLUSTER . OnWithTimedOffCommandAsync ( ONTIME__POUND__  .UshortValue , OFFWAITTIME__POUND__  .UshortValue ) ; 
        
        
    }
    catch(Exception __e__)
    {
        ObjectCatchHandler(__e__);
    }
    finally
    {
        ObjectFinallyHandler(__SignalEventArg__);
    }
    return this;
    
}

/// <summary>
/// Feedback pattern shared by the seven display methods: each copies its one argument onto one
/// output. They have no catch block, so an exception thrown while setting the output propagates
/// back to whichever caller invoked the delegate, and the finally block still runs.
/// </summary>
public void ONONOFF ( ushort ONOFF ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 131;
        ONOFF_FB  .Value = ONOFF ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
/// <summary>
/// Mirrors the cluster's global scene control value onto GLOBALSCENESCONTROL_FB, unchanged.
/// </summary>
public void ONGLOBALSCENESCONTROL ( ushort GLOBALSCENESCONTROL ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 136;
        GLOBALSCENESCONTROL_FB  .Value = GLOBALSCENESCONTROL ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
/// <summary>
/// Writes the on-time value, unchanged, to ONTIME_FB#. That output is separate from the ONTIME#
/// input, so the feedback does not alter what the next push sends.
/// </summary>
public void ONONTIME ( ushort ONTIME ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 141;
        ONTIME_FB__POUND__  .Value = ONTIME ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
/// <summary>
/// Like ONONTIME, writes to its own output and never back to the OFFWAITTIME# input.
/// </summary>
public void ONOFFWAITTIME ( ushort OFFWAITTIME ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 146;
        OFFWAITTIME_FB__POUND__  .Value = OFFWAITTIME ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
/// <summary>
/// There is no matching input for this value; it is feedback only.
/// </summary>
public void ONSTARTUPONOFF ( ushort STARTUPONOFF ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 151;
        STARTUPONOFF_FB__POUND__  .Value = STARTUPONOFF ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 156;
        // The SimplSharpString is converted with ToString before being pushed to the serial
        // output, since UpdateValue here takes the converted string.
        COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE  .ToString() ) ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
/// <summary>
/// Numeric counterpart of ONCOMMANDRESULT, written to the analog output at index 3, next to the
/// string output at index 4.
/// </summary>
public void ONCOMMANDENUM ( ushort ENUM ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        
        __context__.SourceCodeLine = 161;
        COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
        
        
    }
    finally
    {
        ObjectFinallyHandler();
        }
    
    }
    
/// <summary>
/// Wires all seven feedback delegates first and calls Initialise last. Because of this order, any
/// display call the cluster makes during or after Initialise already has a handler attached.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        
        __context__.SourceCodeLine = 173;
        // Each handler below must keep its delegate's signature: one ushort, or one
        // SimplSharpString for the command result.
        G_CLUSTER . OnOffDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONONOFF ) ; 
        __context__.SourceCodeLine = 174;
        G_CLUSTER . GlobalSceneControlDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONGLOBALSCENESCONTROL ) ; 
        __context__.SourceCodeLine = 175;
        G_CLUSTER . OnTimeDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONONTIME ) ; 
        __context__.SourceCodeLine = 176;
        G_CLUSTER . OffWaitTimeDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONOFFWAITTIME ) ; 
        __context__.SourceCodeLine = 177;
        G_CLUSTER . StartUpOnOffDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONSTARTUPONOFF ) ; 
        // CommandResultDisplay and CommandEnumDisplay belong to the ASimplCluster base type, the
        // delegates above to SimplOnOffCluster.
        __context__.SourceCodeLine = 179;
        G_CLUSTER . CommandResultDisplay = new Zenvatix.SimplSharp.Matter.StringDisplayDelegate( ONCOMMANDRESULT ) ; 
        __context__.SourceCodeLine = 180;
        G_CLUSTER . CommandEnumDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONCOMMANDENUM ) ; 
        __context__.SourceCodeLine = 182;
        WaitForInitializationComplete ( ) ; 
        // Initialise runs once, after WaitForInitializationComplete, so DEVICEID and ENDPOINTID
        // hold their configured values and are not read early.
        __context__.SourceCodeLine = 183;
        G_CLUSTER . Initialise ( DEVICEID.Value , ENDPOINTID.Value ) ; 
        
        
    }
    catch(Exception __e__)
    {
        ObjectCatchHandler(__e__);
    }
    finally
    {
        ObjectFinallyHandler();
        }
    // Hands back the object it was given, on both the normal and the exception path.
    return __obj__;
    }
    
    /// <summary>
    /// Creates each signal and parameter with its index constant and adds it to the matching list
    /// under that same key. It then attaches the push handlers and installs the NVRAM structure, so
    /// every field used by the handlers is set once this returns.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        TURNON = new DigitalInput( TURNON__DigitalInput__, this );
        m_DigitalInputList.Add( TURNON__DigitalInput__, TURNON );
        
        TURNOFF = new DigitalInput( TURNOFF__DigitalInput__, this );
        m_DigitalInputList.Add( TURNOFF__DigitalInput__, TURNOFF );
        
        OFFWITHEFFECT = new DigitalInput( OFFWITHEFFECT__DigitalInput__, this );
        m_DigitalInputList.Add( OFFWITHEFFECT__DigitalInput__, OFFWITHEFFECT );
        
        TOGGLE = new DigitalInput( TOGGLE__DigitalInput__, this );
        m_DigitalInputList.Add( TOGGLE__DigitalInput__, TOGGLE );
        
        ONWITHRECALLGLOBALSCENE = new DigitalInput( ONWITHRECALLGLOBALSCENE__DigitalInput__, this );
        m_DigitalInputList.Add( ONWITHRECALLGLOBALSCENE__DigitalInput__, ONWITHRECALLGLOBALSCENE );
        
        ONWITHTIMEDOFF = new DigitalInput( ONWITHTIMEDOFF__DigitalInput__, this );
        m_DigitalInputList.Add( ONWITHTIMEDOFF__DigitalInput__, ONWITHTIMEDOFF );
        
        ONOFF_FB = new DigitalOutput( ONOFF_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( ONOFF_FB__DigitalOutput__, ONOFF_FB );
        
        GLOBALSCENESCONTROL_FB = new DigitalOutput( GLOBALSCENESCONTROL_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( GLOBALSCENESCONTROL_FB__DigitalOutput__, GLOBALSCENESCONTROL_FB );
        
        ONOFFEFFECTIDENTIFIER__POUND__ = new AnalogInput( ONOFFEFFECTIDENTIFIER__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( ONOFFEFFECTIDENTIFIER__POUND____AnalogSerialInput__, ONOFFEFFECTIDENTIFIER__POUND__ );
        
        EFFECTVARIANT__POUND__ = new AnalogInput( EFFECTVARIANT__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( EFFECTVARIANT__POUND____AnalogSerialInput__, EFFECTVARIANT__POUND__ );
        
        ONTIME__POUND__ = new AnalogInput( ONTIME__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( ONTIME__POUND____AnalogSerialInput__, ONTIME__POUND__ );
        
        OFFWAITTIME__POUND__ = new AnalogInput( OFFWAITTIME__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( OFFWAITTIME__POUND____AnalogSerialInput__, OFFWAITTIME__POUND__ );
        
        STARTUPONOFF_FB__POUND__ = new AnalogOutput( STARTUPONOFF_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( STARTUPONOFF_FB__POUND____AnalogSerialOutput__, STARTUPONOFF_FB__POUND__ );
        
        ONTIME_FB__POUND__ = new AnalogOutput( ONTIME_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( ONTIME_FB__POUND____AnalogSerialOutput__, ONTIME_FB__POUND__ );
        
        OFFWAITTIME_FB__POUND__ = new AnalogOutput( OFFWAITTIME_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( OFFWAITTIME_FB__POUND____AnalogSerialOutput__, OFFWAITTIME_FB__POUND__ );
        
        COMMANDRESULT_FB__POUND__ = new AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
        
        COMMANDRESULT_FB__DOLLAR__ = new StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
        
        DEVICEID = new UShortParameter( DEVICEID__Parameter__, this );
        m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
        
        ENDPOINTID = new UShortParameter( ENDPOINTID__Parameter__, this );
        m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
        
        
        // Each wrapper binds one handler to its input's push event, so a push calls exactly the
        // command method in that handler.
        TURNON.OnDigitalPush.Add( new InputChangeHandlerWrapper( TURNON_OnPush_0, false ) );
        TURNOFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( TURNOFF_OnPush_1, false ) );
        OFFWITHEFFECT.OnDigitalPush.Add( new InputChangeHandlerWrapper( OFFWITHEFFECT_OnPush_2, false ) );
        TOGGLE.OnDigitalPush.Add( new InputChangeHandlerWrapper( TOGGLE_OnPush_3, false ) );
        ONWITHRECALLGLOBALSCENE.OnDigitalPush.Add( new InputChangeHandlerWrapper( ONWITHRECALLGLOBALSCENE_OnPush_4, false ) );
        ONWITHTIMEDOFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( ONWITHTIMEDOFF_OnPush_5, false ) );
        
        // The attribute list is populated before the structure is assigned to NVRAM, so the
        // assigned object is already fully set up.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
    }
    
    public override void LogosSimplSharpInitialize()
    {
        // The only place G_CLUSTER is assigned; FunctionMain and all push handlers depend on this
        // having run first.
        G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.OnOff.SimplOnOffCluster();
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding straight to SplusObject and does
    /// no other setup.
    /// </summary>
    public UserModuleClass_ON_OFF_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    

}

}
