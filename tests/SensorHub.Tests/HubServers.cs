/*
 * Gives the xUnit tests one pair of running servers and simple socket peers to talk to them.
 * HubServers is a collection fixture, made once for the "hub" collection and disposed after it,
 * and it sends all console output, including session logs, into Log. Peer wraps one loopback TCP
 * client and reads either raw frames or JSON lines. Test parallelization is off because
 * Console.SetOut changes the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using SensorHub.Servers;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace SensorHub.Tests
{
    /// <summary>
    /// Both servers started as Program starts them, on free loopback ports, with what they log.
    /// </summary>
    public class HubServers : IDisposable
    {
        public readonly RaldezaServer Devices = new RaldezaServer();
        public readonly ThirdpartyServer Platforms = new ThirdpartyServer();
        public readonly int DevicePort = FreePort();
        private readonly int platformPort = FreePort();
        private readonly StringBuilder log = new StringBuilder();
        private readonly TextWriter console;

        public HubServers()
        {
            // Sessions log from their own threads, so writes go through a synchronized writer.
            console = TextWriter.Synchronized(new StringWriter(log));
            Console.SetOut(console);
            Devices.Setup(DevicePort);
            Platforms.Setup(platformPort);
            Devices.Start();
            Platforms.Start();
        }

        public string Log
        {
            // Locks the same writer that the synchronized wrapper locks on, so a read never meets
            // a write halfway.
            get { lock (console) return log.ToString(); }
        }

        /// <summary>
        /// A platform connection, once the server has it as its only one.
        /// </summary>
        public Peer Platform()
        {
            // Waits for earlier platform connections to go, since SendMessage writes to each of
            // them.
            Until(() => !Platforms.GetAllSessions().Any());
            Peer platform = new Peer(platformPort);
            Until(() => Platforms.GetAllSessions().Any());
            return platform;
        }

        /// <summary>
        /// A device connection that has sent an empty TrapRequest, so that its HubAddr is known.
        /// </summary>
        public Peer Device(string hubAddr)
        {
            Peer device = new Peer(DevicePort);
            // TYPE 0590 with an empty body goes to the Lamphouse command, and the frame sets the
            // session's HubAddr.
            device.SendFrame(hubAddr, "0590", "");
            Assert.Equal(Ack(hubAddr), device.ReadFrame());
            return device;
        }

        public static string Ack(string hubAddr)
        {
            // LEN 000D is 12 plus a one-byte body 05, with TYPE 0691.
            return "A320000D01" + hubAddr + "0000069100050D0A";
        }

        public static void Until(Func<bool> condition)
        {
            // At most 100 checks 50 ms apart, about five seconds, and it returns without failing
            // when time runs out.
            for (int i = 0; i < 100 && !condition(); i++) Thread.Sleep(50);
        }

        private static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public void Dispose()
        {
            Devices.Stop();
            Platforms.Stop();
        }
    }

    [CollectionDefinition("hub")]
    public class HubCollection : ICollectionFixture<HubServers>
    {
    }

    /// <summary>
    /// A device or platform on the far end of a loopback connection.
    /// </summary>
    public class Peer : IDisposable
    {
        private readonly TcpClient client = new TcpClient();
        private readonly NetworkStream stream;
        private readonly StreamReader reader;

        public Peer(int port)
        {
            client.Connect(IPAddress.Loopback, port);
            stream = client.GetStream();
            // A read that waits longer than five seconds throws IOException instead of blocking
            // the test.
            stream.ReadTimeout = 5000;
            // The reader buffers ahead of the stream, so one Peer should read either frames or
            // lines, not both.
            reader = new StreamReader(stream);
        }

        public void Send(string text)
        {
            stream.Write(Encoding.UTF8.GetBytes(text));
        }

        public void SendFrame(string hubAddr, string type, string body)
        {
            // LEN is 12 plus the body's bytes, two hex digits each, so an empty body gives 000C.
            stream.Write(Convert.FromHexString($"A320{12 + body.Length / 2:X4}01{hubAddr}0000{type}00{body}0D0A"));
        }

        public string ReadFrame()
        {
            byte[] head = new byte[4];
            stream.ReadExactly(head);
            // LEN counts VER through BODY, and the 2 extra bytes are the 0D 0A.
            byte[] rest = new byte[(head[2] << 8 | head[3]) + 2];
            stream.ReadExactly(rest);
            return Convert.ToHexString(head) + Convert.ToHexString(rest);
        }

        public string ReadToEnd()
        {
            return reader.ReadToEnd();
        }

        /// <summary>
        /// The next line, less ts and logTime, which tell the time of sending.
        /// </summary>
        public JObject ReadLine()
        {
            JObject line = JObject.Parse(reader.ReadLine());
            line.Remove("ts");
            (line["mBody"] as JObject)?.Remove("logTime");
            return line;
        }

        public static void AssertLine(string expected, JObject line)
        {
            Assert.True(JToken.DeepEquals(JObject.Parse(expected), line), line.ToString());
        }

        public void Dispose()
        {
            client.Close();
        }
    }
}
