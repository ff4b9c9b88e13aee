// Stand-in for the shopping-list web service: runs ShoppingListService until Ctrl+C.
using System;
using System.IO;
using System.Threading;

namespace ShoppingListServer
{
    public static class Program
    {
        /// <summary>
        /// Options: --port N (or SHOPPINGLIST_PORT, default 5080) and --dir FOLDER (or
        /// SHOPPINGLIST_DIR, default stubs/ShoppingListServer/lists under the current folder).
        /// </summary>
        public static void Main(string[] args)
        {
            string port = Environment.GetEnvironmentVariable("SHOPPINGLIST_PORT") ?? "5080";
            string dir = Environment.GetEnvironmentVariable("SHOPPINGLIST_DIR") ?? Path.Combine("stubs", "ShoppingListServer", "lists");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = args[i + 1];
                if (args[i] == "--dir") dir = args[i + 1];
            }

            ShoppingListService.Start(int.Parse(port), dir);
            Console.WriteLine("shopping-list service on http://localhost:{0}/ from {1}", port, Path.GetFullPath(dir));

            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            stop.WaitOne();
            ShoppingListService.Stop();
        }
    }
}
