// Stand-in for the maker's LanroVik.InstantRemoting library and its Instant Remoting service, which
// are not available. It relays on this machine only: a listener serves a service name on a loopback
// endpoint whose system-picked port is recorded under that name in a folder under the temp path, and
// a client call to that name, from this or another process, runs that listener's handler and returns
// what it computed.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace BrivaRia.LanroVik.InstantRemoting
{
    public sealed class InstantRemotingClient
    {
        private static readonly ConcurrentDictionary<string, TcpListener> Listeners =
            new ConcurrentDictionary<string, TcpListener>(StringComparer.Ordinal);

        private static readonly string RecordFolder = Path.Combine(Path.GetTempPath(), "LanroVik.InstantRemoting");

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

        /// <summary>Serves the service name with the handler and records its port.</summary>
        public static void Listen(string serviceName, Func<string, Task<string>> handler)
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            if (!Listeners.TryAdd(serviceName, listener))
            {
                throw new InvalidOperationException("A listener already serves " + serviceName + ".");
            }

            listener.Start();
            Directory.CreateDirectory(RecordFolder);
            File.WriteAllText(Path.Combine(RecordFolder, serviceName), ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            Task.Run(async () =>
            {
                while (true)
                {
                    TcpClient connection = await listener.AcceptTcpClientAsync();
                    _ = Task.Run(async () =>
                    {
                        using (connection)
                        {
                            NetworkStream stream = connection.GetStream();
                            new BinaryWriter(stream).Write(await handler(new BinaryReader(stream).ReadString()));
                        }
                    });
                }
            });
        }

        public static void StopListening(string serviceName)
        {
            if (Listeners.TryRemove(serviceName, out TcpListener listener))
            {
                listener.Stop();
                File.Delete(Path.Combine(RecordFolder, serviceName));
            }
        }

        /// <summary>Sends a request to the listener of the service name and returns its answer.</summary>
        public Task<string> CallAsync(string serviceName, string request)
        {
            if (IsClosed)
            {
                throw new ObjectDisposedException(nameof(InstantRemotingClient));
            }

            string record = Path.Combine(RecordFolder, serviceName);
            return Task.Run(() =>
            {
                try
                {
                    using (var connection = new TcpClient())
                    {
                        connection.Connect(IPAddress.Loopback, int.Parse(File.ReadAllText(record)));
                        NetworkStream stream = connection.GetStream();
                        new BinaryWriter(stream).Write(request);
                        return new BinaryReader(stream).ReadString();
                    }
                }
                catch (Exception ex) when (ex is FileNotFoundException || ex is DirectoryNotFoundException || ex is SocketException)
                {
                    // No record, or one left by a process that has ended.
                    throw new InvalidOperationException("No listener serves " + serviceName + ".");
                }
            });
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
