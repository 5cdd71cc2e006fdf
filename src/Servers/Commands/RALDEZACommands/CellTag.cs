namespace SensorHub.Servers.Commands.RALDEZACommands
{
    /// <summary>
    /// The cell tag handed to TagHandler.execute.
    /// </summary>
    public class CellTag : Tag
    {
    }
}
