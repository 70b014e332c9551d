using System;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Text;
using Color = System.Drawing.Color;

namespace GrapeCity.Documents.Pdf
{


    /// <summary>
    /// Represents signature appearance properties.
    /// </summary>
    public class SignatureAppearance
    {
        /// <summary>
        /// Static and shared by every instance; starts as null.
        /// </summary>
        internal static string DefaultFormat;

        /// <summary>
        /// Static and shared by every instance; starts as null.
        /// </summary>
        internal static IFormatProvider DefaultFormatProvider;

        string caption;

        /// <summary>
        /// Starts at the enum's zero value until it is set.
        /// </summary>
        CaptionImageRelation captionImageRelation;

        IImage image;

        TextFormat textFormat;

        /// <summary>
        /// Null means no background color is set.
        /// </summary>
        Color? backColor;

        /// <summary>
        /// Starts as null.
        /// </summary>
        Border border;

        /// <summary>
        /// Initializes a new instance.
        /// </summary>
        public SignatureAppearance()
        {
            // FontSize 0 is the explicit default here; Helvetica is a standard PDF font.
            textFormat = new TextFormat()
            {
                ForeColor = System.Drawing.Color.Black,
                FontSize = 0,
                Font = StandardFonts.Helvetica
            };
        }

        /// <summary>
        /// The background color the signature appearance.
        /// </summary>
        public Color? BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
            }
        }

        /// <summary>
        /// Gets or sets the border of signature appearance.
        /// </summary>
        public Border Border
        {
            get
            {
                return border;
            }
            set
            {
                border = value;
            }
        }

        /// <summary>
        /// Gets or sets the caption text of signature appearance.
        /// <para>
        /// The default value of this property is <see langword="null"/>.
        /// </para>
        /// </summary>
        public string Caption
        {
            get
            {
                return caption;
            }
            set
            {
                caption = value;
            }
        }

        /// <summary>
        /// Gets or sets text properties of signature appearance.
        /// </summary>
        public TextFormat TextFormat
        {
            get
            {
                return textFormat;
            }
            set
            {
                textFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the image of signature appearance.
        /// <para>
        /// The default value of this property is <see langword="null"/>.
        /// </para>
        /// </summary>
        public IImage Image
        {
            get
            {
                return image;
            }
            set
            {
                image = value;
            }
        }

        /// <summary>
        /// Gets or sets layout of caption and image.
        /// </summary>
        public CaptionImageRelation CaptionImageRelation
        {
            get
            {
                return captionImageRelation;
            }
            set
            {
                captionImageRelation = value;
            }
        }
    } // class SignatureAppearance
} // namespace GrapeCity.Documents.Pdf
