using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Specifies a point in three-dimensional space.
    /// </summary>
    public class Point3D : FormattingBag
    {
        internal Point3D(IFormattingSource2 doc, string rootKey) : base(doc, rootKey) { }

        /// <summary>
        /// The source's formattings are copied into doc, and this point reads them through its own
        /// rootKey.
        /// </summary>
        internal Point3D(IFormattingSource2 doc, string rootKey, Point3D point3DFormat) : this(doc, rootKey) 
        {
            point3DFormat.CopyFormattingsTo(doc);
        }

        /// <summary>
        /// Gets or sets the x-coordinate.
        /// </summary>
        public float X
        {
            get => GetPropertyFormatting<float>(0f, nameof(X));
            set { SetPropertyFormatting(value, nameof(X)); }
        }
        
        /// <summary>
        /// Gets or sets the y-coordinate.
        /// </summary>
        public float Y
        {
            get => GetPropertyFormatting<float>(0f, nameof(Y));
            set { SetPropertyFormatting(value, nameof(Y)); }
        }
        
        /// <summary>
        /// Gets or sets the z-coordinate.
        /// </summary>
        public float Z
        {
            get => GetPropertyFormatting<float>(0f, nameof(Z));
            set { SetPropertyFormatting(value, nameof(Z)); }
        }

        /// <summary>
        /// Resets all properties to their default values.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        /// <summary>
        /// Writes the effective coordinates as direct formatting. Zero is the default for each
        /// axis.
        /// </summary>
        protected internal override void FixInheritedValues()
        {
            SetFormatting(nameof(X), X, 0f);
            SetFormatting(nameof(Y), Y, 0f);
            SetFormatting(nameof(Z), Z, 0f);
        }

        /// <summary>
        /// True if any coordinate is nonzero. The origin (0, 0, 0) counts as no value.
        /// </summary>
        internal bool HasValue => X != 0f || Y != 0f || Z != 0f;

        internal bool HasDirectX => HasDirectPropertyFormatting(nameof(HasDirectX));

        internal bool HasDirectY => HasDirectPropertyFormatting(nameof(HasDirectY));

        internal bool HasDirectZ => HasDirectPropertyFormatting(nameof(HasDirectZ));
    }
}
