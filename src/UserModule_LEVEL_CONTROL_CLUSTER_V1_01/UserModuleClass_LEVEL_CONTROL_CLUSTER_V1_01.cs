/*
 * Connects a Crestron SIMPL+ module's signals to a level control cluster object that drives one
 * Matter device endpoint. LogosSplusInitialize builds the inputs, outputs and parameters and hooks
 * the MOVETOLEVEL push, and LogosSimplSharpInitialize creates G_CLUSTER. FunctionMain then
 * registers six callbacks on the cluster, waits for initialization and binds the cluster to the
 * DEVICEID and ENDPOINTID parameters. A MOVETOLEVEL push sends the present LEVEL#, TRANSITIONTIME#
 * and MOVEWITHONOFF values as one command. The cluster reports back through the callbacks, and
 * each callback copies its value onto one output.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;

namespace UserModule_LEVEL_CONTROL_CLUSTER_V1_01
{
    public class UserModuleClass_LEVEL_CONTROL_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Each index keys a signal in its own list. Digital inputs, analog inputs, outputs and
        /// parameters are numbered separately, so index 0 appears in several groups without
        /// clashing.
        /// </summary>
        const uint MOVETOLEVEL__DigitalInput__ = 0;
        const uint MOVEWITHONOFF__DigitalInput__ = 1;
        const uint LEVEL__POUND____AnalogSerialInput__ = 0;
        const uint TRANSITIONTIME__POUND____AnalogSerialInput__ = 1;
        const uint CURRENTLEVEL_FB__POUND____AnalogSerialOutput__ = 0;
        const uint REMAININGTIME_FB__POUND____AnalogSerialOutput__ = 1;
        const uint MINLEVEL_FB__POUND____AnalogSerialOutput__ = 2;
        const uint MAXLEVEL_FB__POUND____AnalogSerialOutput__ = 3;
        const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 4;
        /// <summary>
        /// The string output shares the output numbering with the analog outputs and takes 5, after
        /// analog outputs 0 to 4.
        /// </summary>
        const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 5;
        /// <summary>
        /// Parameters use their own numbering, which starts at 10 here.
        /// </summary>
        const uint DEVICEID__Parameter__ = 10;
        const uint ENDPOINTID__Parameter__ = 11;
        
        
        DigitalInput MOVETOLEVEL;
        DigitalInput MOVEWITHONOFF;
        
        AnalogInput LEVEL__POUND__;
        AnalogInput TRANSITIONTIME__POUND__;
        AnalogOutput CURRENTLEVEL_FB__POUND__;
        AnalogOutput REMAININGTIME_FB__POUND__;
        AnalogOutput MINLEVEL_FB__POUND__;
        AnalogOutput MAXLEVEL_FB__POUND__;
        AnalogOutput COMMANDRESULT_FB__POUND__;
        StringOutput COMMANDRESULT_FB__DOLLAR__;
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// Created in LogosSimplSharpInitialize and wired in FunctionMain. A MOVETOLEVEL push that
        /// arrives before FunctionMain's Initialise call reaches the cluster before it is bound to
        /// a device.
        /// </summary>
        Zenvatix.SimplSharp.Matter.Clusters.LevelControl.SimplLevelControlCluster G_CLUSTER;
        
        /// <summary>
        /// Declares no members, so no values are kept across restarts. It exists only to be
        /// attached as NVRAM in LogosSplusInitialize.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) {}
            
            
            
            
        }
        
        public SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Called by the cluster through CurrentLevelDisplay. It writes the reported level to
        /// CURRENTLEVEL_FB# unchanged, with no scaling or range check.
        /// </summary>
        public void ONCURRENTLEVEL ( ushort CURRENTLEVEL )
            { 
            try
            {
                // These callbacks are entered from the cluster's delegates rather than from a
                // signal event, so they take their context through the delegate-thread start. They
                // have no catch, so an exception passes back to the caller after the finally runs.
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 103;
                CURRENTLEVEL_FB__POUND__  .Value = CURRENTLEVEL ; 
                
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// Mirrors the remaining transition time onto REMAININGTIME_FB# unchanged.
        /// </summary>
        public void ONREMAININGTIMEDISPLAY ( ushort REMAININGTIME )
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 108;
                REMAININGTIME_FB__POUND__  .Value = REMAININGTIME ; 
                
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// Mirrors the cluster's reported minimum level onto MINLEVEL_FB#.
        /// </summary>
        public void ONMINLEVELDISPLAY ( ushort MINLEVEL )
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 113;
                MINLEVEL_FB__POUND__  .Value = MINLEVEL ; 
                
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// Mirrors the cluster's reported maximum level onto MAXLEVEL_FB#.
        /// </summary>
        public void ONMAXLEVELDISPLAY ( ushort MAXLEVEL )
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 118;
                MAXLEVEL_FB__POUND__  .Value = MAXLEVEL ; 
                
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// Converts the cluster's text result to a plain string for the serial output
        /// COMMANDRESULT_FB$. It pairs with ONCOMMANDENUM, which gives the numeric form.
        /// </summary>
        public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE )
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 123;
                COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE .ToString()  ) ; 
                
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// Writes the numeric command result to COMMANDRESULT_FB#, alongside the text sent through
        /// ONCOMMANDRESULT.
        /// </summary>
        public void ONCOMMANDENUM ( ushort ENUM )
            { 
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 128;
                COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
                
            }
            finally { ObjectFinallyHandler(); }
            }
            
        /// <summary>
        /// Runs on each rising edge of MOVETOLEVEL. The inputs are read at that moment, so a change
        /// to LEVEL# after the push does not alter the command already sent.
        /// </summary>
        private object MOVETOLEVEL_OnPush_0 ( Object __EventInfo__ )
        
            { 
            Crestron.Logos.SplusObjects.SignalEventArgs __SignalEventArg__ = (Crestron.Logos.SplusObjects.SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 98;
                // Example: with LEVEL# at 200, TRANSITIONTIME# at 10 and MOVEWITHONOFF high, the
                // call receives (200, 10, true). Any value the call returns is discarded. The
                // feedback outputs are set only by the callbacks registered in FunctionMain.
                G_CLUSTER . MoveToLevelCommandAsync ( LEVEL__POUND__  .UshortValue , TRANSITIONTIME__POUND__  .UshortValue , MOVEWITHONOFF  .Value ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
        /// <summary>
        /// The callbacks are assigned before Initialise, so any report the cluster makes while
        /// binding already has an output to land on.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                __context__.SourceCodeLine = 139;
                G_CLUSTER . CurrentLevelDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONCURRENTLEVEL ) ; 
                __context__.SourceCodeLine = 140;
                G_CLUSTER . RemainingTimeDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONREMAININGTIMEDISPLAY ) ; 
                __context__.SourceCodeLine = 141;
                G_CLUSTER . MinLevelDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONMINLEVELDISPLAY ) ; 
                __context__.SourceCodeLine = 142;
                G_CLUSTER . MaxLevelDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONMAXLEVELDISPLAY ) ; 
                __context__.SourceCodeLine = 144;
                G_CLUSTER . CommandResultDisplay = new Zenvatix.SimplSharp.Matter.StringDisplayDelegate( ONCOMMANDRESULT ) ; 
                __context__.SourceCodeLine = 145;
                G_CLUSTER . CommandEnumDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONCOMMANDENUM ) ; 
                __context__.SourceCodeLine = 147;
                // Blocks until module initialization finishes, so the DEVICEID and ENDPOINTID
                // parameters are read only after that point.
                WaitForInitializationComplete ( ) ; 
                __context__.SourceCodeLine = 148;
                // Binds this cluster instance to one Matter device and endpoint, so each instance
                // of the module drives exactly one endpoint.
                G_CLUSTER . Initialise ( DEVICEID  .Value , ENDPOINTID  .Value ) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            return __obj__;
            
        }
        
    /// <summary>
    /// Wraps CEvent so that each boolean result becomes 1 or 0, an integer form that the module's
    /// callers can test.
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
    /// Wraps CMutex in the same way, so WaitForMutex returns 1 on success and 0 otherwise.
    /// </summary>
    public class __CMutex__ : CMutex
    {
        public __CMutex__() {}
        public void Close() { base.Close(); }
        public void ReleaseMutex() { base.ReleaseMutex(); }
        public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
    }
     /// <summary>
     /// Returns 1 for null and 0 otherwise, giving a null test that yields an integer.
     /// </summary>
     public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }
    /// <summary>
    /// Each signal is constructed with its index constant and added to its list under that same
    /// index. If the two disagreed, the signal would sit on the wrong join.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        MOVETOLEVEL = new Crestron.Logos.SplusObjects.DigitalInput( MOVETOLEVEL__DigitalInput__, this );
        m_DigitalInputList.Add( MOVETOLEVEL__DigitalInput__, MOVETOLEVEL );
        
        MOVEWITHONOFF = new Crestron.Logos.SplusObjects.DigitalInput( MOVEWITHONOFF__DigitalInput__, this );
        m_DigitalInputList.Add( MOVEWITHONOFF__DigitalInput__, MOVEWITHONOFF );
        
        LEVEL__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( LEVEL__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( LEVEL__POUND____AnalogSerialInput__, LEVEL__POUND__ );
        
        TRANSITIONTIME__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( TRANSITIONTIME__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( TRANSITIONTIME__POUND____AnalogSerialInput__, TRANSITIONTIME__POUND__ );
        
        CURRENTLEVEL_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTLEVEL_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( CURRENTLEVEL_FB__POUND____AnalogSerialOutput__, CURRENTLEVEL_FB__POUND__ );
        
        REMAININGTIME_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( REMAININGTIME_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( REMAININGTIME_FB__POUND____AnalogSerialOutput__, REMAININGTIME_FB__POUND__ );
        
        MINLEVEL_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( MINLEVEL_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( MINLEVEL_FB__POUND____AnalogSerialOutput__, MINLEVEL_FB__POUND__ );
        
        MAXLEVEL_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( MAXLEVEL_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( MAXLEVEL_FB__POUND____AnalogSerialOutput__, MAXLEVEL_FB__POUND__ );
        
        COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
        
        COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
        
        DEVICEID = new UShortParameter( DEVICEID__Parameter__, this );
        m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
        
        ENDPOINTID = new UShortParameter( ENDPOINTID__Parameter__, this );
        m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
        
        
        // MOVETOLEVEL is the only input with a handler, and only its push is handled, so releasing
        // it does nothing. A change to LEVEL#, TRANSITIONTIME# or MOVEWITHONOFF alone sends
        // nothing.
        MOVETOLEVEL.OnDigitalPush.Add( new InputChangeHandlerWrapper( MOVETOLEVEL_OnPush_0, false ) );
        
        // Registers the NVRAM structure's attributes before it is assigned to NVRAM below.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
        
    }
    
    /// <summary>
    /// Creates the cluster object only. Callbacks and the device binding are attached later, in
    /// FunctionMain.
    /// </summary>
    public override void LogosSimplSharpInitialize()
    {
        G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.LevelControl.SimplLevelControlCluster();
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding to the base class. Signal setup
    /// happens in the initialize overrides, not here.
    /// </summary>
    public UserModuleClass_LEVEL_CONTROL_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
}
}
