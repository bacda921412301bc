// Stand-in for CloudNimble.EasyAF.Core.Converters (not served here): IgnoreAuditFieldsJsonConverterFactory.
using System.Text.Json;
using System.Text.Json.Serialization;

namespace CloudNimble.EasyAF.Core.Converters
{

    /// <summary>
    /// Leaves the audit fields (who made or changed an entity, and when) out when an entity is written.
    /// </summary>
    public class IgnoreAuditFieldsJsonConverterFactory : JsonConverterFactory
    {

        #region Fields

        private static readonly string[] auditFields = ["CreatedById", "DateCreated", "UpdatedById", "DateUpdated"];

        #endregion

        #region Methods

        /// <inheritdoc />
        public override bool CanConvert(Type typeToConvert)
            => typeToConvert.GetProperties().Any(c => auditFields.Contains(c.Name));

        /// <inheritdoc />
        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
            => (JsonConverter)Activator.CreateInstance(typeof(IgnoreAuditFieldsConverter<>).MakeGenericType(typeToConvert))!;

        #endregion

        private class IgnoreAuditFieldsConverter<T> : JsonConverter<T>
        {

            /// <inheritdoc />
            public override T? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
                => JsonSerializer.Deserialize<T>(ref reader, Without(options));

            /// <inheritdoc />
            public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
            {
                var element = JsonSerializer.SerializeToElement(value, Without(options));
                writer.WriteStartObject();
                foreach (var property in element.EnumerateObject().Where(c => !auditFields.Contains(c.Name, StringComparer.OrdinalIgnoreCase)))
                {
                    property.WriteTo(writer);
                }
                writer.WriteEndObject();
            }

            private static JsonSerializerOptions Without(JsonSerializerOptions options)
            {
                var inner = new JsonSerializerOptions(options);
                inner.Converters.Remove(inner.Converters.OfType<IgnoreAuditFieldsJsonConverterFactory>().First());
                return inner;
            }

        }

    }

}
