namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// OID 10 00 00 60: the fault state of channel 1, 0 when normal.
    /// </summary>
    public class SensorException0Tag : Tag
    {
        public int state { get; set; }
    }
}
