// The host: plays the engine's part. It loads the first scene, runs frames and takes typed commands.
using System;
using System.IO;

namespace Skyless.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null, scene = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--scene" && i + 1 < args.Length) scene = args[++i];
            }

            var host = new GameHost(Console.Out, data);
            host.Start(scene);
            string line;
            while (!host.Quit && (line = Console.ReadLine()) != null)
            {
                Console.WriteLine("> " + line);
                host.Execute(line);
            }
            return 0;
        }
    }
}
