// The online-storage stand-in as a program: serves the Drive stand-in on 127.0.0.1 at the port
// given (or a free one) until it is stopped.
using System;
using System.Threading;

public static class DriveServerProgram
{
    public static void Main(string[] args)
    {
        using (DriveServer server = new DriveServer(args.Length > 0 ? int.Parse(args[0]) : 0))
        {
            Console.WriteLine("Drive stand-in at " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
