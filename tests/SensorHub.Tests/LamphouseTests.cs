/*
 * Tests the hub's path from device to platform: a device peer sends frames carrying an operation
 * code and a payload of concatenated items, and the test checks the acknowledgement frame sent
 * back and the JSON line forwarded to the platform peer. Date gives the reading day, Current and
 * Voltage give one reading each, and Data is the line expected when both arrive with no fault.
 * Tests that send several frames rely on the hub handling them in order, so the one line or ack
 * read shows which frame produced it. The last tests cover the HTTP health check on the device
 * port and the mapping between operation codes and names.
 */
using System.Linq;
using SensorHub.Servers;
using Xunit;
using static SensorHub.Tests.Peer;

namespace SensorHub.Tests
{
    /// <summary>
    /// Lamp box frames through the device port: readings and faults to the platform, acknowledgements
    /// to the device.
    /// </summary>
    [Collection("hub")]
    public class LamphouseTests
    {
        private const string Hub = "112233445566";
        private const string Date = "10000051" + "0003" + "180102"; // 2024-01-02
        private const string Current = "600E0000" + "0008" + "5604" + "0500" + "0000C03F"; // 18:30, every 5 minutes, 1.5
        private const string Voltage = "600F0000" + "0008" + "5604" + "0500" + "00005C43"; // 220
        /// <summary>
        /// The uptime joins the day from Date with the time carried in the reading items, and cell
        /// is fixed at -1.
        /// </summary>
        private const string Data = """{"mType":"Data","devType":"Lamphouse","devCode":"112233445566","mBody":{"bType":"LamphouseData","cell":-1,"datas":[{"uptime":"20240102183000","electricity":1.5,"voltage":220.0}]}}""";
        /// <summary>
        /// Built by the fixture for this hub code; every acknowledged frame is compared with it.
        /// </summary>
        private static readonly string Ack = HubServers.Ack(Hub);
        private readonly HubServers hub;

        public LamphouseTests(HubServers hub)
        {
            this.hub = hub;
        }

        [Fact]
        public void TrapRequestForwardsReadingsAndIsAcknowledged()
        {
            using Peer platform = hub.Platform();
            using Peer device = hub.Device(Hub);
            // 0590 is TrapRequest, per OperationCodesBothWays; the ack is read before the platform
            // line.
            device.SendFrame(Hub, "0590", Date + Current + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            AssertLine(Data, platform.ReadLine());
        }

        [Fact]
        public void FaultStateRaisesEventWithReadingsButNormalStateDoesNot()
        {
            using Peer platform = hub.Platform();
            using Peer device = hub.Device(Hub);
            // A state item between the date and the readings turns the output into an Event that
            // still carries both readings.
            device.SendFrame(Hub, "0590", Date + "10000060" + "0001" + "02" + Current + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            AssertLine("""{"mType":"Event","devType":"Lamphouse","devCode":"112233445566","mBody":{"bType":"LamphouseEvent","eventType":["LamphouseTurnOffFail"],"datas":[{"uptime":"20240102183000","electricity":1.5,"voltage":220.0}]}}""", platform.ReadLine());

            // The same frame with state 00 produces the plain Data line again.
            device.SendFrame(Hub, "0590", Date + "10000060" + "0001" + "00" + Current + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            AssertLine(Data, platform.ReadLine());
        }

        [Fact]
        public void VoltageAloneIsNotForwardedAndEmptyReadingIsMinusOne()
        {
            using Peer platform = hub.Platform();
            using Peer device = hub.Device(Hub);
            // A frame with only a voltage reading forwards nothing, but the device is still
            // acknowledged.
            device.SendFrame(Hub, "0590", Date + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            // The current item here has a shorter length and no value, so electricity becomes
            // -1.0; the single line read must therefore come from this frame.
            device.SendFrame(Hub, "0590", Date + "600E0000" + "0004" + "5604" + "0500" + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            AssertLine(Data.Replace("1.5", "-1.0"), platform.ReadLine());
        }

        [Fact]
        public void SetResponseIsForwardedAndNotAcknowledged()
        {
            using Peer platform = hub.Platform();
            using Peer device = hub.Device(Hub);
            // A SetResponse with an empty payload is forwarded with a null mBody and gets no ack.
            device.SendFrame(Hub, "0490", "");
            AssertLine("""{"mType":"SetResponse","devType":"Lamphouse","devCode":"112233445566","mBody":null}""", platform.ReadLine());
            // The next frame the device reads is this TrapRequest's ack, which shows no ack was
            // sent for the SetResponse.
            device.SendFrame(Hub, "0590", "");
            Assert.Equal(Ack, device.ReadFrame());
        }

        [Fact]
        public void ResponsesAndRequestsFromDeviceAreOnlyLogged()
        {
            using Peer platform = hub.Platform();
            using Peer device = hub.Device(Hub);
            // None of these three codes yields an ack or a line; the only outputs read come from
            // the 0590 frame that follows.
            device.SendFrame(Hub, "0690", Date + Current + Voltage);
            device.SendFrame(Hub, "0390", Date + Current + Voltage);
            device.SendFrame(Hub, "0190", Date + Current + Voltage);
            device.SendFrame(Hub, "0590", Date + Current + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            AssertLine(Data, platform.ReadLine());
        }

        [Fact]
        public void WithoutPlatformNothingIsSentAndDeviceIsAcknowledged()
        {
            // Waits until no platform sessions remain, because peers from earlier tests may still
            // be closing.
            HubServers.Until(() => !hub.Platforms.GetAllSessions().Any());
            using Peer device = hub.Device(Hub);
            device.SendFrame(Hub, "0590", Date + Current + Voltage);
            Assert.Equal(Ack, device.ReadFrame());
            // Even with no platform to forward to, the hub acknowledges the device and logs the
            // missing connection.
            Assert.Contains("未连接上第三方服务器", hub.Log);
        }

        [Fact]
        public void HealthCheckIsAnsweredAndClosed()
        {
            // Only log text written after this mark is checked, so errors from earlier tests
            // cannot fail this one.
            int mark = hub.Log.Length;
            using Peer client = new Peer(hub.DevicePort);
            client.Send("GET / HTTP/1.1\r\n\r\n");
            // ReadToEnd returns only once the hub closes the connection, so this also checks that
            // the connection is closed.
            Assert.Equal("HTTP/1.1 200 OK\r\n\r\n\r\n", client.ReadToEnd());
            // The health check must also leave no device session behind.
            HubServers.Until(() => !hub.Devices.GetAllSessions().Any());
            Assert.DoesNotContain("ERROR", hub.Log.Substring(mark));
        }

        [Fact]
        public void OperationCodesBothWays()
        {
            string[] names = { "GetRequest", "GetResponse", "SetRequest", "SetResponse", "TrapRequest", "TrapResponse" };
            // Each code maps to its name in the same order as the names array.
            Assert.Equal(names, new[] { "0190", "0290", "0390", "0490", "0590", "0690" }.Select(Common.getOpeTypeByPdu));
            Assert.Equal(0x03, Common.getRespOperType("GetResponse", true));
            Assert.Equal(0x86, Common.getRespOperType("TrapRequest", false));
        }
    }
}
