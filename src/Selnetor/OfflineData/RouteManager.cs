using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace Selnetor.OfflineData
{
    /// <summary>
    /// Answers requests in process. A request matches a route by its path alone, whatever its host,
    /// because the service URLs and BaseUrl name different hosts.
    /// </summary>
    public static class RouteManager
    {
        public static string BaseUrl { get; set; }

        private static List<KeyValuePair<string[], MethodInfo>> routes = new List<KeyValuePair<string[], MethodInfo>>();

        public static void OrganizeAllRoutes(Type handlers)
        {
            routes = handlers.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .SelectMany(m => m.GetCustomAttributes<RouteAttribute>().Select(r => new KeyValuePair<string[], MethodInfo>(r.Path.Trim('/').Split('/'), m)))
                // Literal routes win over templated ones: /api/story/forplayer before /api/story/{storyId}.
                .OrderBy(r => r.Key.Count(s => s.StartsWith("{")))
                .ToList();
        }

        /// <summary>
        /// Runs the route that matches the URL's path and gives the XML of its result; false when no
        /// route matches. The body is XML for the route's one unbound parameter; form params bind by
        /// name, and a parameter named token gets the token.
        /// </summary>
        public static bool TryAnswer(string url, string body, Dictionary<string, string> form, string token, out string xml)
        {
            xml = null;
            var path = new Uri(url).AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            foreach (var route in routes)
            {
                var values = Match(route.Key, path);
                if (values == null)
                {
                    continue;
                }

                var method = route.Value;
                var args = method.GetParameters().Select(p => Bind(p, values, body, form, token)).ToArray();
                StoryDataManager.Log(string.Format("route {0} -> {1}", url, method.Name));
                var result = method.Invoke(null, args);
                using (var writer = new StringWriter())
                {
                    new XmlSerializer(method.ReturnType).Serialize(writer, result);
                    xml = writer.ToString();
                }
                return true;
            }
            return false;
        }

        private static Dictionary<string, string> Match(string[] template, string[] path)
        {
            if (template.Length != path.Length)
            {
                return null;
            }

            var values = new Dictionary<string, string>();
            for (int i = 0; i < template.Length; i++)
            {
                if (template[i].StartsWith("{"))
                {
                    values[template[i].Trim('{', '}')] = path[i];
                }
                else if (!template[i].Equals(path[i], StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }
            }
            return values;
        }

        private static object Bind(ParameterInfo parameter, Dictionary<string, string> values, string body, Dictionary<string, string> form, string token)
        {
            if (parameter.Name == "token")
            {
                return token;
            }

            string value;
            if (values.TryGetValue(parameter.Name, out value) || form.TryGetValue(parameter.Name, out value))
            {
                return Convert.ChangeType(value, parameter.ParameterType, CultureInfo.InvariantCulture);
            }
            return body == null ? null : new XmlSerializer(parameter.ParameterType).Deserialize(new StringReader(body));
        }
    }
}
