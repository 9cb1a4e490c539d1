// Stand-in for the Crestron SDK's Crestron.SimplSharp namespace (SimplSharpPro.dll), holding only
// the members this project calls: console and error log write to the process console, and the
// synchronisation types wrap .NET primitives.
using System;
using System.Threading;

namespace Crestron.SimplSharp
{
    public class SimplSharpString
    {
        private readonly string _text;

        public SimplSharpString(string text) { _text = text ?? ""; }

        public static implicit operator SimplSharpString(string text) => new SimplSharpString(text);

        public override string ToString() => _text;
    }

    /// <summary>
    /// This stub's body is empty. Crestron's CCriticalSection provides Enter, Leave and TryEnter
    /// for mutual exclusion.
    /// </summary>
    public class CCriticalSection
    {
    }

    public class CEvent
    {
        private readonly AutoResetEvent _event = new AutoResetEvent(false);

        public void Close() => _event.Close();
        public bool Reset() => _event.Reset();
        public bool Set() => _event.Set();
        public bool Wait(int timeOutInMs) => _event.WaitOne(timeOutInMs);
    }

    public class CMutex
    {
        private readonly SemaphoreSlim _lock = new SemaphoreSlim(1, 1);

        public void Close() => _lock.Dispose();
        public void ReleaseMutex() => _lock.Release();
        public bool WaitForMutex() { _lock.Wait(); return true; }
    }

    public static class CrestronConsole
    {
        public static void PrintLine(string message) => Console.WriteLine(message);
    }

    public static class ErrorLog
    {
        public static void Notice(string message) => Console.WriteLine("Notice: " + message);
        public static void Warn(string message) => Console.WriteLine("Warning: " + message);
        public static void Error(string message) => Console.WriteLine("Error: " + message);
    }
}

namespace Crestron.SimplSharp.CrestronIO { }
namespace Crestron.SimplSharp.CrestronSockets { }
