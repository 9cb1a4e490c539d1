/*
 * Bridges an occupancy sensing cluster object to a Crestron SIMPL program by routing the cluster's
 * reported values onto one digital and two analog outputs. LogosSplusInitialize builds the outputs
 * and the device and endpoint parameters, and LogosSimplSharpInitialize creates the cluster
 * object. FunctionMain then registers three callbacks on the cluster, waits for initialization to
 * finish and starts the cluster with the two parameter values. From then on, each callback copies
 * its value unchanged to its output, so these outputs are written only by cluster callbacks.
 */
using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.OccupancySensing;

namespace UserModule_OCCUPANCY_SENSING_CLUSTER_V1_01
{
    public class UserModuleClass_OCCUPANCY_SENSING_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();

        /// <summary>
        /// Digital and analog outputs are kept in separate lists, so index 0 can appear in both
        /// without a clash.
        /// </summary>
        const uint OCCUPIED_FB__DigitalOutput__ = 0;
        const uint OCCUPANCYSENSORTYPE_FB__POUND____AnalogSerialOutput__ = 0;
        const uint HOLDTIME_FB__POUND____AnalogSerialOutput__ = 1;
        /// <summary>
        /// Parameter indices 10 and 11 key the parameter list; DEVICEID and ENDPOINTID are both
        /// read only once, in FunctionMain.
        /// </summary>
        const uint DEVICEID__Parameter__ = 10;
        const uint ENDPOINTID__Parameter__ = 11;

        Crestron.Logos.SplusObjects.DigitalOutput OCCUPIED_FB;
        Crestron.Logos.SplusObjects.AnalogOutput OCCUPANCYSENSORTYPE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput HOLDTIME_FB__POUND__;
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// Assigned only in LogosSimplSharpInitialize, so FunctionMain dereferences it and depends
        /// on that method having run first.
        /// </summary>
        Zenvatix.SimplSharp.Matter.Clusters.OccupancySensing.SimplOccupancySensingCluster G_CLUSTER;
        SplusNVRAM _SplusNVRAM;
        
        /// <summary>
        /// Drives the occupancy feedback; it has no catch block, so an exception here reaches the
        /// cluster that raised the callback once the finally handler has run.
        /// </summary>
        public void ONOCCUPIED (ushort OCCUPIED)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 93;
                OCCUPIED_FB.Value = OCCUPIED ; 
            }
            finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Shown on the first analog output as the raw number the cluster reports.
    /// </summary>
    public void ONSENSORTYPE (ushort SENSORTYPE)
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 98;
            OCCUPANCYSENSORTYPE_FB__POUND__.Value = SENSORTYPE ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    /// <summary>
    /// Shown on the second analog output; a ushort limits it to 0 through 65535.
    /// </summary>
    public void ONHOLDTIME (ushort HOLDTIME)
        {
        try
        {
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 103;
            HOLDTIME_FB__POUND__.Value = HOLDTIME ; 
        }
        finally { ObjectFinallyHandler(); }
        }
        
    public override object FunctionMain (object __obj__)
        {
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            __context__.SourceCodeLine = 114;
            // Callbacks are attached before Initialise, so any value the cluster reports while
            // initializing already has a handler to reach the outputs.
            G_CLUSTER . OccupiedDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate ( ONOCCUPIED ) ; 
            __context__.SourceCodeLine = 115;
            G_CLUSTER . TypeDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate ( ONSENSORTYPE ) ; 
            __context__.SourceCodeLine = 116;
            G_CLUSTER . HoldTimeDisplay = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate ( ONHOLDTIME ) ; 
            __context__.SourceCodeLine = 118;
            // Initialise waits until the module has finished initializing, so the parameter values
            // it reads come after that point.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 119;
            G_CLUSTER . Initialise ( DEVICEID.Value, ENDPOINTID.Value ) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
    public override void LogosSplusInitialize()
    {
        // Built first because its attribute list is filled and assigned to NVRAM only after all
        // I/O is registered.
        _SplusNVRAM = new SplusNVRAM(this);
        
        OCCUPIED_FB = new Crestron.Logos.SplusObjects.DigitalOutput( OCCUPIED_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( OCCUPIED_FB__DigitalOutput__, OCCUPIED_FB );
        
        OCCUPANCYSENSORTYPE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( OCCUPANCYSENSORTYPE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( OCCUPANCYSENSORTYPE_FB__POUND____AnalogSerialOutput__, OCCUPANCYSENSORTYPE_FB__POUND__ );
        
        HOLDTIME_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( HOLDTIME_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( HOLDTIME_FB__POUND____AnalogSerialOutput__, HOLDTIME_FB__POUND__ );
        
        DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
        m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
        
        ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
        m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
        
        
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        NVRAM = _SplusNVRAM;
    }
    
    public override void LogosSimplSharpInitialize()
    {
        G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.OccupancySensing.SimplOccupancySensingCluster();
        
        
    }
    
    public UserModuleClass_OCCUPANCY_SENSING_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    
    /// <summary>
    /// Returns 1 for null and 0 otherwise, giving integer results in place of a bool.
    /// </summary>
    public int IsNull( object obj ){ return ( obj == null ) ? 1 : 0; }
    
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
    }
    
    
    public class __CEvent__ : CEvent
    {
        public __CEvent__() {}
        public void Close() { base.Close(); }
        /// <summary>
        /// Each wrapper turns the base bool result into 1 for true and 0 for false.
        /// </summary>
        public int Reset() { return base.Reset() ? 1 : 0; }
        public int Set() { return base.Set() ? 1 : 0; }
        public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
    }
    public class __CMutex__ : CMutex
    {
        public __CMutex__() {}
        public void Close() { base.Close(); }
        public void ReleaseMutex() { base.ReleaseMutex(); }
        /// <summary>
        /// Returns 1 once the mutex is acquired and 0 if the wait fails.
        /// </summary>
        public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
    }
}
}
