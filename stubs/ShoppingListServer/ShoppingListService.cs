// Stand-in for the shopping-list web service (list.shoppinglist.example): GET /home/list?id=N answers N.txt.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace ShoppingListServer
{
    /// <summary>
    /// Serves the text file N.txt (one item a line) from a folder for GET /home/list?id=N.
    /// </summary>
    public static class ShoppingListService
    {
        private static HttpListener listener;

        public static void Start(int port, string folder)
        {
            listener = new HttpListener();
            listener.Prefixes.Add(string.Format("http://localhost:{0}/", port));
            listener.Start();
            HttpListener own = listener;
            new Thread(() => Serve(own, Path.GetFullPath(folder))) { IsBackground = true }.Start();
        }

        public static void Stop()
        {
            if (listener != null)
            {
                listener.Close();
                listener = null;
            }
        }

        private static void Serve(HttpListener own, string folder)
        {
            while (own.IsListening)
            {
                try
                {
                    Answer(own.GetContext(), folder);
                }
                catch (Exception)
                {
                    // Stop closes the listener; a client that hangs up only loses its answer.
                }
            }
        }

        private static void Answer(HttpListenerContext context, string folder)
        {
            string id = context.Request.QueryString["id"];
            int number;
            string file = int.TryParse(id, out number) ? Path.Combine(folder, number + ".txt") : null;
            HttpListenerResponse response = context.Response;
            byte[] body;
            if (context.Request.HttpMethod == "GET" && context.Request.Url.AbsolutePath == "/home/list" && file != null && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else
            {
                response.StatusCode = 404;
                body = Encoding.UTF8.GetBytes("no such list");
            }
            response.ContentType = "text/plain; charset=utf-8";
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
            response.Close();
        }
    }
}
