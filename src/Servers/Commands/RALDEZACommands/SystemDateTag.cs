namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// OID 10 00 00 51: the date of the readings that follow it.
    /// </summary>
    public class SystemDateTag : Tag
    {
        /// <summary>
        /// "yyyy-MM-dd".
        /// </summary>
        public string CollectDate { get; set; }
    }
}
