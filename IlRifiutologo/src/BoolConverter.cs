/*
 * Writes bool values to JSON as 1 or 0 and reads them back, for use with Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

namespace IlRifiutologo
{
    public class BoolConverter : JsonConverter
    {
        public BoolConverter()
        {
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value ? 1 : 0);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Only a value whose text is exactly "1" reads as true; any other value reads as
            // false.
            return reader.Value.ToString() == "1";
        }

        public override bool CanConvert(Type objectType)
        {
            return (objectType == typeof(bool));
        }
    }
}
