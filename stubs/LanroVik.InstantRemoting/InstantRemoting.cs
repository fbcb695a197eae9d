// Stand-in for the maker's LanroVik.InstantRemoting library and its Instant Remoting service, which
// are not available. It works in process only: a listener registers a handler under a service
// name, and a client call to that name runs that handler and returns what it computed.
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;

namespace BrivaRia.LanroVik.InstantRemoting
{
    public sealed class InstantRemotingClient
    {
        private static readonly ConcurrentDictionary<string, Func<string, Task<string>>> Listeners =
            new ConcurrentDictionary<string, Func<string, Task<string>>>(StringComparer.Ordinal);

        private InstantRemotingClient(Guid? accountId)
        {
            AccountId = accountId;
        }

        public Guid? AccountId { get; }

        public bool IsClosed { get; private set; }

        /// <summary>Opens a client for an account; the account's API key is required.</summary>
        public static Task<InstantRemotingClient> CreateForAccountAsync(Guid accountId, string apiKey, CancellationToken? cancellationToken = null)
        {
            cancellationToken?.ThrowIfCancellationRequested();
            if (string.IsNullOrEmpty(apiKey))
            {
                throw new ArgumentException("An API key is required for account " + accountId + ".", nameof(apiKey));
            }

            return Task.FromResult(new InstantRemotingClient(accountId));
        }

        /// <summary>Opens a client that is bound to no account.</summary>
        public static Task<InstantRemotingClient> CreateAsync(CancellationToken? cancellationToken = null)
        {
            cancellationToken?.ThrowIfCancellationRequested();
            return Task.FromResult(new InstantRemotingClient(null));
        }

        /// <summary>Closes a client; a null client is ignored.</summary>
        public static Task CloseAsync(InstantRemotingClient client)
        {
            if (client != null)
            {
                client.IsClosed = true;
            }

            return Task.CompletedTask;
        }

        /// <summary>Registers the handler that answers calls to the service name.</summary>
        public static void Listen(string serviceName, Func<string, Task<string>> handler)
        {
            if (!Listeners.TryAdd(serviceName, handler))
            {
                throw new InvalidOperationException("A listener already serves " + serviceName + ".");
            }
        }

        public static void StopListening(string serviceName)
        {
            Listeners.TryRemove(serviceName, out _);
        }

        /// <summary>Sends a request to the listener of the service name and returns its answer.</summary>
        public Task<string> CallAsync(string serviceName, string request)
        {
            if (IsClosed)
            {
                throw new ObjectDisposedException(nameof(InstantRemotingClient));
            }

            if (!Listeners.TryGetValue(serviceName, out Func<string, Task<string>> handler))
            {
                throw new InvalidOperationException("No listener serves " + serviceName + ".");
            }

            return handler(request);
        }
    }

    public static class GeneralExtensions
    {
        /// <summary>The message of the exception and of each inner exception, one a line.</summary>
        public static string ExceptionMessageUserFriendly(this Exception exception)
        {
            string text = exception.Message;
            for (Exception inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                text += Environment.NewLine + inner.Message;
            }

            return text;
        }
    }
}
