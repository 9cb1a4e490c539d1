using System;
using System.Threading.Tasks;
using Zenvatix.Matter.Shared;

namespace Zenvatix.Matter.Core.Utilities
{
    /// <summary>
    /// Runs a commissioning step again when it throws or gives null, with a growing delay between
    /// tries; the last failure is thrown to the caller.
    /// </summary>
    public static class RetryHelper
    {
        private const string MOD = "Matter/RetryHelper";
        private const int MAX_ATTEMPTS = 3;
        private const int BASE_DELAY_MS = 500;

        public static async Task<T> RetryAsync<T>(Func<Task<T>> action, string label)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    T result = await action();
                    if (result != null)
                        return result;
                    if (attempt == MAX_ATTEMPTS)
                        throw new Exception($"{label} failed after {MAX_ATTEMPTS} attempts");
                    Logger.Warning(MOD, nameof(RetryAsync), $"{label} attempt {attempt} gave no result");
                }
                catch (Exception e) when (attempt < MAX_ATTEMPTS)
                {
                    Logger.Warning(MOD, nameof(RetryAsync), $"{label} attempt {attempt} failed: {e.Message}");
                }
                await Task.Delay(BASE_DELAY_MS * attempt);
            }
        }
    }
}
