/*
 * Request body for lamp-box configuration, adding the configItems object to inherited request
 * fields such as bType.
 */
using SensorHub.Servers.JsonFormat;

namespace SensorHub.Lamphouse
{
    class LamphouseConfigJson : ConfigJson
    {
        private LamphouseConfigItemsJson configItems_;
        public LamphouseConfigItemsJson configItems
        {
            get { return configItems_; }
            set { configItems_ = value; }
        }
    }
}
