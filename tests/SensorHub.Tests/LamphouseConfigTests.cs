/*
 * Tests the hub's path from platform to device: a platform peer sends one JSON Config line, and
 * the test reads the hex frame the hub delivers to the connected device peer. Each test opens its
 * own device and platform peers from the shared hub fixture and disposes them when it ends. The
 * error cases send a bad line first and then a good one, so receiving the good frame shows the hub
 * skipped the bad line and kept reading.
 */
using Xunit;

namespace SensorHub.Tests
{
    /// <summary>
    /// Platform queries and configs through the platform port, as frames to the lamp box.
    /// </summary>
    [Collection("hub")]
    public class LamphouseConfigTests
    {
        private const string Hub = "112233445566";
        /// <summary>
        /// An empty concentratorCode routes the frame to the peer registered under devCode itself.
        /// </summary>
        private const string Query = """{"bType":"LamphouseQuery","concentratorCode":""}""";
        /// <summary>
        /// The same frame is expected whether it reaches the device directly or through a
        /// concentrator.
        /// </summary>
        private const string QueryFrame = "A320000C01" + Hub + "0000019000" + "0D0A";
        private readonly HubServers hub;

        public LamphouseConfigTests(HubServers hub)
        {
            this.hub = hub;
        }

        /// <summary>
        /// The body is inserted as raw JSON, so callers pass a complete object; the trailing
        /// newline ends the line, so each Send carries one message.
        /// </summary>
        private static string Line(string devCode, string body)
        {
            return $$"""{"mType":"Config","devType":"Lamphouse","devCode":"{{devCode}}","mBody":{{body}},"ts":1}""" + "\n";
        }

        [Fact]
        public void QueryReachesDevice()
        {
            using Peer device = hub.Device(Hub);
            using Peer platform = hub.Platform();
            platform.Send(Line(Hub, Query));
            Assert.Equal(QueryFrame, device.ReadFrame());
        }

        [Fact]
        public void ConfigSendsOnlyTheItemsThatAreSet()
        {
            using Peer device = hub.Device(Hub);
            using Peer platform = hub.Platform();
            platform.Send(Line(Hub, """{"bType":"LamphouseConfig","netType":"433","concentratorCode":"","configItems":{"acqStart":"06:00","interval":5,"times":3,"repeat":1,"thresh":100,"Channel1TurnOnTime":"18:30","Channel1TurnOffTime":"06:30"}}"""));
            // Seven set keys give seven item groups, in a fixed order between the header and the
            // trailer.
            Assert.Equal("A320004301" + Hub + "0000039000" + "1000010400026801" + "1000010500020500" + "1000010600020300"
                + "1000000A000101" + "1000090000026400" + "1000020100025604" + "1000020200028601" + "0D0A", device.ReadFrame());

            // A thresh of zero and the omitted keys add no group, so only the interval group is
            // left.
            platform.Send(Line(Hub, """{"bType":"LamphouseConfig","netType":"433","concentratorCode":"","configItems":{"interval":5,"thresh":0}}"""));
            Assert.Equal("A320001401" + Hub + "0000039000" + "1000010500020500" + "0D0A", device.ReadFrame());
        }

        [Fact]
        public void ConcentratorCarriesFrameForDevice()
        {
            using Peer concentrator = hub.Device("AABBCCDDEEFF");
            using Peer platform = hub.Platform();
            // devCode still names the lamp box, but the frame goes to the peer registered under
            // the concentrator code.
            platform.Send(Line(Hub, """{"bType":"LamphouseQuery","concentratorCode":"AABBCCDDEEFF"}"""));
            Assert.Equal(QueryFrame, concentrator.ReadFrame());
        }

        [Fact]
        public void UnknownBTypeSendsNothing()
        {
            using Peer device = hub.Device(Hub);
            using Peer platform = hub.Platform();
            platform.Send(Line(Hub, """{"bType":"LamphouseReboot","concentratorCode":""}"""));
            platform.Send(Line(Hub, Query));
            Assert.Equal(QueryFrame, device.ReadFrame());
            // The log entry names the rejected bType, which shows the line was read and then
            // dropped.
            Assert.Contains("业务类型bType无法识别：LamphouseReboot", hub.Log);
        }

        [Fact]
        public void DeviceNotConnectedIsLoggedAndNextLineTaken()
        {
            using Peer device = hub.Device(Hub);
            using Peer platform = hub.Platform();
            // No peer is registered under this code, so the hub logs it and moves on to the next
            // line.
            platform.Send(Line("FFFFFFFFFFFF", Query));
            platform.Send(Line(Hub, Query));
            Assert.Equal(QueryFrame, device.ReadFrame());
            Assert.Contains("Lamphouse设备未连接：FFFFFFFFFFFF", hub.Log);
        }
    }
}
