using System;
using System.Threading;
using System.Threading.Tasks;

namespace Zenvatix.Matter.Shared
{
    /// <summary>
    /// Static retry policies for common Matter operations
    /// </summary>
    public static class RetryPolicies
    {
        /// <summary>
        /// Retry policy for network operations (3 retries, starting at 1s)
        /// </summary>
        public static readonly RetryPolicy NetworkRetry = new RetryPolicy(
            maxRetries: 3,
            initialDelay: TimeSpan.FromSeconds(1),
            maxDelay: TimeSpan.FromSeconds(10),
            backoffMultiplier: 2.0
        );

        /// <summary>
        /// Retry policy for mDNS service initialization (5 retries, fast retry)
        /// </summary>
        public static readonly RetryPolicy MdnsInitialisationRetry = new RetryPolicy(
            maxRetries: 5,
            initialDelay: TimeSpan.FromMilliseconds(500),
            maxDelay: TimeSpan.FromSeconds(5),
            backoffMultiplier: 1.5
        );

        /// <summary>
        /// Retry policy for device validation (2 retries, very fast)
        /// </summary>
        public static readonly RetryPolicy DeviceValidationRetry = new RetryPolicy(
            maxRetries: 2,
            initialDelay: TimeSpan.FromMilliseconds(100),
            maxDelay: TimeSpan.FromSeconds(1),
            backoffMultiplier: 2.0
        );
    }

    /// <summary>
    /// Configurable retry policy implementation
    /// </summary>
    public class RetryPolicy
    {
        private int _maxRetries = 3;
        private TimeSpan _initialDelay = TimeSpan.FromSeconds(1);
        private TimeSpan _maxDelay = TimeSpan.FromSeconds(30);
        private double _backoffMultiplier = 2.0;

        public RetryPolicy() { }

        public RetryPolicy(
            int maxRetries,
            TimeSpan initialDelay,
            TimeSpan maxDelay,
            double backoffMultiplier
        )
        {
            MaxRetries = maxRetries;
            InitialDelay = initialDelay;
            MaxDelay = maxDelay;
            BackoffMultiplier = backoffMultiplier;
        }

        /// <summary>
        /// Maximum number of retry attempts
        /// </summary>
        public int MaxRetries
        {
            get => _maxRetries;
            set => _maxRetries = value;
        }

        /// <summary>
        /// Initial delay before first retry
        /// </summary>
        public TimeSpan InitialDelay
        {
            get => _initialDelay;
            set => _initialDelay = value;
        }

        /// <summary>
        /// Maximum delay between retries
        /// </summary>
        public TimeSpan MaxDelay
        {
            get => _maxDelay;
            set => _maxDelay = value;
        }

        /// <summary>
        /// Multiplier for exponential backoff
        /// </summary>
        public double BackoffMultiplier
        {
            get => _backoffMultiplier;
            set => _backoffMultiplier = value;
        }

        /// <summary>
        /// Execute an operation with retry policy
        /// </summary>
        /// <typeparam name="T">Return type of the operation</typeparam>
        /// <param name="operation">The operation to execute</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="shouldRetry">Optional predicate to determine if exception should trigger retry; by default network and mDNS initialisation failures are retried</param>
        /// <returns>Result of the operation</returns>
        public async Task<T> ExecuteAsync<T>(
            Func<Task<T>> operation,
            CancellationToken cancellationToken = default,
            Func<Exception, bool> shouldRetry = null
        )
        {
            var attempt = 0;
            Exception lastException = null;

            if (shouldRetry == null)
            {
                shouldRetry = ex =>
                    ex is MatterNetworkException || ex is MatterMdnsInitialisationException;
            }

            while (attempt <= MaxRetries)
            {
                try
                {
                    return await operation();
                }
                catch (Exception ex) when (attempt < MaxRetries)
                {
                    lastException = ex;

                    // Check if we should retry this exception
                    if (!shouldRetry(ex))
                    {
                        throw;
                    }

                    attempt++;

                    // Calculate exponential backoff: InitialDelay * BackoffMultiplier^(attempt-1), capped at MaxDelay
                    var delay = TimeSpan.FromMilliseconds(
                        InitialDelay.TotalMilliseconds * Math.Pow(BackoffMultiplier, attempt - 1)
                    );
                    if (delay > MaxDelay)
                    {
                        delay = MaxDelay;
                    }

                    await Task.Delay(delay, cancellationToken); // Wait before retry
                }
                catch
                {
                    // Exception is not retriable or we've exhausted retries
                    throw;
                }
            }

            throw lastException
                ?? new MatterException($"Operation failed after {MaxRetries} retries");
        }

        /// <summary>
        /// Execute an operation (no return value) with retry policy
        /// </summary>
        /// <param name="operation">The operation to execute</param>
        /// <param name="cancellationToken">Cancellation token</param>
        /// <param name="shouldRetry">Optional predicate to determine if exception should trigger retry</param>
        /// <returns>Task representing the operation</returns>
        public async Task ExecuteAsync(
            Func<Task> operation,
            CancellationToken cancellationToken = default,
            Func<Exception, bool> shouldRetry = null
        )
        {
            await ExecuteAsync<bool>(
                async () =>
                {
                    await operation();
                    return true;
                },
                cancellationToken,
                shouldRetry
            );
        }
    }
}
