// Stand-in for the MQTTnet 3 client library and its managed client, which NuGet does not serve for
// net48: only the members that the driver calls, speaking MQTT 3.1.1 over TCP to a real broker.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using MQTTnet.Client.Disconnecting;
using MQTTnet.Client.Options;
using MQTTnet.Client.Subscribing;
using MQTTnet.Extensions.ManagedClient;
using MQTTnet.Protocol;

namespace MQTTnet.Protocol
{
    public enum MqttQualityOfServiceLevel
    {
        AtMostOnce = 0,
        AtLeastOnce = 1,
        ExactlyOnce = 2,
    }
}

namespace MQTTnet
{
    public class MqttApplicationMessage
    {
        public string Topic { get; set; }
        public byte[] Payload { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
        public bool Retain { get; set; }
    }

    public class MqttApplicationMessageBuilder
    {
        private readonly MqttApplicationMessage message = new MqttApplicationMessage();

        public MqttApplicationMessageBuilder WithTopic(string topic)
        {
            this.message.Topic = topic;
            return this;
        }

        public MqttApplicationMessageBuilder WithPayload(string payload)
        {
            this.message.Payload = Encoding.UTF8.GetBytes(payload);
            return this;
        }

        public MqttApplicationMessageBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qos)
        {
            this.message.QualityOfServiceLevel = qos;
            return this;
        }

        public MqttApplicationMessageBuilder WithRetainFlag(bool retain)
        {
            this.message.Retain = retain;
            return this;
        }

        /// <summary>
        /// This returns the builder's own message each time, so later builder calls change a
        /// message that was already built. MQTTnet's builder creates a new message on each Build
        /// and throws when no topic is set.
        /// </summary>
        public MqttApplicationMessage Build()
        {
            return this.message;
        }
    }

    public class MqttApplicationMessageReceivedEventArgs
    {
        public MqttApplicationMessage ApplicationMessage { get; set; }
    }

    public class MqttClientConnectedEventArgs
    {
    }

    public class MqttFactory
    {
        public IManagedMqttClient CreateManagedMqttClient()
        {
            return new ManagedMqttClient();
        }
    }
}

namespace MQTTnet.Client.Options
{
    public class MqttClientOptions
    {
        /// <summary>
        /// Here ClientId starts as null, and Text(null) then throws while CONNECT is being built,
        /// so every connection attempt fails. MQTTnet's options start with a new GUID as the client
        /// ID.
        /// </summary>
        public string ClientId { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string Server { get; set; }
        public int Port { get; set; }
        /// <summary>
        /// Here it defaults to zero, which sends a keep-alive of 0 and starts no ping timer.
        /// MQTTnet defaults to 15 seconds.
        /// </summary>
        public TimeSpan KeepAlivePeriod { get; set; }
        /// <summary>
        /// Here it defaults to false; MQTTnet defaults CleanSession to true.
        /// </summary>
        public bool CleanSession { get; set; }
        public bool UseTls { get; set; }
    }

    public class MqttClientOptionsBuilder
    {
        private readonly MqttClientOptions options = new MqttClientOptions();

        public MqttClientOptionsBuilder WithClientId(string clientId)
        {
            this.options.ClientId = clientId;
            return this;
        }

        public MqttClientOptionsBuilder WithCredentials(string userName, string password)
        {
            this.options.UserName = userName;
            this.options.Password = password;
            return this;
        }

        public MqttClientOptionsBuilder WithTcpServer(string server, int port)
        {
            this.options.Server = server;
            this.options.Port = port;
            return this;
        }

        public MqttClientOptionsBuilder WithKeepAlivePeriod(TimeSpan period)
        {
            this.options.KeepAlivePeriod = period;
            return this;
        }

        public MqttClientOptionsBuilder WithCleanSession(bool clean)
        {
            this.options.CleanSession = clean;
            return this;
        }

        public MqttClientOptionsBuilder WithTls()
        {
            this.options.UseTls = true;
            return this;
        }

        /// <summary>
        /// Here Build does not check that a server was set, whereas MQTTnet's Build throws when no
        /// channel is given.
        /// </summary>
        public MqttClientOptions Build()
        {
            return this.options;
        }
    }
}

namespace MQTTnet.Client.Subscribing
{
    public class MqttTopicFilter
    {
        public string Topic { get; set; }
        public MqttQualityOfServiceLevel QualityOfServiceLevel { get; set; }
    }

    public class TopicFilterBuilder
    {
        private readonly MqttTopicFilter filter = new MqttTopicFilter();

        public TopicFilterBuilder WithTopic(string topic)
        {
            this.filter.Topic = topic;
            return this;
        }

        public TopicFilterBuilder WithQualityOfServiceLevel(MqttQualityOfServiceLevel qos)
        {
            this.filter.QualityOfServiceLevel = qos;
            return this;
        }

        public MqttTopicFilter Build()
        {
            return this.filter;
        }
    }
}

namespace MQTTnet.Client.Disconnecting
{
    public class MqttClientDisconnectedEventArgs
    {
    }
}

namespace MQTTnet.Extensions.ManagedClient
{
    public class ManagedMqttClientOptions
    {
        /// <summary>
        /// Here it defaults to zero, so a failed or dropped connection is retried with no pause.
        /// MQTTnet waits five seconds by default.
        /// </summary>
        public TimeSpan AutoReconnectDelay { get; set; }
        public MqttClientOptions ClientOptions { get; set; }
    }

    public class ManagedMqttClientOptionsBuilder
    {
        private readonly ManagedMqttClientOptions options = new ManagedMqttClientOptions();

        public ManagedMqttClientOptionsBuilder WithAutoReconnectDelay(TimeSpan delay)
        {
            this.options.AutoReconnectDelay = delay;
            return this;
        }

        public ManagedMqttClientOptionsBuilder WithClientOptions(MqttClientOptions clientOptions)
        {
            this.options.ClientOptions = clientOptions;
            return this;
        }

        public ManagedMqttClientOptions Build()
        {
            return this.options;
        }
    }

    public interface IManagedMqttClient
    {
        bool IsStarted { get; }
        Task StartAsync(ManagedMqttClientOptions options);
        Task StopAsync();
        Task SubscribeAsync(MqttTopicFilter filter);
        Task PublishAsync(MqttApplicationMessage message);
        void UseApplicationMessageReceivedHandler(Action<MqttApplicationMessageReceivedEventArgs> handler);
        void UseConnectedHandler(Action<MqttClientConnectedEventArgs> handler);
        void UseDisconnectedHandler(Action<MqttClientDisconnectedEventArgs> handler);
    }

    /// <summary>
    /// Keeps one broker connection up while started: connects in the background, sends the remembered
    /// subscriptions and held messages on every connection, and connects again after the
    /// auto-reconnect delay when the connection drops.
    /// </summary>
    public class ManagedMqttClient : IManagedMqttClient
    {
        private readonly object sync = new object();
        private readonly List<MqttTopicFilter> filters = new List<MqttTopicFilter>();
        private readonly List<MqttApplicationMessage> held = new List<MqttApplicationMessage>();
        private readonly Dictionary<int, TaskCompletionSource<bool>> inFlight = new Dictionary<int, TaskCompletionSource<bool>>();
        private CancellationTokenSource stopping;
        // The established connection, null while there is none.
        private Stream stream;
        private int packetId;
        private Action<MqttApplicationMessageReceivedEventArgs> receivedHandler;
        private Action<MqttClientConnectedEventArgs> connectedHandler;
        private Action<MqttClientDisconnectedEventArgs> disconnectedHandler;

        public bool IsStarted { get; private set; }

        public void UseApplicationMessageReceivedHandler(Action<MqttApplicationMessageReceivedEventArgs> handler)
        {
            this.receivedHandler = handler;
        }

        public void UseConnectedHandler(Action<MqttClientConnectedEventArgs> handler)
        {
            this.connectedHandler = handler;
        }

        public void UseDisconnectedHandler(Action<MqttClientDisconnectedEventArgs> handler)
        {
            this.disconnectedHandler = handler;
        }

        public Task StartAsync(ManagedMqttClientOptions options)
        {
            lock (this.sync)
            {
                // Here null options give an InvalidOperationException, where MQTTnet raises an
                // ArgumentNullException. Null ClientOptions pass this check, and every attempt in
                // Run then fails, whereas MQTTnet rejects them at start.
                if (this.IsStarted || options == null)
                {
                    return Task.FromException(new InvalidOperationException("The client is started already or has no options."));
                }
                this.IsStarted = true;
                this.stopping = new CancellationTokenSource();
                CancellationToken token = this.stopping.Token;
                Task.Run(() => this.Run(options, token));
            }
            return Task.FromResult(0);
        }

        public Task StopAsync()
        {
            lock (this.sync)
            {
                if (this.IsStarted)
                {
                    this.IsStarted = false;
                    this.stopping.Cancel();
                    if (this.stream != null)
                    {
                        try
                        {
                            Send(this.stream, Packet(0xE0));
                        }
                        catch (IOException)
                        {
                        }
                        this.stream.Dispose();
                        this.stream = null;
                    }
                }
            }
            return Task.FromResult(0);
        }

        public Task SubscribeAsync(MqttTopicFilter filter)
        {
            lock (this.sync)
            {
                this.filters.RemoveAll(f => f.Topic == filter.Topic);
                this.filters.Add(filter);
                if (this.stream != null)
                {
                    this.Subscribe(this.stream, filter);
                }
            }
            return Task.FromResult(0);
        }

        public Task PublishAsync(MqttApplicationMessage message)
        {
            lock (this.sync)
            {
                if (this.stream == null)
                {
                    this.held.Add(message);
                    return Task.FromResult(0);
                }
                // While connected, the task here completes only with the broker's PUBACK or
                // PUBCOMP, or is cancelled if the connection drops. MQTTnet's managed client
                // completes once the message is queued and sends it from a background queue.
                return this.Publish(this.stream, message);
            }
        }

        private void Run(ManagedMqttClientOptions options, CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                Stream s = null;
                bool connected = false;
                try
                {
                    s = Open(options.ClientOptions);
                    lock (this.sync)
                    {
                        if (token.IsCancellationRequested)
                        {
                            break;
                        }
                        this.stream = s;
                        connected = true;
                        this.filters.ForEach(f => this.Subscribe(s, f));
                        this.held.ForEach(m => this.Publish(s, m));
                        this.held.Clear();
                    }
                    this.connectedHandler?.Invoke(new MqttClientConnectedEventArgs());
                    this.Receive(s, options.ClientOptions.KeepAlivePeriod);
                }
                catch (Exception)
                {
                }
                finally
                {
                    lock (this.sync)
                    {
                        if (this.stream == s)
                        {
                            this.stream = null;
                        }
                        foreach (TaskCompletionSource<bool> done in this.inFlight.Values)
                        {
                            done.TrySetCanceled();
                        }
                        this.inFlight.Clear();
                    }
                    s?.Dispose();
                }
                if (connected && !token.IsCancellationRequested)
                {
                    this.disconnectedHandler?.Invoke(new MqttClientDisconnectedEventArgs());
                }
                token.WaitHandle.WaitOne(options.AutoReconnectDelay);
            }
        }

        // TCP (and TLS when asked), then CONNECT, waiting for a CONNACK that accepts it.
        private static Stream Open(MqttClientOptions o)
        {
            TcpClient tcp = new TcpClient();
            tcp.Connect(o.Server, o.Port);
            Stream s = tcp.GetStream();
            try
            {
                if (o.UseTls)
                {
                    SslStream ssl = new SslStream(s);
                    ssl.AuthenticateAsClient(o.Server);
                    s = ssl;
                }
                bool hasUser = o.UserName != null;
                bool hasPassword = hasUser && o.Password != null;
                int flags = (hasUser ? 0x80 : 0) | (hasPassword ? 0x40 : 0) | (o.CleanSession ? 0x02 : 0);
                List<byte[]> parts = new List<byte[]> { Text("MQTT"), new byte[] { 4, (byte)flags }, Id((int)o.KeepAlivePeriod.TotalSeconds), Text(o.ClientId) };
                if (hasUser)
                {
                    parts.Add(Text(o.UserName));
                }
                if (hasPassword)
                {
                    parts.Add(Text(o.Password));
                }
                Send(s, Packet(0x10, parts.ToArray()));
                byte[] ack = ReadPacket(s, out int header);
                if (header != 0x20 || ack.Length < 2 || ack[1] != 0)
                {
                    throw new IOException("The broker refused the connection.");
                }
                return s;
            }
            catch
            {
                s.Dispose();
                throw;
            }
        }

        // Reads packets until the connection ends, acknowledging each incoming PUBLISH by its QoS.
        private void Receive(Stream s, TimeSpan keepAlive)
        {
            // Here pings go out on a timer, but an unanswered ping never ends the connection;
            // PINGRESP falls through the switch unread. MQTTnet's client disconnects when a
            // keep-alive ping times out.
            TimeSpan ping = keepAlive > TimeSpan.Zero ? keepAlive : Timeout.InfiniteTimeSpan;
            using (new Timer(state => { try { Send(s, Packet(0xC0)); } catch (Exception) { } }, null, ping, ping))
            {
                while (true)
                {
                    byte[] body = ReadPacket(s, out int header);
                    switch (header >> 4)
                    {
                        case 3: // PUBLISH
                            int qos = (header >> 1) & 3;
                            int topicLength = body[0] << 8 | body[1];
                            int start = 2 + topicLength + (qos > 0 ? 2 : 0);
                            byte[] payload = new byte[body.Length - start];
                            Array.Copy(body, start, payload, 0, payload.Length);
                            if (qos > 0)
                            {
                                Send(s, Packet(qos == 1 ? 0x40 : 0x50, new byte[] { body[2 + topicLength], body[3 + topicLength] }));
                            }
                            this.receivedHandler?.Invoke(new MqttApplicationMessageReceivedEventArgs
                            {
                                ApplicationMessage = new MqttApplicationMessage
                                {
                                    Topic = Encoding.UTF8.GetString(body, 2, topicLength),
                                    Payload = payload,
                                    QualityOfServiceLevel = (MqttQualityOfServiceLevel)qos,
                                    Retain = (header & 1) != 0,
                                }
                            });
                            break;
                        case 5: // PUBREC of our QoS 2 message: release it
                            Send(s, Packet(0x62, body));
                            break;
                        case 6: // PUBREL of an incoming QoS 2 message: complete it
                            Send(s, Packet(0x70, body));
                            break;
                        case 4: // PUBACK
                        case 7: // PUBCOMP
                            lock (this.sync)
                            {
                                int id = body[0] << 8 | body[1];
                                if (this.inFlight.TryGetValue(id, out TaskCompletionSource<bool> done))
                                {
                                    this.inFlight.Remove(id);
                                    done.TrySetResult(true);
                                }
                            }
                            break;
                    }
                }
            }
        }

        // Called under sync.
        private void Subscribe(Stream s, MqttTopicFilter filter)
        {
            Send(s, Packet(0x82, Id(this.NextId()), Text(filter.Topic), new byte[] { (byte)filter.QualityOfServiceLevel }));
        }

        // Called under sync. The task ends with the PUBACK, or the PUBCOMP for QoS 2.
        private Task Publish(Stream s, MqttApplicationMessage message)
        {
            int qos = (int)message.QualityOfServiceLevel;
            TaskCompletionSource<bool> done = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            List<byte[]> parts = new List<byte[]> { Text(message.Topic) };
            if (qos > 0)
            {
                int id = this.NextId();
                this.inFlight[id] = done;
                parts.Add(Id(id));
            }
            else
            {
                done.SetResult(true);
            }
            parts.Add(message.Payload ?? new byte[0]);
            Send(s, Packet(0x30 | qos << 1 | (message.Retain ? 1 : 0), parts.ToArray()));
            return done.Task;
        }

        private int NextId()
        {
            this.packetId = this.packetId % 65535 + 1;
            return this.packetId;
        }

        private static void Send(Stream s, byte[] packet)
        {
            lock (s)
            {
                s.Write(packet, 0, packet.Length);
                s.Flush();
            }
        }

        // Fixed header, remaining length, then the parts.
        private static byte[] Packet(int header, params byte[][] parts)
        {
            MemoryStream body = new MemoryStream();
            foreach (byte[] part in parts)
            {
                body.Write(part, 0, part.Length);
            }
            MemoryStream packet = new MemoryStream();
            packet.WriteByte((byte)header);
            long length = body.Length;
            do
            {
                byte digit = (byte)(length % 128);
                length /= 128;
                packet.WriteByte((byte)(length > 0 ? digit | 128 : digit));
            }
            while (length > 0);
            body.WriteTo(packet);
            return packet.ToArray();
        }

        private static byte[] ReadPacket(Stream s, out int header)
        {
            header = ReadByte(s);
            int length = 0;
            for (int shift = 0; ; shift += 7)
            {
                int digit = ReadByte(s);
                length |= (digit & 127) << shift;
                if (digit < 128)
                {
                    break;
                }
            }
            byte[] body = new byte[length];
            for (int read = 0; read < length;)
            {
                int n = s.Read(body, read, length - read);
                if (n <= 0)
                {
                    throw new EndOfStreamException();
                }
                read += n;
            }
            return body;
        }

        private static int ReadByte(Stream s)
        {
            int b = s.ReadByte();
            if (b < 0)
            {
                throw new EndOfStreamException();
            }
            return b;
        }

        private static byte[] Id(int value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        private static byte[] Text(string value)
        {
            byte[] text = Encoding.UTF8.GetBytes(value);
            byte[] field = new byte[text.Length + 2];
            Id(text.Length).CopyTo(field, 0);
            text.CopyTo(field, 2);
            return field;
        }
    }
}
