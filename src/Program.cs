using System;
using SensorHub.Servers;

namespace SensorHub
{
    /// <summary>
    /// Starts the device server on args[0] (2020) and the platform server on args[1] (2021), and
    /// runs until a line "q" is read or standard input ends.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            RaldezaServer raldezaServer = new RaldezaServer();
            ThirdpartyServer thirdpartyServer = new ThirdpartyServer();
            int devicePort = args.Length > 0 ? int.Parse(args[0]) : 2020;
            int platformPort = args.Length > 1 ? int.Parse(args[1]) : 2021;
            raldezaServer.Setup(devicePort);
            thirdpartyServer.Setup(platformPort);
            raldezaServer.Start();
            thirdpartyServer.Start();
            Console.WriteLine("服务器已启动，设备端口：" + devicePort + "，平台端口：" + platformPort + "，输入q退出");

            string line;
            while ((line = Console.ReadLine()) != null && line != "q")
            {
            }
            raldezaServer.Stop();
            thirdpartyServer.Stop();
        }
    }
}
