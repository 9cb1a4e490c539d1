using System;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters;
using Zenvatix.SimplSharp.Matter.Clusters.ServiceArea;

namespace UserModule_SERVICE_AREA_CLUSTER_V1_01
{
    /// <summary>
    /// Glue between the SIMPL+ signals and the service-area cluster object: input pushes start
    /// cluster commands, and the cluster's display delegates drive the feedback outputs.
    /// </summary>
    public class UserModuleClass_SERVICE_AREA_CLUSTER_V1_01 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();

        public class __CEvent__ : CEvent
        {
            public __CEvent__() { }

            public void Close() { base.Close(); }

            public int Reset() { if (base.Reset()) return 1; return 0; }

            public int Set() { if (base.Set()) return 1; return 0; }

            public int Wait(int timeOutInMs) { if (base.Wait(timeOutInMs)) return 1; return 0; }
        }

        public class __CMutex__ : CMutex
        {
            public __CMutex__() { }

            public void Close() { base.Close(); }

            public void ReleaseMutex() { base.ReleaseMutex(); }

            public int WaitForMutex() { if (base.WaitForMutex()) return 1; return 0; }
        }

        public int IsNull(object obj) { return (obj == null) ? 1 : 0; }


        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
            public SplusNVRAM(SplusObject __caller__) : base(__caller__)
            {
            }
        }

        private SplusNVRAM _SplusNVRAM;

        private const uint SELECTAREAS__DigitalInput__ = 0;
        private const uint SKIPAREA__DigitalInput__ = 1;
        private const uint ADDAREA__DigitalInput__ = 2;
        private const uint REMOVEAREA__DigitalInput__ = 3;
        private const uint CLEARSELECTEDAREAS__DigitalInput__ = 4;
        private const uint AREA__POUND____AnalogSerialInput__ = 0;
        private const uint CURRENTAREA_FB__POUND____AnalogSerialOutput__ = 0;
        private const uint ESTIMATEDENDTIME_FB__POUND____AnalogSerialOutput__ = 1;
        private const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 2;
        private const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 3;
        /// <summary>
        /// Start of a 50-wide block; the area-name block must begin at least 50 higher.
        /// </summary>
        private const uint AREAID__AnalogSerialOutput__ = 4;
        private const uint AREANAME__AnalogSerialOutput__ = 54;
        private const uint DEVICEID__Parameter__ = 10;
        private const uint ENDPOINTID__Parameter__ = 11;
        private DigitalInput SELECTAREAS;
        private DigitalInput SKIPAREA;
        private DigitalInput ADDAREA;
        private DigitalInput REMOVEAREA;
        private DigitalInput CLEARSELECTEDAREAS;
        private AnalogInput AREA__POUND__;
        private AnalogOutput CURRENTAREA_FB__POUND__;
        private AnalogOutput ESTIMATEDENDTIME_FB__POUND__;
        private AnalogOutput COMMANDRESULT_FB__POUND__;
        private StringOutput COMMANDRESULT_FB__DOLLAR__;
        private InOutArray<AnalogOutput> AREAID;
        private InOutArray<StringOutput> AREANAME;
        private UShortParameter DEVICEID;
        private UShortParameter ENDPOINTID;
        SimplServiceAreaCluster G_CLUSTER;
        private object SELECTAREAS_OnPush_0(object __EventInfo__)
        {
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);

                __context__.SourceCodeLine = 105;
                // Select takes no area argument; the set of areas it uses is built up beforehand
                // with the add, remove and clear inputs.
                G_CLUSTER . SelectAreasAsync ( ) ; 

            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }
        
        private object SKIPAREA_OnPush_1(object __EventInfo__)
        {
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);

                __context__.SourceCodeLine = 110;
                // Skip, add and remove all act on whatever value AREA# holds when the button is
                // pushed, so set the area number before pulsing the input.
                G_CLUSTER . SkipAreaAsync ( AREA__POUND__  .UshortValue) ; 

            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }
        
        private object ADDAREA_OnPush_2(object __EventInfo__)
        {
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);

                __context__.SourceCodeLine = 115;
                // Add and remove only change the selection list, and nothing is sent until
                // SELECTAREAS is pushed.
                G_CLUSTER . AddArea ( AREA__POUND__  .UshortValue) ; 

            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }
        
        private object REMOVEAREA_OnPush_3(object __EventInfo__)
        {
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);

                __context__.SourceCodeLine = 120;
                G_CLUSTER . RemoveArea ( AREA__POUND__  .UshortValue) ; 

            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }
        
        private object CLEARSELECTEDAREAS_OnPush_4(object __EventInfo__)
        {
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);

                __context__.SourceCodeLine = 125;
                // Clears the selected list and has no effect on the supported-area outputs.
                G_CLUSTER . ClearAreas ( ) ; 

            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }
        
        /// <summary>
        /// Called from the cluster's thread through a delegate, so it has to start its own S+
        /// execution context before it writes the output.
        /// </summary>
        public void ONCURRENTAREA ( ushort CURRENTAREA )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();

                __context__.SourceCodeLine = 130;
                CURRENTAREA_FB__POUND__  . Value = CURRENTAREA ; 

            }
            finally { ObjectFinallyHandler(); }
        }
        
        public void ONESTIMATEDENDTIME ( ushort ESTIMATEDENDTIME )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();

                __context__.SourceCodeLine = 135;
                // The output is 16 bits wide, so the time reported here is only what fits in a
                // ushort.
                ESTIMATEDENDTIME_FB__POUND__  . Value = ESTIMATEDENDTIME ; 

            }
            finally { ObjectFinallyHandler(); }
        }
        
        /// <summary>
        /// Called once per supported area; the name and ID for one index are written together so
        /// the two arrays stay aligned slot for slot.
        /// </summary>
        public void ONLISTAREA ( SimplSharpString DESC, ushort IDX, ushort ID )
        {
            // The name is copied through a 255-character ASCII buffer, so longer area names are
            // cut to fit before they reach the output.
            CrestronString __SPLS_TMPVAR__QUICKAREA_1__  = new CrestronString( Crestron.Logos.SplusObjects.CrestronStringEncoding.eEncodingASCII, 255, this );
            
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                
                __context__.SourceCodeLine = 141;
                // Only 50 area slots exist, so a supported area reported at index 50 or above is
                // dropped and never shown.
                if ( Functions.TestForTrue  ( ( Functions.BoolToInt (IDX < 50))  ) ) 
                    {
                    __context__.SourceCodeLine = 143;
                    __SPLS_TMPVAR__QUICKAREA_1__  .UpdateValue ( DESC  .ToString() ) ; 
                    __context__.SourceCodeLine = 144;
                    AREANAME[ (IDX + 1) ]  .UpdateValue( __SPLS_TMPVAR__QUICKAREA_1__ ) ; 
                    __context__.SourceCodeLine = 145;
                    AREAID[ (IDX + 1) ]  . Value = ID ; 
                    } 
                
                
            }
            finally { ObjectFinallyHandler(); }
        }
        
        public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();

                __context__.SourceCodeLine = 151;
                COMMANDRESULT_FB__DOLLAR__ . UpdateValue ( RESULTMESSAGE  .ToString() ) ; 

            }
            finally { ObjectFinallyHandler(); }
        }
        
        /// <summary>
        /// Numeric form of the latest command result; the text form goes to COMMANDRESULT_FB$.
        /// </summary>
        public void ONCOMMANDENUM ( ushort ENUM )
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();

                __context__.SourceCodeLine = 156;
                COMMANDRESULT_FB__POUND__  . Value = ENUM ; 

            }
            finally { ObjectFinallyHandler(); }
        }
        
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();

                // All feedback delegates are wired before Initialise runs, so any values the
                // cluster reports while it starts up already have a handler to receive them.
                __context__.SourceCodeLine = 167;
                G_CLUSTER . CurrentAreaDisplay = new IntDisplayDelegate( ONCURRENTAREA ) ; 
                __context__.SourceCodeLine = 168;
                G_CLUSTER . EstimatedEndTimeDisplay = new IntDisplayDelegate( ONESTIMATEDENDTIME ) ; 
                __context__.SourceCodeLine = 169;
                G_CLUSTER . SupportedAreaDisplay = new AreaDisplayDelegate( ONLISTAREA ) ; 
                __context__.SourceCodeLine = 171;
                G_CLUSTER . CommandResultDisplay = new StringDisplayDelegate( ONCOMMANDRESULT ) ; 
                __context__.SourceCodeLine = 172;
                G_CLUSTER . CommandEnumDisplay = new IntDisplayDelegate( ONCOMMANDENUM ) ; 
                __context__.SourceCodeLine = 174;
                // Initialise waits until the module's inputs and parameters are ready, so the
                // device and endpoint IDs it reads hold their configured values.
                WaitForInitializationComplete ( ) ; 
                __context__.SourceCodeLine = 175;
                // The device and endpoint IDs are fixed parameters, so the cluster binds to one
                // endpoint for the life of the program.
                G_CLUSTER . Initialise ( DEVICEID  .Value , ENDPOINTID  .Value ) ; 

            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(); }
            
            return __obj__;
            }
        
 public override void LogosSplusInitialize()
 {
     _SplusNVRAM = new SplusNVRAM(this);
     SELECTAREAS  = new Crestron.Logos.SplusObjects.DigitalInput( SELECTAREAS__DigitalInput__, this );
     m_DigitalInputList.Add( SELECTAREAS__DigitalInput__, SELECTAREAS );
     
     SKIPAREA  = new Crestron.Logos.SplusObjects.DigitalInput( SKIPAREA__DigitalInput__, this );
     m_DigitalInputList.Add( SKIPAREA__DigitalInput__, SKIPAREA );
     
     ADDAREA  = new Crestron.Logos.SplusObjects.DigitalInput( ADDAREA__DigitalInput__, this );
     m_DigitalInputList.Add( ADDAREA__DigitalInput__, ADDAREA );
     
     REMOVEAREA  = new Crestron.Logos.SplusObjects.DigitalInput( REMOVEAREA__DigitalInput__, this );
     m_DigitalInputList.Add( REMOVEAREA__DigitalInput__, REMOVEAREA );
     
     CLEARSELECTEDAREAS  = new Crestron.Logos.SplusObjects.DigitalInput( CLEARSELECTEDAREAS__DigitalInput__, this );
     m_DigitalInputList.Add( CLEARSELECTEDAREAS__DigitalInput__, CLEARSELECTEDAREAS );
     
     AREA__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( AREA__POUND____AnalogSerialInput__, this );
     m_AnalogInputList.Add( AREA__POUND____AnalogSerialInput__, AREA__POUND__ );
     
     CURRENTAREA_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( CURRENTAREA_FB__POUND____AnalogSerialOutput__, this );
     m_AnalogOutputList.Add( CURRENTAREA_FB__POUND____AnalogSerialOutput__, CURRENTAREA_FB__POUND__ );
     
     ESTIMATEDENDTIME_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( ESTIMATEDENDTIME_FB__POUND____AnalogSerialOutput__, this );
     m_AnalogOutputList.Add( ESTIMATEDENDTIME_FB__POUND____AnalogSerialOutput__, ESTIMATEDENDTIME_FB__POUND__ );
     
     COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
     m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
     
     // Area IDs take output indices 4 to 53 and area names take string indices 54 to 103; these
     // ranges must stay clear of each other and of the fixed outputs 0 to 3.
     AREAID = new InOutArray<AnalogOutput>( 50, this );
     for( uint i = 0; i < 50; i++ )
     {
         // InOutArray is one-based, so slot i+1 maps to signal index base+i, e.g. AREAID[1] is
         // analog output 4 and AREAID[50] is 53.
         AREAID[i+1] = new Crestron.Logos.SplusObjects.AnalogOutput( AREAID__AnalogSerialOutput__ + i, this );
         m_AnalogOutputList.Add( AREAID__AnalogSerialOutput__ + i, AREAID[i+1] );
     }
     
     COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
     m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
     
     AREANAME = new InOutArray<StringOutput>( 50, this );
     for( uint i = 0; i < 50; i++ )
     {
         // Same one-based mapping as the IDs: AREANAME[1] is string output 54 and AREANAME[50] is
         // 103.
         AREANAME[i+1] = new Crestron.Logos.SplusObjects.StringOutput( AREANAME__AnalogSerialOutput__ + i, this );
         m_StringOutputList.Add( AREANAME__AnalogSerialOutput__ + i, AREANAME[i+1] );
     }
     
     DEVICEID  = new UShortParameter( DEVICEID__Parameter__, this );
     m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
     
     ENDPOINTID  = new UShortParameter( ENDPOINTID__Parameter__, this );
     m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
     
     
     // Handlers fire on the rising edge only, so holding or releasing a button does not start the
     // command again.
     SELECTAREAS.OnDigitalPush.Add( new InputChangeHandlerWrapper( SELECTAREAS_OnPush_0, false ) );
     SKIPAREA.OnDigitalPush.Add( new InputChangeHandlerWrapper( SKIPAREA_OnPush_1, false ) );
     ADDAREA.OnDigitalPush.Add( new InputChangeHandlerWrapper( ADDAREA_OnPush_2, false ) );
     REMOVEAREA.OnDigitalPush.Add( new InputChangeHandlerWrapper( REMOVEAREA_OnPush_3, false ) );
     CLEARSELECTEDAREAS.OnDigitalPush.Add( new InputChangeHandlerWrapper( CLEARSELECTEDAREAS_OnPush_4, false ) );
     
     _SplusNVRAM.PopulateCustomAttributeList( true );
     
     NVRAM = _SplusNVRAM;
     
 }
 
 public override void LogosSimplSharpInitialize()
 {
     // The cluster is created in SIMPL# initialisation, before FunctionMain attaches its
     // delegates.
     G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.ServiceArea.SimplServiceAreaCluster();
     
     
 }
 
 public UserModuleClass_SERVICE_AREA_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
 
}

}
