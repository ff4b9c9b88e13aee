// Stand-in for the Unity engine: WWW downloads (HTTP(S) and file://, in the background) and Resources.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>A GET, or a POST when there is a body, started at once; WWW_HOST_MAP ("host=host:port,...")
    /// sends named hosts to other addresses.</summary>
    public class WWW
    {
        private static readonly HttpClient client = new HttpClient();
        private readonly Task task;
        private byte[] result;
        private string failure;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            task = Task.Run(() => Fetch(url, postData, headers));
        }

        public bool isDone { get { return task.IsCompleted; } }
        /// <summary>Null while running or when the request succeeded.</summary>
        public string error { get { return isDone ? failure : null; } }
        private byte[] bytes { get { return isDone && result != null ? result : new byte[0]; } }

        public string text
        {
            get
            {
                using (var reader = new StreamReader(new MemoryStream(bytes), System.Text.Encoding.UTF8))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public Texture2D texture { get { return Texture2D.FromBytes(bytes); } }

        private async Task Fetch(string address, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var uri = MapHost(new Uri(address));
                if (uri.IsFile)
                {
                    result = await File.ReadAllBytesAsync(uri.LocalPath);
                    return;
                }
                var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri);
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                }
                foreach (var h in headers ?? new Dictionary<string, string>())
                {
                    if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value) && request.Content != null)
                    {
                        request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                }
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    result = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }

        private static Uri MapHost(Uri uri)
        {
            string map = Environment.GetEnvironmentVariable("WWW_HOST_MAP") ?? "";
            foreach (string entry in map.Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split('=', 2);
                if (parts.Length == 2 && string.Equals(parts[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase))
                {
                    var target = new Uri(uri.Scheme + "://" + parts[1].Trim());
                    return new UriBuilder(uri) { Host = target.Host, Port = target.Port }.Uri;
                }
            }
            return uri;
        }
    }

    public static class Resources
    {
        /// <summary>Reads Resources/path.* beside the program; null when missing.</summary>
        public static T Load<T>(string path) where T : Object
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            string file = Directory.Exists(dir)
                ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f).FirstOrDefault()
                : null;
            // Only text assets are made here. A type that a TextAsset can't be assigned to, such
            // as Texture2D, gives null even when the file exists, unlike Unity, which loads the
            // asset as that type.
            if (file == null || !typeof(T).IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            return new TextAsset { name = Path.GetFileNameWithoutExtension(file), text = File.ReadAllText(file) } as T;
        }
    }
}
