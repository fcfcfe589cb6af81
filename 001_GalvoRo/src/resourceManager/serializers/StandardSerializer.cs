/*
 * JSON text serializer of the resource store (System.Text.Json, the settings of
 * GalvoRo.Serializers.Serializer). Properties marked [SerializeIgnore] are left out.
 */
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;
using GalvoRo.resourceManager.attributes;
using GalvoRo.resourceManager.interfaces;
using GalvoRo.Serializers;

namespace GalvoRo.resourceManager.serializers
{
    public class StandardSerializer : ISerializer
    {
        public string Serialize(object objectToSerialize)
        {
            return JsonSerializer.Serialize(objectToSerialize, StandardSerializer.GetOptions());
        }

        public T Deserialize<T>(string sContent)
        {
            return JsonSerializer.Deserialize<T>(sContent, StandardSerializer.GetOptions());
        }

        /// <summary>
        /// Builds fresh options on every call from a copy of the shared Serializer settings, so the
        /// shared instance is never changed by the resolver assignment below.
        /// </summary>
        private static JsonSerializerOptions GetOptions()
        {
            JsonSerializerOptions options = new JsonSerializerOptions(Serializer.GetJsonSerializerOptions());
            DefaultJsonTypeInfoResolver resolver = new DefaultJsonTypeInfoResolver();
            // The modifier runs on each type's metadata and removes the properties that carry
            // SerializeIgnoreAttribute. Inherited attribute declarations count as well, because of
            // the true argument.
            resolver.Modifiers.Add(typeInfo =>
            {
                // The loop walks backwards so that RemoveAt does not shift the indexes of
                // properties still to be checked.
                for (int i = typeInfo.Properties.Count - 1; i >= 0; i--)
                {
                    if (typeInfo.Properties[i].AttributeProvider != null && typeInfo.Properties[i].AttributeProvider.IsDefined(typeof(SerializeIgnoreAttribute), true))
                        typeInfo.Properties.RemoveAt(i);
                }
            });
            // Assigning replaces any resolver the copied options carried. Only the default
            // contract with the ignore filter applies.
            options.TypeInfoResolver = resolver;
            return options;
        }
    }
}
