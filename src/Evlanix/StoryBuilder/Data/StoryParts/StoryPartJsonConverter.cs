/*
 * Lets story parts of any subclass round-trip through JSON. WriteJson serializes a part and puts
 * its class name first under "$kind". ReadJson loads the object, finds that class in
 * StoryPartBase's assembly and namespace, and deserializes into it.
 */
using System;
using Evlanix.StoryBuilder.StoryParts;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Evlanix.StoryBuilder.Data.StoryParts
{
    /// <summary>
    /// Writes a story part with its class name in "$kind" and reads it back as that class.
    /// </summary>
    public class StoryPartJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return typeof(StoryPartBase).IsAssignableFrom(objectType);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var obj = JObject.FromObject(value, serializer);
            obj.AddFirst(new JProperty("$kind", value.GetType().Name));
            obj.WriteTo(writer);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            var obj = JObject.Load(reader);
            // The name is not namespace-qualified, so parts must sit in StoryPartBase's namespace.
            // With true, GetType throws for an unknown or missing kind.
            var type = typeof(StoryPartBase).Assembly.GetType(typeof(StoryPartBase).Namespace + "." + (string)obj["$kind"], true);
            return obj.ToObject(type, serializer);
        }
    }
}
