/*
 * Connects a SIMPL+ program to a window covering cluster object in both directions. Rising edges
 * on seven digital inputs start open, close, stop and go-to commands. The go-to commands take
 * their targets from four analog inputs, read at the moment of the press. In the other direction,
 * the cluster reports attributes by calling the ON* methods, which FunctionMain stores in its
 * display properties, and each of those copies one ushort or string onto a single output. Setup
 * has a fixed order: LogosSplusInitialize registers signals and push handlers,
 * LogosSimplSharpInitialize creates G_CLUSTER, and FunctionMain wires the delegates, waits for
 * initialization and calls Initialise with DEVICEID and ENDPOINTID.
 */
using System;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;

namespace UserModule_WINDOW_COVERING_CLUSTER_V1_01
{
    /// <summary>
    /// The signal lists (m_DigitalInputList and the others), InputChangeHandlerWrapper, the thread
    /// start helpers and ObjectFinallyHandler are not declared in this class, so they come from the
    /// SplusObject base. Every handler below depends on them.
    /// </summary>
    public class UserModuleClass_WINDOW_COVERING_CLUSTER_V1_01 : SplusObject
    {
        /// <summary>
        /// These indexes must match the order of the module's signals on each list. Inputs, outputs
        /// and analog lists each count from 0, and reordering breaks the wiring without any error.
        /// </summary>
        private const uint UPOROPEN__DigitalInput__ = 0;
        private const uint DOWNORCLOSE__DigitalInput__ = 1;
        private const uint STOPMOTION__DigitalInput__ = 2;
        private const uint GOTOLIFTVALUE__DigitalInput__ = 3;
        /// <summary>
        /// Inputs are paired by name, not by number. For example, GOTOLIFTPERCENTAGE at digital 4
        /// reads LIFTPERCENTAGE# at analog 1, so renumbering one list does not require renumbering
        /// the other.
        /// </summary>
        private const uint GOTOLIFTPERCENTAGE__DigitalInput__ = 4;
        private const uint GOTOTILTVALUE__DigitalInput__ = 5;
        private const uint GOTOTILTPERCENTAGE__DigitalInput__ = 6;
        /// <summary>
        /// Analog index 0 here is separate from digital index 0 above, because each signal type has
        /// its own list.
        /// </summary>
        private const uint LIFTVALUE__POUND____AnalogSerialInput__ = 0;
        private const uint LIFTPERCENTAGE__POUND____AnalogSerialInput__ = 1;
        private const uint TILTVALUE__POUND____AnalogSerialInput__ = 2;
        private const uint TILTPERCENTAGE__POUND____AnalogSerialInput__ = 3;
        /// <summary>
        /// The digital outputs run from 0 to 15 on their own list. The four mode flags take 0 to 3,
        /// and the twelve SAFETYSTATUS_ flags take 4 to 15.
        /// </summary>
        private const uint MOTORDIRECTIONREVERSED_FB__DigitalOutput__ = 0;
        private const uint CALIBRATIONMODE_FB__DigitalOutput__ = 1;
        private const uint MAINTENANCEMODE_FB__DigitalOutput__ = 2;
        private const uint LEDFEEDBACK_FB__DigitalOutput__ = 3;
        private const uint SAFETYSTATUS_REMOTELOCKOUT_FB__DigitalOutput__ = 4;
        private const uint SAFETYSTATUS_TAMPERDETECTION_FB__DigitalOutput__ = 5;
        private const uint SAFETYSTATUS_FAILEDCOMMUNICATION_FB__DigitalOutput__ = 6;
        private const uint SAFETYSTATUS_POSITIONFAILURE_FB__DigitalOutput__ = 7;
        private const uint SAFETYSTATUS_THERMALPROTECTION_FB__DigitalOutput__ = 8;
        private const uint SAFETYSTATUS_OBSTACLEDETECTED_FB__DigitalOutput__ = 9;
        private const uint SAFETYSTATUS_POWER_FB__DigitalOutput__ = 10;
        private const uint SAFETYSTATUS_STOPINPUT_FB__DigitalOutput__ = 11;
        private const uint SAFETYSTATUS_MOTORJAMMED_FB__DigitalOutput__ = 12;
        private const uint SAFETYSTATUS_HARDWAREFAILURE_FB__DigitalOutput__ = 13;
        private const uint SAFETYSTATUS_MANUALOPERATION_FB__DigitalOutput__ = 14;
        private const uint SAFETYSTATUS_PROTECTION_FB__DigitalOutput__ = 15;
        /// <summary>
        /// There are thirteen analog outputs, from 0 to 12. Adding one means the string output at
        /// 13 must move as well, because it continues this same sequence.
        /// </summary>
        private const uint TYPE_FB__POUND____AnalogSerialOutput__ = 0;
        private const uint CURRENTPOSITIONLIFT_FB__POUND____AnalogSerialOutput__ = 1;
        private const uint CURRENTPOSITIONTILT_FB__POUND____AnalogSerialOutput__ = 2;
        private const uint CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND____AnalogSerialOutput__ = 3;
        private const uint CURRENTPOSITIONTILTPERCENTAGE_FB__POUND____AnalogSerialOutput__ = 4;
        private const uint OPERATIONALSTATUS_FB__POUND____AnalogSerialOutput__ = 5;
        /// <summary>
        /// The PERCENT100THS outputs at 6, 7, 9 and 10 are fed by different handlers from the
        /// PERCENTAGE outputs at 3 and 4. None of them is computed from another here.
        /// </summary>
        private const uint TARGETPOSITIONLIFTPERCENT100THS_FB__POUND____AnalogSerialOutput__ = 6;
        private const uint TARGETPOSITIONTILTPERCENT100THS_FB__POUND____AnalogSerialOutput__ = 7;
        private const uint ENDPRODUCTTYPE_FB__POUND____AnalogSerialOutput__ = 8;
        private const uint CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND____AnalogSerialOutput__ = 9;
        private const uint CURRENTPOSITIONTILTPERCENT100THS_FB__POUND____AnalogSerialOutput__ = 10;
        private const uint SAFETYSTATUS_FB__POUND____AnalogSerialOutput__ = 11;
        private const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 12;
        /// <summary>
        /// The string output shares its numbering with the analog outputs, so it takes index 13
        /// after COMMANDRESULT_FB# at 12.
        /// </summary>
        private const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 13;
        /// <summary>
        /// Parameters use their own numbering, starting at 10, and must agree with the keys added
        /// to m_ParameterList.
        /// </summary>
        private const uint DEVICEID__Parameter__ = 10;
        /// <summary>
        /// ENDPOINTID follows DEVICEID at 11. Both are read only once, in FunctionMain.
        /// </summary>
        private const uint ENDPOINTID__Parameter__ = 11;
        /// <summary>
        /// Every signal field stays null until LogosSplusInitialize constructs it. The handlers
        /// dereference these fields without checks.
        /// </summary>
        private DigitalInput UPOROPEN;
        private DigitalInput DOWNORCLOSE;
        private DigitalInput STOPMOTION;
        private DigitalInput GOTOLIFTVALUE;
        private DigitalInput GOTOLIFTPERCENTAGE;
        private DigitalInput GOTOTILTVALUE;
        private DigitalInput GOTOTILTPERCENTAGE;
        /// <summary>
        /// The analog inputs are read only through UshortValue inside the go-to push handlers. No
        /// change handler is registered on them, so driving a new value sends nothing by itself.
        /// </summary>
        private AnalogInput LIFTVALUE__POUND__;
        private AnalogInput LIFTPERCENTAGE__POUND__;
        private AnalogInput TILTVALUE__POUND__;
        private AnalogInput TILTPERCENTAGE__POUND__;
        /// <summary>
        /// Each digital output is written by exactly one ON* method, and the value is passed
        /// through unchanged.
        /// </summary>
        private DigitalOutput MOTORDIRECTIONREVERSED_FB;
        private DigitalOutput CALIBRATIONMODE_FB;
        private DigitalOutput MAINTENANCEMODE_FB;
        private DigitalOutput LEDFEEDBACK_FB;
        private DigitalOutput SAFETYSTATUS_REMOTELOCKOUT_FB;
        private DigitalOutput SAFETYSTATUS_TAMPERDETECTION_FB;
        private DigitalOutput SAFETYSTATUS_FAILEDCOMMUNICATION_FB;
        private DigitalOutput SAFETYSTATUS_POSITIONFAILURE_FB;
        private DigitalOutput SAFETYSTATUS_THERMALPROTECTION_FB;
        private DigitalOutput SAFETYSTATUS_OBSTACLEDETECTED_FB;
        private DigitalOutput SAFETYSTATUS_POWER_FB;
        private DigitalOutput SAFETYSTATUS_STOPINPUT_FB;
        private DigitalOutput SAFETYSTATUS_MOTORJAMMED_FB;
        private DigitalOutput SAFETYSTATUS_HARDWAREFAILURE_FB;
        private DigitalOutput SAFETYSTATUS_MANUALOPERATION_FB;
        private DigitalOutput SAFETYSTATUS_PROTECTION_FB;
        /// <summary>
        /// Each analog output likewise has one ON* writer. Nothing in this class reads any output
        /// back.
        /// </summary>
        private AnalogOutput TYPE_FB__POUND__;
        private AnalogOutput CURRENTPOSITIONLIFT_FB__POUND__;
        private AnalogOutput CURRENTPOSITIONTILT_FB__POUND__;
        private AnalogOutput CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND__;
        private AnalogOutput CURRENTPOSITIONTILTPERCENTAGE_FB__POUND__;
        private AnalogOutput OPERATIONALSTATUS_FB__POUND__;
        private AnalogOutput TARGETPOSITIONLIFTPERCENT100THS_FB__POUND__;
        private AnalogOutput TARGETPOSITIONTILTPERCENT100THS_FB__POUND__;
        private AnalogOutput ENDPRODUCTTYPE_FB__POUND__;
        private AnalogOutput CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND__;
        private AnalogOutput CURRENTPOSITIONTILTPERCENT100THS_FB__POUND__;
        private AnalogOutput SAFETYSTATUS_FB__POUND__;
        private AnalogOutput COMMANDRESULT_FB__POUND__;
        /// <summary>
        /// COMMANDRESULT_FB$ is the only string signal. It is written by ONCOMMANDRESULT through
        /// UpdateValue rather than through a Value assignment.
        /// </summary>
        private StringOutput COMMANDRESULT_FB__DOLLAR__;
        /// <summary>
        /// These parameters are set per module instance. FunctionMain passes their Value to
        /// Initialise only after WaitForInitializationComplete.
        /// </summary>
        private UShortParameter DEVICEID;
        private UShortParameter ENDPOINTID;
        /// <summary>
        /// The NVRAM structure is created at the start of LogosSplusInitialize and handed to the
        /// base NVRAM property at the end.
        /// </summary>
        private SplusNVRAM _SplusNVRAM;
        /// <summary>
        /// The NVRAM structure holds no fields, so nothing is persisted across restarts by this
        /// module.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {

            /// <summary>
            /// Passes the owning module to SplusStructureBase. Because the structure has no
            /// members, the attribute list populated later is empty of data fields.
            /// </summary>
            public SplusNVRAM(SplusObject __caller__) : base(__caller__ ) {}
            
        }
        
        /// <summary>
        /// The field is static, so a single critical section is shared by every instance of this
        /// module class in the process, not one per instance.
        /// </summary>
        private static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Wrapper that turns the bool results into 1 or 0 so that SIMPL+ code, which has no bool,
        /// can use them.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            /// <summary>
            /// This wrapper and __CMutex__ below only adapt return types. They add no state of
            /// their own.
            /// </summary>
            public __CEvent__() {}
            public new void Close() { base.Close(); }
            /// <summary>
            /// Because these members use new rather than override, a caller holding a plain CEvent
            /// reference still gets the bool versions. Only a reference typed as __CEvent__ gets
            /// the int results.
            /// </summary>
            public new int Reset() { return base.Reset() ? 1 : 0; }
            public new int Set() { return base.Set() ? 1 : 0; }
            /// <summary>
            /// For example, a base Wait(500) that returns false yields 0 here, and one that returns
            /// true yields 1. The timeout is passed through unchanged.
            /// </summary>
            public new int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        
        /// <summary>
        /// Same bool-to-int conversion for the mutex wait result.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public new void Close() { base.Close(); }
            public new void ReleaseMutex() { base.ReleaseMutex(); }
            /// <summary>
            /// WaitForMutex maps true to 1 and false to 0, in the same way as __CEvent__.Wait.
            /// </summary>
            public new int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        
        /// <summary>
        /// This instance carries both directions of traffic. Push handlers call its command
        /// methods, and FunctionMain stores this module's ON* methods in its display properties. It
        /// is null until LogosSimplSharpInitialize assigns it.
        /// </summary>
        Zenvatix.SimplSharp.Matter.Clusters.WindowCovering.SimplWindowCoveringCluster G_CLUSTER;
        
        /// <summary>
        /// Pressing this input only starts the open command. The Async call is neither awaited nor
        /// checked, so the handler returns at once. Any exception thrown while starting the call
        /// goes to ObjectCatchHandler rather than to the caller.
        /// </summary>
        private object UPOROPEN_OnPush_0( Object __EventInfo__ )
        
            { 
            // The cast is done before the try block, so eventParams is in scope for
            // ObjectFinallyHandler in the finally clause.
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                // SplusThreadStartCode receives these event arguments, and the finally hands the
                // same eventParams to ObjectFinallyHandler. Every start is therefore paired with a
                // finish, even when the command call throws.
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                // Each step in the handlers and in FunctionMain first assigns SourceCodeLine on
                // the context. The number is not passed to the cluster.
                __context__.SourceCodeLine = 106;
                // The returned task is discarded. Success or failure can only be seen through the
                // command-result outputs, if the cluster reports one.
                G_CLUSTER . OpenCommandAsync ( ) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            // The return value is this module, as required by the object-returning signature that
            // InputChangeHandlerWrapper accepts. It carries no command result.
            return this;
            
        }
        
        /// <summary>
        /// Mirrors the UPOROPEN handler for the close command. Nothing here blocks an open and a
        /// close issued back to back, so quick successive presses start two commands in the order
        /// of the presses.
        /// </summary>
        private object DOWNORCLOSE_OnPush_1( Object __EventInfo__ )
        
            { 
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                __context__.SourceCodeLine = 111;
                // The returned task is dropped, as in the open handler, so this line returns as
                // soon as the call has started.
                G_CLUSTER . CloseCommandAsync ( ) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            return this;
            
        }
        
        /// <summary>
        /// The stop command is sent on every press, even when nothing is moving. It is dispatched
        /// asynchronously like the other commands.
        /// </summary>
        private object STOPMOTION_OnPush_2( Object __EventInfo__ )
        
            { 
            // The stop handler has the same shape as open and close, and it takes no analog input.
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                __context__.SourceCodeLine = 116;
                // No state is kept here about earlier commands, so a stop is sent whether or not
                // an open, close or go-to was started before it.
                G_CLUSTER . StopCommandAsync ( ) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            return this;
            
        }
        
        /// <summary>
        /// The target is sampled from LIFTVALUE# at the moment of the press. The analog input must
        /// be set before the button is pulsed, because a value changed afterwards is not sent until
        /// the next press.
        /// </summary>
        private object GOTOLIFTVALUE_OnPush_3( Object __EventInfo__ )
        
            { 
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                // If LIFTVALUE# is never driven, a press still sends whatever UshortValue the
                // input holds at that moment.
                __context__.SourceCodeLine = 121;
                // Any range limit on lift positions is left to the cluster.
                G_CLUSTER . GoToLiftCommandAsync ( LIFTVALUE__POUND__  .UshortValue) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            return this;
            
        }
        
        /// <summary>
        /// Percentage sampled at press time from LIFTPERCENTAGE#. Out-of-range values such as 150
        /// are forwarded as-is, because this handler does no clamping.
        /// </summary>
        private object GOTOLIFTPERCENTAGE_OnPush_4( Object __EventInfo__ )
        
            { 
            // Follows the same press-time sampling as GOTOLIFTVALUE, but it reads LIFTPERCENTAGE#
            // and calls the percentage command.
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                __context__.SourceCodeLine = 126;
                // UshortValue limits what can be sent to 0 through 65535. Beyond that, the value
                // reaches the cluster exactly as driven.
                G_CLUSTER . GoToLiftPercentageCommandAsync ( LIFTPERCENTAGE__POUND__  .UshortValue) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            return this;
            
        }
        
        /// <summary>
        /// Tilt counterpart of GOTOLIFTVALUE. It reads TILTVALUE# at press time, so the analog
        /// input must be set before the pulse.
        /// </summary>
        private object GOTOTILTVALUE_OnPush_5( Object __EventInfo__ )
        
            { 
            // Reads TILTVALUE# and calls the tilt command. The lift inputs are not consulted, so
            // lift and tilt targets are set independently.
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                __context__.SourceCodeLine = 131;
                // Any range limit on tilt positions is applied, if at all, inside the cluster.
                G_CLUSTER . GoToTiltCommandAsync ( TILTVALUE__POUND__  .UshortValue) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            return this;
            
        }
        
        /// <summary>
        /// Tilt percentage is sampled at press time and forwarded without clamping.
        /// </summary>
        private object GOTOTILTPERCENTAGE_OnPush_6( Object __EventInfo__ )
        
            { 
            // Reads TILTPERCENTAGE# at press time. A tilt percentage press never sends the lift
            // percentage value.
            var eventParams = ( SignalEventArgs )__EventInfo__;
            
            
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode( eventParams );
                __context__.SourceCodeLine = 136;
                // The task is discarded, so the outcome shows up only through ONCOMMANDRESULT and
                // ONCOMMANDENUM if the cluster calls them.
                G_CLUSTER . GoToTiltPercentageCommandAsync ( TILTPERCENTAGE__POUND__  .UshortValue) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler( eventParams ); }
    
            return this;
            
        }
        
        /// <summary>
        /// This is called by the cluster, not by a SIMPL signal. It uses a try/finally with no
        /// catch, so an exception raised while setting the output propagates back into the calling
        /// cluster code.
        /// </summary>
        public void ONTYPE ( ushort TYPE ) 
            { 
            try 
                { 
                // SplusSimplSharpDelegateThreadStartCode takes no event arguments, which matches
                // the parameterless ObjectFinallyHandler in the finally. Every ON* method uses
                // this same pair.
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 141;
                // The value is copied straight to the output without scaling or translation. The
                // meaning of each number is defined by the cluster.
                TYPE_FB__POUND__  .Value = TYPE ; 
                
                
                }
            finally 
                { 
                // This runs whether or not the output assignment throws, so the start above is
                // always closed before any exception leaves the method.
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Copies the raw lift position to CURRENTPOSITIONLIFT_FB# at analog 1 with no scaling. The
        /// percentage forms of the lift position arrive through separate calls.
        /// </summary>
        public void ONCURRENTPOSITIONLIFT ( ushort CURRENTPOSITIONLIFT ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 146;
                // The ushort goes straight into Value, so the output shows the full 0 to 65535
                // range the cluster can send.
                CURRENTPOSITIONLIFT_FB__POUND__  .Value = CURRENTPOSITIONLIFT ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Tilt counterpart of ONCURRENTPOSITIONLIFT. It writes analog 2 and leaves the lift
        /// outputs alone.
        /// </summary>
        public void ONCURRENTPOSITIONTILT ( ushort CURRENTPOSITIONTILT ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 151;
                CURRENTPOSITIONTILT_FB__POUND__  .Value = CURRENTPOSITIONTILT ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// This output and CURRENTPOSITIONLIFTPERCENT100THS_FB# are set by separate calls and are
        /// not derived from each other here. A program wanting whole percent from hundredths must
        /// divide it itself; for example, 2550 / 100 gives 25.
        /// </summary>
        public void ONCURRENTPOSITIONLIFTPERCENTAGE ( ushort CURRENTPOSITIONLIFTPERCENTAGE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 156;
                CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND__  .Value = CURRENTPOSITIONLIFTPERCENTAGE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Tilt counterpart of ONCURRENTPOSITIONLIFTPERCENTAGE. It writes analog 4 with the value
        /// unchanged.
        /// </summary>
        public void ONCURRENTPOSITIONTILTPERCENTAGE ( ushort CURRENTPOSITIONTILTPERCENTAGE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 161;
                CURRENTPOSITIONTILTPERCENTAGE_FB__POUND__  .Value = CURRENTPOSITIONTILTPERCENTAGE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// No decoding happens here. The SIMPL program receives the operational status number
        /// exactly as the cluster sends it.
        /// </summary>
        public void ONOPERATIONALSTATUS ( ushort OPERATIONALSTATUS ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 166;
                // An unchanged value written again still goes through this assignment, because
                // nothing here compares it with the previous value.
                OPERATIONALSTATUS_FB__POUND__  .Value = OPERATIONALSTATUS ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// The value is in hundredths of a percent, so 2550 reads as 25.50 percent. It is passed
        /// through unchanged.
        /// </summary>
        public void ONTARGETPOSITIONLIFTPERCENT100THS ( ushort TARGETPOSITIONLIFTPERCENT100THS ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 171;
                TARGETPOSITIONLIFTPERCENT100THS_FB__POUND__  .Value = TARGETPOSITIONLIFTPERCENT100THS ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Uses the same hundredths scale as the lift target: 10000 reads as 100.00 percent and 0
        /// as 0.00 percent.
        /// </summary>
        public void ONTARGETPOSITIONTILTPERCENT100THS ( ushort TARGETPOSITIONTILTPERCENT100THS ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 176;
                TARGETPOSITIONTILTPERCENT100THS_FB__POUND__  .Value = TARGETPOSITIONTILTPERCENT100THS ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// The end product type is copied to analog 8 as a bare number. Any mapping to names is
        /// left to the SIMPL program.
        /// </summary>
        public void ONENDPRODUCTTYPE ( ushort ENDPRODUCTTYPE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 181;
                ENDPRODUCTTYPE_FB__POUND__  .Value = ENDPRODUCTTYPE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Current lift position in hundredths of a percent, copied unchanged; for example, 10000
        /// means fully at 100 percent.
        /// </summary>
        public void ONCURRENTPOSITIONLIFTPERCENT100THS ( ushort CURRENTPOSITIONLIFTPERCENT100THS ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 186;
                CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND__  .Value = CURRENTPOSITIONLIFTPERCENT100THS ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Tilt counterpart of the current lift hundredths handler. For example, 7525 reads as
        /// 75.25 percent.
        /// </summary>
        public void ONCURRENTPOSITIONTILTPERCENT100THS ( ushort CURRENTPOSITIONTILTPERCENT100THS ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 191;
                CURRENTPOSITIONTILTPERCENT100THS_FB__POUND__  .Value = CURRENTPOSITIONTILTPERCENT100THS ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Whole safety status as one number. The individual flags arrive separately through the
        /// ONSAFETYSTATUS* handlers below. The two are not cross-checked here, so they can briefly
        /// disagree if updates arrive in different orders.
        /// </summary>
        public void ONSAFETYSTATUS ( ushort SAFETYSTATUS ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 196;
                // This writes only the combined number at analog 11. None of the twelve
                // SAFETYSTATUS_ digital outputs is touched by this method.
                SAFETYSTATUS_FB__POUND__  .Value = SAFETYSTATUS ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Mode flag driven onto a digital output. The ushort goes straight to Value, so the
        /// cluster should send 0 or 1.
        /// </summary>
        public void ONMOTORDIRECTIONREVERSED ( ushort MOTORDIRECTIONREVERSED ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 201;
                // DigitalOutput.Value accepts the ushort directly here. No conversion to 0 or 1 is
                // done before the assignment.
                MOTORDIRECTIONREVERSED_FB  .Value = MOTORDIRECTIONREVERSED ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// This mode flag goes to digital output 1. The pattern matches ONMOTORDIRECTIONREVERSED: a
        /// direct copy with no check.
        /// </summary>
        public void ONCALIBRATIONMODE ( ushort CALIBRATIONMODE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 206;
                CALIBRATIONMODE_FB  .Value = CALIBRATIONMODE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// This mode flag goes to digital output 2, again as a direct copy.
        /// </summary>
        public void ONMAINTENANCEMODE ( ushort MAINTENANCEMODE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 211;
                MAINTENANCEMODE_FB  .Value = MAINTENANCEMODE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// This mode flag goes to digital output 3, the last of the four mode outputs before the
        /// safety flags begin at 4.
        /// </summary>
        public void ONLEDFEEDBACK ( ushort LEDFEEDBACK ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 216;
                LEDFEEDBACK_FB  .Value = LEDFEEDBACK ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Same pattern for every safety flag below: one cluster value drives one digital output,
        /// and nothing is latched or combined here.
        /// </summary>
        public void ONSAFETYSTATUSREMOTELOCKOUT ( ushort REMOTELOCKOUT ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 221;
                // The flag goes to digital output 4, the first of the twelve safety flags.
                SAFETYSTATUS_REMOTELOCKOUT_FB  .Value = REMOTELOCKOUT ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSTAMPERDETECTION ( ushort TAMPERDETECTION ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 226;
                // Digital output 5. Like every flag here, it is set on each call, with no edge
                // detection.
                SAFETYSTATUS_TAMPERDETECTION_FB  .Value = TAMPERDETECTION ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSFAILEDCOMMUNICATION ( ushort FAILEDCOMMUNICATION ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 231;
                // Digital output 6. It is driven only by this cluster report; the module itself
                // has no view of communication.
                SAFETYSTATUS_FAILEDCOMMUNICATION_FB  .Value = FAILEDCOMMUNICATION ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSPOSITIONFAILURE ( ushort POSITIONFAILURE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 236;
                // Digital output 7, copied unchanged from the cluster value.
                SAFETYSTATUS_POSITIONFAILURE_FB  .Value = POSITIONFAILURE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSTHERMALPROTECTION ( ushort THERMALPROTECTION ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 241;
                // Digital output 8, copied unchanged.
                SAFETYSTATUS_THERMALPROTECTION_FB  .Value = THERMALPROTECTION ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSOBSTACLEDETECTED ( ushort OBSTACLEDETECTED ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 246;
                // Digital output 9. The flag stays at its last written value until the cluster
                // calls again.
                SAFETYSTATUS_OBSTACLEDETECTED_FB  .Value = OBSTACLEDETECTED ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSPOWER ( ushort STATUSPOWER ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 251;
                // Digital output 10. The parameter is named STATUSPOWER, but it feeds
                // SAFETYSTATUS_POWER_FB.
                SAFETYSTATUS_POWER_FB  .Value = STATUSPOWER ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSSTOPINPUT ( ushort STOPINPUT ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 256;
                // Digital output 11. It reports a cluster value and is unrelated to the STOPMOTION
                // input of this module.
                SAFETYSTATUS_STOPINPUT_FB  .Value = STOPINPUT ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSMOTORJAMMED ( ushort MOTORJAMMED ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 261;
                // Digital output 12, copied unchanged.
                SAFETYSTATUS_MOTORJAMMED_FB  .Value = MOTORJAMMED ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSHARDWAREFAILURE ( ushort HARDWAREFAILURE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 266;
                // Digital output 13, copied unchanged.
                SAFETYSTATUS_HARDWAREFAILURE_FB  .Value = HARDWAREFAILURE ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSMANUALOPERATION ( ushort MANUALOPERATION ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 271;
                // Digital output 14, copied unchanged.
                SAFETYSTATUS_MANUALOPERATION_FB  .Value = MANUALOPERATION ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        public void ONSAFETYSTATUSPROTECTION ( ushort STATUSPROTECTION ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 276;
                // Digital output 15, the last safety flag and the highest digital output index.
                SAFETYSTATUS_PROTECTION_FB  .Value = STATUSPROTECTION ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// ToString is needed because the output takes a plain string. The text replaces whatever
        /// the serial output last held.
        /// </summary>
        public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 281;
                // If RESULTMESSAGE is null, the ToString call throws. With no catch here, that
                // exception returns to the cluster code that made the call.
                COMMANDRESULT_FB__DOLLAR__ .UpdateValue ( RESULTMESSAGE.ToString ( )  ) ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Numeric result code for the last command, written to COMMANDRESULT_FB#. It is set
        /// independently of the text in ONCOMMANDRESULT.
        /// </summary>
        public void ONCOMMANDENUM ( ushort ENUM ) 
            { 
            try 
                { 
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 286;
                // ENUM lands on analog 12. The text for the same result goes to the string output
                // at index 13 through a separate call, so either one can change alone.
                COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
                
                
                }
            finally 
                { 
                ObjectFinallyHandler();
                }
                
            }
        
        
        /// <summary>
        /// Startup order matters. All display delegates are assigned first, then the module waits
        /// for initialization, and only then is Initialise called. Any value the cluster reports
        /// from Initialise onward therefore already has a handler. Moving Initialise above the
        /// delegate assignments would leave those early reports with nowhere to go.
        /// </summary>
        public override object FunctionMain (  object __obj__ ) 
            { 
            try
            {
                // SplusFunctionMainStartCode opens the context for the main routine. The finally
                // closes it with the parameterless ObjectFinallyHandler.
                SplusExecutionContext __context__ = SplusFunctionMainStartCode();
                
                __context__.SourceCodeLine = 298;
                // Each assignment binds one cluster attribute to the handler that copies it onto
                // the matching output. A display left unassigned here means that output never
                // updates.
                G_CLUSTER . TypeDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONTYPE; 
                __context__.SourceCodeLine = 299;
                // Each explicit cast turns a method group into the cluster's delegate type, which
                // compiles only because every ON* method takes one ushort and returns void.
                G_CLUSTER . CurrentPositionLiftDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCURRENTPOSITIONLIFT; 
                __context__.SourceCodeLine = 300;
                G_CLUSTER . CurrentPositionTiltDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCURRENTPOSITIONTILT; 
                __context__.SourceCodeLine = 301;
                // The percentage and raw position displays are wired to different handlers, so a
                // lift report of one kind never overwrites an output of the other.
                G_CLUSTER . CurrentPositionLiftPercentageDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCURRENTPOSITIONLIFTPERCENTAGE; 
                __context__.SourceCodeLine = 302;
                G_CLUSTER . CurrentPositionTiltPercentageDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCURRENTPOSITIONTILTPERCENTAGE; 
                __context__.SourceCodeLine = 303;
                G_CLUSTER . OperationalStatusDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONOPERATIONALSTATUS; 
                __context__.SourceCodeLine = 304;
                // Targets are wired only in hundredths. No whole-percent target output exists, so
                // targets reach SIMPL only at analog 6 and 7.
                G_CLUSTER . TargetPositionLiftPercent100thsDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONTARGETPOSITIONLIFTPERCENT100THS; 
                __context__.SourceCodeLine = 305;
                G_CLUSTER . TargetPositionTiltPercent100thsDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONTARGETPOSITIONTILTPERCENT100THS; 
                __context__.SourceCodeLine = 306;
                G_CLUSTER . EndProductTypeDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONENDPRODUCTTYPE; 
                __context__.SourceCodeLine = 307;
                G_CLUSTER . CurrentPositionLiftPercent100thsDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCURRENTPOSITIONLIFTPERCENT100THS; 
                __context__.SourceCodeLine = 308;
                G_CLUSTER . CurrentPositionTiltPercent100thsDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCURRENTPOSITIONTILTPERCENT100THS; 
                __context__.SourceCodeLine = 310;
                // The combined safety value and the twelve per-flag displays are separate
                // properties. Leaving one unassigned silences only its own output.
                G_CLUSTER . SafetyStatusDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUS; 
                __context__.SourceCodeLine = 311;
                // Each per-flag display feeds the digital output of the same name. For example,
                // SafetyStatusMotorJammedDisplay reaches SAFETYSTATUS_MOTORJAMMED_FB at digital
                // 12.
                G_CLUSTER . SafetyStatusRemoteLockoutDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSREMOTELOCKOUT; 
                __context__.SourceCodeLine = 312;
                G_CLUSTER . SafetyStatusTamperDetectionDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSTAMPERDETECTION; 
                __context__.SourceCodeLine = 313;
                G_CLUSTER . SafetyStatusFailedCommunicationDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSFAILEDCOMMUNICATION; 
                __context__.SourceCodeLine = 314;
                G_CLUSTER . SafetyStatusPositionFailureDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSPOSITIONFAILURE; 
                __context__.SourceCodeLine = 315;
                G_CLUSTER . SafetyStatusThermalProtectionDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSTHERMALPROTECTION; 
                __context__.SourceCodeLine = 316;
                G_CLUSTER . SafetyStatusObstacleDetectedDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSOBSTACLEDETECTED; 
                __context__.SourceCodeLine = 317;
                G_CLUSTER . SafetyStatusPowerDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSPOWER; 
                __context__.SourceCodeLine = 318;
                G_CLUSTER . SafetyStatusStopInputDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSSTOPINPUT; 
                __context__.SourceCodeLine = 319;
                G_CLUSTER . SafetyStatusMotorJammedDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSMOTORJAMMED; 
                __context__.SourceCodeLine = 320;
                G_CLUSTER . SafetyStatusHardwareFailureDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSHARDWAREFAILURE; 
                __context__.SourceCodeLine = 321;
                G_CLUSTER . SafetyStatusManualOperationDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSMANUALOPERATION; 
                __context__.SourceCodeLine = 322;
                G_CLUSTER . SafetyStatusProtectionDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONSAFETYSTATUSPROTECTION; 
                __context__.SourceCodeLine = 324;
                // The four mode displays feed digital outputs 0 through 3, in the same order as
                // their index constants.
                G_CLUSTER . ModeMotorDirectionReversedDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONMOTORDIRECTIONREVERSED; 
                __context__.SourceCodeLine = 325;
                G_CLUSTER . ModeCalibrationModeDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCALIBRATIONMODE; 
                __context__.SourceCodeLine = 326;
                G_CLUSTER . ModeMaintenanceModeDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONMAINTENANCEMODE; 
                __context__.SourceCodeLine = 327;
                G_CLUSTER . ModeLedFeedbackDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONLEDFEEDBACK; 
                // This is the only string-typed delegate. The result text goes to the serial
                // output, while CommandEnumDisplay below carries the numeric code of the same
                // result.
                __context__.SourceCodeLine = 329;
                G_CLUSTER . CommandResultDisplay = (Zenvatix.SimplSharp.Matter.StringDisplayDelegate)ONCOMMANDRESULT; 
                __context__.SourceCodeLine = 330;
                // CommandEnumDisplay is the final assignment before the wait. After this line
                // every ON* method is stored in the cluster.
                G_CLUSTER . CommandEnumDisplay = (Zenvatix.SimplSharp.Matter.IntDisplayDelegate)ONCOMMANDENUM; 
                __context__.SourceCodeLine = 332;
                // DEVICEID and ENDPOINTID are read only after this wait. Reading the parameters
                // earlier could pass values that have not been loaded yet.
                WaitForInitializationComplete ( ) ; 
                __context__.SourceCodeLine = 333;
                // Both identifiers are passed through unchanged as ushort. Their range is 0 to
                // 65535, and no validation happens here.
                G_CLUSTER . Initialise ( DEVICEID  .Value, ENDPOINTID  .Value) ; 
                
                
            }
            catch( System.Exception __e__        ) { ObjectCatchHandler( __e__ ); }
            finally { ObjectFinallyHandler(); }
    
            // Returns the argument unchanged. An exception caught above still reaches this line,
            // since ObjectCatchHandler handles it and execution continues past the finally.
            return __obj__;
            
        }
        
        /// <summary>
        /// Every signal is created and registered under its index constant before the push handlers
        /// are attached. Each handler touches only signals registered here.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            // The NVRAM object is built before any signal and is assigned to NVRAM only at the
            // end, after its attribute list is populated.
            _SplusNVRAM = new SplusNVRAM( this );
            
            // The constructor index and the list key are the same constant. That pairing is what
            // the index comments on the constants rely on.
            UPOROPEN = new DigitalInput( UPOROPEN__DigitalInput__, this );
            m_DigitalInputList.Add( UPOROPEN__DigitalInput__, UPOROPEN );
            
            DOWNORCLOSE = new DigitalInput( DOWNORCLOSE__DigitalInput__, this );
            m_DigitalInputList.Add( DOWNORCLOSE__DigitalInput__, DOWNORCLOSE );
            
            STOPMOTION = new DigitalInput( STOPMOTION__DigitalInput__, this );
            m_DigitalInputList.Add( STOPMOTION__DigitalInput__, STOPMOTION );
            
            GOTOLIFTVALUE = new DigitalInput( GOTOLIFTVALUE__DigitalInput__, this );
            m_DigitalInputList.Add( GOTOLIFTVALUE__DigitalInput__, GOTOLIFTVALUE );
            
            GOTOLIFTPERCENTAGE = new DigitalInput( GOTOLIFTPERCENTAGE__DigitalInput__, this );
            m_DigitalInputList.Add( GOTOLIFTPERCENTAGE__DigitalInput__, GOTOLIFTPERCENTAGE );
            
            GOTOTILTVALUE = new DigitalInput( GOTOTILTVALUE__DigitalInput__, this );
            m_DigitalInputList.Add( GOTOTILTVALUE__DigitalInput__, GOTOTILTVALUE );
            
            GOTOTILTPERCENTAGE = new DigitalInput( GOTOTILTPERCENTAGE__DigitalInput__, this );
            m_DigitalInputList.Add( GOTOTILTPERCENTAGE__DigitalInput__, GOTOTILTPERCENTAGE );
            
            // Digital outputs are registered in index order, from 0 to 15, matching the ON*
            // methods that write them.
            MOTORDIRECTIONREVERSED_FB = new DigitalOutput( MOTORDIRECTIONREVERSED_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( MOTORDIRECTIONREVERSED_FB__DigitalOutput__, MOTORDIRECTIONREVERSED_FB );
            
            CALIBRATIONMODE_FB = new DigitalOutput( CALIBRATIONMODE_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( CALIBRATIONMODE_FB__DigitalOutput__, CALIBRATIONMODE_FB );
            
            MAINTENANCEMODE_FB = new DigitalOutput( MAINTENANCEMODE_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( MAINTENANCEMODE_FB__DigitalOutput__, MAINTENANCEMODE_FB );
            
            LEDFEEDBACK_FB = new DigitalOutput( LEDFEEDBACK_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( LEDFEEDBACK_FB__DigitalOutput__, LEDFEEDBACK_FB );
            
            SAFETYSTATUS_REMOTELOCKOUT_FB = new DigitalOutput( SAFETYSTATUS_REMOTELOCKOUT_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_REMOTELOCKOUT_FB__DigitalOutput__, SAFETYSTATUS_REMOTELOCKOUT_FB );
            
            SAFETYSTATUS_TAMPERDETECTION_FB = new DigitalOutput( SAFETYSTATUS_TAMPERDETECTION_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_TAMPERDETECTION_FB__DigitalOutput__, SAFETYSTATUS_TAMPERDETECTION_FB );
            
            SAFETYSTATUS_FAILEDCOMMUNICATION_FB = new DigitalOutput( SAFETYSTATUS_FAILEDCOMMUNICATION_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_FAILEDCOMMUNICATION_FB__DigitalOutput__, SAFETYSTATUS_FAILEDCOMMUNICATION_FB );
            
            SAFETYSTATUS_POSITIONFAILURE_FB = new DigitalOutput( SAFETYSTATUS_POSITIONFAILURE_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_POSITIONFAILURE_FB__DigitalOutput__, SAFETYSTATUS_POSITIONFAILURE_FB );
            
            SAFETYSTATUS_THERMALPROTECTION_FB = new DigitalOutput( SAFETYSTATUS_THERMALPROTECTION_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_THERMALPROTECTION_FB__DigitalOutput__, SAFETYSTATUS_THERMALPROTECTION_FB );
            
            SAFETYSTATUS_OBSTACLEDETECTED_FB = new DigitalOutput( SAFETYSTATUS_OBSTACLEDETECTED_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_OBSTACLEDETECTED_FB__DigitalOutput__, SAFETYSTATUS_OBSTACLEDETECTED_FB );
            
            SAFETYSTATUS_POWER_FB = new DigitalOutput( SAFETYSTATUS_POWER_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_POWER_FB__DigitalOutput__, SAFETYSTATUS_POWER_FB );
            
            SAFETYSTATUS_STOPINPUT_FB = new DigitalOutput( SAFETYSTATUS_STOPINPUT_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_STOPINPUT_FB__DigitalOutput__, SAFETYSTATUS_STOPINPUT_FB );
            
            SAFETYSTATUS_MOTORJAMMED_FB = new DigitalOutput( SAFETYSTATUS_MOTORJAMMED_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_MOTORJAMMED_FB__DigitalOutput__, SAFETYSTATUS_MOTORJAMMED_FB );
            
            SAFETYSTATUS_HARDWAREFAILURE_FB = new DigitalOutput( SAFETYSTATUS_HARDWAREFAILURE_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_HARDWAREFAILURE_FB__DigitalOutput__, SAFETYSTATUS_HARDWAREFAILURE_FB );
            
            SAFETYSTATUS_MANUALOPERATION_FB = new DigitalOutput( SAFETYSTATUS_MANUALOPERATION_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_MANUALOPERATION_FB__DigitalOutput__, SAFETYSTATUS_MANUALOPERATION_FB );
            
            SAFETYSTATUS_PROTECTION_FB = new DigitalOutput( SAFETYSTATUS_PROTECTION_FB__DigitalOutput__, this );
            m_DigitalOutputList.Add( SAFETYSTATUS_PROTECTION_FB__DigitalOutput__, SAFETYSTATUS_PROTECTION_FB );
            
            // Analog inputs are registered after the digital outputs. This is harmless, because
            // each list is keyed by its own constant, not by the order of registration.
            LIFTVALUE__POUND__ = new AnalogInput(LIFTVALUE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add( LIFTVALUE__POUND____AnalogSerialInput__, LIFTVALUE__POUND__ );
            
            LIFTPERCENTAGE__POUND__ = new AnalogInput(LIFTPERCENTAGE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add( LIFTPERCENTAGE__POUND____AnalogSerialInput__, LIFTPERCENTAGE__POUND__ );
            
            TILTVALUE__POUND__ = new AnalogInput(TILTVALUE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add( TILTVALUE__POUND____AnalogSerialInput__, TILTVALUE__POUND__ );
            
            TILTPERCENTAGE__POUND__ = new AnalogInput(TILTPERCENTAGE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add( TILTPERCENTAGE__POUND____AnalogSerialInput__, TILTPERCENTAGE__POUND__ );
            
            // Analog outputs are registered from 0 to 12. The string output after them continues
            // the numbering at 13 but goes into a different list.
            TYPE_FB__POUND__ = new AnalogOutput( TYPE_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( TYPE_FB__POUND____AnalogSerialOutput__, TYPE_FB__POUND__ );
            
            CURRENTPOSITIONLIFT_FB__POUND__ = new AnalogOutput( CURRENTPOSITIONLIFT_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTPOSITIONLIFT_FB__POUND____AnalogSerialOutput__, CURRENTPOSITIONLIFT_FB__POUND__ );
            
            CURRENTPOSITIONTILT_FB__POUND__ = new AnalogOutput( CURRENTPOSITIONTILT_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTPOSITIONTILT_FB__POUND____AnalogSerialOutput__, CURRENTPOSITIONTILT_FB__POUND__ );
            
            CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND__ = new AnalogOutput( CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND____AnalogSerialOutput__, CURRENTPOSITIONLIFTPERCENTAGE_FB__POUND__ );
            
            CURRENTPOSITIONTILTPERCENTAGE_FB__POUND__ = new AnalogOutput( CURRENTPOSITIONTILTPERCENTAGE_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTPOSITIONTILTPERCENTAGE_FB__POUND____AnalogSerialOutput__, CURRENTPOSITIONTILTPERCENTAGE_FB__POUND__ );
            
            OPERATIONALSTATUS_FB__POUND__ = new AnalogOutput( OPERATIONALSTATUS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( OPERATIONALSTATUS_FB__POUND____AnalogSerialOutput__, OPERATIONALSTATUS_FB__POUND__ );
            
            TARGETPOSITIONLIFTPERCENT100THS_FB__POUND__ = new AnalogOutput( TARGETPOSITIONLIFTPERCENT100THS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( TARGETPOSITIONLIFTPERCENT100THS_FB__POUND____AnalogSerialOutput__, TARGETPOSITIONLIFTPERCENT100THS_FB__POUND__ );
            
            TARGETPOSITIONTILTPERCENT100THS_FB__POUND__ = new AnalogOutput( TARGETPOSITIONTILTPERCENT100THS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( TARGETPOSITIONTILTPERCENT100THS_FB__POUND____AnalogSerialOutput__, TARGETPOSITIONTILTPERCENT100THS_FB__POUND__ );
            
            ENDPRODUCTTYPE_FB__POUND__ = new AnalogOutput( ENDPRODUCTTYPE_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( ENDPRODUCTTYPE_FB__POUND____AnalogSerialOutput__, ENDPRODUCTTYPE_FB__POUND__ );
            
            CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND__ = new AnalogOutput( CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND____AnalogSerialOutput__, CURRENTPOSITIONLIFTPERCENT100THS_FB__POUND__ );
            
            CURRENTPOSITIONTILTPERCENT100THS_FB__POUND__ = new AnalogOutput( CURRENTPOSITIONTILTPERCENT100THS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( CURRENTPOSITIONTILTPERCENT100THS_FB__POUND____AnalogSerialOutput__, CURRENTPOSITIONTILTPERCENT100THS_FB__POUND__ );
            
            SAFETYSTATUS_FB__POUND__ = new AnalogOutput( SAFETYSTATUS_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( SAFETYSTATUS_FB__POUND____AnalogSerialOutput__, SAFETYSTATUS_FB__POUND__ );
            
            COMMANDRESULT_FB__POUND__ = new AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
            
            // Although the index is 13, this is the only entry in m_StringOutputList, which is
            // keyed by the shared constant.
            COMMANDRESULT_FB__DOLLAR__ = new StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
            
            // Parameters go into m_ParameterList under 10 and 11. These are the values
            // FunctionMain reads after WaitForInitializationComplete.
            DEVICEID = new UShortParameter( DEVICEID__Parameter__, this );
            m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
            
            ENDPOINTID = new UShortParameter( ENDPOINTID__Parameter__, this );
            m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
            
            // The handlers react to the rising edge only. Holding a button sends one command, and
            // releasing it sends nothing.
            UPOROPEN.OnDigitalPush.Add( new InputChangeHandlerWrapper( UPOROPEN_OnPush_0, false ) );
            // Every push handler is wrapped with the same false second argument, so all seven
            // inputs are registered identically.
            DOWNORCLOSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( DOWNORCLOSE_OnPush_1, false ) );
            STOPMOTION.OnDigitalPush.Add( new InputChangeHandlerWrapper( STOPMOTION_OnPush_2, false ) );
            GOTOLIFTVALUE.OnDigitalPush.Add( new InputChangeHandlerWrapper( GOTOLIFTVALUE_OnPush_3, false ) );
            GOTOLIFTPERCENTAGE.OnDigitalPush.Add( new InputChangeHandlerWrapper( GOTOLIFTPERCENTAGE_OnPush_4, false ) );
            GOTOTILTVALUE.OnDigitalPush.Add( new InputChangeHandlerWrapper( GOTOTILTVALUE_OnPush_5, false ) );
            GOTOTILTPERCENTAGE.OnDigitalPush.Add( new InputChangeHandlerWrapper( GOTOTILTPERCENTAGE_OnPush_6, false ) );
            
            // This is called only after every signal exists, and before the structure is handed to
            // NVRAM.
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            // NVRAM is the base-class property. Assigning it last hands over the fully prepared
            // structure.
            NVRAM = _SplusNVRAM;
            
        }
        
        /// <summary>
        /// This method only creates the cluster. All signal setup stays in LogosSplusInitialize,
        /// and all delegate wiring stays in FunctionMain.
        /// </summary>
        public override void LogosSimplSharpInitialize()
        {
            // The cluster object is created here, before FunctionMain runs. Every push handler and
            // the delegate wiring in FunctionMain dereference G_CLUSTER without a null check, so
            // this assignment must stay in this method.
            G_CLUSTER = new Zenvatix.SimplSharp.Matter.Clusters.WindowCovering.SimplWindowCoveringCluster();
            
            
        }
        
        /// <summary>
        /// Forwards the instance name, reference ID and string encoding to SplusObject. No signal
        /// or cluster work happens in the constructor.
        /// </summary>
        public UserModuleClass_WINDOW_COVERING_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        //*************************************************************************************
        //Miscellaneous Supplemental Functions
        //*************************************************************************************
        public int IsNull( object obj )
        { 
            // Returns an int rather than a bool, so SIMPL+ callers can use the result. For
            // example, IsNull(G_CLUSTER) gives 1 before LogosSimplSharpInitialize runs and 0 after
            // it.
            if (obj == null)
            { 
                return 1;
            }
            
            return 0;
        }
        
        
    }
    
    
}
