/*
 * Binds one SIMPL+ module instance to a SimplColourControlCluster and keeps both directions of
 * traffic in one class. The example host calls LogosSplusInitialize, which builds every signal and
 * parameter and hooks the push and release handlers, then LogosSimplSharpInitialize, which creates
 * G_CLUSTER, and then runs FunctionMain, which attaches the feedback callbacks, waits for
 * initialisation to complete and calls Initialise. After that, digital inputs flow inward as
 * cluster calls whose arguments are read from the analog inputs at that moment. Values the cluster
 * reports flow outward through the ONxxx callbacks into the outputs. G_CLUSTER is the only object
 * that both directions share.
 */
using System;
using Amib.Threading.Internal;
using Crestron.Logos.SplusObjects;
using Crestron.SimplSharp;
using Zenvatix.SimplSharp.Matter;
using Zenvatix.SimplSharp.Matter.Clusters.ColourControl;

namespace UserModule_COLOUR_CONTROL_CLUSTER_V1_01
{
    /// <summary>
    /// Glue between the control-logic signals and one SimplColourControlCluster. Each push or
    /// release on a digital input sends one cluster command, built from the analog inputs as they
    /// are at that moment. Values coming back from the cluster are written to the feedback outputs
    /// through the delegates set in FunctionMain.
    /// </summary>
    public class UserModuleClass_COLOUR_CONTROL_CLUSTER_V1_01 : SplusObject
    {
        /// <summary>
        /// These index constants must match the signal order the module declares. Digital inputs,
        /// analog inputs, digital outputs and analog outputs each count from 0 on their own, so
        /// renumbering one of them moves a signal to another pin.
        /// </summary>
        private const uint MOVETOHUE__DigitalInput__ = 0u;
        /// <summary>
        /// Digital input indexes run from 0 to 15 without a gap, one per command input. Each value
        /// is used twice in LogosSplusInitialize, as the index given to the DigitalInput
        /// constructor and as the key passed to m_DigitalInputList.Add, so it must stay unique
        /// among the digital inputs and both uses must name the same constant.
        /// </summary>
        private const uint CYCLEHUEUP__DigitalInput__ = 1u;
        private const uint CYCLEHUEDOWN__DigitalInput__ = 2u;
        private const uint INCREMENTHUE__DigitalInput__ = 3u;
        private const uint DECREMENTHUE__DigitalInput__ = 4u;
        private const uint MOVETOSATURATION__DigitalInput__ = 5u;
        private const uint MOVESATURATIONUP__DigitalInput__ = 6u;
        private const uint MOVESATURATIONDOWN__DigitalInput__ = 7u;
        private const uint INCREMENTSATURATION__DigitalInput__ = 8u;
        private const uint DECREMENTSATURATION__DigitalInput__ = 9u;
        private const uint MOVETOHUEANDSATURATION__DigitalInput__ = 10u;
        /// <summary>
        /// Indexes 11 to 15 are the colour-temperature inputs; 2 and 12 are the only hold-to-move
        /// pairs outside the hue and saturation groups, and their release handlers share one stop
        /// call.
        /// </summary>
        private const uint MOVETOCOLOURTEMPERATURE__DigitalInput__ = 11u;
        private const uint MOVECOLOURTEMPERATUREUP__DigitalInput__ = 12u;
        private const uint MOVECOLOURTEMPERATUREDOWN__DigitalInput__ = 13u;
        private const uint INCREMENTCOLOURTEMPERATURE__DigitalInput__ = 14u;
        private const uint DECREMENTCOLOURTEMPERATURE__DigitalInput__ = 15u;
        /// <summary>
        /// The nine analog inputs take indexes 0 to 8. No change handler is attached to any of
        /// them, so setting one sends nothing to the device; its value waits until a digital input
        /// fires and a handler reads UshortValue.
        /// </summary>
        private const uint HUE__POUND____AnalogSerialInput__ = 0u;
        private const uint SATURATION__POUND____AnalogSerialInput__ = 1u;
        private const uint COLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__ = 2u;
        /// <summary>
        /// DIRECTION# is read only by the MOVETOHUE push handler and passed unchanged to
        /// MoveToHueAsync. No other command, including MOVETOHUEANDSATURATION, uses it.
        /// </summary>
        private const uint DIRECTION__POUND____AnalogSerialInput__ = 3u;
        /// <summary>
        /// TRANSITIONTIME# goes with every move-to and step command, RATE# with every continuous
        /// move and with each stop, and STEPSIZE# only with the increment and decrement commands.
        /// </summary>
        private const uint TRANSITIONTIME__POUND____AnalogSerialInput__ = 4u;
        private const uint RATE__POUND____AnalogSerialInput__ = 5u;
        private const uint STEPSIZE__POUND____AnalogSerialInput__ = 6u;
        /// <summary>
        /// The two mired limits are passed by the colour-temperature move, stop and step commands,
        /// but never by MOVETOCOLOURTEMPERATURE, which sends only the target and the transition
        /// time.
        /// </summary>
        private const uint MINIMUMCOLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__ = 7u;
        private const uint MAXIMUMCOLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__ = 8u;
        /// <summary>
        /// Digital outputs 0 to 3 carry the capability flags. Only the four ONSUPPORTS callbacks
        /// write them, so each stays unchanged until the cluster reports that flag.
        /// </summary>
        private const uint SUPPORTSHUEANDSATURATION_FB__DigitalOutput__ = 0u;
        private const uint SUPPORTSENHANCEDHUE_FB__DigitalOutput__ = 1u;
        private const uint SUPPORTSCOLOURLOOP_FB__DigitalOutput__ = 2u;
        private const uint SUPPORTSCOLOURTEMPERATURE_FB__DigitalOutput__ = 3u;
        /// <summary>
        /// Analog outputs 0 to 7 are written only from the cluster's feedback callbacks. No input
        /// handler writes an output directly, so an output changes only when the cluster reports a
        /// value.
        /// </summary>
        private const uint CURRENTHUE_FB__POUND____AnalogSerialOutput__ = 0u;
        private const uint CURRENTSATURATION_FB__POUND____AnalogSerialOutput__ = 1u;
        private const uint REMAININGTIME_FB__POUND____AnalogSerialOutput__ = 2u;
        private const uint COLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__ = 3u;
        private const uint COLOURMODE_FB__POUND____AnalogSerialOutput__ = 4u;
        private const uint MINCOLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__ = 5u;
        private const uint MAXCOLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__ = 6u;
        private const uint COMMANDRESULT_FB__POUND____AnalogSerialOutput__ = 7u;
        /// <summary>
        /// The string output takes index 8, the next value after the analog outputs 0 to 7. The two
        /// command-result outputs therefore never share an index.
        /// </summary>
        private const uint COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__ = 8u;
        /// <summary>
        /// Parameters are numbered 10 and 11, apart from the signal indexes. DEVICEID and
        /// ENDPOINTID are only read once, when the cluster is initialised in FunctionMain.
        /// </summary>
        private const uint DEVICEID__Parameter__ = 10u;
        private const uint ENDPOINTID__Parameter__ = 11u;

        /// <summary>
        /// Each signal field stays null until LogosSplusInitialize builds it, so nothing may use a
        /// signal before that call. The names also matter outside this class: the example host
        /// finds these fields through reflection and shows __POUND__ as # and __DOLLAR__ as $, so
        /// HUE__POUND__ is typed there as HUE#, and renaming a field changes the name the host
        /// accepts.
        /// </summary>
        private DigitalInput MOVETOHUE;
        private DigitalInput CYCLEHUEUP;
        private DigitalInput CYCLEHUEDOWN;
        private DigitalInput INCREMENTHUE;
        private DigitalInput DECREMENTHUE;
        private DigitalInput MOVETOSATURATION;
        private DigitalInput MOVESATURATIONUP;
        private DigitalInput MOVESATURATIONDOWN;
        private DigitalInput INCREMENTSATURATION;
        private DigitalInput DECREMENTSATURATION;
        private DigitalInput MOVETOHUEANDSATURATION;
        private DigitalInput MOVETOCOLOURTEMPERATURE;
        private DigitalInput MOVECOLOURTEMPERATUREUP;
        private DigitalInput MOVECOLOURTEMPERATUREDOWN;
        private DigitalInput INCREMENTCOLOURTEMPERATURE;
        private DigitalInput DECREMENTCOLOURTEMPERATURE;
        private AnalogInput HUE__POUND__;
        private AnalogInput SATURATION__POUND__;
        private AnalogInput COLOURTEMPERATUREMIREDS__POUND__;
        private AnalogInput DIRECTION__POUND__;
        private AnalogInput TRANSITIONTIME__POUND__;
        private AnalogInput RATE__POUND__;
        private AnalogInput STEPSIZE__POUND__;
        private AnalogInput MINIMUMCOLOURTEMPERATUREMIREDS__POUND__;
        private AnalogInput MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__;
        private DigitalOutput SUPPORTSHUEANDSATURATION_FB;
        private DigitalOutput SUPPORTSENHANCEDHUE_FB;
        private DigitalOutput SUPPORTSCOLOURLOOP_FB;
        private DigitalOutput SUPPORTSCOLOURTEMPERATURE_FB;
        private AnalogOutput CURRENTHUE_FB__POUND__;
        private AnalogOutput CURRENTSATURATION_FB__POUND__;
        private AnalogOutput REMAININGTIME_FB__POUND__;
        private AnalogOutput COLOURTEMPERATUREMIREDS_FB__POUND__;
        private AnalogOutput COLOURMODE_FB__POUND__;
        private AnalogOutput MINCOLOURTEMPERATUREMIREDS_FB__POUND__;
        private AnalogOutput MAXCOLOURTEMPERATUREMIREDS_FB__POUND__;
        private AnalogOutput COMMANDRESULT_FB__POUND__;
        /// <summary>
        /// The only string signal. It is not written through a Value property like the other
        /// outputs; ONCOMMANDRESULT casts it to CrestronString and calls UpdateValue.
        /// </summary>
        private StringOutput COMMANDRESULT_FB__DOLLAR__;
        /// <summary>
        /// Both parameters must hold their final values before FunctionMain passes its
        /// initialisation wait. The example host sets them after LogosSimplSharpInitialize and
        /// before it starts the FunctionMain thread, which meets that order.
        /// </summary>
        private UShortParameter DEVICEID;
        private UShortParameter ENDPOINTID;

        /// <summary>
        /// Created in LogosSimplSharpInitialize and used by every handler and by FunctionMain. Its
        /// delegates must be set before Initialise so that the first feedback it reports reaches an
        /// output.
        /// </summary>
        private SimplColourControlCluster G_CLUSTER;
        /// <summary>
        /// Created first in LogosSplusInitialize and handed to the base NVRAM property at its end.
        /// </summary>
        private SplusNVRAM _SplusNVRAM;

        /// <summary>
        /// Pattern shared by all input handlers. The inner catch hands any exception to
        /// ObjectCatchHandler so a failing command does not end the module. The outer finally
        /// always passes signalArgs to ObjectFinallyHandler, even if the catch handler itself
        /// throws.
        /// </summary>
        private object MOVETOHUE_OnPush_0(object __EventInfo__)
        {
            // The cast sits outside both try blocks so that signalArgs is in scope for the
            // finally. If the argument were not a SignalEventArgs, the cast would throw before
            // either block was entered, and neither ObjectCatchHandler nor ObjectFinallyHandler
            // would run.
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    // Each handler takes its execution context from the event arguments, then sets
                    // SourceCodeLine to a value no other handler or callback in this class uses
                    // (106 here), before making its single cluster call.
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 106;
                    // Hue, direction and transition time are read when the push happens. Changing
                    // those inputs afterwards does not alter a command that has already been sent.
                    G_CLUSTER.MoveToHueAsync(HUE__POUND__.UshortValue, DIRECTION__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    // Only exceptions thrown while the call is being made reach this catch. The
                    // value returned by the Async call is not awaited, so the handler ends without
                    // waiting for the device; any outcome the cluster reports comes back later
                    // through CommandResultDisplay and CommandEnumDisplay.
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            // Every handler returns the module itself, whether its call succeeded or went to
            // ObjectCatchHandler.
            return this;
        }

        /// <summary>
        /// Hold-to-move: the push starts a continuous hue change at RATE#, and the release handler
        /// below stops it. An input that never sees a release leaves the movement running until the
        /// cluster ends it.
        /// </summary>
        private object CYCLEHUEUP_OnPush_1(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 111;
                    // Example: with RATE# at 10, a push calls CycleHueUpAsync(10), and the
                    // matching release calls StopHueAsync with whatever RATE# holds then.
                    G_CLUSTER.CycleHueUpAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Attached to OnDigitalRelease in LogosSplusInitialize, so it runs when CYCLEHUEUP goes
        /// low. The example host's bare pulse fires push and release back to back, which starts and
        /// stops the movement at once.
        /// </summary>
        private object CYCLEHUEUP_OnRelease_2(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 116;
                    // The stop command is given the current RATE# value as well. If RATE# changes
                    // while the input is held, the stop carries the new value, not the one used to
                    // start.
                    G_CLUSTER.StopHueAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Mirror of the CYCLEHUEUP push; only the called method differs, and RATE# is read in the
        /// same way at the moment of the push.
        /// </summary>
        private object CYCLEHUEDOWN_OnPush_3(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 121;
                    G_CLUSTER.CycleHueDownAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Shares StopHueAsync with the CYCLEHUEUP release. Releasing either direction stops any
        /// hue movement, whatever its direction.
        /// </summary>
        private object CYCLEHUEDOWN_OnRelease_4(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 126;
                    G_CLUSTER.StopHueAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Step commands have a push handler only. Each push sends one step of STEPSIZE# over
        /// TRANSITIONTIME#, and holding the input does not repeat it.
        /// </summary>
        private object INCREMENTHUE_OnPush_5(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 131;
                    // Example: STEPSIZE# 20 and TRANSITIONTIME# 5 give IncrementHueAsync(20, 5). A
                    // second push sends another call with the values the inputs hold then.
                    G_CLUSTER.IncrementHueAsync(STEPSIZE__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object DECREMENTHUE_OnPush_6(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 136;
                    // Takes exactly the same two inputs as INCREMENTHUE, so the up and down steps
                    // always share STEPSIZE# and TRANSITIONTIME#; one cannot be given a different
                    // step size from the other without new inputs.
                    G_CLUSTER.DecrementHueAsync(STEPSIZE__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVETOSATURATION_OnPush_7(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 141;
                    // Unlike MoveToHueAsync, the saturation move takes no DIRECTION# value, only
                    // the target from SATURATION# and the transition time.
                    G_CLUSTER.MoveToSaturationAsync(SATURATION__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Saturation follows the same push-to-start and release-to-stop pattern as hue. Both
        /// directions are stopped by StopSaturationAsync.
        /// </summary>
        private object MOVESATURATIONUP_OnPush_8(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 146;
                    G_CLUSTER.MoveSaturationUpAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVESATURATIONUP_OnRelease_9(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 151;
                    // RATE# is read again at release, as in the hue stop, so the stop carries
                    // whatever value RATE# holds at that moment.
                    G_CLUSTER.StopSaturationAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVESATURATIONDOWN_OnPush_10(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 157;
                    // Same as the MOVESATURATIONUP push apart from the method called. Both
                    // directions receive the same RATE# value unless it is changed between pushes.
                    G_CLUSTER.MoveSaturationDownAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVESATURATIONDOWN_OnRelease_11(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 162;
                    G_CLUSTER.StopSaturationAsync(RATE__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object INCREMENTSATURATION_OnPush_12(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 167;
                    // Example: STEPSIZE# 15 and TRANSITIONTIME# 0 give
                    // IncrementSaturationAsync(15, 0). A zero is passed as is; nothing in this
                    // class substitutes a default for any input.
                    G_CLUSTER.IncrementSaturationAsync(STEPSIZE__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object DECREMENTSATURATION_OnPush_13(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 172;
                    G_CLUSTER.DecrementSaturationAsync(STEPSIZE__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Sends hue and saturation in one command, reading both inputs at the same instant. Two
        /// separate pushes could instead leave the light between the two values.
        /// </summary>
        private object MOVETOHUEANDSATURATION_OnPush_14(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 177;
                    // Example: HUE# 120, SATURATION# 200 and TRANSITIONTIME# 10 give
                    // MoveToHueAndSaturationAsync(120, 200, 10). DIRECTION# is not passed here,
                    // unlike the hue-only move.
                    G_CLUSTER.MoveToHueAndSaturationAsync(HUE__POUND__.UshortValue, SATURATION__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVETOCOLOURTEMPERATURE_OnPush_15(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 182;
                    // Only the target mireds and the transition time are passed; the MINIMUM and
                    // MAXIMUM inputs play no part in this command, even though the
                    // colour-temperature move and step commands send them.
                    G_CLUSTER.MoveToColourTemperatureAsync(COLOURTEMPERATUREMIREDS__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// The colour-temperature move also passes the MINIMUM and MAXIMUM mired inputs. The
        /// cluster receives the limits with the command, so they must be set before the push.
        /// </summary>
        private object MOVECOLOURTEMPERATUREUP_OnPush_16(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 187;
                    // Example: RATE# 5 with limits 153 and 500 gives
                    // MoveColourTemperatureUpAsync(5, 153, 500). Leaving both limit inputs
                    // untouched passes whatever they currently hold, with no check that minimum is
                    // below maximum.
                    G_CLUSTER.MoveColourTemperatureUpAsync(RATE__POUND__.UshortValue, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVECOLOURTEMPERATUREUP_OnRelease_17(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 192;
                    // The stop passes the same three inputs as the move that started it. Both UP
                    // and DOWN releases use this same stop call.
                    G_CLUSTER.StopColourTemperatureAsync(RATE__POUND__.UshortValue, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVECOLOURTEMPERATUREDOWN_OnPush_18(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 197;
                    // Same three inputs in the same order as the UP move, read at the time of this
                    // push.
                    G_CLUSTER.MoveColourTemperatureDownAsync(RATE__POUND__.UshortValue, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object MOVECOLOURTEMPERATUREDOWN_OnRelease_19(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 202;
                    G_CLUSTER.StopColourTemperatureAsync(RATE__POUND__.UshortValue, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// The colour-temperature step passes step size, transition time and both mired limits. The
        /// limits are read when the push happens, as with the other inputs.
        /// </summary>
        private object INCREMENTCOLOURTEMPERATURE_OnPush_20(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 207;
                    // Example: STEPSIZE# 25, TRANSITIONTIME# 10 and limits 153 and 500 give
                    // IncrementColourTemperatureAsync(25, 10, 153, 500).
                    G_CLUSTER.IncrementColourTemperatureAsync(STEPSIZE__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        private object DECREMENTCOLOURTEMPERATURE_OnPush_21(object __EventInfo__)
        {
            var signalArgs = (SignalEventArgs)__EventInfo__;
            try
            {
                try
                {
                    SplusExecutionContext context = SplusThreadStartCode(signalArgs);
                    context.SourceCodeLine = 212;
                    // Takes the same four inputs in the same order as the increment. All four are
                    // ushort, so swapping two arguments here would still compile while sending the
                    // wrong values to the cluster.
                    G_CLUSTER.DecrementColourTemperatureAsync(STEPSIZE__POUND__.UshortValue, TRANSITIONTIME__POUND__.UshortValue, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__.UshortValue);
                }
                catch (Exception ex)
                {
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler(signalArgs);
            }
            return this;
        }

        /// <summary>
        /// Feedback callback, assigned as CurrentHueDisplay in FunctionMain and called by the
        /// cluster. It uses the delegate-thread start code, not the signal one, because there is no
        /// input event behind it. It copies the value to the output unchanged.
        /// </summary>
        public void ONCURRENTHUE(ushort CURRENTHUE)
        {
            // The callbacks have a finally but no catch, unlike the input handlers. An exception
            // from the output write leaves this method and reaches whichever cluster code made the
            // call, after ObjectFinallyHandler has run.
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 217;
                CURRENTHUE_FB__POUND__.Value = CURRENTHUE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Same shape as ONCURRENTHUE; the reported saturation reaches CURRENTSATURATION_FB#
        /// unchanged, with no scaling or range check.
        /// </summary>
        public void ONCURRENTSATURATION(ushort CURRENTSATURATION)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 222;
                CURRENTSATURATION_FB__POUND__.Value = CURRENTSATURATION;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Whatever remaining time the cluster reports is copied as is. This method neither counts
        /// down nor clears the output, so it changes only when the cluster calls again.
        /// </summary>
        public void ONREMAININGTIME(ushort REMAININGTIME)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 227;
                REMAININGTIME_FB__POUND__.Value = REMAININGTIME;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Writes the feedback output, which is a separate signal from the COLOURTEMPERATUREMIREDS#
        /// input; reporting a value here does not change what the next command reads from that
        /// input.
        /// </summary>
        public void ONCOLOURTEMPERATUREMIREDS(ushort COLOURTEMPERATUREMIREDS)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 232;
                COLOURTEMPERATUREMIREDS_FB__POUND__.Value = COLOURTEMPERATUREMIREDS;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// The mode number is passed through untranslated; this class attaches no meaning to any
        /// value.
        /// </summary>
        public void ONCOLOURMODE(ushort COLOURMODE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 237;
                COLOURMODE_FB__POUND__.Value = COLOURMODE;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// The reported limits go only to outputs. They do not feed back into the MINIMUM and
        /// MAXIMUM inputs, so colour-temperature commands keep sending whatever those inputs hold.
        /// </summary>
        public void ONMINCOLOURTEMPERATUREMIREDS(ushort MINCOLOURTEMPERATUREMIREDS)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 242;
                MINCOLOURTEMPERATUREMIREDS_FB__POUND__.Value = MINCOLOURTEMPERATUREMIREDS;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONMAXCOLOURTEMPERATUREMIREDS(ushort MAXCOLOURTEMPERATUREMIREDS)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 247;
                MAXCOLOURTEMPERATUREMIREDS_FB__POUND__.Value = MAXCOLOURTEMPERATUREMIREDS;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// The ushort received here is written straight to a digital output. The same applies to
        /// the other three SUPPORTS callbacks.
        /// </summary>
        public void ONSUPPORTSHUESATURATION(ushort SUPPORTED)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 252;
                SUPPORTSHUEANDSATURATION_FB.Value = SUPPORTED;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONSUPPORTSENHANCEDHUE(ushort SUPPORTED)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 257;
                SUPPORTSENHANCEDHUE_FB.Value = SUPPORTED;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONSUPPORTSCOLOURLOOP(ushort SUPPORTED)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 262;
                SUPPORTSCOLOURLOOP_FB.Value = SUPPORTED;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONSUPPORTSCOLOURTEMPERATURE(ushort SUPPORTED)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 267;
                SUPPORTSCOLOURTEMPERATURE_FB.Value = SUPPORTED;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Writes the result message to the string output. The numeric form of the result arrives
        /// separately through ONCOMMANDENUM, so the two outputs are updated by two independent
        /// calls.
        /// </summary>
        public void ONCOMMANDRESULT(SimplSharpString RESULTMESSAGE)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 272;
                ((CrestronString)COMMANDRESULT_FB__DOLLAR__).UpdateValue(((object)RESULTMESSAGE).ToString());
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        public void ONCOMMANDENUM(ushort ENUM)
        {
            try
            {
                SplusExecutionContext context = SplusSimplSharpDelegateThreadStartCode();
                context.SourceCodeLine = 277;
                COMMANDRESULT_FB__POUND__.Value = ENUM;
            }
            finally
            {
                ObjectFinallyHandler();
            }
        }

        /// <summary>
        /// Startup order matters here. All feedback delegates are attached first, then the module
        /// waits for initialisation to complete, and only then is the cluster initialised with the
        /// parameter values. Any value the cluster reports during Initialise then already has an
        /// output to go to.
        /// </summary>
        public override object FunctionMain(object __obj__)
        {
            try
            {
                try
                {
                    // The example host runs this method on its own background thread, because the
                    // wait below blocks until the host has placed every module and called
                    // InitializationComplete on each.
                    SplusExecutionContext context = SplusFunctionMainStartCode();
                    context.SourceCodeLine = 288;
                    // CurrentHueDisplay is bound to ONCURRENTHUE, which writes CURRENTHUE_FB#;
                    // each assignment below pairs one Display property with one callback of this
                    // object in the same way.
                    G_CLUSTER.CurrentHueDisplay = new IntDisplayDelegate(ONCURRENTHUE);
                    context.SourceCodeLine = 289;
                    G_CLUSTER.CurrentSaturationDisplay = new IntDisplayDelegate(ONCURRENTSATURATION);
                    context.SourceCodeLine = 290;
                    G_CLUSTER.RemainingTimeDisplay = new IntDisplayDelegate(ONREMAININGTIME);
                    context.SourceCodeLine = 291;
                    G_CLUSTER.ColourTemperatureMiredsDisplay = new IntDisplayDelegate(ONCOLOURTEMPERATUREMIREDS);
                    context.SourceCodeLine = 292;
                    G_CLUSTER.ColourModeDisplay = new IntDisplayDelegate(ONCOLOURMODE);
                    context.SourceCodeLine = 293;
                    G_CLUSTER.MinColourTemperatureMiredsDisplay = new IntDisplayDelegate(ONMINCOLOURTEMPERATUREMIREDS);
                    context.SourceCodeLine = 294;
                    G_CLUSTER.MaxColourTemperatureMiredsDisplay = new IntDisplayDelegate(ONMAXCOLOURTEMPERATUREMIREDS);
                    context.SourceCodeLine = 295;
                    G_CLUSTER.SupportsHueSaturationDisplay = new IntDisplayDelegate(ONSUPPORTSHUESATURATION);
                    context.SourceCodeLine = 296;
                    G_CLUSTER.SupportsEnhancedHueDisplay = new IntDisplayDelegate(ONSUPPORTSENHANCEDHUE);
                    context.SourceCodeLine = 297;
                    G_CLUSTER.SupportsColourLoopDisplay = new IntDisplayDelegate(ONSUPPORTSCOLOURLOOP);
                    context.SourceCodeLine = 298;
                    G_CLUSTER.SupportsColourTemperatureDisplay = new IntDisplayDelegate(ONSUPPORTSCOLOURTEMPERATURE);

                    context.SourceCodeLine = 300;
                    // The result text uses a StringDisplayDelegate, the only delegate here that is
                    // not an IntDisplayDelegate, because ONCOMMANDRESULT takes a SimplSharpString.
                    G_CLUSTER.CommandResultDisplay = new StringDisplayDelegate(ONCOMMANDRESULT);
                    context.SourceCodeLine = 301;
                    G_CLUSTER.CommandEnumDisplay = new IntDisplayDelegate(ONCOMMANDENUM);
                    context.SourceCodeLine = 303;
                    // Initialise reads DEVICEID and ENDPOINTID, so it must come after this wait.
                    // Moving it earlier could send values that are not yet settled.
                    WaitForInitializationComplete();
                    context.SourceCodeLine = 304;
                    // Example: the example host placement lamp=002:3:1 sets DEVICEID to 3 and
                    // ENDPOINTID to 1, so this calls Initialise(3, 1).
                    G_CLUSTER.Initialise(DEVICEID.Value, ENDPOINTID.Value);
                }
                catch (Exception ex)
                {
                    // An exception from any assignment above skips the rest of the block, so a
                    // failure before the last line leaves Initialise uncalled while the input
                    // handlers stay attached and keep calling G_CLUSTER.
                    ObjectCatchHandler(ex);
                }
            }
            finally
            {
                ObjectFinallyHandler();
            }
            // Returns its argument unchanged; the example host passes null.
            return __obj__;
        }

        /// <summary>
        /// Builds every signal object and registers it under its index constant, then attaches the
        /// handlers. Only inputs with a continuous movement get a release handler. The others act
        /// on push alone.
        /// </summary>
        public override void LogosSplusInitialize()
        {
            // The NVRAM structure is created first but handed to the base NVRAM property only at
            // the end, after PopulateCustomAttributeList.
            _SplusNVRAM = new SplusNVRAM(this);

            // Each signal is built with its index constant and this module, then added to the
            // matching list under the same constant. Both uses must name the same constant,
            // otherwise the list key and the signal's own index disagree.
            MOVETOHUE = new DigitalInput(MOVETOHUE__DigitalInput__, this);
            m_DigitalInputList.Add(MOVETOHUE__DigitalInput__, MOVETOHUE);
            CYCLEHUEUP = new DigitalInput(CYCLEHUEUP__DigitalInput__, this);
            m_DigitalInputList.Add(CYCLEHUEUP__DigitalInput__, CYCLEHUEUP);
            CYCLEHUEDOWN = new DigitalInput(CYCLEHUEDOWN__DigitalInput__, this);
            m_DigitalInputList.Add(CYCLEHUEDOWN__DigitalInput__, CYCLEHUEDOWN);
            INCREMENTHUE = new DigitalInput(INCREMENTHUE__DigitalInput__, this);
            m_DigitalInputList.Add(INCREMENTHUE__DigitalInput__, INCREMENTHUE);
            DECREMENTHUE = new DigitalInput(DECREMENTHUE__DigitalInput__, this);
            m_DigitalInputList.Add(DECREMENTHUE__DigitalInput__, DECREMENTHUE);
            MOVETOSATURATION = new DigitalInput(MOVETOSATURATION__DigitalInput__, this);
            m_DigitalInputList.Add(MOVETOSATURATION__DigitalInput__, MOVETOSATURATION);
            MOVESATURATIONUP = new DigitalInput(MOVESATURATIONUP__DigitalInput__, this);
            m_DigitalInputList.Add(MOVESATURATIONUP__DigitalInput__, MOVESATURATIONUP);
            MOVESATURATIONDOWN = new DigitalInput(MOVESATURATIONDOWN__DigitalInput__, this);
            m_DigitalInputList.Add(MOVESATURATIONDOWN__DigitalInput__, MOVESATURATIONDOWN);
            INCREMENTSATURATION = new DigitalInput(INCREMENTSATURATION__DigitalInput__, this);
            m_DigitalInputList.Add(INCREMENTSATURATION__DigitalInput__, INCREMENTSATURATION);
            DECREMENTSATURATION = new DigitalInput(DECREMENTSATURATION__DigitalInput__, this);
            m_DigitalInputList.Add(DECREMENTSATURATION__DigitalInput__, DECREMENTSATURATION);
            MOVETOHUEANDSATURATION = new DigitalInput(MOVETOHUEANDSATURATION__DigitalInput__, this);
            m_DigitalInputList.Add(MOVETOHUEANDSATURATION__DigitalInput__, MOVETOHUEANDSATURATION);
            MOVETOCOLOURTEMPERATURE = new DigitalInput(MOVETOCOLOURTEMPERATURE__DigitalInput__, this);
            m_DigitalInputList.Add(MOVETOCOLOURTEMPERATURE__DigitalInput__, MOVETOCOLOURTEMPERATURE);
            MOVECOLOURTEMPERATUREUP = new DigitalInput(MOVECOLOURTEMPERATUREUP__DigitalInput__, this);
            m_DigitalInputList.Add(MOVECOLOURTEMPERATUREUP__DigitalInput__, MOVECOLOURTEMPERATUREUP);
            MOVECOLOURTEMPERATUREDOWN = new DigitalInput(MOVECOLOURTEMPERATUREDOWN__DigitalInput__, this);
            m_DigitalInputList.Add(MOVECOLOURTEMPERATUREDOWN__DigitalInput__, MOVECOLOURTEMPERATUREDOWN);
            INCREMENTCOLOURTEMPERATURE = new DigitalInput(INCREMENTCOLOURTEMPERATURE__DigitalInput__, this);
            m_DigitalInputList.Add(INCREMENTCOLOURTEMPERATURE__DigitalInput__, INCREMENTCOLOURTEMPERATURE);
            DECREMENTCOLOURTEMPERATURE = new DigitalInput(DECREMENTCOLOURTEMPERATURE__DigitalInput__, this);
            m_DigitalInputList.Add(DECREMENTCOLOURTEMPERATURE__DigitalInput__, DECREMENTCOLOURTEMPERATURE);

            SUPPORTSHUEANDSATURATION_FB = new DigitalOutput(SUPPORTSHUEANDSATURATION_FB__DigitalOutput__, this);
            m_DigitalOutputList.Add(SUPPORTSHUEANDSATURATION_FB__DigitalOutput__, SUPPORTSHUEANDSATURATION_FB);
            SUPPORTSENHANCEDHUE_FB = new DigitalOutput(SUPPORTSENHANCEDHUE_FB__DigitalOutput__, this);
            m_DigitalOutputList.Add(SUPPORTSENHANCEDHUE_FB__DigitalOutput__, SUPPORTSENHANCEDHUE_FB);
            SUPPORTSCOLOURLOOP_FB = new DigitalOutput(SUPPORTSCOLOURLOOP_FB__DigitalOutput__, this);
            m_DigitalOutputList.Add(SUPPORTSCOLOURLOOP_FB__DigitalOutput__, SUPPORTSCOLOURLOOP_FB);
            SUPPORTSCOLOURTEMPERATURE_FB = new DigitalOutput(SUPPORTSCOLOURTEMPERATURE_FB__DigitalOutput__, this);
            m_DigitalOutputList.Add(SUPPORTSCOLOURTEMPERATURE_FB__DigitalOutput__, SUPPORTSCOLOURTEMPERATURE_FB);

            // Analog inputs are only constructed and registered; unlike the digital inputs, none
            // of them has a handler added further down.
            HUE__POUND__ = new AnalogInput(HUE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(HUE__POUND____AnalogSerialInput__, HUE__POUND__);
            SATURATION__POUND__ = new AnalogInput(SATURATION__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(SATURATION__POUND____AnalogSerialInput__, SATURATION__POUND__);
            COLOURTEMPERATUREMIREDS__POUND__ = new AnalogInput(COLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(COLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__, COLOURTEMPERATUREMIREDS__POUND__);
            DIRECTION__POUND__ = new AnalogInput(DIRECTION__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(DIRECTION__POUND____AnalogSerialInput__, DIRECTION__POUND__);
            TRANSITIONTIME__POUND__ = new AnalogInput(TRANSITIONTIME__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(TRANSITIONTIME__POUND____AnalogSerialInput__, TRANSITIONTIME__POUND__);
            RATE__POUND__ = new AnalogInput(RATE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(RATE__POUND____AnalogSerialInput__, RATE__POUND__);
            STEPSIZE__POUND__ = new AnalogInput(STEPSIZE__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(STEPSIZE__POUND____AnalogSerialInput__, STEPSIZE__POUND__);
            MINIMUMCOLOURTEMPERATUREMIREDS__POUND__ = new AnalogInput(MINIMUMCOLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(MINIMUMCOLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__, MINIMUMCOLOURTEMPERATUREMIREDS__POUND__);
            MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__ = new AnalogInput(MAXIMUMCOLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__, this);
            m_AnalogInputList.Add(MAXIMUMCOLOURTEMPERATUREMIREDS__POUND____AnalogSerialInput__, MAXIMUMCOLOURTEMPERATUREMIREDS__POUND__);

            CURRENTHUE_FB__POUND__ = new AnalogOutput(CURRENTHUE_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(CURRENTHUE_FB__POUND____AnalogSerialOutput__, CURRENTHUE_FB__POUND__);
            CURRENTSATURATION_FB__POUND__ = new AnalogOutput(CURRENTSATURATION_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(CURRENTSATURATION_FB__POUND____AnalogSerialOutput__, CURRENTSATURATION_FB__POUND__);
            REMAININGTIME_FB__POUND__ = new AnalogOutput(REMAININGTIME_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(REMAININGTIME_FB__POUND____AnalogSerialOutput__, REMAININGTIME_FB__POUND__);
            COLOURTEMPERATUREMIREDS_FB__POUND__ = new AnalogOutput(COLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(COLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__, COLOURTEMPERATUREMIREDS_FB__POUND__);
            COLOURMODE_FB__POUND__ = new AnalogOutput(COLOURMODE_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(COLOURMODE_FB__POUND____AnalogSerialOutput__, COLOURMODE_FB__POUND__);
            MINCOLOURTEMPERATUREMIREDS_FB__POUND__ = new AnalogOutput(MINCOLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(MINCOLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__, MINCOLOURTEMPERATUREMIREDS_FB__POUND__);
            MAXCOLOURTEMPERATUREMIREDS_FB__POUND__ = new AnalogOutput(MAXCOLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(MAXCOLOURTEMPERATUREMIREDS_FB__POUND____AnalogSerialOutput__, MAXCOLOURTEMPERATUREMIREDS_FB__POUND__);
            COMMANDRESULT_FB__POUND__ = new AnalogOutput(COMMANDRESULT_FB__POUND____AnalogSerialOutput__, this);
            m_AnalogOutputList.Add(COMMANDRESULT_FB__POUND____AnalogSerialOutput__, COMMANDRESULT_FB__POUND__);

            COMMANDRESULT_FB__DOLLAR__ = new StringOutput(COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, this);
            m_StringOutputList.Add(COMMANDRESULT_FB__DOLLAR____AnalogSerialOutput__, COMMANDRESULT_FB__DOLLAR__);

            // Parameters go to m_ParameterList under 10 and 11. Their values are not set here but
            // by the host before FunctionMain reads them.
            DEVICEID = new UShortParameter(DEVICEID__Parameter__, this);
            m_ParameterList.Add(DEVICEID__Parameter__, DEVICEID);
            ENDPOINTID = new UShortParameter(ENDPOINTID__Parameter__, this);
            m_ParameterList.Add(ENDPOINTID__Parameter__, ENDPOINTID);

            // The handlers are attached last, after every input and output they touch has been
            // created and registered.
            MOVETOHUE.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVETOHUE_OnPush_0), false));
            // Six inputs get a release handler as well as a push handler: CYCLEHUEUP,
            // CYCLEHUEDOWN, MOVESATURATIONUP, MOVESATURATIONDOWN, MOVECOLOURTEMPERATUREUP and
            // MOVECOLOURTEMPERATUREDOWN. The other ten have push handlers only, so releasing them
            // does nothing in this class.
            CYCLEHUEUP.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(CYCLEHUEUP_OnPush_1), false));
            CYCLEHUEUP.OnDigitalRelease.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(CYCLEHUEUP_OnRelease_2), false));
            CYCLEHUEDOWN.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(CYCLEHUEDOWN_OnPush_3), false));
            CYCLEHUEDOWN.OnDigitalRelease.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(CYCLEHUEDOWN_OnRelease_4), false));
            INCREMENTHUE.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(INCREMENTHUE_OnPush_5), false));
            DECREMENTHUE.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(DECREMENTHUE_OnPush_6), false));
            MOVETOSATURATION.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVETOSATURATION_OnPush_7), false));
            MOVESATURATIONUP.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVESATURATIONUP_OnPush_8), false));
            MOVESATURATIONUP.OnDigitalRelease.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVESATURATIONUP_OnRelease_9), false));
            MOVESATURATIONDOWN.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVESATURATIONDOWN_OnPush_10), false));
            MOVESATURATIONDOWN.OnDigitalRelease.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVESATURATIONDOWN_OnRelease_11), false));
            INCREMENTSATURATION.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(INCREMENTSATURATION_OnPush_12), false));
            DECREMENTSATURATION.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(DECREMENTSATURATION_OnPush_13), false));
            MOVETOHUEANDSATURATION.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVETOHUEANDSATURATION_OnPush_14), false));
            MOVETOCOLOURTEMPERATURE.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVETOCOLOURTEMPERATURE_OnPush_15), false));
            MOVECOLOURTEMPERATUREUP.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVECOLOURTEMPERATUREUP_OnPush_16), false));
            MOVECOLOURTEMPERATUREUP.OnDigitalRelease.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVECOLOURTEMPERATUREUP_OnRelease_17), false));
            MOVECOLOURTEMPERATUREDOWN.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVECOLOURTEMPERATUREDOWN_OnPush_18), false));
            MOVECOLOURTEMPERATUREDOWN.OnDigitalRelease.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(MOVECOLOURTEMPERATUREDOWN_OnRelease_19), false));
            INCREMENTCOLOURTEMPERATURE.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(INCREMENTCOLOURTEMPERATURE_OnPush_20), false));
            DECREMENTCOLOURTEMPERATURE.OnDigitalPush.Add(new InputChangeHandlerWrapper(new SmartThreadSPLUSGLobalEventHandler(DECREMENTCOLOURTEMPERATURE_OnPush_21), false));

            // The NVRAM structure declares no fields, so no value of this module is kept in
            // non-volatile memory.
            _SplusNVRAM.PopulateCustomAttributeList(true);
            NVRAM = _SplusNVRAM;
        }

        /// <summary>
        /// Creates the cluster object that FunctionMain later wires up and initialises.
        /// </summary>
        public override void LogosSimplSharpInitialize()
        {
            // The example host calls this after LogosSplusInitialize and before starting
            // FunctionMain, so G_CLUSTER exists by the time FunctionMain sets its delegates. A
            // push arriving before this call would meet a null G_CLUSTER, and the resulting
            // exception would go to ObjectCatchHandler.
            G_CLUSTER = new SimplColourControlCluster();
        }

        /// <summary>
        /// Only passes its arguments to SplusObject; no signal or cluster exists yet. The example
        /// host passes the placement name as both InstanceName and ReferenceID, with ASCII
        /// encoding.
        /// </summary>
        public UserModuleClass_COLOUR_CONTROL_CLUSTER_V1_01(string InstanceName, string ReferenceID, CrestronStringEncoding nEncodingType)
            : base(InstanceName, ReferenceID, nEncodingType)
        {
        }

        /// <summary>
        /// Returns 1 for null and 0 otherwise, an integer result that module logic can test.
        /// </summary>
        public int IsNull(object obj)
        {
            return obj == null ? 1 : 0;
        }

        /// <summary>
        /// Static, so one instance is shared by every object of this class in the process.
        /// </summary>
        private static CCriticalSection g_criticalSection = new CCriticalSection();

        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
            public SplusNVRAM(SplusObject __caller__) : base(__caller__)
            {
            }
        }

        /// <summary>
        /// Wrapper that turns each bool result of CEvent into 1 or 0. For Wait, 1 means the event
        /// was signalled within timeOutInMs and 0 means it was not.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__()
            {
            }

            public new void Close()
            {
                base.Close();
            }

            /// <summary>
            /// `new` hides the base method instead of overriding it, so these int versions run only
            /// when the caller's variable is typed __CEvent__; through a CEvent reference the bool
            /// versions run.
            /// </summary>
            public new int Reset()
            {
                return base.Reset() ? 1 : 0;
            }

            public new int Set()
            {
                return base.Set() ? 1 : 0;
            }

            public new int Wait(int timeOutInMs)
            {
                return base.Wait(timeOutInMs) ? 1 : 0;
            }
        }

        /// <summary>
        /// Same conversion for CMutex. WaitForMutex reports 1 when the wait returns true and 0
        /// otherwise.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__()
            {
            }

            /// <summary>
            /// Close and ReleaseMutex only forward to the base class; they return nothing, so there
            /// is no result to convert.
            /// </summary>
            public new void Close()
            {
                base.Close();
            }

            public new void ReleaseMutex()
            {
                base.ReleaseMutex();
            }

            /// <summary>
            /// As with __CEvent__, `new` hides CMutex.WaitForMutex, so a reference typed CMutex
            /// still gets the bool result.
            /// </summary>
            public new int WaitForMutex()
            {
                return base.WaitForMutex() ? 1 : 0;
            }
        }
    }
}
