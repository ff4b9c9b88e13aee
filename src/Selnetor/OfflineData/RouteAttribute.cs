using System;

namespace Selnetor.OfflineData
{
    /// <summary>
    /// Marks a route method with its path template, e.g. "/api/story/part/{storyPartId}/talk";
    /// each {name} binds to the method parameter of that name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class RouteAttribute : Attribute
    {
        public RouteAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; private set; }
    }
}
