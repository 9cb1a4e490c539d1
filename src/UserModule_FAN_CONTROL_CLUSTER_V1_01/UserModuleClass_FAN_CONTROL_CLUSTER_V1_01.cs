/*
 * Connects a SIMPL program to a Matter fan-control cluster object. A push on FANSTEP reads the
 * direction, wrap and lowest-off inputs at that moment and sends them to the cluster as a step
 * command. The cluster reports state back through ten delegates that FunctionMain points at the
 * On* methods, and each method copies its value onto one output. LogosSimplSharpInitialize creates
 * G_CLUSTER, LogosSplusInitialize builds and registers the signals, and FunctionMain wires the
 * delegates, waits for initialization, then calls Initialise with the DEVICEID and ENDPOINTID
 * parameters.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;
using Zenvatix.SimplSharp.Matter;

namespace UserModule_FAN_CONTROL_CLUSTER_V1_01
{
    /// <summary>
    /// Holds one instance's signals and its own cluster object, so several module instances can
    /// each drive a different device or endpoint.
    /// </summary>
    public class UserModuleClass_FAN_CONTROL_CLUSTER_V1_01 : SplusObject
    {
        /// <summary>
        /// Static, so a single lock object is shared by every instance in the process rather than
        /// one per module.
        /// </summary>
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        /// <summary>
        /// Each index is passed to its signal's constructor and is also the key under which
        /// LogosSplusInitialize stores that signal, so the two uses must stay paired. Digital
        /// inputs are numbered 0 to 2 and the analog input is 0.
        /// </summary>
        private const uint FANSTEP__DigitalInput__ = 0;
        private const uint WRAP__DigitalInput__ = 1;
        private const uint LOWESTOFFVALUE__DigitalInput__ = 2;
        private const uint DIRECTION__POUND____AnalogSerialInput__ = 0;
        /// <summary>
        /// The analog outputs take indices 0 to 8, and the string output below continues the same
        /// sequence at 9.
        /// </summary>
        private const uint FANMODE_FB__POUND____AnalogSerialOutput__ = 0;
        private const uint FANMODESEQUENCE_FB__POUND____AnalogSerialOutput__ = 1;
        private const uint PERCENTSETTING_FB__POUND____AnalogSerialOutput__ = 2;
        private const uint PERCENTCURRENT_FB__POUND____AnalogSerialOutput__ = 3;
        private const uint SPEEDMAX_FB__POUND____AnalogSerialOutput__ = 4;
        private const uint SPEEDSETTING_FB__POUND____AnalogSerialOutput__ = 5;
        private const uint SPEEDCURRENT_FB__POUND____AnalogSerialOutput__ = 6;
        private const uint AIRFLOWDIRECTION_FB__POUND____AnalogSerialOutput__ = 7;
        private const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 8;
        private const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 9;
        /// <summary>
        /// The parameters continue the numbering after the outputs, at 10 and 11.
        /// </summary>
        private const uint DEVICEID__Parameter__ = 10;
        private const uint ENDPOINTID__Parameter__ = 11;
        
        Crestron.Logos.SplusObjects.DigitalInput FANSTEP;
        Crestron.Logos.SplusObjects.DigitalInput WRAP;
        Crestron.Logos.SplusObjects.DigitalInput LOWESTOFFVALUE;
        Crestron.Logos.SplusObjects.AnalogInput DIRECTION__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput FANMODE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput FANMODESEQUENCE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput PERCENTSETTING_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput PERCENTCURRENT_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput SPEEDMAX_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput SPEEDSETTING_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput SPEEDCURRENT_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput AIRFLOWDIRECTION_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput COMMANDRESULT_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput COMMANDRESULT_FB__DOLLAR__;
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        /// <summary>
        /// Stays null until LogosSimplSharpInitialize runs. FunctionMain dereferences it to wire
        /// the delegates, and the FANSTEP handler calls it, so both depend on that method having
        /// run first.
        /// </summary>
        Zenvatix.SimplSharp.Matter.Clusters.FanControl.SimplFanControlCluster G_CLUSTER;
        /// <summary>
        /// Refers to an NVRAM structure that declares no fields, so no value is kept across
        /// restarts.
        /// </summary>
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Runs on each rising edge of FANSTEP. Any exception goes to ObjectCatchHandler instead of
        /// escaping, and ObjectFinallyHandler gets the same event args whether or not the call
        /// failed.
        /// </summary>
        private object FANSTEP_OnPush_0(object __EventInfo__)
        {
            SignalEventArgs __args__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__args__);
                __context__.SourceCodeLine = 99;
                // The other three inputs are sampled only here, so they must be set before FANSTEP
                // is pushed. WRAP and LOWESTOFFVALUE are digital, so Value passes 0 or 1, and
                // DIRECTION's raw analog value is forwarded without a range check.
                G_CLUSTER . StepCommandAsync ( DIRECTION__POUND__  .UshortValue , WRAP  .Value , LOWESTOFFVALUE  .Value ) ; 
                
            }
            catch (Exception __e__)
            {
                ObjectCatchHandler(__e__);
            }
            finally
            {
                ObjectFinallyHandler(__args__);
            }
            return this;
        }
        
    /// <summary>
    /// Called by the cluster through FanModeDisplay. With try and finally but no catch, an
    /// exception still runs ObjectFinallyHandler and then returns to the cluster's calling code
    /// instead of being absorbed here.
    /// </summary>
    public void ONFANMODE ( ushort FANMODE ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 104;
            FANMODE_FB__POUND__ . Value = FANMODE ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Mirrors the fan mode sequence onto its output unchanged, following the same try and finally
    /// pattern as ONFANMODE.
    /// </summary>
    public void ONFANMODESEQUENCE ( ushort FANMODESEQUENCE ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 109;
            FANMODESEQUENCE_FB__POUND__ . Value = FANMODESEQUENCE ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Copies the percent setting straight through, with no scaling or clamping of the ushort.
    /// </summary>
    public void ONPERCENTSETTING ( ushort PERCENTSETTING ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 114;
            PERCENTSETTING_FB__POUND__ . Value = PERCENTSETTING ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Copies the current percent onto its own output, so the setting and the actual value can be
    /// compared on separate feedback signals.
    /// </summary>
    public void ONPERCENTCURRENT ( ushort PERCENTCURRENT ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 119;
            PERCENTCURRENT_FB__POUND__ . Value = PERCENTCURRENT ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Forwards the maximum speed. Nothing here compares it with the speed setting or speed current
    /// values.
    /// </summary>
    public void ONSPEEDMAX ( ushort SPEEDMAX ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 124;
            SPEEDMAX_FB__POUND__ . Value = SPEEDMAX ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Mirrors the speed setting onto its output unchanged.
    /// </summary>
    public void ONSPEEDSETTING ( ushort SPEEDSETTING ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 129;
            SPEEDSETTING_FB__POUND__ . Value = SPEEDSETTING ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Mirrors the current speed onto its output unchanged.
    /// </summary>
    public void ONSPEEDCURRENT ( ushort SPEEDCURRENT ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 134;
            SPEEDCURRENT_FB__POUND__ . Value = SPEEDCURRENT ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Mirrors the airflow direction feedback. This output is separate from the DIRECTION input,
    /// which only feeds the step command.
    /// </summary>
    public void ONAIRFLOWDIRECTION ( ushort AIRFLOWDIRECTION ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 139;
            AIRFLOWDIRECTION_FB__POUND__ . Value = AIRFLOWDIRECTION ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Receives the text result of a command and pushes it to the string output with UpdateValue.
    /// The numeric code for the same result arrives separately through ONCOMMANDENUM.
    /// </summary>
    public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 144;
            COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE + ""  ) ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Puts the command result code on the analog output, alongside the text written by
    /// ONCOMMANDRESULT.
    /// </summary>
    public void ONCOMMANDENUM ( ushort ENUM ) 
        { 
        try 
            { 
            SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
            __context__.SourceCodeLine = 149;
            COMMANDRESULT_FB__POUND__ . Value = ENUM ; 
            
            
            }
            
            finally
            { 
            ObjectFinallyHandler();
            }
            
        }
        
    /// <summary>
    /// Assigns all ten display delegates before Initialise, so values the cluster reports once it
    /// is initialised already have a method to reach. Moving Initialise above these assignments
    /// would leave the delegates unset at that point.
    /// </summary>
    public override object FunctionMain (  object __obj__ ) 
        { 
        try
            {
            SplusExecutionContext __context__ = SplusFunctionMainStartCode();
            __context__.SourceCodeLine = 160;
            G_CLUSTER . FanModeDisplay = new IntDisplayDelegate( ONFANMODE ) ; 
            __context__.SourceCodeLine = 161;
            G_CLUSTER . FanModeSequenceDisplay = new IntDisplayDelegate( ONFANMODESEQUENCE ) ; 
            __context__.SourceCodeLine = 162;
            G_CLUSTER . PercentSettingDisplay = new IntDisplayDelegate( ONPERCENTSETTING ) ; 
            __context__.SourceCodeLine = 163;
            G_CLUSTER . PercentCurrentDisplay = new IntDisplayDelegate( ONPERCENTCURRENT ) ; 
            __context__.SourceCodeLine = 164;
            G_CLUSTER . SpeedMaxDisplay = new IntDisplayDelegate( ONSPEEDMAX ) ; 
            __context__.SourceCodeLine = 165;
            G_CLUSTER . SpeedSettingDisplay = new IntDisplayDelegate( ONSPEEDSETTING ) ; 
            __context__.SourceCodeLine = 166;
            G_CLUSTER . SpeedCurrentDisplay = new IntDisplayDelegate( ONSPEEDCURRENT ) ; 
            __context__.SourceCodeLine = 167;
            G_CLUSTER . AirflowDirectionDisplay = new IntDisplayDelegate( ONAIRFLOWDIRECTION ) ; 
            __context__.SourceCodeLine = 169;
            // The only delegate of the string kind. The other nine are integer display delegates.
            G_CLUSTER . CommandResultDisplay = new StringDisplayDelegate( ONCOMMANDRESULT ) ; 
            __context__.SourceCodeLine = 170;
            G_CLUSTER . CommandEnumDisplay = new IntDisplayDelegate( ONCOMMANDENUM ) ; 
            __context__.SourceCodeLine = 172;
            
            // Blocks here, so the two parameter values below are read only after the module's
            // initialization has finished.
            WaitForInitializationComplete ( ) ; 
            __context__.SourceCodeLine = 173;
            // Called last, with both parameters as ushorts, once every delegate is in place.
            G_CLUSTER . Initialise ( DEVICEID  .Value , ENDPOINTID  .Value ) ; 
            
            
            }
            catch (Exception __e__)
            {
                // Catches failures from the delegate wiring or from Initialise, including a null
                // G_CLUSTER if it was never created.
                ObjectCatchHandler(__e__);
            }
            finally
            {
            ObjectFinallyHandler();
            }
            return __obj__;
        }
        
    /// <summary>
    /// Builds every signal and parameter and registers each one in its list under the same index it
    /// was constructed with. Only FANSTEP gets an event handler, so changes to WRAP, LOWESTOFFVALUE
    /// or DIRECTION by themselves trigger nothing.
    /// </summary>
    public override void LogosSplusInitialize()
        {
            _SplusNVRAM = new SplusNVRAM( this ); 
            
            FANSTEP = new Crestron.Logos.SplusObjects.DigitalInput( FANSTEP__DigitalInput__, this );
            m_DigitalInputList.Add( FANSTEP__DigitalInput__, FANSTEP );
            
            WRAP = new Crestron.Logos.SplusObjects.DigitalInput( WRAP__DigitalInput__, this );
            m_DigitalInputList.Add( WRAP__DigitalInput__, WRAP );
            
            LOWESTOFFVALUE = new Crestron.Logos.SplusObjects.DigitalInput( LOWESTOFFVALUE__DigitalInput__, this );
            m_DigitalInputList.Add( LOWESTOFFVALUE__DigitalInput__, LOWESTOFFVALUE );
            
            DIRECTION__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( DIRECTION__POUND____AnalogSerialInput__, this );
            m_AnalogInputList.Add( DIRECTION__POUND____AnalogSerialInput__, DIRECTION__POUND__ );
            
            FANMODE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( FANMODE_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( FANMODE_FB__POUND____AnalogSerialOutput__, FANMODE_FB__POUND__ );
            
            FANMODESEQUENCE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( FANMODESEQUENCE_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( FANMODESEQUENCE_FB__POUND____AnalogSerialOutput__, FANMODESEQUENCE_FB__POUND__ );
            
            PERCENTSETTING_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( PERCENTSETTING_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( PERCENTSETTING_FB__POUND____AnalogSerialOutput__, PERCENTSETTING_FB__POUND__ );
            
            PERCENTCURRENT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( PERCENTCURRENT_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( PERCENTCURRENT_FB__POUND____AnalogSerialOutput__, PERCENTCURRENT_FB__POUND__ );
            
            SPEEDMAX_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( SPEEDMAX_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( SPEEDMAX_FB__POUND____AnalogSerialOutput__, SPEEDMAX_FB__POUND__ );
            
            SPEEDSETTING_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( SPEEDSETTING_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( SPEEDSETTING_FB__POUND____AnalogSerialOutput__, SPEEDSETTING_FB__POUND__ );
            
            SPEEDCURRENT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( SPEEDCURRENT_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( SPEEDCURRENT_FB__POUND____AnalogSerialOutput__, SPEEDCURRENT_FB__POUND__ );
            
            AIRFLOWDIRECTION_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( AIRFLOWDIRECTION_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( AIRFLOWDIRECTION_FB__POUND____AnalogSerialOutput__, AIRFLOWDIRECTION_FB__POUND__ );
            
            COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
            m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
            
            COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
            m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
            
            DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
            m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
            
            ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
            m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
            
            // Connects FANSTEP's push event to FANSTEP_OnPush_0. The handler only runs once this
            // registration has been made.
            FANSTEP.OnDigitalPush.Add( new InputChangeHandlerWrapper( FANSTEP_OnPush_0, false ) );
            
            _SplusNVRAM.PopulateCustomAttributeList( true );
            
            // Exposes the empty NVRAM structure through the base class's NVRAM member.
            NVRAM = _SplusNVRAM;
            
        }
        
    /// <summary>
    /// The only place G_CLUSTER is assigned, with a fresh cluster object for this instance.
    /// </summary>
    public override void LogosSimplSharpInitialize()
        {
            
            
            G_CLUSTER  = new Zenvatix.SimplSharp.Matter.Clusters.FanControl.SimplFanControlCluster();
            
        }
        
    /// <summary>
    /// Passes the instance name, reference ID and string encoding to the base class and does no
    /// other work. Signals are built later, in LogosSplusInitialize.
    /// </summary>
    public UserModuleClass_FAN_CONTROL_CLUSTER_V1_01 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}
        
        
    /// <summary>
    /// Declares no members, so the structure holds nothing beyond what the base type provides.
    /// </summary>
    [SplusStructAttribute(-1, true, false)]
    public class SplusNVRAM : SplusStructureBase
    {
    
        public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        
    }
    
    
    /// <summary>
    /// Gives a null test as an integer, returning 1 for null and 0 otherwise, instead of a bool.
    /// </summary>
    public int IsNull( object obj )
    {
        return (obj == null) ? 1 : 0;
    }
    
    
    /// <summary>
    /// Wraps CEvent so that Reset, Set and Wait return 1 or 0 instead of bool. These are hidden
    /// with new rather than overridden, so the int forms apply only when the object is called
    /// through this type.
    /// </summary>
    public class __CEvent__ : CEvent
    { 
        public __CEvent__() : base() {}
        public new void Close() { base.Close(); }
        public new int Reset() { return base.Reset () ? 1 : 0; }
        public new int Set() { return base.Set () ? 1 : 0; }
        public new int Wait( int timeOutInMs ) { return base.Wait ( timeOutInMs ) ? 1 : 0; }
    }
    
    /// <summary>
    /// Wraps CMutex in the same way, with WaitForMutex returning 1 on success and 0 otherwise. The
    /// hiding with new again applies only when calls go through this type.
    /// </summary>
    public class __CMutex__ : CMutex
    { 
        public __CMutex__() : base() {}
        public new void Close() { base.Close(); }
        public new void ReleaseMutex() { base.ReleaseMutex(); }
        public new int WaitForMutex() { return base.WaitForMutex () ? 1 : 0; }
    }
}
}
