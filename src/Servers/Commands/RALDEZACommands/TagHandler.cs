using System.Collections.Generic;

namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// Reads the values of one kind of tag. resolve fills Interval, CollecTime and DataList.
    /// </summary>
    public abstract class TagHandler
    {
        public int Interval { get; set; }
        public string CollecTime { get; set; }
        public List<object> DataList { get; set; }

        public abstract bool isThisTag(Tag tag);

        public abstract void execute(Tag tag, string devCode, CellTag cellTag, SystemDateTag systemDateTag, RaldezaSession session);

        public abstract void resolve(Tag tag, RaldezaSession session);
    }
}
