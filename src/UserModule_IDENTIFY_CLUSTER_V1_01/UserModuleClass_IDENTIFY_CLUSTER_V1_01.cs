/*
 * Connects a SIMPL+ module's signals to an external Identify-cluster object held in G_CLUSTER. A
 * rising edge on IDENTIFY or TRIGGEREFFECT sends an asynchronous command carrying the current
 * value of the matching analog input. The cluster reports back through four delegates that
 * FUNCTIONMAIN assigns, and each delegate copies its value onto one output. At startup,
 * LogosSplusInitialize builds the signals and registers the push handlers, and
 * LogosSimplSharpInitialize creates G_CLUSTER. FunctionMain then attaches the callbacks, waits for
 * initialization to finish and calls Initialise with the DEVICEID and ENDPOINTID parameters.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusObjects;

namespace UserModule_IDENTIFY_CLUSTER_V1_01
{
    public class UserModuleClass_IDENTIFY_CLUSTER_V1_01 : Crestron.Logos.SplusObjects.SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        /// <summary>
        /// Only push events are registered on these inputs, so releasing them does nothing.
        /// </summary>
        Crestron.Logos.SplusObjects.DigitalInput IDENTIFY;
        Crestron.Logos.SplusObjects.DigitalInput TRIGGEREFFECT;
        /// <summary>
        /// These analog inputs are read only when a push arrives, so changing one later sends
        /// nothing until the next push.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogInput IDENTIFYTIME__POUND__;
        Crestron.Logos.SplusObjects.AnalogInput EFFECTID__POUND__;
        /// <summary>
        /// Feedback outputs are written only by the four callbacks below, never by the push
        /// handlers.
        /// </summary>
        Crestron.Logos.SplusObjects.AnalogOutput IDENTIFYTIME_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput IDENTIFYTYPE_FB__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput COMMANDRESULT_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput COMMANDRESULT_FB__DOLLAR__;
        /// <summary>
        /// These parameters are read once, in FUNCTIONMAIN, to initialise the cluster.
        /// </summary>
        UShortParameter DEVICEID;
        UShortParameter ENDPOINTID;
        
        public UserModuleClass_IDENTIFY_CLUSTER_V1_01(string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType) : base(InstanceName, ReferenceID, nEncodingType) 
        {
            
            
        }
        /// <summary>
        /// The structure has no members, yet LogosSplusInitialize still creates it and assigns it
        /// as the module's NVRAM.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base ( __caller__ ) { }
            
            
        }
        
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// This object is created in LogosSimplSharpInitialize and shared by both push handlers and
        /// FUNCTIONMAIN.
        /// </summary>
        Zenvatix.SimplSharp.Matter.Clusters.Identify.SimplIdentifyCluster G_CLUSTER;
        /// <summary>
        /// This runs on a rising edge of IDENTIFY. Any exception goes to ObjectCatchHandler, and
        /// ObjectFinallyHandler runs whether or not the command fails.
        /// </summary>
        object IDENTIFY_OnPush_0( Object __EventInfo__ )
        
            { 
            SignalEventArgs __spEA__ = (SignalEventArgs)__EventInfo__;
            try
            {
                SplusExecutionContext __context__ = SplusThreadStartCode(__spEA__);
                __context__.SourceCodeLine = 100;
                
                    {
                    // The async call's return value is discarded, so any feedback reaches the
                    // module only through the delegates set in FUNCTIONMAIN.
                    G_CLUSTER.  IdentifyCommandAsync ( IDENTIFYTIME__POUND__  .UshortValue) ; 
                    }
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __spEA__ ); }
            return this;
            
        }
        
    /// <summary>
    /// This mirrors IDENTIFY_OnPush_0 but sends the effect ID taken from EFFECTID# at the moment of
    /// the push.
    /// </summary>
    object TRIGGEREFFECT_OnPush_1( Object __EventInfo__ )
    
        { 
        SignalEventArgs __spEA__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__spEA__);
            __context__.SourceCodeLine = 105;
            
                {
                G_CLUSTER.  TriggerEffectCommandAsync ( EFFECTID__POUND__  .UshortValue) ; 
                }
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __spEA__ ); }
        return this;
        
    }
    
/// <summary>
/// The cluster calls this from library code, so it enters an S+ context first. There is no catch
/// block, so an exception passes back to the caller after ObjectFinallyHandler runs.
/// </summary>
public void ONIDENTIFYTIME ( ushort IDENTIFYTIME ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 110;
        IDENTIFYTIME_FB__POUND__  .Value = IDENTIFYTIME ; 
        
        }
        
        finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// This is the same pattern as ONIDENTIFYTIME, writing the reported identify type to its analog
/// output.
/// </summary>
public void ONIDENTIFYTYPE ( ushort IDENTIFYTYPE ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 115;
        IDENTIFYTYPE_FB__POUND__  .Value = IDENTIFYTYPE ; 
        
        }
        
        finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// The SimplSharpString is converted with ToString before it updates the string output.
/// </summary>
public void ONCOMMANDRESULT ( SimplSharpString RESULTMESSAGE ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 120;
        COMMANDRESULT_FB__DOLLAR__  .UpdateValue ( RESULTMESSAGE .ToString() ) ; 
        
        }
        
        finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// The numeric result is sent to its own analog output, separate from the text result above.
/// </summary>
public void ONCOMMANDENUM ( ushort ENUM ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 125;
        COMMANDRESULT_FB__POUND__  .Value = ENUM ; 
        
        }
        
        finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// All four delegates are assigned before Initialise, so any report the cluster makes from then on
/// has an output to land on.
/// </summary>
private void FUNCTIONMAIN (  SplusExecutionContext __context__ ) 
    { 
    __context__.SourceCodeLine = 136;
    G_CLUSTER . IdentifyTimeDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONIDENTIFYTIME ); 
    __context__.SourceCodeLine = 137;
    G_CLUSTER . IdentifyTypeDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONIDENTIFYTYPE ); 
    __context__.SourceCodeLine = 139;
    G_CLUSTER . CommandResultDisplay  = new Zenvatix.SimplSharp.Matter.StringDisplayDelegate( ONCOMMANDRESULT ); 
    __context__.SourceCodeLine = 140;
    G_CLUSTER . CommandEnumDisplay  = new Zenvatix.SimplSharp.Matter.IntDisplayDelegate( ONCOMMANDENUM ); 
    __context__.SourceCodeLine = 142;
    // Parameter values are read only after this wait returns.
    WaitForInitializationComplete ( ) ; 
    __context__.SourceCodeLine = 143;
    // DEVICEID and ENDPOINTID are read only here, so a parameter change after startup does not
    // re-initialise the cluster.
    G_CLUSTER . Initialise ( DEVICEID  .Value, ENDPOINTID  .Value) ; 
    
    }
    
/// <summary>
/// This is the runtime entry point. It opens the main context and runs FUNCTIONMAIN, and any
/// exception goes to ObjectCatchHandler.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    try
        {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        FUNCTIONMAIN ( __context__ ) ; 
        
        }
        
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler(); }
        return __obj__;
        
    }
    
/// <summary>
/// Each signal is built with its index constant and added to its list under that same index, so
/// constructor and key must match.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    
    IDENTIFY = new Crestron.Logos.SplusObjects.DigitalInput( IDENTIFY__DigitalInput__, this );
    m_DigitalInputList.Add( IDENTIFY__DigitalInput__, IDENTIFY );
    
    TRIGGEREFFECT = new Crestron.Logos.SplusObjects.DigitalInput( TRIGGEREFFECT__DigitalInput__, this );
    m_DigitalInputList.Add( TRIGGEREFFECT__DigitalInput__, TRIGGEREFFECT );
    
    IDENTIFYTIME__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( IDENTIFYTIME__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( IDENTIFYTIME__POUND____AnalogSerialInput__, IDENTIFYTIME__POUND__ );
    
    EFFECTID__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( EFFECTID__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( EFFECTID__POUND____AnalogSerialInput__, EFFECTID__POUND__ );
    
    IDENTIFYTIME_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( IDENTIFYTIME_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( IDENTIFYTIME_FB__POUND____AnalogSerialOutput__, IDENTIFYTIME_FB__POUND__ );
    
    IDENTIFYTYPE_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( IDENTIFYTYPE_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( IDENTIFYTYPE_FB__POUND____AnalogSerialOutput__, IDENTIFYTYPE_FB__POUND__ );
    
    COMMANDRESULT_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__ );
    
    COMMANDRESULT_FB__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__ );
    
    DEVICEID = new Crestron.Logos.SplusObjects.UShortParameter( DEVICEID__Parameter__, this );
    m_ParameterList.Add( DEVICEID__Parameter__, DEVICEID );
    
    ENDPOINTID = new Crestron.Logos.SplusObjects.UShortParameter( ENDPOINTID__Parameter__, this );
    m_ParameterList.Add( ENDPOINTID__Parameter__, ENDPOINTID );
    
    
    // Only push (rising-edge) wrappers are added, one for each digital input.
    IDENTIFY.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( IDENTIFY_OnPush_0, false ) );
    TRIGGEREFFECT.OnDigitalPush.Add( new Crestron.Logos.SplusObjects.InputChangeHandlerWrapper( TRIGGEREFFECT_OnPush_1, false ) );
    
    
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// G_CLUSTER is created here, and FUNCTIONMAIN and both push handlers use it.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_CLUSTER = new Zenvatix.SimplSharp.Matter.Clusters.Identify.SimplIdentifyCluster();
    
    
}

/// <summary>
/// Digital inputs, analog inputs and outputs are each numbered from 0. The string output takes
/// index 3 in the output numbering, after the three analog outputs, and the parameters start at 10.
/// </summary>
const uint IDENTIFY__DigitalInput__ = 0;
const uint TRIGGEREFFECT__DigitalInput__ = 1;
const uint IDENTIFYTIME__POUND____AnalogSerialInput__ = 0;
const uint EFFECTID__POUND____AnalogSerialInput__ = 1;
const uint IDENTIFYTIME_FB__POUND____AnalogSerialOutput__ = 0;
const uint IDENTIFYTYPE_FB__POUND____AnalogSerialOutput__ = 1;
const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 2;
const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 3;
const uint DEVICEID__Parameter__ = 10;
const uint ENDPOINTID__Parameter__ = 11;

/// <summary>
/// This thin wrapper turns the bool results of the event calls into 1 or 0 for integer use.
/// </summary>
public class __CEvent__ : CEvent
{
    public __CEvent__() : base() {}
    public void Close() { base.Close(); }
    public int Reset() { return base.Reset() ? 1 : 0; }
    public int Set() { return base.Set() ? 1 : 0; }
    public int Wait( int timeOutInMs ) { return base.Wait( timeOutInMs ) ? 1 : 0; } 
}
/// <summary>
/// This is the same kind of wrapper for the mutex, where WaitForMutex reports success as 1 and
/// failure as 0.
/// </summary>
public class __CMutex__ : CMutex
{
    public __CMutex__() : base() {}
    public void Close() { base.Close(); }
    public void ReleaseMutex() { base.ReleaseMutex(); }
    public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; } 
}
/// <summary>
/// Returns 1 for a null reference and 0 otherwise.
/// </summary>
public int IsNull( object obj ){ return (obj == null) ? 1 : 0; }

}

}
