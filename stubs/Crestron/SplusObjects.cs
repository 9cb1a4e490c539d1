// Stand-in for the SIMPL+ runtime (Crestron.Logos.SplusObjects, SplusLibrary) that a Crestron
// processor gives compiled SIMPL+ modules: the module base class, its signals and parameters.
// Inputs run their handlers when the host sets them, outputs keep their values and tell the host
// through SplusObject.OutputChanged, and WaitForInitializationComplete waits for the host's
// InitializationComplete call.
using System;
using System.Collections.Generic;
using System.Threading;
using Amib.Threading.Internal;
using Crestron.SimplSharp;

namespace Crestron.Logos.SplusObjects
{
    public enum CrestronStringEncoding
    {
        eEncodingASCII,
    }

    public class SplusExecutionContext
    {
        public int SourceCodeLine { get; set; }
    }

    public class SignalEventArgs : EventArgs
    {
        public SignalEventArgs(object signal) { Signal = signal; }

        public object Signal { get; }
        public int SourceCodeLine { get; set; }
    }

    public class InputChangeHandlerWrapper
    {
        /// <summary>
        /// runInSeparateThread is ignored in this stub, so InputChangeHandlers.Run calls each
        /// handler in turn on the host thread that called SetValue, and a slow handler holds up the
        /// ones after it; the Crestron runtime can run a handler given this flag on a separate
        /// thread.
        /// </summary>
        public InputChangeHandlerWrapper(SmartThreadSPLUSGLobalEventHandler handler, bool runInSeparateThread)
        {
            Handler = handler;
        }

        internal SmartThreadSPLUSGLobalEventHandler Handler { get; }
    }

    public class InputChangeHandlers
    {
        private readonly List<InputChangeHandlerWrapper> _handlers = new List<InputChangeHandlerWrapper>();

        public void Add(InputChangeHandlerWrapper wrapper) => _handlers.Add(wrapper);

        internal void Run(object signal)
        {
            foreach (var wrapper in _handlers)
                wrapper.Handler(new SignalEventArgs(signal));
        }
    }

    public abstract class SplusSignal
    {
        protected SplusSignal(uint number, SplusObject owner)
        {
            Number = number;
            Owner = owner;
        }

        public uint Number { get; }
        public SplusObject Owner { get; }
    }

    public class DigitalInput : SplusSignal
    {
        public DigitalInput(uint number, SplusObject owner) : base(number, owner) { }

        public ushort Value { get; private set; }
        public InputChangeHandlers OnDigitalPush { get; } = new InputChangeHandlers();
        public InputChangeHandlers OnDigitalRelease { get; } = new InputChangeHandlers();

        /// <summary>Called by the host: a rising edge runs the push handlers, a falling edge the release handlers.</summary>
        public void SetValue(bool high)
        {
            var wasHigh = Value != 0;
            Value = (ushort)(high ? 1 : 0);
            if (high && !wasHigh)
                OnDigitalPush.Run(this);
            else if (!high && wasHigh)
                OnDigitalRelease.Run(this);
        }
    }

    public class AnalogInput : SplusSignal
    {
        public AnalogInput(uint number, SplusObject owner) : base(number, owner) { }

        public ushort UshortValue { get; private set; }
        public InputChangeHandlers OnAnalogChange { get; } = new InputChangeHandlers();

        /// <summary>Called by the host: stores the value and runs the change handlers.</summary>
        public void SetValue(ushort value)
        {
            UshortValue = value;
            OnAnalogChange.Run(this);
        }
    }

    public class StringInput : SplusSignal
    {
        private readonly int _maxLength;
        private string _text = "";

        public StringInput(uint number, int maxLength, SplusObject owner) : base(number, owner) { _maxLength = maxLength; }

        /// <summary>Called by the host: the text is cut to the input's length.</summary>
        public void SetValue(string text) => _text = text.Length > _maxLength ? text.Substring(0, _maxLength) : text;

        public override string ToString() => _text;
    }

    public class DigitalOutput : SplusSignal
    {
        private int _value;

        public DigitalOutput(uint number, SplusObject owner) : base(number, owner) { }

        public int Value
        {
            get => _value;
            set { _value = value != 0 ? 1 : 0; Owner.NotifyOutput(this, _value.ToString()); }
        }
    }

    public class AnalogOutput : SplusSignal
    {
        private ushort _value;

        public AnalogOutput(uint number, SplusObject owner) : base(number, owner) { }

        public ushort Value
        {
            get => _value;
            set { _value = value; Owner.NotifyOutput(this, value.ToString()); }
        }
    }

    public class CrestronString
    {
        private readonly int _maxLength;
        private string _text = "";

        public CrestronString(int maxLength, SplusObject owner) : this(CrestronStringEncoding.eEncodingASCII, maxLength, owner) { }

        public CrestronString(CrestronStringEncoding encoding, int maxLength, SplusObject owner)
        {
            _maxLength = maxLength;
            Owner = owner;
        }

        protected SplusObject Owner { get; }

        public void UpdateValue(string text)
        {
            text = text ?? "";
            _text = text.Length > _maxLength ? text.Substring(0, _maxLength) : text;
            Changed();
        }

        public void UpdateValue(CrestronString text) => UpdateValue(text.ToString());

        protected virtual void Changed() { }

        public override string ToString() => _text;
    }

    public class StringOutput : CrestronString
    {
        public StringOutput(uint number, SplusObject owner) : base(ushort.MaxValue, owner) { Number = number; }

        public uint Number { get; }

        protected override void Changed() => Owner.NotifyOutput(this, ToString());
    }

    public class UShortParameter : SplusSignal
    {
        public UShortParameter(uint number, SplusObject owner) : base(number, owner) { }

        /// <summary>Set by the host from the SIMPL program's parameter value before FunctionMain.</summary>
        public ushort Value { get; set; }
    }

    public class InOutArray<T> where T : class
    {
        private readonly T[] _items;

        public InOutArray(int count, SplusObject owner) { _items = new T[count + 1]; }

        public T this[int index] { get => _items[index]; set => _items[index] = value; }
        public T this[uint index] { get => _items[index]; set => _items[index] = value; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SplusStructAttribute : Attribute
    {
        public SplusStructAttribute(int size, bool isNvram, bool isPacked) { }
    }

    public class SplusStructureBase
    {
        public SplusStructureBase(SplusObject owner) { }

        /// <summary>
        /// Empty in this stub, so nothing is kept for members marked NVRAM and their values start
        /// afresh on every run; on a Crestron processor, nonvolatile variables keep their values
        /// across restarts.
        /// </summary>
        public void PopulateCustomAttributeList(bool isNvram) { }
    }

    public abstract class SplusObject
    {
        private readonly ManualResetEventSlim _initialised = new ManualResetEventSlim(false);

        protected SplusObject(string instanceName, string referenceId, CrestronStringEncoding encoding)
        {
            InstanceName = instanceName;
        }

        public string InstanceName { get; }
        public SplusStructureBase NVRAM { get; set; }

        public Dictionary<uint, DigitalInput> m_DigitalInputList { get; } = new Dictionary<uint, DigitalInput>();
        public Dictionary<uint, AnalogInput> m_AnalogInputList { get; } = new Dictionary<uint, AnalogInput>();
        public Dictionary<uint, StringInput> m_StringInputList { get; } = new Dictionary<uint, StringInput>();
        public Dictionary<uint, DigitalOutput> m_DigitalOutputList { get; } = new Dictionary<uint, DigitalOutput>();
        public Dictionary<uint, AnalogOutput> m_AnalogOutputList { get; } = new Dictionary<uint, AnalogOutput>();
        public Dictionary<uint, StringOutput> m_StringOutputList { get; } = new Dictionary<uint, StringOutput>();
        public Dictionary<uint, UShortParameter> m_ParameterList { get; } = new Dictionary<uint, UShortParameter>();

        /// <summary>Raised with the output and its new value whenever the module sets an output.</summary>
        public event Action<object, string> OutputChanged;

        internal void NotifyOutput(object signal, string value) => OutputChanged?.Invoke(signal, value);

        public virtual object FunctionMain(object obj) => obj;
        public virtual void LogosSplusInitialize() { }
        public virtual void LogosSimplSharpInitialize() { }

        /// <summary>Called by the host once the whole program has been initialised.</summary>
        public void InitializationComplete() => _initialised.Set();

        protected void WaitForInitializationComplete() => _initialised.Wait();

        protected SplusExecutionContext SplusThreadStartCode(SignalEventArgs args) => new SplusExecutionContext();
        protected SplusExecutionContext SplusThreadStartCode(object eventInfo) => new SplusExecutionContext();
        protected SplusExecutionContext SplusSimplSharpDelegateThreadStartCode() => new SplusExecutionContext();
        protected SplusExecutionContext SplusFunctionMainStartCode() => new SplusExecutionContext();

        protected void ObjectCatchHandler(Exception e) => ErrorLog.Error(InstanceName + ": " + e);
        protected void ObjectFinallyHandler() { }
        protected void ObjectFinallyHandler(SignalEventArgs args) { }
    }
}

namespace Crestron.Logos { }
namespace Crestron.Logos.SplusObjects.DigitalInputInterlock { }
namespace Crestron.Logos.SplusObjects.DigitalOutputInterlock { }
namespace Crestron.Logos.SplusObjects.BufferInputInterlock { }

namespace Crestron.Logos.SplusLibrary
{
    public static class Functions
    {
        public static bool TestForTrue(int value) => value != 0;
        public static int BoolToInt(bool value) => value ? 1 : 0;
        public static string ToString(SimplSharpString value) => value.ToString();
    }
}

namespace Amib.Threading { }

namespace Amib.Threading.Internal
{
    public delegate object SmartThreadSPLUSGLobalEventHandler(object eventInfo);
}

namespace SSMono.IO { }
namespace SSMono.Text { }
namespace SSMono.Text.RegularExpressions { }
namespace SSMono.Timers { }
namespace SSMono.Collections { }
