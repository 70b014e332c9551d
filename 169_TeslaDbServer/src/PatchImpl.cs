namespace TeslaDb.Impl
{
    using Newtonsoft.Json.Linq;

    public static class PatchImpl
    {
        /// <summary>
        /// Merges patch into a copy of document: a null value removes the property, an object is
        /// merged into the object of the same name, any other value replaces it.
        /// </summary>
        public static JObject ApplyPatch(this JObject document, JObject patch)
        {
            var result = (JObject)document.DeepClone();
            foreach (var property in patch.Properties())
            {
                var patchObject = property.Value as JObject;
                var existingObject = result[property.Name] as JObject;
                if (property.Value.Type == JTokenType.Null)
                    result.Remove(property.Name);
                else if (patchObject != null && existingObject != null)
                    result[property.Name] = ApplyPatch(existingObject, patchObject);
                else
                    result[property.Name] = property.Value.DeepClone();
            }
            return result;
        }
    }
}
