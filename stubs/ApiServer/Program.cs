// Stand-in for the game's web API (not the game's server): `ApiServer <port> [email:password ...]` serves on 127.0.0.1 until killed.
using System;
using System.Linq;
using System.Threading;

namespace ApiServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var server = new Server();
            foreach (var account in args.Skip(1).Select(a => a.Split(':', 2)))
            {
                server.AddAccount(account[0], account[1], false);
            }
            server.Start(args.Length > 0 ? int.Parse(args[0]) : 5080);
            Console.WriteLine("API stand-in listening on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
