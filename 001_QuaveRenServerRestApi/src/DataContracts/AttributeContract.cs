/*
 * Read-side shape of a semantic model attribute, in which object references are reduced to
 * serializable values by a recursive factory. Bindings become names, the source attribute becomes
 * its id, expressions become formatted text and variations become nested contracts.
 */
namespace QuaveRen.Server.RestApi.DataContracts
{
    using System;
    using System.Linq;

    using QuaveRen.DataModel.SemanticModeling.Definition;

    using JetBrains.Annotations;

    using Attribute = QuaveRen.DataModel.SemanticModeling.Definition.Attribute;

    internal sealed class AttributeContract : ModelItemContract
    {
        #region Public Properties

        public Guid Id { get; set; }

        /// <summary>
        /// Name of the bound object, or null when the source attribute has no binding.
        /// </summary>
        [CanBeNull]
        public string Binding { get; set; }
        
        public DataType DataType { get; set; }
        
        public string Format { get; set; }
        
        public bool DiscourageGrouping { get; set; }
        
        public bool Hidden { get; set; }
        
        public bool IsAggregate { get; set; }
        
        public bool Nullable { get; set; }
        
        public bool SupportsBlank { get; set; }
        
        public bool SupportsNull { get; set; }
        
        public ValueSelection ValueSelection { get; set; }
        
        /// <summary>
        /// Id of the attribute that VariationOf points to; null when the source's VariationOf is
        /// null.
        /// </summary>
        public Guid? VariationOf { get; set; }
        
        /// <summary>
        /// Expression rendered as text by its Format method; null when the source has none.
        /// </summary>
        [CanBeNull]
        public string Expression { get; set; }

        [CanBeNull]
        public AttributeContract[] Variations { get; set; }
        

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Needs a non-null attribute, which is not checked here. Each variation is converted by
        /// this same method, so a variation tree of any depth is copied level by level. A null
        /// Variations list becomes an empty array, so output from this factory never carries null
        /// there even though the property allows it.
        /// </summary>
        [NotNull]
        public static AttributeContract CreateFromAttribute([NotNull] Attribute attribute)
        {
            return new AttributeContract
                {
                    Id = attribute.Id,
                    Name = attribute.Name,
                    Description = attribute.Description,
                    Binding = attribute.Binding == null ? null : attribute.Binding.Name,
                    DataType = attribute.DataType,
                    Format = attribute.Format,
                    DiscourageGrouping = attribute.DiscourageGrouping,
                    Hidden = attribute.Hidden,
                    IsAggregate = attribute.IsAggregate,
                    Nullable = attribute.Nullable,
                    SupportsBlank = attribute.SupportsBlank,
                    SupportsNull = attribute.SupportsNull,
                    ValueSelection = attribute.ValueSelection,
                    VariationOf = attribute.VariationOf == null ? (Guid?)null : attribute.VariationOf.Id,
                    Expression = attribute.Expression == null ? null : attribute.Expression.Format(),
                    Variations = attribute.Variations == null
                        ? new AttributeContract[0]
                        : attribute.Variations.Select(CreateFromAttribute).ToArray()
                };
        }

        #endregion
    }
}
