namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// One tag of a frame body: OID(4) LEN(2) VALUE(LEN), Oid and DataValue as hex.
    /// </summary>
    public class Tag
    {
        public string Oid { get; set; }
        public int Len { get; set; }
        public string DataValue { get; set; }
    }
}
