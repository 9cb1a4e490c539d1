/*
 * Callback signatures for signalling an event, a ushort value or a SimplSharpString message.
 */
using Crestron.SimplSharp;

namespace Zenvatix.SimplSharp.Matter;

public delegate void EventDisplayDelegate();

public delegate void IntDisplayDelegate(ushort value);

public delegate void StringDisplayDelegate(SimplSharpString message);
