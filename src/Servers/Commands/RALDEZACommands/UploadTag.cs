namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// OID 60 BB 00 00, BizType BB: collect time, collect interval, then the readings. Len and
    /// DataValue are those of the readings alone.
    /// </summary>
    public class UploadTag : Tag
    {
        public int BizType { get; set; }
        /// <summary>
        /// Minutes.
        /// </summary>
        public int CollectInter { get; set; }
        /// <summary>
        /// "HH:mm".
        /// </summary>
        public string CollectTime { get; set; }
    }
}
