namespace SemanticModelDataProvider.Extensions
{
    using QuaveRen.DataModel.SemanticModeling.Definition;
    using System;
    using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

    /// <summary>
    /// The extension to aggregate the attribute and name attribute.
    /// </summary>
    internal static class EntityExtension
    {
        /// <summary>
        /// The method to get the AttributeReference by attribute name.
        /// </summary>
        /// <param name="entity">The entity.</param>
        /// <param name="attributeName">The attribute name.</param>
        /// <returns>The attribute reference.</returns>
        internal static AttributeReference GetAttributeReferenceByName(this Entity entity, string attributeName)
        {
            if (entity == null)
            {
                throw new ArgumentNullException("entity");
            }

            // An empty name is rejected the same way as null, with an ArgumentNullException.
            if (string.IsNullOrEmpty(attributeName))
            {
                throw new ArgumentNullException("attributeName");
            }

            // Attributes are searched in order, and each attribute's variations are checked right
            // after it, so the first match in that order wins when names repeat.
            foreach (Attribute attribute in entity.Attributes)
            {
                if (attribute.Name == attributeName)
                {
                    return new AttributeReference(attribute);
                }

                foreach (Attribute subAttribute in attribute.Variations)
                {
                    if (subAttribute.Name == attributeName)
                    {
                        return new AttributeReference(subAttribute);
                    }
                }
            }

            // Null means no attribute or variation has that name; callers must check for it.
            return null;
        }
    }
}
