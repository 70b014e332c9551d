using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a rotation about the x-, y- and z-axes.
    /// </summary>
	public class Vector3D : FormattingBag
	{
		/// <summary>
		/// Values live in dm under baseKey; this object holds no values of its own.
		/// </summary>
		internal Vector3D(IFormattingSource2 dm, string baseKey) : base(dm, baseKey)
        {
        }

        /// <summary>
        /// The formatting of src is copied into dm after the base constructor has bound this
        /// instance to dm and baseKey.
        /// </summary>
        internal Vector3D(IFormattingSource2 dm, string baseKey, Vector3D src) : this(dm, baseKey)
        {
            src.CopyFormattingsTo(dm);
        }

        /// <summary>
        /// Gets or sets the camera rotation about the x-axis. 
        /// </summary>
        public float X
        {
	        get
	        {
		        // 0 is passed as the value to use when no rotation is set for this axis.
		        return GetPropertyFormatting<float>(0);
	        }
	        set
	        {
		        SetPropertyFormatting(value);
            }
        }

        /// <summary>
        /// Gets or sets the camera rotation about the y-axis. 
        /// </summary>
		public float Y
		{
			get
			{
				return GetPropertyFormatting<float>(0);
			}
			set
			{
				SetPropertyFormatting(value);
			}
		}

        /// <summary>
        /// Gets or sets the camera rotation about the z-axis. 
        /// </summary>
		public float Z
		{
			get
			{
				return GetPropertyFormatting<float>(0);
			}
			set
			{
				SetPropertyFormatting(value);
			}
		}

		/// <summary>
		/// Resets the values to default.
		/// </summary>
		public void Reset()
		{
			ClearFormatting();
		}

        /// <summary>
        /// Writes each axis's effective value back under the keys "X", "Y" and "Z", with 0 as the
        /// default.
        /// </summary>
        protected internal override void FixInheritedValues()
        {
            SetFormatting<float>("X", X, 0f, false);
            SetFormatting<float>("Y", Y, 0f, false);
            SetFormatting<float>("Z", Z, 0f, false);
        }

        /// <summary>
        /// The comparison is exact, so only a rotation of exactly (0, 0, 0) counts as having no
        /// value.
        /// </summary>
        internal bool HasValue => X != 0 || Y != 0 || Z != 0;

        internal bool HasDirectX => HasDirectPropertyFormatting();
        internal bool HasDirectY => HasDirectPropertyFormatting();
        internal bool HasDirectZ => HasDirectPropertyFormatting();

    }
}
