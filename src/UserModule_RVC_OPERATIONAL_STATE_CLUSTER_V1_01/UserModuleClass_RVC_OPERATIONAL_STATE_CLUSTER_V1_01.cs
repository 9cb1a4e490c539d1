/*
 * Lets a SIMPL+ program drive a robot-cleaner operational-state cluster and show its feedback.
 * Pushes on five digital inputs each call one async command on the shared G_CLUSTER object: pause,
 * stop, start, resume or go home. The cluster reports back through five delegates, and each
 * delegate writes one analog or string output. LogosSplusInitialize builds the signals and push
 * handlers, and LogosSimplSharpInitialize creates G_CLUSTER. FunctionMain then wires the
 * callbacks, waits for initialization and calls Initialise with the DEVICEID and ENDPOINTID
 * parameters.
 */
#define __TOUCHPANEL__
using System;
using System.Threading;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronSockets;
using Crestron.SimplSharp.CrestronIO;
using Crestron.Logos.SplusObjects;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters;
using Zenvatix.SimplSharp.Matter.Clusters.RvcOperationalState;
using Zenvatix.SimplSharp.Matter.Clusters.OperationalState;

namespace UserModule_RVC_OPERATIONAL_STATE_CLUSTER_V1_01
{
    public class UserModuleClass_RVC_OPERATIONAL_STATE_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Each of these inputs acts only on a rising edge, through the OnDigitalPush handlers
        /// registered in LogosSplusInitialize; a release does nothing.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalInput PAUSE;
        Crestron.Logos.SplusObjects.DigitalInput STOP;
        Crestron.Logos.SplusObjects.DigitalInput START;
        Crestron.Logos.SplusObjects.DigitalInput RESUME;
        Crestron.Logos.SplusObjects.DigitalInput GOHOME;
        /// <summary>
        /// The five outputs are written only by the cluster callbacks below, never by the push
        /// handlers, so they show whatever the cluster last reported.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogOutput ACTIVESTATE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput CURRENTERROR_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput CURRENTPHASE_FB__DOLLAR__;
        Crestron.Logos.SplusObjects.AnalogOutput COMMANDRESULT_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput COMMANDRESULT_FB__DOLLAR__;
        /// <summary>
        /// These parameters are read once, when FunctionMain passes them to Initialise; later
        /// changes do not re-initialise the cluster.
        /// </summary>
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// This field is null until LogosSimplSharpInitialize runs; a push before then throws
        /// inside the handler's try and goes to ObjectCatchHandler.
        /// </summary>
        SimplRvcOperationalStateCluster G_CLUSTER;
        SplusNVRAM _SplusNVRAM;
        /// <summary>
        /// Sends a pause command to the cluster. The handler neither waits on nor inspects what
        /// PauseAsync returns, so it finishes at once. Success or failure reaches the outputs only
        /// through the CommandResultDisplay and CommandEnumDisplay callbacks.
        /// </summary>
        private object PAUSE_OnPush_0(object __EventInfo__)
        
            { 
            SignalEventArgs __eInfo__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
                
                __context__.SourceCodeLine = 98;
                G_CLUSTER.PauseAsync( ) ; 
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__eInfo__); }
            // The handler returns this whether or not the command call threw.
            return this;
            
        }
        
    /// <summary>
    /// Sends a stop command; like PAUSE, the outcome arrives only through the command-result
    /// callbacks.
    /// </summary>
    private object STOP_OnPush_1(object __EventInfo__)
    
        { 
        SignalEventArgs __eInfo__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
            
            __context__.SourceCodeLine = 103;
            G_CLUSTER.StopAsync( ) ; 
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(__eInfo__); }
        return this;
        
    }
    
/// <summary>
/// Sends a start command with no argument; any outcome is reported through the command-result
/// callbacks.
/// </summary>
private object START_OnPush_2(object __EventInfo__)

    { 
    SignalEventArgs __eInfo__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
        
        __context__.SourceCodeLine = 108;
        G_CLUSTER.StartAsync( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__eInfo__); }
    return this;
    
}


/// <summary>
/// Sends a resume command; the handler does not check the current state first and leaves that to
/// the cluster.
/// </summary>
private object RESUME_OnPush_3(object __EventInfo__)

    { 
    SignalEventArgs __eInfo__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
        
        __context__.SourceCodeLine = 113;
        G_CLUSTER.ResumeAsync( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__eInfo__); }
    return this;
    
}


/// <summary>
/// Sends a go-home command the same fire-and-forget way as the other four handlers.
/// </summary>
private object GOHOME_OnPush_4(object __EventInfo__)

    { 
    SignalEventArgs __eInfo__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__EventInfo__);
        
        __context__.SourceCodeLine = 118;
        G_CLUSTER . GoHomeAsync ( ) ; 
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(__eInfo__); }
    return this;
    
}

/// <summary>
/// Called by the cluster through OperationalStateDisplay. It enters the S+ context with the
/// delegate-thread start code because no signal event triggers it. There is no catch, so an
/// exception goes back to the cluster's caller, while finally still runs ObjectFinallyHandler.
/// </summary>
public void ONOPERATIONALSTATE ( ushort OPERATIONALSTATE )
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 123;
        // The state code is copied unchanged, so a reported state of 2 shows as 2 on the output.
        ACTIVESTATE_FB__POUND__ .Value = OPERATIONALSTATE ; 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Called through OperationalErrorDisplay and copies the error code straight to CURRENTERROR_FB#,
/// with no mapping.
/// </summary>
public void ONOPERATIONALERROR ( ushort ERRORSTATE )
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 128;
        CURRENTERROR_FB__POUND__ .Value = ERRORSTATE ; 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Called through CurrentPhaseDisplay. ToString turns the SimplSharpString into a .NET string,
/// which UpdateValue needs for the serial output.
/// </summary>
public void ONCURRENTPHASE ( SimplSharpString CURRENTPHASE )
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 133;
        CURRENTPHASE_FB__DOLLAR__.UpdateValue( CURRENTPHASE .ToString()) ; 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Called through CommandResultDisplay and carries the text form of the last command's outcome;
/// ONCOMMANDENUM carries the numeric form.
/// </summary>
public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE )
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 138;
        COMMANDRESULT_FB__DOLLAR__.UpdateValue( RESULTMESSAGE .ToString()) ; 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Called through CommandEnumDisplay, writing the numeric command result to the analog output that
/// pairs with COMMANDRESULT_FB$.
/// </summary>
public void ONCOMMANDENUM ( ushort ENUM )
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 143;
        COMMANDRESULT_FB__POUND__ .Value = ENUM ; 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Runs once at program start and sets up the cluster. All five delegates are set before
/// Initialise, so any values the cluster reports while initialising already have an output to go
/// to.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        
        __context__.SourceCodeLine = 154;
        G_CLUSTER.OperationalStateDisplay = new IntDisplayDelegate( ONOPERATIONALSTATE ) ; 
        __context__.SourceCodeLine = 155;
        G_CLUSTER.CurrentPhaseDisplay = new StringDisplayDelegate( ONCURRENTPHASE ) ; 
        __context__.SourceCodeLine = 156;
        G_CLUSTER.OperationalErrorDisplay = new IntDisplayDelegate( ONOPERATIONALERROR ) ; 
        __context__.SourceCodeLine = 158;
        G_CLUSTER.CommandResultDisplay = new StringDisplayDelegate( ONCOMMANDRESULT ) ; 
        __context__.SourceCodeLine = 159;
        G_CLUSTER.CommandEnumDisplay = new IntDisplayDelegate( ONCOMMANDENUM ) ; 
        __context__.SourceCodeLine = 161;
        // Initialise must not run until this returns; it is the step after which the parameter
        // values below are read.
        WaitForInitializationComplete ( ) ; 
        __context__.SourceCodeLine = 162;
        // The two parameter values pass through unchanged; with DEVICEID 3 and ENDPOINTID 1 the
        // call is Initialise(3, 1).
        G_CLUSTER. Initialise( DEVICEID .Value, ENDPOINTID .Value) ; 
        
    }
    catch(Exception __Exception__) { ObjectCatchHandler(__Exception__); }
    finally { ObjectFinallyHandler(); }
    return __obj__;
    }
    
/// <summary>
/// Builds each signal object and registers it in the framework's list under its index constant.
/// Each constant must match the signal's position on the module, or pushes and feedback land on the
/// wrong signal.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM(this);
    
    PAUSE = new Crestron.Logos.SplusObjects.DigitalInput( PAUSE__DigitalInput__, this );
    m_DigitalInputList.Add( PAUSE__DigitalInput__, PAUSE );
    
    STOP = new Crestron.Logos.SplusObjects.DigitalInput( STOP__DigitalInput__, this );
    m_DigitalInputList.Add( STOP__DigitalInput__, STOP );
    
    START = new Crestron.Logos.SplusObjects.DigitalInput( START__DigitalInput__, this );
    m_DigitalInputList.Add( START__DigitalInput__, START );
    
    RESUME = new Crestron.Logos.SplusObjects.DigitalInput( RESUME__DigitalInput__, this );
    m_DigitalInputList.Add( RESUME__DigitalInput__, RESUME );
    
    GOHOME = new Crestron.Logos.SplusObjects.DigitalInput( GOHOME__DigitalInput__, this );
    m_DigitalInputList.Add( GOHOME__DigitalInput__, GOHOME );
    
    ACTIVESTATE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ACTIVESTATE_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( ACTIVESTATE_FB__POUND____AnalogSerialOutput__, ACTIVESTATE_FB__POUND__ );
    
    CURRENTERROR_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTERROR_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( CURRENTERROR_FB__POUND____AnalogSerialOutput__, CURRENTERROR_FB__POUND__ );
    
    COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
    
    CURRENTPHASE_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( CURRENTPHASE_FB__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( CURRENTPHASE_FB__DOLLAR____AnalogSerialOutput__, CURRENTPHASE_FB__DOLLAR__ );
    
    COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
    
    DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
    m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
    
    ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
    m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
    
    
    // The push handlers are attached only after all inputs and outputs exist, because any handler
    // that runs writes feedback through those objects.
    PAUSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( PAUSE_OnPush_0, false ) );
    STOP.OnDigitalPush.Add( new InputChangeHandlerWrapper( STOP_OnPush_1, false ) );
    START.OnDigitalPush.Add( new InputChangeHandlerWrapper( START_OnPush_2, false ) );
    RESUME.OnDigitalPush.Add( new InputChangeHandlerWrapper( RESUME_OnPush_3, false ) );
    GOHOME.OnDigitalPush.Add( new InputChangeHandlerWrapper( GOHOME_OnPush_4, false ) );
    
    // The NVRAM structure declares no fields, so nothing is kept across restarts.
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Creates the single cluster instance that all handlers and FunctionMain share. It must run before
/// any push or before FunctionMain dereferences G_CLUSTER.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_CLUSTER = new SimplRvcOperationalStateCluster();
    
    
}

public UserModuleClass_RVC_OPERATIONAL_STATE_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) 
    {
    }


/// <summary>
/// The inputs use indices 0 to 4. The analog and string outputs share one sequence from 0 to 4
/// across their two lists, and the parameters use 10 and 11.
/// </summary>
const uint PAUSE__DigitalInput__ = 0;
const uint STOP__DigitalInput__ = 1;
const uint START__DigitalInput__ = 2;
const uint RESUME__DigitalInput__ = 3;
const uint GOHOME__DigitalInput__ = 4;
const uint ACTIVESTATE_FB__POUND____AnalogSerialOutput__ = 0;
const uint CURRENTERROR_FB__POUND____AnalogSerialOutput__ = 1;
const uint CURRENTPHASE_FB__DOLLAR____AnalogSerialOutput__ = 2;
const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 3;
const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 4;
const uint DEVICEID__Parameter__ = 10;
const uint ENDPOINTID__Parameter__ = 11;

/// <summary>
/// Returns 1 for null and 0 otherwise, as an int that S+ code can test.
/// </summary>
public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }

/// <summary>
/// An empty NVRAM structure, which exists only to fill the NVRAM slot that LogosSplusInitialize
/// sets.
/// </summary>
[Crestron.Logos.SplusObjects.SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
    
    
}

#region Event Delegates (OBJECT CALLBACKS)

    /// <summary>
    /// Lightweight event, replaces .NET EventWaitHandle
    /// </summary>
    public class __CEvent__ : CEvent
    {
        /// <summary>
        /// Close the event
        /// </summary>
        public void Close() { base.Close(); }
        /// <summary>
        /// Reset the event
        /// </summary>
        public int Reset() { return base.Reset() ? 1 : 0; }
        /// <summary>
        /// Set the event
        /// </summary>
        public int Set() { return base.Set() ? 1 : 0; }
        /// <summary>
        /// Wait for the event, with optional timeout
        /// </summary>
        /// <param name="timeOutInMs">0 for no timeout</param>
        public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
    }
    
    /// <summary>
    /// Lightweight mutex, replaces .NET Mutex
    /// </summary>
    public class __CMutex__ : CMutex
    {
        /// <summary>
        /// Close the mutex
        /// </summary>
        public void Close() { base.Close(); }
        /// <summary>
        /// Release the mutex
        /// </summary>
        public void ReleaseMutex() { base.ReleaseMutex();  }
        /// <summary>
        /// Wait for the mutex
        /// </summary>
        public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
    }
#endregion
}
}
