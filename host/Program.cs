using System;
using System.IO;

namespace Host
{
    /// The start: `dotnet run --project host [commands-file]`; commands one a line from the file or standard input.
    public static class Program
    {
        public static int Main(string[] args)
        {
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            var host = new GameHost();
            host.Start(GameHost.DefaultPrefsFile());
            string line;
            while (!host.Quit && (line = input.ReadLine()) != null)
            {
                if (args.Length > 0) Console.WriteLine("> " + line);
                string output = host.Execute(line);
                if (output.Length > 0) Console.WriteLine(output);
            }
            return 0;
        }
    }
}
