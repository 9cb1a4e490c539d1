/*
 * Connects a Matter power-source cluster object to a Crestron SIMPL+ module by copying each value
 * the cluster reports straight onto one module output. LogosSplusInitialize creates and registers
 * the eight outputs and the two parameters. LogosSimplSharpInitialize creates the cluster object.
 * FunctionMain then hands the cluster eight callbacks and initialises it with the device and
 * endpoint parameters. The callbacks keep no state of their own: each one writes only its own
 * output, so the outputs are the only shared state.
 */
using System;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.PowerSource;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;

namespace UserModule_POWER_SOURCE_CLUSTER_V1_01
{
    public class UserModuleClass_POWER_SOURCE_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        private const uint BATPRESENT_FB__POUND____DigitalOutput__ = 0u;
        /// <summary>
        /// Digital and analog outputs are indexed in separate lists, so index 0 is used twice: once
        /// here for the analog status output and once above for the digital battery-present output.
        /// </summary>
        private const uint STATUS_FB__POUND____AnalogSerialOutput__ = 0u;
        private const uint BATPERCENTREMAINING_FB__POUND____AnalogSerialOutput__ = 1u;
        private const uint BATTIMEREMAINING_FB__POUND____AnalogSerialOutput__ = 2u;
        private const uint BATCHARGELEVEL_FB__POUND____AnalogSerialOutput__ = 3u;
        private const uint BATCHARGESTATE_FB__POUND____AnalogSerialOutput__ = 4u;
        private const uint BATTIMETOFULLCHARGE_FB__POUND____AnalogSerialOutput__ = 5u;
        private const uint BATCHARGINGCURRENT_FB__POUND____AnalogSerialOutput__ = 6u;
        /// <summary>
        /// The parameters are registered in m_ParameterList under these indices, apart from both
        /// output lists.
        /// </summary>
        private const uint DEVICEID__Parameter__ = 10u;
        private const uint ENDPOINTID__Parameter__ = 11u;
        
        private DigitalOutput BATPRESENT_FB__POUND__;
        private AnalogOutput STATUS_FB__POUND__;
        private AnalogOutput BATPERCENTREMAINING_FB__POUND__;
        private AnalogOutput BATTIMEREMAINING_FB__POUND__;
        private AnalogOutput BATCHARGELEVEL_FB__POUND__;
        private AnalogOutput BATCHARGESTATE_FB__POUND__;
        private AnalogOutput BATTIMETOFULLCHARGE_FB__POUND__;
        private AnalogOutput BATCHARGINGCURRENT_FB__POUND__;
        private UShortParameter DEVICEID;
        private UShortParameter ENDPOINTID;
        /// <summary>
        /// Created in LogosSimplSharpInitialize, then given its callbacks and initialised in
        /// FunctionMain.
        /// </summary>
        private SimplPowerSourceCluster G_CLUSTER;
        private SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Called by the cluster through StatusDisplay, not by a SIMPL+ event, so it opens its own
        /// execution context. It copies the value unchanged: a report of 3 puts 3 on the status
        /// output. The finally block runs ObjectFinallyHandler even if the write throws. The seven
        /// handlers below follow the same pattern, each for its own output.
        /// </summary>
        public void ONSTATUS ( ushort STATUS )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                __context__.SourceCodeLine = 96;
                STATUS_FB__POUND__  .Value = STATUS ; 
            }
            finally { ObjectFinallyHandler(); }
        }
        
    public void ONBATPERCENTREMAINING ( ushort BATPERCENTREMAINING )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 101;
            BATPERCENTREMAINING_FB__POUND__  .Value = BATPERCENTREMAINING ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    public void ONBATTIMEREMAINING ( ushort BATTIMEREMAINING )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 106;
            BATTIMEREMAINING_FB__POUND__  .Value = BATTIMEREMAINING ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    public void ONBATCHARGELEVEL ( ushort BATCHARGELEVEL )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 111;
            BATCHARGELEVEL_FB__POUND__  .Value = BATCHARGELEVEL ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// This is the only handler that feeds a digital output. The cluster still delivers the value
    /// as a ushort through the same delegate type as the analog handlers.
    /// </summary>
    public void ONBATPRESENT ( ushort BATPRESENT )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 116;
            BATPRESENT_FB__POUND__  .Value = BATPRESENT ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    public void ONBATCHARGESTATE ( ushort BATCHARGESTATE )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 121;
            BATCHARGESTATE_FB__POUND__  .Value = BATCHARGESTATE ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    public void ONBATTIMETOFULLCHARGE ( ushort BATTIMETOFULLCHARGE )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 126;
            BATTIMETOFULLCHARGE_FB__POUND__  .Value = BATTIMETOFULLCHARGE ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    public void ONBATCHARGINGCURRENT ( ushort BATCHARGINGCURRENT )
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            
            __context__.SourceCodeLine = 131;
            BATCHARGINGCURRENT_FB__POUND__  .Value = BATCHARGINGCURRENT ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// The callbacks are assigned before Initialise is called, so values the cluster reports during
    /// or right after initialisation already reach the outputs. Any exception goes to
    /// ObjectCatchHandler, and __obj__ is returned unchanged either way.
    /// </summary>
    public override object FunctionMain (  object __obj__ ) 
        { 
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 142;
            G_CLUSTER . StatusDisplay = new IntDisplayDelegate( ONSTATUS ) ; 
            __context__.SourceCodeLine = 143;
            G_CLUSTER . BatPercentRemainingDisplay = new IntDisplayDelegate( ONBATPERCENTREMAINING ) ; 
            __context__.SourceCodeLine = 144;
            G_CLUSTER . BatTimeRemainingDisplay = new IntDisplayDelegate( ONBATTIMEREMAINING ) ; 
            __context__.SourceCodeLine = 145;
            G_CLUSTER . BatChargeLevelDisplay = new IntDisplayDelegate( ONBATCHARGELEVEL ) ; 
            __context__.SourceCodeLine = 146;
            G_CLUSTER . BatPresentDisplay = new IntDisplayDelegate( ONBATPRESENT ) ; 
            __context__.SourceCodeLine = 147;
            G_CLUSTER . BatChargeStateDisplay = new IntDisplayDelegate( ONBATCHARGESTATE ) ; 
            __context__.SourceCodeLine = 148;
            G_CLUSTER . BatTimeToFullChargeDisplay = new IntDisplayDelegate( ONBATTIMETOFULLCHARGE ) ; 
            __context__.SourceCodeLine = 149;
            G_CLUSTER . BatChargingCurrentDisplay = new IntDisplayDelegate( ONBATCHARGINGCURRENT ) ; 
            __context__.SourceCodeLine = 151;
            // Initialise runs only after this wait, so the DEVICEID and ENDPOINTID values read on
            // the next line are taken once module start-up has completed.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 152;
            // The two ushort parameters pick which device and endpoint this cluster instance
            // serves. Changing them means restarting the module, because they are read only here.
            G_CLUSTER . Initialise ( DEVICEID  .Value, ENDPOINTID  .Value) ; 
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
    /// <summary>
    /// Each output is constructed with its index constant and added to its list under that same
    /// index. Changing one constant without the other would register the signal under the wrong
    /// index.
    /// </summary>
    public override void LogosSplusInitialize()
    {
        _SplusNVRAM = new SplusNVRAM( this );
        
        BATPRESENT_FB__POUND__ = new DigitalOutput( BATPRESENT_FB__POUND____DigitalOutput__, this );
        m_DigitalOutputList.Add( BATPRESENT_FB__POUND____DigitalOutput__, BATPRESENT_FB__POUND__ );
        
        STATUS_FB__POUND__ = new AnalogOutput( STATUS_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( STATUS_FB__POUND____AnalogSerialOutput__, STATUS_FB__POUND__ );
        
        BATPERCENTREMAINING_FB__POUND__ = new AnalogOutput( BATPERCENTREMAINING_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( BATPERCENTREMAINING_FB__POUND____AnalogSerialOutput__, BATPERCENTREMAINING_FB__POUND__ );
        
        BATTIMEREMAINING_FB__POUND__ = new AnalogOutput( BATTIMEREMAINING_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( BATTIMEREMAINING_FB__POUND____AnalogSerialOutput__, BATTIMEREMAINING_FB__POUND__ );
        
        BATCHARGELEVEL_FB__POUND__ = new AnalogOutput( BATCHARGELEVEL_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( BATCHARGELEVEL_FB__POUND____AnalogSerialOutput__, BATCHARGELEVEL_FB__POUND__ );
        
        BATCHARGESTATE_FB__POUND__ = new AnalogOutput( BATCHARGESTATE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( BATCHARGESTATE_FB__POUND____AnalogSerialOutput__, BATCHARGESTATE_FB__POUND__ );
        
        BATTIMETOFULLCHARGE_FB__POUND__ = new AnalogOutput( BATTIMETOFULLCHARGE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( BATTIMETOFULLCHARGE_FB__POUND____AnalogSerialOutput__, BATTIMETOFULLCHARGE_FB__POUND__ );
        
        BATCHARGINGCURRENT_FB__POUND__ = new AnalogOutput( BATCHARGINGCURRENT_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( BATCHARGINGCURRENT_FB__POUND____AnalogSerialOutput__, BATCHARGINGCURRENT_FB__POUND__ );
        
        DEVICEID = new UShortParameter( DEVICEID__Parameter__, this );
        m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
        
        ENDPOINTID = new UShortParameter( ENDPOINTID__Parameter__, this );
        m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
        
        
                // The empty NVRAM structure is still set up and attached to the module's NVRAM
                // property.
                _SplusNVRAM.PopulateCustomAttributeList( true );
                
                NVRAM = _SplusNVRAM;
    }
    /// <summary>
    /// FunctionMain dereferences G_CLUSTER without a null check, so it depends on this creation
    /// having happened before it runs.
    /// </summary>
    public override void LogosSimplSharpInitialize()
    {
        G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.PowerSource.SimplPowerSourceCluster();
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference ID and string encoding through to SplusObject unchanged.
    /// </summary>
    public UserModuleClass_POWER_SOURCE_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    
    /// <summary>
    /// Returns an int, 1 for null and 0 otherwise, instead of a bool, so SIMPL+ code can test the
    /// result as a number.
    /// </summary>
    public int IsNull( object obj ){ return ( (obj == null) ? 1 : 0 ) ; }
    
    /// <summary>
    /// Wraps CEvent so that every bool result from the base class comes back as the int 1 or 0.
    /// </summary>
    public class __CEvent__ : CEvent
    {
        public __CEvent__ () {}
        
        public void Close()
    { 
    base . Close() ;
    }
    
    
    public int Reset()
    { 
    if ( base . Reset() )return 1; else return 0;
    }
    
    
    public int Set()
    { 
    if ( base . Set() )return 1; else return 0;
    }
    
    
    /// <summary>
    /// Returns 1 when the base Wait returns true within timeOutInMs milliseconds, otherwise 0.
    /// </summary>
    public int Wait(int timeOutInMs) 
    { 
    if ( base . Wait( timeOutInMs) )return 1; else return 0;
    }
    
}

/// <summary>
/// Wraps CMutex in the same way, turning the bool from WaitForMutex into 1 or 0.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__ () {}
    
    public void Close()
    { 
    base . Close() ;
    }
    
    
    public void ReleaseMutex()
    { 
    base . ReleaseMutex() ;
    }
    
    
    public int WaitForMutex()
    { 
    if ( base . WaitForMutex() )return 1; else return 0;
    }
    
}

/// <summary>
/// Declares no fields, so this module keeps no values of its own in nonvolatile memory.
/// </summary>
[SplusStructAttribute(-1, true, false)]
public class SplusNVRAM : SplusStructureBase
{

    public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
    
    
}
}
}
