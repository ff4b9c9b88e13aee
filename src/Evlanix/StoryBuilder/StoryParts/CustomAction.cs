using System;
using System.Collections.Generic;
using System.Linq;

namespace Evlanix.StoryBuilder.StoryParts
{
    /// <summary>
    /// A part played by the custom action registered under ActionName, set up by its properties
    /// and locations.
    /// </summary>
    public class CustomAction : StoryPartBase
    {
        public string ActionName { get; set; }
        public string DisplayText { get; set; }
        public List<StringKeyVal> Properties { get; set; }
        public List<MeetingLocation> Locations { get; set; }

        public CustomAction()
        {
            Properties = new List<StringKeyVal>();
            Locations = new List<MeetingLocation>();
        }

        public string GetProperty(string key)
        {
            return Properties.GetValue(key);
        }

        /// <summary>
        /// Replaces the value of the property with this key (any case), or adds the property.
        /// </summary>
        public void SetProperty(string key, string value)
        {
            var prop = Properties.FirstOrDefault(x => string.Equals(x.Key, key, StringComparison.OrdinalIgnoreCase));
            if (prop == null)
            {
                Properties.Add(new StringKeyVal { Key = key, Value = value });
            }
            else
            {
                prop.Value = value;
            }
        }

        public override string GetDisplayString()
        {
            return string.IsNullOrEmpty(DisplayText) ? ActionName ?? "custom action" : DisplayText;
        }
    }
}
