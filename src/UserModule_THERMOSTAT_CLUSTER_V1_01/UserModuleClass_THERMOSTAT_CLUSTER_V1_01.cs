/*
 * Connects a set of control-system signals to a SimplThermostatCluster instance and exchanges
 * values in both directions. A push on SETPOINTRAISELOWER sends one setpoint raise/lower request
 * to the cluster, built from the two analog inputs. The cluster calls back through delegates that
 * copy each reported value straight onto its matching output. LogosSplusInitialize builds and
 * registers the signals and the push handler, and LogosSimplSharpInitialize creates G_CLUSTER.
 * FunctionMain depends on both: it wires every callback and then starts the cluster with the
 * DEVICEID and ENDPOINTID parameters.
 */
using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.Temperature;

namespace UserModule_THERMOSTAT_CLUSTER_V1_01
{
    public class UserModuleClass_THERMOSTAT_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Each index is the key under which its signal is registered in LogosSplusInitialize.
        /// Analog outputs and the string output share one numbering from 0 to 11, so a new output
        /// of either kind needs the next free number. Parameters are numbered separately, starting
        /// at 10.
        /// </summary>
        const uint SETPOINTRAISELOWER__DigitalInput__ = 0;
        const uint MOVEMODE__POUND____AnalogSerialInput__ = 0;
        const uint AMOUNT__POUND____AnalogSerialInput__ = 1;
        const uint LOCALTEMPERATURE_FB__POUND____AnalogSerialOutput__ = 0;
        const uint OUTDOORTEMPERATURE_FB__POUND____AnalogSerialOutput__ = 1;
        const uint ABSMINHEATSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__ = 2;
        const uint ABSMAXHEATSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__ = 3;
        const uint ABSMINCOOLSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__ = 4;
        const uint ABSMAXCOOLSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__ = 5;
        const uint OCCUPIEDCOOLSETTINGPOINT_FB__POUND____AnalogSerialOutput__ = 6;
        const uint OCCUPIEDHEATSETTINGPOINT_FB__POUND____AnalogSerialOutput__ = 7;
        const uint CONTROLSEQUENCEOFOPERATION_FB__POUND____AnalogSerialOutput__ = 8;
        const uint SYSTEMMODE_FB__POUND____AnalogSerialOutput__ = 9;
        const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 10;
        const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 11;
        const uint DEVICEID__Parameter__ = 10;
        const uint ENDPOINTID__Parameter__ = 11;
        
        /// <summary>
        /// All outputs below are written only by the callback methods that FunctionMain attaches to
        /// G_CLUSTER. SETPOINTRAISELOWER is the only input that triggers any action.
        /// </summary>
        DigitalInput SETPOINTRAISELOWER;
        AnalogInput MOVEMODE__POUND__;
        AnalogInput AMOUNT__POUND__;
        AnalogOutput LOCALTEMPERATURE_FB__POUND__;
        AnalogOutput OUTDOORTEMPERATURE_FB__POUND__;
        AnalogOutput ABSMINHEATSETPOINTLIMIT_FB__POUND__;
        AnalogOutput ABSMAXHEATSETPOINTLIMIT_FB__POUND__;
        AnalogOutput ABSMINCOOLSETPOINTLIMIT_FB__POUND__;
        AnalogOutput ABSMAXCOOLSETPOINTLIMIT_FB__POUND__;
        AnalogOutput OCCUPIEDCOOLSETTINGPOINT_FB__POUND__;
        AnalogOutput OCCUPIEDHEATSETTINGPOINT_FB__POUND__;
        AnalogOutput CONTROLSEQUENCEOFOPERATION_FB__POUND__;
        AnalogOutput SYSTEMMODE_FB__POUND__;
        AnalogOutput COMMANDRESULT_FB__POUND__;
        StringOutput COMMANDRESULT_FB__DOLLAR__;
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// Created in LogosSimplSharpInitialize and shared by the push handler and FunctionMain, so
        /// both rely on that method having run first.
        /// </summary>
        SimplThermostatCluster G_CLUSTER;
        
        /// <summary>
        /// Runs on each rising push of SETPOINTRAISELOWER. Any exception is passed to
        /// ObjectCatchHandler rather than escaping, and ObjectFinallyHandler always releases the
        /// signal's event. The method returns the module itself as its object result.
        /// </summary>
        object SETPOINTRAISELOWER_OnPush_0(Object __EventInfo__)
        {
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
                
                __context__.SourceCodeLine = 100;
                // Both analog inputs are sampled at the moment of the push, so changing MOVEMODE#
                // or AMOUNT# alone sends nothing. For example, mode 1 and amount 5 followed by a
                // push sends SetpointRaiseLowerAsync(1, 5). Any value the call returns is not used
                // here.
                G_CLUSTER.SetpointRaiseLowerAsync(MOVEMODE__POUND__  .UshortValue, AMOUNT__POUND__  .UshortValue);
                
                
            }
            
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
            
        }
        
    /// <summary>
    /// Called by the cluster through LocalTempDisplay. The value goes to the output unscaled: a
    /// report of 2150 shows as 2150. Unlike the push handler, this method has no catch block, so an
    /// exception from the output write propagates to the cluster's calling code. The finally still
    /// runs ObjectFinallyHandler.
    /// </summary>
    public void ONLOCALTEMPERATURE ( ushort LOCALTEMP )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 105;
        LOCALTEMPERATURE_FB__POUND__  .Value = LOCALTEMP ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Same pass-through pattern as ONLOCALTEMPERATURE, driven by OutdoorTempDisplay. It shares that
/// method's lack of a catch block.
/// </summary>
public void ONOUTDOORTEMPERATURE ( ushort OUTDOORTEMP )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 110;
        OUTDOORTEMPERATURE_FB__POUND__  .Value = OUTDOORTEMP ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// The four absolute-limit handlers copy whatever the cluster reports without checking that minimum
/// is below maximum. The outputs therefore show exactly what arrived, even if the values are
/// inconsistent.
/// </summary>
public void ONABSMINHEATSETPOINTLIMIT ( ushort ABSMINHEATSETPOINTLIMIT )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 115;
        ABSMINHEATSETPOINTLIMIT_FB__POUND__  .Value = ABSMINHEATSETPOINTLIMIT ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
public void ONABSMAXHEATSETPOINTLIMIT ( ushort ABSMAXHEATSETPOINTLIMIT )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 120;
        ABSMAXHEATSETPOINTLIMIT_FB__POUND__  .Value = ABSMAXHEATSETPOINTLIMIT ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
public void ONABSMINCOOLSETPOINTLIMIT ( ushort ABSMINCOOLSETPOINTLIMIT )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 125;
        ABSMINCOOLSETPOINTLIMIT_FB__POUND__  .Value = ABSMINCOOLSETPOINTLIMIT ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
public void ONABSMAXCOOLSETPOINTLIMIT ( ushort ABSMAXCOOLSETPOINTLIMIT )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 130;
        ABSMAXCOOLSETPOINTLIMIT_FB__POUND__  .Value = ABSMAXCOOLSETPOINTLIMIT ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Occupied cool and heat setpoints are copied independently, so each output changes only when its
/// own delegate fires.
/// </summary>
public void ONOCCUPIEDCOOLSETTINGPOINT ( ushort OCCUPIEDCOOLSETTINGPOINT )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 135;
        OCCUPIEDCOOLSETTINGPOINT_FB__POUND__  .Value = OCCUPIEDCOOLSETTINGPOINT ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
public void ONOCCUPIEDHEATSETTINGPOINT ( ushort OCCUPIEDHEATSETTINGPOINT )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 140;
        OCCUPIEDHEATSETTINGPOINT_FB__POUND__  .Value = OCCUPIEDHEATSETTINGPOINT ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// The numeric code is passed through as is. This module does not translate it into text.
/// </summary>
public void ONCONTROLSEQUENCEOFOPERATION ( ushort CONTROLSEQUENCEOFOPERATION )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 145;
        CONTROLSEQUENCEOFOPERATION_FB__POUND__  .Value = CONTROLSEQUENCEOFOPERATION ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Driven by SystemModeDisplay. The raw numeric mode code is copied to the output.
/// </summary>
public void ONSYSTEMMODE ( ushort SYSTEMMODE )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 150;
        SYSTEMMODE_FB__POUND__  .Value = SYSTEMMODE ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// The only string callback. It converts the SimplSharpString with ToString before writing, and
/// each call replaces the previous text on COMMANDRESULT_FB$.
/// </summary>
public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 155;
        COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE.ToString() ) ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Companion to ONCOMMANDRESULT. The cluster's numeric command result goes to COMMANDRESULT_FB#,
/// while the text goes to the string output. The two are set by separate calls, so they can briefly
/// disagree.
/// </summary>
public void ONCOMMANDENUM ( ushort ENUM )
        {
        try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        __context__.SourceCodeLine = 160;
        COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
        
        
        }
        
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Attaches all twelve callbacks before calling Initialise, so every output is connected before the
/// cluster is started. If a delegate assignment is removed, the matching output simply stops
/// updating. An exception anywhere in this sequence is handed to ObjectCatchHandler, and any steps
/// after it are skipped.
/// </summary>
public override object FunctionMain (  object __obj__  )
{
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        __context__.SourceCodeLine = 171;
        G_CLUSTER . LocalTempDisplay  = new IntDisplayDelegate( ONLOCALTEMPERATURE ) ; 
        __context__.SourceCodeLine = 172;
        G_CLUSTER . OutdoorTempDisplay  = new IntDisplayDelegate( ONOUTDOORTEMPERATURE ) ; 
        __context__.SourceCodeLine = 173;
        G_CLUSTER . AbsMinHeatDisplay  = new IntDisplayDelegate( ONABSMINHEATSETPOINTLIMIT ) ; 
        __context__.SourceCodeLine = 174;
        G_CLUSTER . AbsMaxHeatDisplay  = new IntDisplayDelegate( ONABSMAXHEATSETPOINTLIMIT ) ; 
        __context__.SourceCodeLine = 175;
        G_CLUSTER . AbsMinCoolDisplay  = new IntDisplayDelegate( ONABSMINCOOLSETPOINTLIMIT ) ; 
        __context__.SourceCodeLine = 176;
        G_CLUSTER . AbsMaxCoolDisplay  = new IntDisplayDelegate( ONABSMAXCOOLSETPOINTLIMIT ) ; 
        __context__.SourceCodeLine = 177;
        G_CLUSTER . OccupiedCoolSettingPointDisplay  = new IntDisplayDelegate( ONOCCUPIEDCOOLSETTINGPOINT ) ; 
        __context__.SourceCodeLine = 178;
        G_CLUSTER . OccupiedHeatSettingPointDisplay  = new IntDisplayDelegate( ONOCCUPIEDHEATSETTINGPOINT ) ; 
        __context__.SourceCodeLine = 179;
        G_CLUSTER . ControlSequenceOfOperationDisplay  = new IntDisplayDelegate( ONCONTROLSEQUENCEOFOPERATION ) ; 
        __context__.SourceCodeLine = 180;
        G_CLUSTER . SystemModeDisplay  = new IntDisplayDelegate( ONSYSTEMMODE ) ; 
        __context__.SourceCodeLine = 182;
        G_CLUSTER . CommandResultDisplay  = new StringDisplayDelegate( ONCOMMANDRESULT ) ; 
        __context__.SourceCodeLine = 183;
        G_CLUSTER . CommandEnumDisplay  = new IntDisplayDelegate( ONCOMMANDENUM ) ; 
        __context__.SourceCodeLine = 185;
        // Blocks until the module's initialization is complete, so that DEVICEID and ENDPOINTID,
        // read on the next line, hold their configured values.
        WaitForInitializationComplete ( ) ; 
        __context__.SourceCodeLine = 186;
        // Both identifiers are ushort parameters, so each lies in 0 to 65535. They are passed to
        // the cluster unchecked.
        G_CLUSTER . Initialise ( DEVICEID  .Value , ENDPOINTID  .Value) ; 
        
        
    }
    
    catch (Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    return __obj__;
    
}
    
/// <summary>
/// Each signal is constructed with its index constant and then added to the list for its kind under
/// that same index. A constant that disagrees between the two calls, or that repeats within a list,
/// breaks the lookup by index.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    
    SETPOINTRAISELOWER = new Crestron.Logos.SplusObjects.DigitalInput( SETPOINTRAISELOWER__DigitalInput__, this );
    m_DigitalInputList.Add( SETPOINTRAISELOWER__DigitalInput__, SETPOINTRAISELOWER );
    
    MOVEMODE__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( MOVEMODE__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( MOVEMODE__POUND____AnalogSerialInput__, MOVEMODE__POUND__ );
    
    AMOUNT__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( AMOUNT__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( AMOUNT__POUND____AnalogSerialInput__, AMOUNT__POUND__ );
    
    LOCALTEMPERATURE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( LOCALTEMPERATURE_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( LOCALTEMPERATURE_FB__POUND____AnalogSerialOutput__, LOCALTEMPERATURE_FB__POUND__ );
    
    OUTDOORTEMPERATURE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( OUTDOORTEMPERATURE_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( OUTDOORTEMPERATURE_FB__POUND____AnalogSerialOutput__, OUTDOORTEMPERATURE_FB__POUND__ );
    
    ABSMINHEATSETPOINTLIMIT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ABSMINHEATSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ABSMINHEATSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, ABSMINHEATSETPOINTLIMIT_FB__POUND__ );
    
    ABSMAXHEATSETPOINTLIMIT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ABSMAXHEATSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ABSMAXHEATSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, ABSMAXHEATSETPOINTLIMIT_FB__POUND__ );
    
    ABSMINCOOLSETPOINTLIMIT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ABSMINCOOLSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ABSMINCOOLSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, ABSMINCOOLSETPOINTLIMIT_FB__POUND__ );
    
    ABSMAXCOOLSETPOINTLIMIT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ABSMAXCOOLSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ABSMAXCOOLSETPOINTLIMIT_FB__POUND____AnalogSerialOutput__, ABSMAXCOOLSETPOINTLIMIT_FB__POUND__ );
    
    OCCUPIEDCOOLSETTINGPOINT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( OCCUPIEDCOOLSETTINGPOINT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( OCCUPIEDCOOLSETTINGPOINT_FB__POUND____AnalogSerialOutput__, OCCUPIEDCOOLSETTINGPOINT_FB__POUND__ );
    
    OCCUPIEDHEATSETTINGPOINT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( OCCUPIEDHEATSETTINGPOINT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( OCCUPIEDHEATSETTINGPOINT_FB__POUND____AnalogSerialOutput__, OCCUPIEDHEATSETTINGPOINT_FB__POUND__ );
    
    CONTROLSEQUENCEOFOPERATION_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CONTROLSEQUENCEOFOPERATION_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( CONTROLSEQUENCEOFOPERATION_FB__POUND____AnalogSerialOutput__, CONTROLSEQUENCEOFOPERATION_FB__POUND__ );
    
    SYSTEMMODE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( SYSTEMMODE_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( SYSTEMMODE_FB__POUND____AnalogSerialOutput__, SYSTEMMODE_FB__POUND__ );
    
    COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
    
    // The string output is created with an index taken from the shared analog-serial output
    // numbering, but it is stored in the string output list.
    COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
    
    DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
    m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
    
    ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
    m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
    
    
    // Only SETPOINTRAISELOWER gets a handler. The analog inputs are just read when it fires.
    SETPOINTRAISELOWER.OnDigitalPush.Add( new InputChangeHandlerWrapper( SETPOINTRAISELOWER_OnPush_0, false ) );
    
    // SplusNVRAM declares no fields, so the attribute list built here has no module data to hold.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Creates the cluster object that FunctionMain wires and initialises. Any call to G_CLUSTER made
/// before this runs would hit a null reference.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.Temperature.SimplThermostatCluster();
    
}

/// <summary>
/// Passes the instance name, reference ID and string encoding straight to SplusObject. All setup
/// happens in the initialize methods instead.
/// </summary>
public UserModuleClass_THERMOSTAT_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}

/// <summary>
/// Returns an int rather than a bool: 1 when obj is null and 0 otherwise. A null argument therefore
/// yields 1.
/// </summary>
public int IsNull (  object obj )
{
    if (obj != null)
        
        {
        return 0;
        }
    
    return 1;
}

SplusNVRAM _SplusNVRAM = null;

/// <summary>
/// Empty container for this module's non-volatile values. It is attached to the module through the
/// NVRAM property in LogosSplusInitialize.
/// </summary>
[Crestron.Logos.SplusObjects.SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : Crestron.Logos.SplusObjects.SplusStructureBase
{

    public SplusNVRAM( Crestron.Logos.SplusObjects.SplusObject __caller__ ) : base ( __caller__ ) {}
    

}

/// <summary>
/// Wraps CEvent so that its bool results come back as ints, 1 for true and 0 for false. Because the
/// members are declared with new, they hide the base members rather than overriding them. A call
/// through a plain CEvent reference reaches the base methods directly and still gets bool.
/// </summary>
public class __CEvent__ : CEvent
{
    /// <summary>
    /// Close Method
    /// </summary>
    public new void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Reset Method
    /// </summary>
    public new int Reset()
    {
        // Converts base.Reset's result: true returns 1, and false returns 0.
        if (base.Reset() ) return 1; 
        return 0;
    }

    /// <summary>
    /// Set Method
    /// </summary>
    public new int Set()
    {
        if (base.Set() ) return 1; 
        return 0;
    }

    /// <summary>
    /// Wait Method
    /// </summary>
    public new int Wait(int timeOutInMs )
    {
        // Returns 1 when base.Wait reports true within timeOutInMs, and 0 when it returns false.
        if (base.Wait( timeOutInMs ) ) return 1; 
        return 0;
    }

}

/// <summary>
/// Same int-returning wrapper pattern as __CEvent__, applied to CMutex. Here too, calls through a
/// CMutex reference bypass these hidden members.
/// </summary>
public class __CMutex__ : CMutex
{
    /// <summary>
    /// Close Method
    /// </summary>
    public new void Close()
    {
        base.Close();
    }

    /// <summary>
    /// ReleaseMutex Method
    /// </summary>
    public new void ReleaseMutex()
    {
        base.ReleaseMutex();
    }

    /// <summary>
    /// WaitForMutex Method
    /// </summary>
    public new int WaitForMutex()
    {
        // Converts base.WaitForMutex's bool result: true returns 1, and false returns 0.
        if (base.WaitForMutex() ) return 1; 
        return 0;
    }

}

}
}
