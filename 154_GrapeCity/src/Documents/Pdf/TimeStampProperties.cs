using GrapeCity.Documents.Pdf.AcroForms;
using System;

namespace GrapeCity.Documents.Pdf
{

    /// <summary>
    /// Represents DocumentTimestamp properties.
    /// </summary>
    public class TimeStampProperties
    {
        private GrapeCity.Documents.Pdf.AcroForms.Field signatureField;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public TimeStampProperties()
        {
            // Appearance is always created, even when a timestamp is supplied.
            signatureAppearance = new SignatureAppearance();
        }

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public TimeStampProperties(TimeStamp timeStamp) : this()
        {
            if (timeStamp == null)
            {
                // Used with the constructor below and the TimeStamp setter to keep the generator
                // non-null once it is set; the parameterless constructor still leaves it null.
                throw new ArgumentNullException("timeStamp");
            }
            this.timeStamp = timeStamp;
        }

        ITimeStampGenerator timeStamp;

        /// <summary>
        /// Gets or sets a timestamp token generator.
        /// </summary>
        public ITimeStampGenerator TimeStamp
        {
            get
            {
                return timeStamp;
            }
            set
            {
                // Null is rejected here, but the field is null after the parameterless
                // constructor.
                if (value == null)
                {
                    throw new ArgumentNullException(
                        "value");
                }
                timeStamp = value;
            }
        }


        /// <summary>
        /// Gets or sets a signature to be used with this signature appearance.
        /// </summary>
        /// <remarks>
        /// <para>
        /// If the specified field is not a valid signature field and does not 
        /// have an appearance, the signing operation will fail.
        /// </para>
        /// </remarks>
        public Field SignatureField
        {
            get
            {
                return signatureField;
            }
            set
            {
                signatureField = value;
            }
        }

        SignatureAppearance signatureAppearance;

        /// <summary>
        /// Gets or sets signature appearance settings.
        /// </summary>
        public SignatureAppearance SignatureAppearance
        {
            get
            {
                return signatureAppearance;
            }
            set
            {
                signatureAppearance = value;
            }
        }
    } // class TimeStampProperties
} // namespace GrapeCity.Documents.Pdf
