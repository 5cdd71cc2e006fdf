namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// One reading record; each device adds its values.
    /// </summary>
    public class DatasJson
    {
        private string uptime_;
        public string uptime
        {
            get { return uptime_; }
            set { uptime_ = value; }
        }
    }
}
