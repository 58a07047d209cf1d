// SQL Server stand-in (not SQL Server): a console host for TdsServer.
// Usage: SqlServerStandIn <port, 0 for any free one> <sa password> [server version, default 15.0.2000]
using System;
using System.Threading;

namespace SqlServerStandIn
{
  public static class Program
  {
    public static int Main(string[] args)
    {
      if (args.Length < 2)
      {
        Console.Error.WriteLine("usage: SqlServerStandIn <port> <sa password> [server version]");
        return 2;
      }
      using (var server = new TdsServer(int.Parse(args[0]), args[1], args.Length > 2 ? args[2] : "15.0.2000"))
      {
        Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{server.Port}; stop it with Ctrl+C.");
        var stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        stop.Wait();
      }
      return 0;
    }
  }
}
