/*
 * Hooks into Newtonsoft.Json so that VerificationStatus values go through ReadJson and WriteJson
 * instead of the default numeric form; CanConvert accepts that exact type only.
 */
using System;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Reads and writes a VerificationStatus as its lower-case name. Any other text cannot be
    /// read and throws.
    /// </summary>
    public class VerificationStatusConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VerificationStatus);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string text = reader.Value as string;
            VerificationStatus status;
            // Only string tokens are read, so a number token makes text null and throws. Parsing
            // ignores case. Enum.TryParse also accepts digits such as "7", which is why IsDefined
            // rejects any value that has no member.
            if (text == null || !Enum.TryParse(text, true, out status) || !Enum.IsDefined(typeof(VerificationStatus), status))
                throw new JsonSerializationException("Invalid verification status: " + reader.Value);
            return status;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }
    }
}
