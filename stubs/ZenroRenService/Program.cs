// Stand-in for the supplier platform's web service that part 004 (ZenroRen) calls through
// EVMETORScmServiceClient.DealWithMessageInfo. The real service can't be had here.
//   mono ZenroRenService.exe <port> [<folder of the new version> [<version>]]
// serves http://127.0.0.1:<port>/EVMETORScmService.asmx; without a folder it has no update package.
// It prints each message it answers and each SMS code it "sends".
using System;
using System.IO;

namespace ZenroRenService
{
    class Program
    {
        static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: ZenroRenService.exe <port> [<folder of the new version> [<version>]]");
                return 2;
            }
            string baseUrl = string.Format("http://127.0.0.1:{0}", port);
            UpdatePackage package = null;
            if (args.Length > 1)
            {
                string updater = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "EvmetorScmAssistant.Updater.exe");
                package = new UpdatePackage(args[1], updater, args.Length > 2 ? args[2] : null);
            }
            SoapServer server = new SoapServer(port, new Platform(baseUrl, package, "云采供应链订单助手"), package);
            server.Start();
            Console.WriteLine("listening on {0}/EVMETORScmService.asmx{1}", baseUrl,
                package == null ? "" : string.Format(", update package {0}", package.Version));
            server.Run();
            return 0;
        }
    }
}
