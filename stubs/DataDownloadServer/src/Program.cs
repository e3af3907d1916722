// Stand-in for the data-download server: serves IToolCenterDataDownload over .NET Remoting tcp
// on 127.0.0.1:<port from the argument>, SingleCall, as "DataDownload".
using System;
using System.Collections;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Threading;

namespace DataDownloadServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            Hashtable props = new Hashtable();
            props["port"] = int.Parse(args[0]);
            props["bindTo"] = "127.0.0.1";
            ChannelServices.RegisterChannel(new TcpChannel(props, null, null), false);
            RemotingConfiguration.RegisterWellKnownServiceType(typeof(DataDownloadService), "DataDownload", WellKnownObjectMode.SingleCall);
            Console.WriteLine("tcp://127.0.0.1:" + args[0] + "/DataDownload");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
