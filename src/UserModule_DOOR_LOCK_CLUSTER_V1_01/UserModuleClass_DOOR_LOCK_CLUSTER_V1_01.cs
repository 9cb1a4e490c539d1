/*
 * Connects control-system signals to a door lock cluster object held in G_CLUSTER. A push on any
 * of the seven digital inputs calls one cluster command, passing the values currently held on the
 * analog and PIN code string inputs. The cluster reports state back through delegates, and each
 * delegate writes one value to one output. The calls run in a fixed order: LogosSplusInitialize
 * builds the signals and hooks the push handlers, LogosSimplSharpInitialize creates G_CLUSTER, and
 * FunctionMain attaches the delegates, waits for initialization and then starts the cluster with
 * the DEVICEID and ENDPOINTID parameters.
 */
namespace UserModule_DOOR_LOCK_CLUSTER_V1_01
{
    using System;
    using Amib.Threading;
    using Crestron.Logos.SplusObjects;
    using Crestron.Logos.SplusLibrary;
    using Zenvatix.SimplSharp.Matter;
    using Crestron.SimplSharp;

    using Zenvatix.SimplSharp.Matter.Clusters.DoorLock;
 

    /// <summary>
    /// Every handler and callback in this class goes through the single G_CLUSTER instance, so
    /// state reported by the cluster and commands sent to it share that one object.
    /// </summary>
    public class UserModuleClass_DOOR_LOCK_CLUSTER_V1_01 : SplusObject
    {
        /// <summary>
        /// The NVRAM structure declares no fields, so this module keeps nothing in non-volatile
        /// memory; it exists only so LogosSplusInitialize can hand a structure to the base class.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {

            public SplusNVRAM(SplusObject __caller__) : base(__caller__) {}


            
        }

        /// <summary>
        /// Because the field is static, every instance of this module in the process shares one
        /// critical section rather than each owning its own.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Digital input indices run from 0 to 6; each constant is used both to construct its
        /// signal and as that signal's key in m_DigitalInputList, so the two must stay identical.
        /// </summary>
        private const uint LOCK__DigitalInput__ = 0;
        private const uint UNLOCK__DigitalInput__ = 1;
        private const uint TOGGLE__DigitalInput__ = 2;
        private const uint UNLOCKWITHTIMEOUT__DigitalInput__ = 3;
        private const uint SETPINCODE__DigitalInput__ = 4;
        private const uint CLEARPINCODE__DigitalInput__ = 5;
        private const uint CLEARALLPINCODES__DigitalInput__ = 6;
        /// <summary>
        /// Analog inputs and the string input share one index sequence: the analogs take 0 to 4 and
        /// PINCODE takes 5, so inserting an analog input means renumbering PINCODE as well.
        /// </summary>
        private const uint TIMEOUT__POUND____AnalogSerialInput__ = 0;
        private const uint USERID__POUND____AnalogSerialInput__ = 1;
        private const uint USERSTATUS__POUND____AnalogSerialInput__ = 2;
        private const uint USERTYPE__POUND____AnalogSerialInput__ = 3;
        private const uint PINSLOT__POUND____AnalogSerialInput__ = 4;
        private const uint PINCODE__AnalogSerialInput__ = 5;
        /// <summary>
        /// Digital outputs are numbered 0 to 5, separately from the digital inputs, which also
        /// start at 0.
        /// </summary>
        private const uint ACTUATORENABLED_FB__DigitalOutput__ = 0;
        private const uint SUPPORTS_NORMALOPERATINGMODE_FB__DigitalOutput__ = 1;
        private const uint SUPPORTS_VACATIONOPERATINGMODE_FB__DigitalOutput__ = 2;
        private const uint SUPPORTS_PRIVACYOPERATINGMODE_FB__DigitalOutput__ = 3;
        private const uint SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB__DigitalOutput__ = 4;
        private const uint SUPPORTS_PASSAGEMODE_FB__DigitalOutput__ = 5;
        /// <summary>
        /// Analog outputs take 0 to 6 and the string output continues the same sequence at 7,
        /// mirroring the layout of the inputs.
        /// </summary>
        private const uint LOCKSTATE_FB__POUND____AnalogSerialOutput__ = 0;
        private const uint AUTORELOCKTIME_FB__POUND____AnalogSerialOutput__ = 1;
        private const uint LOCKTYPE_FB__POUND____AnalogSerialOutput__ = 2;
        private const uint DOORSTATE_FB__POUND____AnalogSerialOutput__ = 3;
        private const uint OPENPERIOD_FB__POUND____AnalogSerialOutput__ = 4;
        private const uint OPERATINGMODE_FB__POUND____AnalogSerialOutput__ = 5;
        private const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 6;
        private const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 7;
        /// <summary>
        /// The two parameters are numbered 10 and 11, apart from the signal indices, and are read
        /// only once, in FunctionMain.
        /// </summary>
        private const uint DEVICEID__Parameter__ = 10;
        private const uint ENDPOINTID__Parameter__ = 11;

        /// <summary>
        /// These signal fields stay null until LogosSplusInitialize assigns them, so no handler may
        /// run before that method has finished.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalInput LOCK;
        Crestron.Logos.SplusObjects.DigitalInput UNLOCK;
        Crestron.Logos.SplusObjects.DigitalInput TOGGLE;
        Crestron.Logos.SplusObjects.DigitalInput UNLOCKWITHTIMEOUT;
        Crestron.Logos.SplusObjects.DigitalInput SETPINCODE;
        Crestron.Logos.SplusObjects.DigitalInput CLEARPINCODE;
        Crestron.Logos.SplusObjects.DigitalInput CLEARALLPINCODES;
        /// <summary>
        /// These analog values are read only when a command input is pushed, so a later change has
        /// no effect until the next push.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogInput TIMEOUT__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput USERID__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput USERSTATUS__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput USERTYPE__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput PINSLOT__POUND__;
        Crestron.Logos.SplusObjects.StringInput PINCODE;
        Crestron.Logos.SplusObjects.DigitalOutput ACTUATORENABLED_FB;
        Crestron.Logos.SplusObjects.DigitalOutput SUPPORTS_NORMALOPERATINGMODE_FB;
        Crestron.Logos.SplusObjects.DigitalOutput SUPPORTS_VACATIONOPERATINGMODE_FB;
        Crestron.Logos.SplusObjects.DigitalOutput SUPPORTS_PRIVACYOPERATINGMODE_FB;
        Crestron.Logos.SplusObjects.DigitalOutput SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB;
        Crestron.Logos.SplusObjects.DigitalOutput SUPPORTS_PASSAGEMODE_FB;
        Crestron.Logos.SplusObjects.AnalogOutput LOCKSTATE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput AUTORELOCKTIME_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput LOCKTYPE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput DOORSTATE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput OPENPERIOD_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput OPERATINGMODE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput COMMANDRESULT_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput COMMANDRESULT_FB__DOLLAR__;
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// G_CLUSTER is null until LogosSimplSharpInitialize creates it; every push handler and
        /// FunctionMain dereference it without a check.
        /// </summary>
        SimplDoorLockCluster G_CLUSTER;
        SplusNVRAM _SplusNVRAM = null;

        /// <summary>
        /// Runs on a rising edge of LOCK and sends a lock command carrying whatever text PINCODE
        /// holds at that moment. The value the command returns is discarded, so the handler reports
        /// neither success nor failure; the outcome can only arrive later through the CommandResult
        /// and CommandEnum delegates.
        /// </summary>
        object LOCK_OnPush_0(object __EventInfo__)
        {

            // The framework passes the event as object, so it is cast back to SignalEventArgs; the
            // same instance must reach ObjectFinallyHandler in the finally block.
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                // A context is started for each event before any signal is read, and
                // ObjectFinallyHandler in the finally block always ends it, even when the command
                // throws.
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                __context__.SourceCodeLine = 103;
                // If no string has arrived on PINCODE, the text passed here is whatever the input
                // holds by default, so the cluster receives no PIN of its own choosing.
                G_CLUSTER.LockDoorAsync(PINCODE  .ToString());
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            // Returning this satisfies the handler signature; the value carries no result of the
            // command.
            return this;
        }

        /// <summary>
        /// Same pattern as the lock handler, but on UNLOCK; PINCODE is read at push time, so the
        /// PIN must be set before the pulse.
        /// </summary>
        object UNLOCK_OnPush_1(object __EventInfo__)
        {

            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
            
                __context__.SourceCodeLine = 108;
                G_CLUSTER.UnlockDoorAsync(PINCODE  .ToString());
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }

        /// <summary>
        /// Sends a toggle command with the current PINCODE text and leaves the choice between
        /// locking and unlocking to the cluster.
        /// </summary>
        object TOGGLE_OnPush_2(object __EventInfo__)
        {

            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
            
                __context__.SourceCodeLine = 113;
                G_CLUSTER.ToggleDoorAsync(PINCODE  .ToString());
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }

        /// <summary>
        /// Reads TIMEOUT and PINCODE together at push time; because TIMEOUT is a ushort, the value
        /// passed is limited to the range 0 to 65535.
        /// </summary>
        object UNLOCKWITHTIMEOUT_OnPush_3(object __EventInfo__)
        {

            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
            
                __context__.SourceCodeLine = 118;
                // For example, with TIMEOUT at 30 and PINCODE holding "1234", the call receives 30
                // and "1234"; a TIMEOUT left at 0 is passed through unchanged.
                G_CLUSTER.UnlockWithTimeOutAsync(TIMEOUT__POUND__.UshortValue, PINCODE  .ToString());
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }

        /// <summary>
        /// Takes a snapshot of four inputs in one push: user id, user status, user type and PIN, in
        /// that argument order. All four must already hold their intended values, because a value
        /// that arrives after the pulse is not picked up.
        /// </summary>
        object SETPINCODE_OnPush_4(object __EventInfo__)
        {

            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
            
                __context__.SourceCodeLine = 123;
                // Keep the argument order identical to the input constants; swapping USERSTATUS
                // and USERTYPE would still compile, since both are ushort.
                G_CLUSTER.SetPinCodeAsync(USERID__POUND__.UshortValue, USERSTATUS__POUND__.UshortValue, USERTYPE__POUND__.UshortValue, PINCODE  .ToString());
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }

        /// <summary>
        /// Clears a PIN by slot number, read from PINSLOT rather than USERID, so setting a code and
        /// clearing it are driven by different inputs.
        /// </summary>
        object CLEARPINCODE_OnPush_5(object __EventInfo__)
        {

            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
            
                __context__.SourceCodeLine = 128;
                G_CLUSTER.ClearPinCodeAsync(PINSLOT__POUND__.UshortValue);
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }

        /// <summary>
        /// Takes no arguments, so the current values of PINCODE and the analog inputs play no part
        /// in this command.
        /// </summary>
        object CLEARALLPINCODES_OnPush_6(object __EventInfo__)
        {

            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                
            
                __context__.SourceCodeLine = 133;
                G_CLUSTER.ClearAllPinCodesAsync();
            }
            catch (Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler(__SignalEventArg__); }
            return this;
        }

        /// <summary>
        /// Runs as a callback from the cluster, not as a signal event, so it starts a
        /// delegate-thread context instead of using event args. Unlike the push handlers it has no
        /// catch block, so an exception reaches the cluster's caller after the finally block ends
        /// the context.
        /// </summary>
        public void ONLOCKSTATE(ushort LOCKSTATE)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 139;
                // The value is copied straight to the analog output with no range check or
                // mapping, so the output shows the cluster's raw number.
                LOCKSTATE_FB__POUND__  .Value = LOCKSTATE ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Forwards the cluster's lock type number unchanged to LOCKTYPE_FB.
        /// </summary>
        public void ONLOCKTYPE(ushort LOCKTYPE)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 144;
                LOCKTYPE_FB__POUND__  .Value = LOCKTYPE ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// The ushort from the cluster is assigned directly to a digital output; any conversion to
        /// high or low is done by the output's Value setter, not by this code.
        /// </summary>
        public void ONACTUATORENABLED(ushort ACTUATORENABLED)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 149;
                ACTUATORENABLED_FB  .Value = ACTUATORENABLED ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Forwards the door state number unchanged to the analog output.
        /// </summary>
        public void ONDOORSTATE(ushort DOORSTATE)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 154;
                DOORSTATE_FB__POUND__  .Value = DOORSTATE ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Forwards the open period value unchanged; no units are applied here.
        /// </summary>
        public void ONOPENPERIOD(ushort OPENPERIOD)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 159;
                OPENPERIOD_FB__POUND__  .Value = OPENPERIOD ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Copies the auto relock time from the cluster to its analog output without conversion.
        /// </summary>
        public void ONAUTORELOCKTIME(ushort AUTORELOCKTIME)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 164;
                AUTORELOCKTIME_FB__POUND__  .Value = AUTORELOCKTIME ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Copies the operating mode value from the cluster to its analog output without mapping.
        /// </summary>
        public void ONOPERATINGMODE(ushort OPERATINGMODE)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 169;
                OPERATINGMODE_FB__POUND__  .Value = OPERATINGMODE ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// The five "supports" callbacks each drive one digital output from one ushort flag and
        /// share no state, so they can arrive in any order.
        /// </summary>
        public void ONNORMALOPERATINGMODE(ushort SUPPORTSNORMAL)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 174;
                SUPPORTS_NORMALOPERATINGMODE_FB  .Value = SUPPORTSNORMAL ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        public void ONVACATIONOPERATINGMODE(ushort SUPPORTSVACATION)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 179;
                SUPPORTS_VACATIONOPERATINGMODE_FB  .Value = SUPPORTSVACATION ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        public void ONPRIVACYOPERATINGMODE(ushort SUPPORTSPRIVACY)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 184;
                SUPPORTS_PRIVACYOPERATINGMODE_FB  .Value = SUPPORTSPRIVACY ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        public void ONNOREMOTELOCKUNLOCK(ushort SUPPORTSNOREMOTELOCKUNLOCK)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 189;
                SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB  .Value = SUPPORTSNOREMOTELOCKUNLOCK ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        public void ONPASSAGE(ushort SUPPORTSPASSAGE)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 194;
                SUPPORTS_PASSAGEMODE_FB  .Value = SUPPORTSPASSAGE ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Takes the message as a SimplSharpString and converts it with ToString before UpdateValue
        /// writes it to the string output.
        /// </summary>
        public void ONCOMMANDRESULT(SimplSharpString RESULTMESSAGE)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 199;
                COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE  .ToString() ) ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    
        /// <summary>
        /// Writes the numeric form of a command result; it is set by a delegate separate from the
        /// text message, so the code does not ensure the two outputs change together or in a fixed
        /// order.
        /// </summary>
        public void ONCOMMANDENUM(ushort ENUM)
        {
            try
            {
                SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
                __context__.SourceCodeLine = 204;
                COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
                
                
            }
            finally { ObjectFinallyHandler(); }
            
        }
        
    /// <summary>
    /// Must run after LogosSimplSharpInitialize, since it dereferences G_CLUSTER immediately. All
    /// fourteen delegates are attached before Initialise is called, so any value the cluster
    /// reports during initialization already has an output to land on.
    /// </summary>
    public override object FunctionMain (object __obj__)
    {
        try
        {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            
            __context__.SourceCodeLine = 215;
            // Each assignment replaces, rather than adds to, the cluster's callback for that
            // value, so only this module's method is called.
            G_CLUSTER.LockStateDisplay = new IntDisplayDelegate( ONLOCKSTATE ) ;
            __context__.SourceCodeLine = 216;
            G_CLUSTER.LockTypeDisplay = new IntDisplayDelegate( ONLOCKTYPE ) ;
            __context__.SourceCodeLine = 217;
            G_CLUSTER.ActuatorEnabledDisplay = new IntDisplayDelegate( ONACTUATORENABLED ) ;
            __context__.SourceCodeLine = 218;
            G_CLUSTER.DoorStateDisplay = new IntDisplayDelegate( ONDOORSTATE ) ;
            __context__.SourceCodeLine = 219;
            G_CLUSTER.OpenPeriodDisplay = new IntDisplayDelegate( ONOPENPERIOD ) ;
            __context__.SourceCodeLine = 220;
            G_CLUSTER.AutoRelockTimeDisplay = new IntDisplayDelegate( ONAUTORELOCKTIME ) ;
            __context__.SourceCodeLine = 221;
            G_CLUSTER.OperatingModeDisplay = new IntDisplayDelegate( ONOPERATINGMODE ) ;
            __context__.SourceCodeLine = 222;
            G_CLUSTER.SupportsNormalOperatingModeDisplay = new IntDisplayDelegate( ONNORMALOPERATINGMODE ) ;
            __context__.SourceCodeLine = 223;
            G_CLUSTER.SupportsVacationOperatingModeDisplay = new IntDisplayDelegate( ONVACATIONOPERATINGMODE ) ;
            __context__.SourceCodeLine = 224;
            G_CLUSTER.SupportsPrivacyOperatingModeDisplay = new IntDisplayDelegate( ONPRIVACYOPERATINGMODE ) ;
            __context__.SourceCodeLine = 225;
            G_CLUSTER.SupportsNoRemoteLockUnlockDisplay = new IntDisplayDelegate( ONNOREMOTELOCKUNLOCK ) ;
            __context__.SourceCodeLine = 226;
            G_CLUSTER.SupportsPassageDisplay = new IntDisplayDelegate( ONPASSAGE ) ;
            __context__.SourceCodeLine = 228;
            // The command result text is the only feedback that uses StringDisplayDelegate; every
            // other callback carries a ushort.
            G_CLUSTER.CommandResultDisplay = new StringDisplayDelegate( ONCOMMANDRESULT ) ;
            __context__.SourceCodeLine = 229;
            G_CLUSTER.CommandEnumDisplay = new IntDisplayDelegate( ONCOMMANDENUM ) ;
            __context__.SourceCodeLine = 231;
            // Blocks until the framework finishes initializing, so DEVICEID and ENDPOINTID hold
            // their configured values when they are read on the next line.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 232;
            // The cluster is started once with both parameter values; nothing in this class calls
            // Initialise again, so a changed parameter takes effect only after a restart.
            G_CLUSTER.Initialise(DEVICEID  .Value, ENDPOINTID  .Value) ; 
            
            
        }
        catch (Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        }
        
    /// <summary>
    /// LogosSplusInitialize Method
    /// </summary>
    public override void LogosSplusInitialize()
    {
        // The NVRAM object is built first because it is needed by PopulateCustomAttributeList and
        // the NVRAM assignment at the end of this method.
        _SplusNVRAM = new SplusNVRAM(this);
        
        // Each signal is constructed with its index and then added to the list under that same
        // index, which is how the base class finds the signal for that index.
        LOCK = new Crestron.Logos.SplusObjects.DigitalInput( LOCK__DigitalInput__, this );
        m_DigitalInputList.Add( LOCK__DigitalInput__, LOCK );
        
        UNLOCK = new Crestron.Logos.SplusObjects.DigitalInput( UNLOCK__DigitalInput__, this );
        m_DigitalInputList.Add( UNLOCK__DigitalInput__, UNLOCK );
        
        TOGGLE = new Crestron.Logos.SplusObjects.DigitalInput( TOGGLE__DigitalInput__, this );
        m_DigitalInputList.Add( TOGGLE__DigitalInput__, TOGGLE );
        
        UNLOCKWITHTIMEOUT = new Crestron.Logos.SplusObjects.DigitalInput( UNLOCKWITHTIMEOUT__DigitalInput__, this );
        m_DigitalInputList.Add( UNLOCKWITHTIMEOUT__DigitalInput__, UNLOCKWITHTIMEOUT );
        
        SETPINCODE = new Crestron.Logos.SplusObjects.DigitalInput( SETPINCODE__DigitalInput__, this );
        m_DigitalInputList.Add( SETPINCODE__DigitalInput__, SETPINCODE );
        
        CLEARPINCODE = new Crestron.Logos.SplusObjects.DigitalInput( CLEARPINCODE__DigitalInput__, this );
        m_DigitalInputList.Add( CLEARPINCODE__DigitalInput__, CLEARPINCODE );
        
        CLEARALLPINCODES = new Crestron.Logos.SplusObjects.DigitalInput( CLEARALLPINCODES__DigitalInput__, this );
        m_DigitalInputList.Add( CLEARALLPINCODES__DigitalInput__, CLEARALLPINCODES );
        
        ACTUATORENABLED_FB = new Crestron.Logos.SplusObjects.DigitalOutput( ACTUATORENABLED_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( ACTUATORENABLED_FB__DigitalOutput__, ACTUATORENABLED_FB );
        
        SUPPORTS_NORMALOPERATINGMODE_FB = new Crestron.Logos.SplusObjects.DigitalOutput( SUPPORTS_NORMALOPERATINGMODE_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( SUPPORTS_NORMALOPERATINGMODE_FB__DigitalOutput__, SUPPORTS_NORMALOPERATINGMODE_FB );
        
        SUPPORTS_VACATIONOPERATINGMODE_FB = new Crestron.Logos.SplusObjects.DigitalOutput( SUPPORTS_VACATIONOPERATINGMODE_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( SUPPORTS_VACATIONOPERATINGMODE_FB__DigitalOutput__, SUPPORTS_VACATIONOPERATINGMODE_FB );
        
        SUPPORTS_PRIVACYOPERATINGMODE_FB = new Crestron.Logos.SplusObjects.DigitalOutput( SUPPORTS_PRIVACYOPERATINGMODE_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( SUPPORTS_PRIVACYOPERATINGMODE_FB__DigitalOutput__, SUPPORTS_PRIVACYOPERATINGMODE_FB );
        
        SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB = new Crestron.Logos.SplusObjects.DigitalOutput( SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB__DigitalOutput__, SUPPORTS_NOREMOTELOCKUNLOCKMODE_FB );
        
        SUPPORTS_PASSAGEMODE_FB = new Crestron.Logos.SplusObjects.DigitalOutput( SUPPORTS_PASSAGEMODE_FB__DigitalOutput__, this );
        m_DigitalOutputList.Add( SUPPORTS_PASSAGEMODE_FB__DigitalOutput__, SUPPORTS_PASSAGEMODE_FB );
        
        TIMEOUT__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( TIMEOUT__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( TIMEOUT__POUND____AnalogSerialInput__, TIMEOUT__POUND__ );
        
        USERID__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( USERID__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( USERID__POUND____AnalogSerialInput__, USERID__POUND__ );
        
        USERSTATUS__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( USERSTATUS__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( USERSTATUS__POUND____AnalogSerialInput__, USERSTATUS__POUND__ );
        
        USERTYPE__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( USERTYPE__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( USERTYPE__POUND____AnalogSerialInput__, USERTYPE__POUND__ );
        
        PINSLOT__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( PINSLOT__POUND____AnalogSerialInput__, this );
        m_AnalogInputList.Add( PINSLOT__POUND____AnalogSerialInput__, PINSLOT__POUND__ );
        
        LOCKSTATE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( LOCKSTATE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( LOCKSTATE_FB__POUND____AnalogSerialOutput__, LOCKSTATE_FB__POUND__ );
        
        AUTORELOCKTIME_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( AUTORELOCKTIME_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( AUTORELOCKTIME_FB__POUND____AnalogSerialOutput__, AUTORELOCKTIME_FB__POUND__ );
        
        LOCKTYPE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( LOCKTYPE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( LOCKTYPE_FB__POUND____AnalogSerialOutput__, LOCKTYPE_FB__POUND__ );
        
        DOORSTATE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( DOORSTATE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( DOORSTATE_FB__POUND____AnalogSerialOutput__, DOORSTATE_FB__POUND__ );
        
        OPENPERIOD_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( OPENPERIOD_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( OPENPERIOD_FB__POUND____AnalogSerialOutput__, OPENPERIOD_FB__POUND__ );
        
        OPERATINGMODE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( OPERATINGMODE_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( OPERATINGMODE_FB__POUND____AnalogSerialOutput__, OPERATINGMODE_FB__POUND__ );
        
        COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
        m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
        
        // PINCODE holds at most 100 characters, which caps the length of any PIN passed to the
        // cluster commands.
        PINCODE = new Crestron.Logos.SplusObjects.StringInput( PINCODE__AnalogSerialInput__, 100, this );
        m_StringInputList.Add( PINCODE__AnalogSerialInput__, PINCODE );
        
        COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
        m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
        
        // Parameters are registered like signals but in m_ParameterList, under indices 10 and 11.
        DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
        m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
        
        ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
        m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
        
        
        // Each command input gets exactly one handler on its push event; no release events are
        // registered, so a falling edge does nothing.
        LOCK.OnDigitalPush.Add( new InputChangeHandlerWrapper( LOCK_OnPush_0, false ) );
        UNLOCK.OnDigitalPush.Add( new InputChangeHandlerWrapper( UNLOCK_OnPush_1, false ) );
        TOGGLE.OnDigitalPush.Add( new InputChangeHandlerWrapper( TOGGLE_OnPush_2, false ) );
        UNLOCKWITHTIMEOUT.OnDigitalPush.Add( new InputChangeHandlerWrapper( UNLOCKWITHTIMEOUT_OnPush_3, false ) );
        SETPINCODE.OnDigitalPush.Add( new InputChangeHandlerWrapper( SETPINCODE_OnPush_4, false ) );
        CLEARPINCODE.OnDigitalPush.Add( new InputChangeHandlerWrapper( CLEARPINCODE_OnPush_5, false ) );
        CLEARALLPINCODES.OnDigitalPush.Add( new InputChangeHandlerWrapper( CLEARALLPINCODES_OnPush_6, false ) );
        
        // Called only after every signal and parameter exists.
        _SplusNVRAM.PopulateCustomAttributeList( true );
        
        // Hands the structure to the base class, so its NVRAM property refers to this instance.
        NVRAM = _SplusNVRAM;
        
    }
    
    /// <summary>
    /// LogosSimplSharpInitialize Method
    /// </summary>
    public override void LogosSimplSharpInitialize()
    {
        // Creates the single cluster instance that every handler uses; FunctionMain depends on
        // this having already run.
        G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.DoorLock.SimplDoorLockCluster();
        
        
    }
    
    /// <summary>
    /// Passes the instance name, reference id and string encoding to the base class; all setup is
    /// left to the initialize methods.
    /// </summary>
    public UserModuleClass_DOOR_LOCK_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
    
    //:::::::::::::::::::::::::::::::::::::::::::::::
    //   Test/Debugging functions.  A custom version
    //   of these functions can be added to the user
    //   module if necessary.
    //:::::::::::::::::::::::::::::::::::::::::::::::
    
    
    public int IsNull(object obj)
    { if (obj == null) { return 1; } return 0; }
    
    
     /// <summary>
     /// Wraps CEvent so that each boolean result becomes an int, 1 for true and 0 for false.
     /// </summary>
     public class __CEvent__ : Crestron.SimplSharp.CEvent
    {
        public __CEvent__() { } 
        public void Close() { base.Close(); }
        public int Reset() { return base.Reset() ? 1 : 0; }
        public int Set() { return base.Set() ? 1 : 0; }
        public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; }
    }
    /// <summary>
    /// Wraps CMutex in the same way, returning 1 when WaitForMutex succeeds and 0 when it does not.
    /// </summary>
    public class __CMutex__ : Crestron.SimplSharp.CMutex
    {
        public __CMutex__() { } 
        public void Close() { base.Close(); }
        public void ReleaseMutex() { base.ReleaseMutex(); }
        public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
    }
    
    
}
}
