using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.Operators
{
    /// <summary>
    /// Represents the operators for color setting.
    /// </summary>
    public abstract class SetColorSpace : OperatorBase
    {
        /// <summary>
        /// Name of the color space resource.
        /// </summary>
        public readonly PdfName ColorSpaceName;

        /// <summary>
        /// Only the name is written back or compared; this object serves descriptions and
        /// interpretation.
        /// </summary>
        internal readonly GroupKind ColorSpaceObject;

        internal SetColorSpace(PdfName cs, GroupKind c)
        {
            ColorSpaceName = cs;
            ColorSpaceObject = c;
        }

        internal override void WriteOperands(ContentWriter a)
        {
            a.WriteName(ColorSpaceName);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (base.IsSame(other))
            {
                var b = other as SetColorSpace;
                if (b != null)
                {
                    // Compares names only, so equal names that resolve to different resources
                    // still count as the same.
                    return ColorSpaceName == b.ColorSpaceName;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the CS operator.
    /// </summary>
    public class SetColorSpaceStroking : SetColorSpace
    {
        internal SetColorSpaceStroking(PdfName cs, GroupKind c)
            : base(cs, c)
        {

        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "CS"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get { return string.Format("Set stroking color space [{0}]", ColorSpaceName); }
        }

    }

    /// <summary>
    /// Represents the cs operator.
    /// </summary>
    public class SetColorSpaceNonStroking : SetColorSpace
    {
        internal SetColorSpaceNonStroking(PdfName cs, GroupKind c)
            : base(cs, c)
        {

        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get { return "cs"; }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            // Throws when ColorSpaceObject is null.
            get { return string.Format("Set nonstroking color space [{0}], [{1}]", ColorSpaceName, ColorSpaceObject.GetType().Name); }
        }
    }


    /// <summary>
    /// Represents the operators for color setting.
    /// </summary>
    public abstract class SetColor : OperatorBase
    {
        internal readonly GroupKind.PaintSpec Color;

        internal SetColor(GroupKind.PaintSpec c)
        {
            Color = c;
        }

        internal override void WriteOperands(ContentWriter a)
        {
            // Throws when Color is null, even though IsSame allows a null Color.
            Color.jt(a);
        }

        /// <summary>
        /// Returns true if two states are the same.
        /// </summary>
        public override bool IsSame(OperatorBase other)
        {
            if (!base.IsSame(other))
                return false;
            var b = other as SetColor;
            if (b != null)
            {
                // Two null colors count as the same; a null and a non-null color never do.
                if (Color == null && b.Color == null)
                    return true;
                if (Color != null && b.Color != null)
                {
                    return Color.ju(b.Color);
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Represents the SC operator.
    /// </summary>
    public class SetColor1Stroking : SetColor
    {
        internal SetColor1Stroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "SC";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set stroking color";
            }
        }
    }

    /// <summary>
    /// Represents the sc operator.
    /// </summary>
    public class SetColor1NonStroking : SetColor
    {
        internal SetColor1NonStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "sc";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set nonstroking color";
            }
        }
    }

    /// <summary>
    /// Represents the SCN operator.
    /// </summary>
    public class SetColor2Stroking : SetColor
    {
        internal SetColor2Stroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "SCN";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                // Throws when Color is null.
                return "Set stroking color (" + Color.ToString() + ")";
            }
        }
    }

    /// <summary>
    /// Represents the scn operator.
    /// </summary>
    public class SetColor2NonStroking : SetColor
    {
        internal SetColor2NonStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "scn";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                // Throws when Color is null.
                return "Set nonstroking color (" + Color.ToString() + ")";
            }
        }
    }

    /// <summary>
    /// Represents the G operator.
    /// </summary>
    public class SetColorGrayStroking : SetColor
    {
        internal SetColorGrayStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "G";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set stroking gray color";
            }
        }
    }


    /// <summary>
    /// Represents the g operator.
    /// </summary>
    public class SetColorGrayNonStroking : SetColor
    {
        internal SetColorGrayNonStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "g";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set nonstroking gray color";
            }
        }
    }

    /// <summary>
    /// Represents the RG operator.
    /// </summary>
    public class SetColorRGBStroking : SetColor
    {
        internal SetColorRGBStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "RG";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set stroking RGB color";
            }
        }
    }


    /// <summary>
    /// Represents the rg operator.
    /// </summary>
    public class SetColorRGBNonStroking : SetColor
    {
        internal SetColorRGBNonStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "rg";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set nonstroking RGB color";
            }
        }
    }

    /// <summary>
    /// Represents the K operator.
    /// </summary>
    public class SetColorCMYKStroking : SetColor
    {
        internal SetColorCMYKStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "K";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set stroking CMYK color";
            }
        }
    }


    /// <summary>
    /// Represents the k operator.
    /// </summary>
    public class SetColorCMYKNonStroking : SetColor
    {
        internal SetColorCMYKNonStroking(GroupKind.PaintSpec c) : base(c)
        {
        }

        /// <summary>
        /// Gets the operator name.
        /// </summary>
        public override string Name
        {
            get
            {
                return "k";
            }
        }

        /// <summary>
        /// Gets short description of the operator.
        /// </summary>
        public override string Desc
        {
            get
            {
                return "Set nonstroking CMYK color";
            }
        }
    }
}
