
/*
 * Gives each of three style structs a copy whose reference-typed member is replaced by that
 * member's Clone(), so changes to the copy's member do not reach the original. When the member is
 * null, the plain struct copy is returned. Each by-value overload forwards to its ref overload.
 */
namespace GrapeCity.Spreadsheet
{
	internal sealed class BorderCloner : Cloner<Border>
	{
        public Border Clone(ref Border value)
        {
            if (value._extend == null)
            {
                return value;
            }
            Border b = value;
            b._extend = b._extend.Clone();
            return b;
        }

        public Border Clone(Border value)
        {
            return Clone(ref value);
        }

	}

	internal sealed class NumberFormatCloner : Cloner<NumberFormat>
	{
        public NumberFormat Clone(ref NumberFormat value)
        {
            if (value._cellType == null)
            {
                return value;
            }
            NumberFormat b = value;
            b._cellType = b._cellType.Clone();
            return b;
        }
        public NumberFormat Clone(NumberFormat value)
        {
            return Clone(ref value);
        }
	}

	internal sealed class StyleDataCloner : Cloner<StyleData>
    {
        public StyleData Clone(ref StyleData value)
        {
            if (value._extended == null)
            {
                return value;
            }
            StyleData b = value;
            b._extended = b._extended.Clone();
            return b;
        }

        public StyleData Clone(StyleData value)
        {
            return Clone(ref value);
        }
    }
}
