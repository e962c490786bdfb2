using System;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.Verification
{
    /// <summary>
    /// Reads and writes a VerificationErrorType as its lower-case name. A null or missing type is
    /// None; a type this client does not know is Unknown.
    /// </summary>
    public class VerificationErrorConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VerificationErrorType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string text = reader.Value as string;
            if (string.IsNullOrEmpty(text))
                return VerificationErrorType.None;
            VerificationErrorType type;
            if (!Enum.TryParse(text, true, out type) || !Enum.IsDefined(typeof(VerificationErrorType), type))
                return VerificationErrorType.Unknown;
            return type;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue(value.ToString().ToLowerInvariant());
        }
    }
}
