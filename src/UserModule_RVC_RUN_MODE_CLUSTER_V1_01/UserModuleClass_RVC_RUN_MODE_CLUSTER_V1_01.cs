/*
 * Bridges a SIMPL program to a Matter RVC run-mode cluster object. An analog input asks the
 * cluster to change mode. The cluster reports back through delegates that FunctionMain assigns,
 * and those delegates write to analog and string outputs, including a 50-slot list of available
 * mode names. The setup runs in order: LogosSplusInitialize builds the signals and parameters, and
 * LogosSimplSharpInitialize creates G_CLUSTER. FunctionMain then wires the callbacks, waits for
 * initialization to finish, and only after that calls Initialise with the two parameter values.
 */
using System;
using Crestron.SimplSharp;
using Crestron.SimplSharp.CrestronIO;
using Crestron.Logos.SplusObjects;
using Crestron.Logos.SplusLibrary;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.RvcRunMode;


namespace UserModule_RVC_RUN_MODE_CLUSTER_V1_01
{
    public class UserModuleClass_RVC_RUN_MODE_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        /// <summary>
        /// Created in LogosSimplSharpInitialize and then used by both FunctionMain and the mode
        /// input handler.
        /// </summary>
        SimplRvcRunModeCluster G_CLUSTER;

        /// <summary>
        /// These indexes are keyed separately in each signal list, so input 0 and output 0 do not
        /// clash. AVAILABLEMODE is a base index: the 50 mode-name outputs take string indexes 5
        /// through 54, and parameters 10 and 11 live in the separate parameter list.
        /// </summary>
        const uint MODE__POUND__ = 0;
        const uint CURRENTMODE_FB__POUND__ = 0;
        const uint STARTUPMODE_FB__POUND__ = 1;
        const uint ONMODE_FB__POUND__ = 2;
        const uint COMMANDRESULT_FB__POUND__ = 3;
        const uint COMMANDRESULT_FB__DOLLAR__ = 4;
        const uint AVAILABLEMODE = 5;
        const uint DEVICEID__PARAMETER__ = 10;
        const uint ENDPOINTID__PARAMETER__ = 11;
        
        AnalogInput MODE__POUND___AnalogInput;
        AnalogOutput CURRENTMODE_FB__POUND___AnalogOutput;
        AnalogOutput STARTUPMODE_FB__POUND___AnalogOutput;
        AnalogOutput ONMODE_FB__POUND___AnalogOutput;
        AnalogOutput COMMANDRESULT_FB__POUND___AnalogOutput;
        StringOutput COMMANDRESULT_FB__DOLLAR___StringOutput;
        InOutArray < StringOutput > AVAILABLEMODE_StringOutput;
        
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
          
        /// <summary>
        /// Wraps CEvent so that each boolean result comes back as an int, 1 for true and 0 for
        /// false.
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
        /// Wraps CMutex in the same way, so WaitForMutex returns 1 or 0 instead of a bool.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            
            public void ReleaseMutex() { base.ReleaseMutex(); }
            
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
            
            
        }
        
        /// <summary>
        /// Declares no fields, so this NVRAM structure holds no values.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
            
            
            
            
        }
        
        SplusNVRAM _SplusNVRAM;
        

        
        /// <summary>
        /// Runs on each change of the mode analog input. It passes the new 16-bit value straight to
        /// ChangeToModeAsync and does not use any return value here.
        /// </summary>
        object MODE__POUND___OnChange_0 ( Object __EventInfo__ )
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                // Opening the context with the event args pairs with
                // ObjectFinallyHandler(__SignalEventArg__) in the finally block, which runs even
                // when the cluster call throws.
                SplusExecutionContext __context__ = SplusThreadStartCode( __SignalEventArg__ );
                
                __context__.SourceCodeLine = 102;
                G_CLUSTER . ChangeToModeAsync ( MODE__POUND___AnalogInput  .UshortValue ) ; 
                
                
            }
            catch( Exception __e__ ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    
    /// <summary>
    /// Assigned as CurrentModeDisplay in FunctionMain and called by the cluster. Like the other
    /// integer callbacks without a catch clause, any exception here passes back to the caller once
    /// the finally handler has run.
    /// </summary>
    public void ONCURRENTMODE (  ushort CURRENTMODE )
        { 
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            
            __context__.SourceCodeLine = 108;
            CURRENTMODE_FB__POUND___AnalogOutput  .Value = CURRENTMODE ; 
            
            
        }
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Assigned as StartUpModeDisplay; it mirrors the reported value onto its own analog output.
/// </summary>
public void ONSTARTUPMODE (  ushort STARTUPMODE )
        { 
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            
            __context__.SourceCodeLine = 113;
            STARTUPMODE_FB__POUND___AnalogOutput  .Value = STARTUPMODE ; 
            
            
        }
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Assigned as OnModeDisplay; it mirrors the reported value onto its own analog output.
/// </summary>
public void ONONMODE (  ushort ONMODE )
        { 
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            
            __context__.SourceCodeLine = 118;
            ONMODE_FB__POUND___AnalogOutput  .Value = ONMODE ; 
            
            
        }
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Assigned as ModesDisplay. The cluster supplies one mode name at a time together with a
/// zero-based index.
/// </summary>
public void ONLISTMODE (  SimplSharpString MODENAME , ushort IDX )
        { 
        CrestronString TEMP;
        TEMP  = new CrestronString( 255, this );
        
    
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            TEMP  .UpdateValue ( "" ) ;
            
            
            __context__.SourceCodeLine = 124;
            // Only indexes 0 to 49 are written, because the output array has 50 slots. For
            // example, IDX 0 goes to slot 1 (string output 5) and IDX 49 goes to slot 50 (output
            // 54). IDX 50 or higher is dropped without any output.
            if ( Functions.TestForTrue  ( ( Functions.BoolToInt ( IDX < 50 ))  ) ) 
                { 
                __context__.SourceCodeLine = 126;
                TEMP  .UpdateValue ( MODENAME + "" ) ; 
                __context__.SourceCodeLine = 127;
                // InOutArray is used here as 1-based, so the zero-based index needs the + 1.
                AVAILABLEMODE_StringOutput [ IDX + 1]  .UpdateValue ( TEMP  ) ; 
                } 
            
            
        }
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Unlike the integer callbacks, this one catches exceptions and passes them to ObjectCatchHandler.
/// </summary>
public void ONCOMMANDRESULT (  SimplSharpString RESULTMESSAGE )
        { 
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            
            __context__.SourceCodeLine = 133;
            COMMANDRESULT_FB__DOLLAR___StringOutput  .UpdateValue ( RESULTMESSAGE + ""  ) ; 
            
            
        }
        catch( Exception __e__ ) { ObjectCatchHandler( __e__ ); }
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// Carries the numeric code of a command result, separate from the text sent through
/// ONCOMMANDRESULT.
/// </summary>
public void ONCOMMANDENUM (  ushort ENUM )
        { 
        
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            
            __context__.SourceCodeLine = 138;
            COMMANDRESULT_FB__POUND___AnalogOutput  .Value = ENUM ; 
            
            
        }
        finally { ObjectFinallyHandler( ); }
        
    }
    
/// <summary>
/// The delegates are assigned before Initialise, so any feedback the cluster sends during
/// initialization can already reach the outputs.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
        { 
        
        
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 149;
            G_CLUSTER . CurrentModeDisplay = new IntDisplayDelegate( ONCURRENTMODE ) ; 
            __context__.SourceCodeLine = 150;
            G_CLUSTER . StartUpModeDisplay = new IntDisplayDelegate( ONSTARTUPMODE ) ; 
            __context__.SourceCodeLine = 151;
            G_CLUSTER . OnModeDisplay = new IntDisplayDelegate( ONONMODE ) ; 
            __context__.SourceCodeLine = 152;
            G_CLUSTER . ModesDisplay = new Zenvatix.SimplSharp.Matter.Clusters.ModeBase.ModeDisplayDelegate( ONLISTMODE ) ; 
            __context__.SourceCodeLine = 154;
            G_CLUSTER . CommandResultDisplay = new StringDisplayDelegate( ONCOMMANDRESULT ) ; 
            __context__.SourceCodeLine = 155;
            G_CLUSTER . CommandEnumDisplay = new IntDisplayDelegate( ONCOMMANDENUM ) ; 
            
            
            __context__.SourceCodeLine = 157;
            // Initialise runs only after this wait returns, so it receives the configured
            // parameter values.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 158;
            // These are the device and endpoint the cluster binds to.
            G_CLUSTER . Initialise ( DEVICEID  .Value, ENDPOINTID  .Value ) ; 
            
            
        }
        catch( Exception __e__ ) { ObjectCatchHandler( __e__ ); }
        finally { ObjectFinallyHandler( ); }
        return __obj__;
        
    }
    
/// <summary>
/// Creates every input, output and parameter and registers each one under its index constant, so
/// the framework can match it to the module's signals.
/// </summary>
public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        MODE__POUND___AnalogInput = new AnalogInput( MODE__POUND__, this );
        m_AnalogInputList.Add( MODE__POUND__, MODE__POUND___AnalogInput );
        
        CURRENTMODE_FB__POUND___AnalogOutput = new AnalogOutput( CURRENTMODE_FB__POUND__, this );
        m_AnalogOutputList.Add( CURRENTMODE_FB__POUND__, CURRENTMODE_FB__POUND___AnalogOutput );
        
        STARTUPMODE_FB__POUND___AnalogOutput = new AnalogOutput( STARTUPMODE_FB__POUND__, this );
        m_AnalogOutputList.Add( STARTUPMODE_FB__POUND__, STARTUPMODE_FB__POUND___AnalogOutput );
        
        ONMODE_FB__POUND___AnalogOutput = new AnalogOutput( ONMODE_FB__POUND__, this );
        m_AnalogOutputList.Add( ONMODE_FB__POUND__, ONMODE_FB__POUND___AnalogOutput );
        
        COMMANDRESULT_FB__POUND___AnalogOutput = new AnalogOutput( COMMANDRESULT_FB__POUND__, this );
        m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND__, COMMANDRESULT_FB__POUND___AnalogOutput );
        
        COMMANDRESULT_FB__DOLLAR___StringOutput = new StringOutput( COMMANDRESULT_FB__DOLLAR__, this );
        m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR__, COMMANDRESULT_FB__DOLLAR___StringOutput );
        
        // The loop counter i runs from 0 to 49 and fills slots 1 to 50, giving the string outputs
        // indexes AVAILABLEMODE + i, that is 5 to 54.
        AVAILABLEMODE_StringOutput = new InOutArray<StringOutput>( 50, this );
        for( uint i = 0; i < 50; i++ )
        {
            AVAILABLEMODE_StringOutput[i+1] = new StringOutput( AVAILABLEMODE + i, this );
            m_StringOutputList.Add( AVAILABLEMODE + i, AVAILABLEMODE_StringOutput[i+1] );
        }
        
        
        DEVICEID = new UShortParameter( DEVICEID__PARAMETER__, this );
        m_ParameterList.Add( DEVICEID__PARAMETER__, DEVICEID );
        
        ENDPOINTID = new UShortParameter( ENDPOINTID__PARAMETER__, this );
        m_ParameterList.Add( ENDPOINTID__PARAMETER__, ENDPOINTID );
        
        
        // The mode input is the only signal with a change handler, so it is the only path from the
        // program into the cluster.
        MODE__POUND___AnalogInput.OnAnalogChange.Add( new InputChangeHandlerWrapper( MODE__POUND___OnChange_0, false ) );
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        // Registers the empty structure as the module's NVRAM.
        NVRAM = _SplusNVRAM;
    }
    
    public override void LogosSimplSharpInitialize()
    {
        // FunctionMain dereferences G_CLUSTER, so this object has to exist before FunctionMain
        // runs.
        G_CLUSTER = new SimplRvcRunModeCluster();
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding unchanged to the SplusObject
    /// base.
    /// </summary>
    public UserModuleClass_RVC_RUN_MODE_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    
	/// <summary>
	/// Returns 1 for null and 0 otherwise, giving an integer result in place of a bool.
	/// </summary>
	public int IsNull(object obj){ return (obj == null) ? 1 : 0; }
    
}

}
