/*
 * Connects a SIMPL+ program to a Matter robot-vacuum clean-mode cluster object held in G_CLUSTER,
 * which every handler shares. LogosSimplSharpInitialize creates the cluster, and
 * LogosSplusInitialize builds the signals and parameters and attaches the mode input handler.
 * FunctionMain then points the cluster's display delegates at this class's callback methods, waits
 * for system initialization and calls Initialise with the device and endpoint parameters. After
 * that, a change on the mode input sends a mode change request, and the cluster reports modes,
 * mode names and command results back through the callbacks, which write them to the outputs.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusObjects.DigitalInputInterlock;
using Crestron.Logos.SplusObjects.DigitalOutputInterlock;
using Crestron.Logos.SplusObjects.BufferInputInterlock;
using SSMono.IO;
using SSMono.Text;
using SSMono.Text.RegularExpressions;
using SSMono.Timers;
using SSMono.Collections;
using Crestron.Logos;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters;
using Zenvatix.SimplSharp.Matter.Clusters.RvcCleanMode;

namespace UserModule_RVC_CLEAN_MODE_CLUSTER_V1_01
{
    public class UserModuleClass_RVC_CLEAN_MODE_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Analog input whose value is sent unchanged to the cluster as the requested mode on every
        /// change.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogInput MODE__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput CURRENTMODE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput STARTUPMODE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput ONMODE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput COMMANDRESULT_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput COMMANDRESULT_FB__DOLLAR__;
        /// <summary>
        /// Fifty string outputs indexed 1 to 50, filled one name at a time by ONLISTMODE.
        /// </summary>
        InOutArray<StringOutput> AVAILABLEMODE;
        /// <summary>
        /// The DEVICEID and ENDPOINTID parameter values are read once, in FunctionMain, and passed
        /// to Initialise.
        /// </summary>
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// Created in LogosSimplSharpInitialize; it must exist before FunctionMain assigns its
        /// delegates.
        /// </summary>
        SimplRvcCleanModeCluster G_CLUSTER;
        SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Runs on each analog change of MODE#. The asynchronous call is not awaited here, so the
        /// handler returns at once. No output is written from this handler; the outputs change only
        /// through the callbacks that FunctionMain registers.
        /// </summary>
        private object MODE__POUND___OnChange_0 (object __EventInfo__)
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 101;
                G_CLUSTER . ChangeToModeAsync ( MODE__POUND__  .UshortValue ) ; 
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
        }
        
    /// <summary>
    /// Callback for the cluster's current mode; the value goes straight to the analog output.
    /// </summary>
    public void ONCURRENTMODE ( ushort CURRENTMODE ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 106;
            CURRENTMODE_FB__POUND__  .Value = CURRENTMODE ; 
            
        }
        
        finally { ObjectFinallyHandler(); }
        
        }
        
    public void ONSTARTUPMODE ( ushort STARTUPMODE ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 111;
            STARTUPMODE_FB__POUND__  .Value = STARTUPMODE ; 
            
        }
        
        finally { ObjectFinallyHandler(); }
        
        }
        
    public void ONONMODE ( ushort ONMODE ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 116;
            ONMODE_FB__POUND__  .Value = ONMODE ; 
            
        }
        
        finally { ObjectFinallyHandler(); }
        
        }
        
    /// <summary>
    /// Receives one mode name at a time with a zero-based index. Only indexes below 50 are kept, so
    /// IDX + 1 always lands within the 1 to 50 range of AVAILABLEMODE. For example, IDX 0 fills
    /// output 1, IDX 49 fills output 50, and IDX 50 or higher is dropped.
    /// </summary>
    public void ONLISTMODE ( SimplSharpString MODENAME , ushort IDX ) 
        { 
        CrestronString MODE_NAME;
        // Takes a copy of the name in a string object with a 255-character capacity before it goes
        // to the output.
        MODE_NAME  = new CrestronString( 255, this );
        
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 122;
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( IDX < 50 ))  ) ) 
                { 
                __context__.SourceCodeLine = 124;
                MODE_NAME  .UpdateValue ( Functions . ToString ( MODENAME )  ) ; 
                __context__.SourceCodeLine = 125;
                AVAILABLEMODE [ (IDX + 1) ]  .UpdateValue ( MODE_NAME  ) ; 
                } 
            
            
        }
        
        finally { ObjectFinallyHandler(); }
        
        }
        
    /// <summary>
    /// Callback for the text form of a command result; ONCOMMANDENUM carries the numeric form of
    /// the result.
    /// </summary>
    public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 131;
            COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( Functions . ToString ( RESULTMESSAGE )  ) ; 
            
        }
        
        finally { ObjectFinallyHandler(); }
        
        }
        
    public void ONCOMMANDENUM ( ushort ENUM ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 136;
            COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
            
        }
        
        finally { ObjectFinallyHandler(); }
        
        }
        
    /// <summary>
    /// Every delegate is assigned before Initialise, so the cluster has all of its display targets
    /// in place when it begins reporting. WaitForInitializationComplete holds startup until the
    /// SIMPL+ system has finished initializing, and only then are the parameter values read for
    /// Initialise.
    /// </summary>
    public override object FunctionMain ( object __obj__ )
        {
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode ();
            __context__.SourceCodeLine = 147;
            G_CLUSTER . CurrentModeDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONCURRENTMODE ) ; 
            __context__.SourceCodeLine = 148;
            G_CLUSTER . StartUpModeDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONSTARTUPMODE ) ; 
            __context__.SourceCodeLine = 149;
            G_CLUSTER . OnModeDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONONMODE ) ; 
            __context__.SourceCodeLine = 150;
            G_CLUSTER . ModesDisplay  = new Zenvatix.SimplSharp.Matter.Clusters.ModeBase.ModeDisplayDelegate( ONLISTMODE ) ; 
            __context__.SourceCodeLine = 152;
            G_CLUSTER . CommandResultDisplay  = new Zenvatix.SimplSharp.Matter.StringDisplayDelegate( ONCOMMANDRESULT ) ; 
            __context__.SourceCodeLine = 153;
            G_CLUSTER . CommandEnumDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONCOMMANDENUM ) ; 
            __context__.SourceCodeLine = 155;
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 156;
            G_CLUSTER . Initialise ( DEVICEID  .Value, ENDPOINTID  .Value ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
    /// <summary>
    /// Each signal is built with its index constant and added to the framework list for its kind,
    /// keyed by the same index. Analog and string outputs share one numbering, so COMMANDRESULT_FB$
    /// takes index 4 right after the four analog outputs.
    /// </summary>
    public override void LogosSplusInitialize()
        {
        _SplusNVRAM = new SplusNVRAM( this );
        MODE__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( MODE__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( MODE__POUND____AnalogSerialInput__, MODE__POUND__ );
        
        CURRENTMODE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTMODE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( CURRENTMODE_FB__POUND____AnalogSerialOutput__, CURRENTMODE_FB__POUND__ );
        
        STARTUPMODE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( STARTUPMODE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( STARTUPMODE_FB__POUND____AnalogSerialOutput__, STARTUPMODE_FB__POUND__ );
        
        ONMODE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ONMODE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( ONMODE_FB__POUND____AnalogSerialOutput__, ONMODE_FB__POUND__ );
        
        COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
        
        COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
        
        // Loop i runs from 0 to 49. Slot i + 1 maps to output index 5 + i, so the names use
        // indexes 5 to 54. For example, AVAILABLEMODE[1] is index 5 and AVAILABLEMODE[50] is index
        // 54.
        AVAILABLEMODE = new InOutArray<StringOutput>( 50, this );
        for( uint i = 0; i < 50; i++ )
            {
            AVAILABLEMODE[i+1] = new Crestron.Logos.SplusObjects.StringOutput( AVAILABLEMODE__AnalogSerialOutput__ + i, this );
            m_StringOutputList.Add( AVAILABLEMODE__AnalogSerialOutput__ + i, AVAILABLEMODE[i+1] );
            }
        
        
        DEVICEID = new UShortParameter( DEVICEID__Parameter__, this );
        m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
        
        ENDPOINTID = new UShortParameter( ENDPOINTID__Parameter__, this );
        m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
        
        
        // Links MODE# changes to MODE__POUND___OnChange_0. The handler reads UshortValue when it
        // runs.
        MODE__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( MODE__POUND___OnChange_0, false ) );
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
        
        }
    /// <summary>
    /// Has no members, so the module keeps no nonvolatile variables.
    /// </summary>
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ){}
            
            
        }
        
    /// <summary>
    /// Builds the cluster object that FunctionMain wires up and that all of the callbacks use.
    /// </summary>
    public override void LogosSimplSharpInitialize()
        {
            G_CLUSTER = new SimplRvcCleanModeCluster();
        }
        
    public UserModuleClass_RVC_CLEAN_MODE_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType )
        {
        }
        
    /// <summary>
    /// Returns 1 for a null reference and 0 for any other value, which gives the SIMPL+ style an
    /// integer it can test.
    /// </summary>
    public int IsNull (  object obj  )
        {
        
        
        if (  ( Object.ReferenceEquals ( obj, null ) )  ) 
            { 
            return 1; 
            } 
        
        else 
            { 
            return 0; 
            } 
        
        }
        
    /// <summary>
    /// Parameter indexes 10 and 11 are kept apart from the signal indexes. Inputs and outputs each
    /// count from 0.
    /// </summary>
    const uint DEVICEID__Parameter__ = 10;
    const uint ENDPOINTID__Parameter__ = 11;
    const uint MODE__POUND____AnalogSerialInput__ = 0;
    const uint CURRENTMODE_FB__POUND____AnalogSerialOutput__ = 0;
    const uint STARTUPMODE_FB__POUND____AnalogSerialOutput__ = 1;
    const uint ONMODE_FB__POUND____AnalogSerialOutput__ = 2;
    const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 3;
    const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 4;
    const uint AVAILABLEMODE__AnalogSerialOutput__ = 5;
    
    /// <summary>
    /// Wraps CEvent so that Reset, Set and Wait return 1 for true and 0 for false instead of a
    /// bool.
    /// </summary>
    public class __CEvent__ : CEvent
    {
        public __CEvent__() {}
        
        public new void Close() { base.Close(); }
        public new int Reset() { return base.Reset() ? 1 : 0; }
        public new int Set() { return base.Set() ? 1 : 0; }
        public new int Wait(int timeOutInMs) { return base.Wait(timeOutInMs) ? 1 : 0; }
    }
    
    /// <summary>
    /// Wraps CMutex in the same way; WaitForMutex returns 1 or 0 in place of a bool.
    /// </summary>
    public class __CMutex__ : CMutex
    {
        public __CMutex__() {}
        
        public new void Close() { base.Close(); }
        public new void ReleaseMutex() { base.ReleaseMutex(); }
        public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
    }
}
}
