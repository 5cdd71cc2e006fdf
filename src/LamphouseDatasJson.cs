/*
 * One lamp-box reading record, serialized into the data list of the outgoing JSON message.
 */
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Lamphouse
{
    public class LamphouseDatasJson:DatasJson
    {
        private float electricity_;
        public float electricity
        {
            get { return electricity_; }
            set { electricity_ = value; }
        }

        private float voltage_;
        public float voltage
        {
            get { return voltage_; }
            set { voltage_ = value; }
        }

        /// <summary>
        /// uptime is the inherited field, set to the yyyyMMddHHmmss collect time; either reading is
        /// -1 when its tag was absent.
        /// </summary>
        public LamphouseDatasJson(string uptime,float electricity,float voltage)
        {
            this.uptime = uptime;
            this.electricity = electricity;
            this.voltage = voltage;
        }
    }
}
