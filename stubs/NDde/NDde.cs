// Stand-in for NDde (DDE for .NET): the members its callers use. Conversations go between processes over
// loopback TCP, one line per request and one per reply; a registered service is found through a file per
// service name in a folder under the temp path that holds the service's port.
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;

namespace NDde
{
    public class DdeException : Exception
    {
        public DdeException(string message, Exception inner = null) : base(message, inner) { }
    }

    internal sealed class Channel : IDisposable
    {
        readonly TcpClient _tcp;
        readonly StreamReader _reader;
        readonly StreamWriter _writer;

        public Channel(TcpClient tcp)
        {
            _tcp = tcp;
            _reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
            _writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\n" };
        }

        // Service names are case-insensitive, as DDE names are; any name makes a safe file name.
        public static string ServiceFile(string service)
        {
            var folder = Path.Combine(Path.GetTempPath(), "NDde");
            Directory.CreateDirectory(folder);
            using var sha = SHA1.Create();
            var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(service.ToUpperInvariant()));
            return Path.Combine(folder, BitConverter.ToString(hash).Replace("-", ""));
        }

        public string Read() => _reader.ReadLine();

        public void Write(string line) => _writer.WriteLine(line);

        // Waits for the reply as a DDE transaction does: a thread with a message loop keeps pumping it.
        public string Transact(string line, int timeout)
        {
            Write(line);
            var reply = _reader.ReadLineAsync();
            var pump = SynchronizationContext.Current is WindowsFormsSynchronizationContext;
            var watch = Stopwatch.StartNew();
            while (!reply.Wait(pump ? 10 : timeout) && watch.ElapsedMilliseconds < timeout)
                Application.DoEvents();
            if (!reply.IsCompleted)
                throw new TimeoutException();
            return reply.Result;
        }

        public void Dispose() => _tcp.Close();
    }
}

namespace NDde.Server
{
    public sealed class DdeConversation
    {
        internal DdeConversation(string service, string topic)
        {
            Service = service;
            Topic = topic;
        }

        public string Service { get; }
        public string Topic { get; }
    }

    /// <summary>
    /// A DDE service. The hooks run on the thread that called Register, through its SynchronizationContext
    /// (on the listener's threads when it had none).
    /// </summary>
    public class DdeServer : IDisposable
    {
        public sealed class ExecuteResult
        {
            public static readonly ExecuteResult Processed = new(), NotProcessed = new();
            private ExecuteResult() { }
        }

        public sealed class PokeResult
        {
            public static readonly PokeResult Processed = new(), NotProcessed = new();
            private PokeResult() { }
        }

        public sealed class RequestResult
        {
            public static readonly RequestResult NotProcessed = new(null);
            public RequestResult(byte[] data) { Data = data; }
            public byte[] Data { get; }
        }

        TcpListener _listener;
        SynchronizationContext _context;

        public DdeServer(string service)
        {
            Service = service;
        }

        public string Service { get; }

        public bool IsRegistered => _listener != null;

        public virtual void Register()
        {
            if (IsRegistered)
                throw new DdeException("The service " + Service + " is already registered.");
            _context = SynchronizationContext.Current;
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            File.WriteAllText(NDde.Channel.ServiceFile(Service), ((IPEndPoint)listener.LocalEndpoint).Port.ToString());
            _listener = listener;
            new Thread(() => Listen(listener)) { IsBackground = true }.Start();
        }

        public virtual void Unregister()
        {
            if (!IsRegistered)
                return;
            File.Delete(NDde.Channel.ServiceFile(Service));
            _listener.Stop();
            _listener = null;
        }

        public void Dispose() => Unregister();

        void Listen(TcpListener listener)
        {
            try
            {
                while (true)
                {
                    var tcp = listener.AcceptTcpClient();
                    new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
                }
            }
            catch (Exception) { }
        }

        // The first line names the topic; every further line is a command to execute.
        void Serve(TcpClient tcp)
        {
            using var channel = new NDde.Channel(tcp);
            try
            {
                var topic = channel.Read();
                if (topic == null || !Run(() => OnBeforeConnect(topic)))
                {
                    channel.Write("NO");
                    return;
                }
                var conversation = new DdeConversation(Service, topic);
                Run(() => { OnAfterConnect(conversation); return 0; });
                channel.Write("OK");
                try
                {
                    for (string line; (line = channel.Read()) != null;)
                        channel.Write(Run(() => OnExecute(conversation, line)) == ExecuteResult.Processed ? "OK" : "NO");
                }
                catch (IOException) { }
                // Not in a finally block: a thread waiting there for a message loop that has ended would keep Mono from exiting.
                Run(() => { OnDisconnect(conversation); return 0; });
            }
            catch (Exception) { }
        }

        T Run<T>(Func<T> hook)
        {
            if (_context == null)
                return hook();
            T result = default;
            _context.Send(_ => result = hook(), null);
            return result;
        }

        protected virtual bool OnBeforeConnect(string topic) => true;

        protected virtual void OnAfterConnect(DdeConversation conversation) { }

        protected virtual void OnDisconnect(DdeConversation conversation) { }

        protected virtual ExecuteResult OnExecute(DdeConversation conversation, string command) => ExecuteResult.NotProcessed;

        protected virtual PokeResult OnPoke(DdeConversation conversation, string item, byte[] data, int format) => PokeResult.NotProcessed;

        protected virtual RequestResult OnRequest(DdeConversation conversation, string item, int format) => RequestResult.NotProcessed;

        protected virtual bool OnStartAdvise(DdeConversation conversation, string item, int format) => true;

        protected virtual void OnStopAdvise(DdeConversation conversation, string item) { }

        protected virtual byte[] OnAdvise(string topic, string item, int format) => null;
    }
}

namespace NDde.Client
{
    public class DdeClient : IDisposable
    {
        const int ConnectTimeout = 10000;
        NDde.Channel _channel;

        public DdeClient(string service, string topic)
        {
            Service = service;
            Topic = topic;
        }

        public string Service { get; }
        public string Topic { get; }

        public bool IsConnected => _channel != null;

        /// <summary>Throws DdeException when no server has the service name or the server refuses the topic.</summary>
        public void Connect()
        {
            if (IsConnected)
                throw new DdeException("The client is already connected.");
            var tcp = new TcpClient();
            try
            {
                tcp.Connect(IPAddress.Loopback, int.Parse(File.ReadAllText(NDde.Channel.ServiceFile(Service))));
                _channel = new NDde.Channel(tcp);
                if (_channel.Transact(Topic, ConnectTimeout) != "OK")
                    throw new IOException("The server refused the topic " + Topic + ".");
            }
            catch (Exception e)
            {
                Disconnect();
                tcp.Close();
                throw new DdeException("The client failed to connect to " + Service + " " + Topic + ".", e);
            }
        }

        /// <summary>Throws DdeException on a timeout (the conversation then ends) or when the server did not process the command.</summary>
        public void Execute(string command, int timeout)
        {
            if (!IsConnected)
                throw new DdeException("The client is not connected.");
            string reply;
            try
            {
                reply = _channel.Transact(command, timeout);
            }
            catch (Exception e)
            {
                Disconnect();
                throw new DdeException("The client failed to execute " + command + ".", e);
            }
            if (reply != "OK")
                throw new DdeException("The server did not process " + command + ".");
        }

        public void Disconnect()
        {
            _channel?.Dispose();
            _channel = null;
        }

        public void Dispose() => Disconnect();
    }
}
