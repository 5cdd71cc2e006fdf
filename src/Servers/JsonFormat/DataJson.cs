/*
 * Carries the body of a Data line, set once through the constructor. Newtonsoft writes the public
 * properties, so the JSON names are bType, cell, datas and logTime, and the private fields behind
 * them do not appear.
 */
using System.Collections.Generic;

namespace SensorHub.Servers.JsonFormat
{
    /// <summary>
    /// mBody of a Data line: the readings of one device.
    /// </summary>
    public class DataJson
    {
        private string bType_;
        public string bType
        {
            get { return bType_; }
            set { bType_ = value; }
        }

        private int cell_;
        public int cell
        {
            get { return cell_; }
            set { cell_ = value; }
        }

        private List<DatasJson> datas_;
        public List<DatasJson> datas
        {
            get { return datas_; }
            set { datas_ = value; }
        }

        private string logTime_;
        public string logTime
        {
            get { return logTime_; }
            set { logTime_ = value; }
        }

        /// <summary>
        /// Each parameter has its property's name, so Newtonsoft can also build the object through
        /// this constructor.
        /// </summary>
        public DataJson(string bType, int cell, List<DatasJson> datas, string logTime)
        {
            this.bType = bType;
            this.cell = cell;
            this.datas = datas;
            this.logTime = logTime;
        }
    }
}
