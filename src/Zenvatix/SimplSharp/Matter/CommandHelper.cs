using System.Collections.Concurrent;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Zenvatix.SimplSharp.Matter
{
    /// <summary>
    /// Spaces out bursts of one command from the program (a slider sending level after level):
    /// each call waits a moment and says whether a newer call of the same command from the same
    /// cluster came in meanwhile, so that only the latest of a burst is sent.
    /// </summary>
    internal static class CommandHelper
    {
        private const int DELAY_MS = 100;
        private static readonly ConcurrentDictionary<(object, string), int> _latest = new ConcurrentDictionary<(object, string), int>();

        /// <summary>True when this call was overtaken by a newer one and its command should be dropped.</summary>
        public static async Task<bool> DelayCommand(object cluster, [CallerMemberName] string command = "")
        {
            int ticket = _latest.AddOrUpdate((cluster, command), 1, (_, last) => last + 1);
            await Task.Delay(DELAY_MS);
            return _latest[(cluster, command)] != ticket;
        }
    }
}
