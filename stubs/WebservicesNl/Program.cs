// Starts the webservices.nl stand-in (see SoapServer.cs) and serves until the process is stopped.
// Usage: WebservicesNl.exe PORT USERNAME PASSWORD [REGISTER.xml]
using System;
using System.IO;
using System.Threading;

namespace WebservicesNl
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.Error.WriteLine("usage: WebservicesNl.exe PORT USERNAME PASSWORD [REGISTER.xml]");
                return 2;
            }

            var registerPath = args.Length > 3 ? args[3] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "register.xml");
            using (new SoapServer(int.Parse(args[0]), args[1], args[2], registerPath))
            {
                Console.WriteLine($"webservices.nl stand-in listening on http://127.0.0.1:{args[0]}/");
                Thread.Sleep(Timeout.Infinite);
            }

            return 0;
        }
    }
}
