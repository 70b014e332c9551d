using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents the 3D rotation settings applied to a shape that uses a parallel projection, 
    /// which allows the object to appear three-dimensional.
    /// </summary>
    public class Rotation : FormattingBag
    {
        private bool isReadOnly;
        private Func<float> latitudeProvider;
        private Func<float> longitudeProvider;
        private Func<float> revolutionProvider;

        /// <summary>
        /// The read-only flag is fixed at construction because its setter is private.
        /// </summary>
        internal Rotation(IFormattingSource2 info, string root, string sourceKey, bool isReadOnly) : base(info, root, sourceKey)
        {
            this.IsReadOnly = isReadOnly;
        }

        /// <summary>
        /// The copy takes the source's formatting key and read-only mode, then copies its stored
        /// values into the new source.
        /// </summary>
        internal Rotation(IFormattingSource2 info, string root, Rotation from) : this(info, root, from.FormattingKey, from.IsReadOnly)
        {
            from.CopyFormattingsTo(info);
        }

        /// <summary>
        /// Gets or sets the latitude degree. This is the rotation applied to the object horizontally.
        /// </summary>
        public float Latitude
        {
            get
                => GetPropertyFormatting(defaultLatitude, nameof(Latitude));
            set
            {
                // The read-only check runs before the range check, so in read-only mode even an
                // invalid value throws IsReadOnlyException.
                if (IsReadOnly)
                    throw new IsReadOnlyException();

                // Both ends are inclusive: 359.9 is accepted but 359.95 throws.
                if (value < 0f || value > 359.9f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Latitude)));

                SetPropertyFormatting(value, nameof(Latitude));
            }
        }

        /// <summary>
        /// Gets or sets the longitude degree. This is the rotation applied to the object vertically.
        /// </summary>
        public float Longitude
        {
            get
                => GetPropertyFormatting(defaultLongitude, nameof(Longitude));
            set
            {
                if (IsReadOnly)
                    throw new IsReadOnlyException();

                if (value < 0f || value > 359.9f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Longitude)));

                SetPropertyFormatting(value, nameof(Longitude));
            }
        }

        /// <summary>
        /// Gets or sets the revolution degree. This is the rotation applied to the object along the z-axis.
        /// </summary>
        public float Revolution
        {
            get
                => GetPropertyFormatting(defaultRevolution, nameof(Revolution));
            set
            {
                if (IsReadOnly)
                    throw new IsReadOnlyException();

                if (value < 0f || value > 359.9f)
                    throw new ArgumentOutOfRangeException(LocalizedMessages.FormatMessage(LocalizedMessages.Message032, 0, 359.9f, nameof(Revolution)));

                SetPropertyFormatting(value, nameof(Revolution));
            }
        }

        /// <summary>
        /// Gets whether the rotation formatting can be changed.
        /// </summary>
        public bool IsReadOnly
        {
            get { return isReadOnly; }
            private set { isReadOnly = value; }
        }

        /// <summary>
        /// Clears all rotation formatting.
        /// </summary>
        public void Reset()
        {
            ClearFormatting();
        }

        /// <inheritdoc/>
        protected internal override void FixInheritedValues()
        {
            // Inherited or provider-supplied defaults are written as direct values, so later
            // changes to a provider no longer change what this bag reads.
            SetFormatting(nameof(Latitude), Latitude, defaultLatitude, false);
            SetFormatting(nameof(Longitude), Longitude, defaultLongitude, false);
            SetFormatting(nameof(Revolution), Revolution, defaultRevolution, false);
        }

        /// <summary>
        /// The comparison is against the current provider results, so the answer can change when a
        /// provider returns a different value, even if nothing stored has changed.
        /// </summary>
        internal bool HasNonDefaultValues => Latitude != defaultLatitude || Longitude != defaultLongitude || Revolution != defaultRevolution;

        internal Func<float> LatitudeProvider
        {
            get { return latitudeProvider; }
            set { latitudeProvider = value; }
        }
        internal Func<float> LongitudeProvider
        {
            get { return longitudeProvider; }
            set { longitudeProvider = value; }
        }
        internal Func<float> RevolutionProvider
        {
            get { return revolutionProvider; }
            set { revolutionProvider = value; }
        }

        /// <summary>
        /// This hides the base HasAnyFormatting but checks only the latitude key.
        /// </summary>
        internal bool HasDirectLatitude => HasDirectPropertyFormatting("HasDirectLatitude");

        internal bool HasDirectLongitude => HasDirectPropertyFormatting(nameof(HasDirectLongitude));

        internal bool HasDirectRevolution => HasDirectPropertyFormatting(nameof(HasDirectRevolution));

        /// <summary>
        /// Without a provider the default is 0; with one, each read calls the provider again rather
        /// than storing its result.
        /// </summary>
        private float defaultLatitude => latitudeProvider == null ? 0f : latitudeProvider();
        
        private float defaultLongitude => longitudeProvider == null ? 0f : longitudeProvider();

        private float defaultRevolution => revolutionProvider == null ? 0f : revolutionProvider();
    }
}
