namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// mBody of a query or config line from the platform.
    /// </summary>
    public class ConfigJson
    {
        private string bType_;
        public string bType
        {
            get { return bType_; }
            set { bType_ = value; }
        }

        private string netType_;
        public string netType
        {
            get { return netType_; }
            set { netType_ = value; }
        }

        /// <summary>
        /// The hub the device is reached through; empty when it is reached directly.
        /// </summary>
        private string concentratorCode_;
        public string concentratorCode
        {
            get { return concentratorCode_; }
            set { concentratorCode_ = value; }
        }
    }
}
