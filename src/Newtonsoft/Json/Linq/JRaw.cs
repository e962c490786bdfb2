/*
 * Wraps raw JSON text in a JValue of token type Raw. Create writes the reader's current token,
 * with any nested content, into an invariant-culture string and wraps that text.
 */
using System.Globalization;
using System.IO;

namespace Newtonsoft.Json.Linq
{
    public class JRaw : JValue
    {
        public JRaw(JRaw other)
            : base((JValue)other)
        {
        }

        public JRaw(object rawJson)
            : base(rawJson, JTokenType.Raw)
        {
        }

        public static JRaw Create(JsonReader reader)
        {
            using (StringWriter sw = new StringWriter(CultureInfo.InvariantCulture))
            using (JsonTextWriter jsonWriter = new JsonTextWriter(sw))
            {
                jsonWriter.WriteToken(reader);

                return new JRaw(sw.ToString());
            }
        }

        /// <summary>
        /// Cloning goes through the copy constructor, so the clone is still a JRaw.
        /// </summary>
        internal override JToken CloneToken()
        {
            return new JRaw(this);
        }
    }
}
