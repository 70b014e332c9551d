/*
 * Hands out shared, preallocated boxed objects for common enum, int and double values, so code
 * that stores these values in object-typed slots reuses one box per value instead of allocating a
 * new one on each store. Each Get overload switches on its argument and returns the matching
 * static field, and a value with no matching case is boxed afresh on the way out.
 * WorksheetCellFormatOptions is handled by a lookup table built once when the type initializes,
 * keyed by the option's integer value. A value that has a case comes back as the same reference on
 * every call, so two results for it are equal by reference as well as by value.
 */
namespace Infragistics.Documents.Excel
{
	using System; using System.Collections.Generic;
    static internal class KnownBoxes
    {
        /// <summary>
        /// The explicit double cast makes the box hold a System.Double, so callers can unbox it
        /// with a (double) cast; a box holding an int would throw InvalidCastException on that
        /// unbox. No Get overload returns these two fields, so they are reached only by name.
        /// </summary>
        public static readonly object Double_One = (double)1.0;
        public static readonly object Double_Zero = (double)0.0;
        /// <summary>
        /// Each enum field from here on boxes one named member once, when the type initializes. The
        /// box's runtime type is the enum itself, so an 'is' test or unboxing against the enum type
        /// succeeds. The matching Get overload returns exactly this instance, never a copy.
        /// </summary>
        public static readonly object CellBorderLineStyle_Default = (CellBorderLineStyle)CellBorderLineStyle.Default;
        public static readonly object CellBorderLineStyle_None = (CellBorderLineStyle)CellBorderLineStyle.None;
        public static readonly object CellBorderLineStyle_DashDot = (CellBorderLineStyle)CellBorderLineStyle.DashDot;
        public static readonly object CellBorderLineStyle_DashDotDot = (CellBorderLineStyle)CellBorderLineStyle.DashDotDot;
        public static readonly object CellBorderLineStyle_Dashed = (CellBorderLineStyle)CellBorderLineStyle.Dashed;
        public static readonly object CellBorderLineStyle_Dotted = (CellBorderLineStyle)CellBorderLineStyle.Dotted;
        public static readonly object CellBorderLineStyle_Double = (CellBorderLineStyle)CellBorderLineStyle.Double;
        public static readonly object CellBorderLineStyle_Hair = (CellBorderLineStyle)CellBorderLineStyle.Hair;
        public static readonly object CellBorderLineStyle_Medium = (CellBorderLineStyle)CellBorderLineStyle.Medium;
        public static readonly object CellBorderLineStyle_MediumDashDot = (CellBorderLineStyle)CellBorderLineStyle.MediumDashDot;
        public static readonly object CellBorderLineStyle_MediumDashDotDot = (CellBorderLineStyle)CellBorderLineStyle.MediumDashDotDot;
        public static readonly object CellBorderLineStyle_MediumDashed = (CellBorderLineStyle)CellBorderLineStyle.MediumDashed;
        public static readonly object CellBorderLineStyle_SlantedDashDot = (CellBorderLineStyle)CellBorderLineStyle.SlantedDashDot;
        public static readonly object CellBorderLineStyle_Thick = (CellBorderLineStyle)CellBorderLineStyle.Thick;
        public static readonly object CellBorderLineStyle_Thin = (CellBorderLineStyle)CellBorderLineStyle.Thin;
        /// <summary>
        /// Boxes for the DiagonalBorders members that Get(DiagonalBorders) recognises. A
        /// DiagonalBorders value without its own case there gets no shared box and is allocated per
        /// call.
        /// </summary>
        public static readonly object DiagonalBorders_Default = (DiagonalBorders)DiagonalBorders.Default;
        public static readonly object DiagonalBorders_All = (DiagonalBorders)DiagonalBorders.All;
        public static readonly object DiagonalBorders_DiagonalDown = (DiagonalBorders)DiagonalBorders.DiagonalDown;
        public static readonly object DiagonalBorders_DiagonalUp = (DiagonalBorders)DiagonalBorders.DiagonalUp;
        public static readonly object DiagonalBorders_None = (DiagonalBorders)DiagonalBorders.None;
        /// <summary>
        /// One shared box per ExcelDefaultableBoolean member, so a setting stored repeatedly as
        /// Default, False or True costs no allocation after the type has initialized.
        /// </summary>
        public static readonly object ExcelDefaultableBoolean_Default = (ExcelDefaultableBoolean)ExcelDefaultableBoolean.Default;
        public static readonly object ExcelDefaultableBoolean_False = (ExcelDefaultableBoolean)ExcelDefaultableBoolean.False;
        public static readonly object ExcelDefaultableBoolean_True = (ExcelDefaultableBoolean)ExcelDefaultableBoolean.True;
        /// <summary>
        /// Superscript and subscript boxes follow the same pattern:
        /// Get(FontSuperscriptSubscriptStyle) returns one of these four, or boxes anything else.
        /// </summary>
        public static readonly object FontSuperscriptSubscriptStyle_Default = (FontSuperscriptSubscriptStyle)FontSuperscriptSubscriptStyle.Default;
        public static readonly object FontSuperscriptSubscriptStyle_None = (FontSuperscriptSubscriptStyle)FontSuperscriptSubscriptStyle.None;
        public static readonly object FontSuperscriptSubscriptStyle_Subscript = (FontSuperscriptSubscriptStyle)FontSuperscriptSubscriptStyle.Subscript;
        public static readonly object FontSuperscriptSubscriptStyle_Superscript = (FontSuperscriptSubscriptStyle)FontSuperscriptSubscriptStyle.Superscript;
        /// <summary>
        /// Underline boxes, one per member that Get(FontUnderlineStyle) lists; the declaration
        /// order here differs from nothing that matters, since each field is looked up by its own
        /// case.
        /// </summary>
        public static readonly object FontUnderlineStyle_Default = (FontUnderlineStyle)FontUnderlineStyle.Default;
        public static readonly object FontUnderlineStyle_None = (FontUnderlineStyle)FontUnderlineStyle.None;
        public static readonly object FontUnderlineStyle_Double = (FontUnderlineStyle)FontUnderlineStyle.Double;
        public static readonly object FontUnderlineStyle_DoubleAccounting = (FontUnderlineStyle)FontUnderlineStyle.DoubleAccounting;
        public static readonly object FontUnderlineStyle_Single = (FontUnderlineStyle)FontUnderlineStyle.Single;
        public static readonly object FontUnderlineStyle_SingleAccounting = (FontUnderlineStyle)FontUnderlineStyle.SingleAccounting;
        /// <summary>
        /// Horizontal alignment boxes. Get(HorizontalCellAlignment) checks its cases in a different
        /// order from these declarations, which does not change the result because each case label
        /// matches a single distinct value.
        /// </summary>
        public static readonly object HorizontalCellAlignment_Default = (HorizontalCellAlignment)HorizontalCellAlignment.Default;
        public static readonly object HorizontalCellAlignment_General = (HorizontalCellAlignment)HorizontalCellAlignment.General;
        public static readonly object HorizontalCellAlignment_Center = (HorizontalCellAlignment)HorizontalCellAlignment.Center;
        public static readonly object HorizontalCellAlignment_CenterAcrossSelection = (HorizontalCellAlignment)HorizontalCellAlignment.CenterAcrossSelection;
        public static readonly object HorizontalCellAlignment_Distributed = (HorizontalCellAlignment)HorizontalCellAlignment.Distributed;
        public static readonly object HorizontalCellAlignment_Fill = (HorizontalCellAlignment)HorizontalCellAlignment.Fill;
        public static readonly object HorizontalCellAlignment_Justify = (HorizontalCellAlignment)HorizontalCellAlignment.Justify;
        public static readonly object HorizontalCellAlignment_Left = (HorizontalCellAlignment)HorizontalCellAlignment.Left;
        public static readonly object HorizontalCellAlignment_Right = (HorizontalCellAlignment)HorizontalCellAlignment.Right;
        /// <summary>
        /// Only -1 and 0 are cached for Int32. Get(int) returns these two and boxes every other
        /// integer on each call.
        /// </summary>
        public static readonly object Int32_NegativeOne = (int)-1;
        public static readonly object Int32_Zero = (int)0;
        /// <summary>
        /// Boxes for the seven ST_CellType members that Get(ST_CellType) handles. The type lives in
        /// the OfficeOpenXml namespace, so its name is fully qualified both here and in that
        /// overload.
        /// </summary>
        public static readonly object ST_CellType_b = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.b;
        public static readonly object ST_CellType_d = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.d;
        public static readonly object ST_CellType_n = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.n;
        public static readonly object ST_CellType_e = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.e;
        public static readonly object ST_CellType_s = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.s;
        public static readonly object ST_CellType_str = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.str;
        public static readonly object ST_CellType_inlineStr = (Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType)Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.inlineStr;
        /// <summary>
        /// Vertical alignment boxes, matched one to one by the cases in Get(VerticalCellAlignment).
        /// </summary>
        public static readonly object VerticalCellAlignment_Default = (VerticalCellAlignment)VerticalCellAlignment.Default;
        public static readonly object VerticalCellAlignment_Bottom = (VerticalCellAlignment)VerticalCellAlignment.Bottom;
        public static readonly object VerticalCellAlignment_Center = (VerticalCellAlignment)VerticalCellAlignment.Center;
        public static readonly object VerticalCellAlignment_Distributed = (VerticalCellAlignment)VerticalCellAlignment.Distributed;
        public static readonly object VerticalCellAlignment_Justify = (VerticalCellAlignment)VerticalCellAlignment.Justify;
        public static readonly object VerticalCellAlignment_Top = (VerticalCellAlignment)VerticalCellAlignment.Top;

        /// <summary>
        /// Maps each integer from 0 through 63 to a box of that value cast to
        /// WorksheetCellFormatOptions. Get(WorksheetCellFormatOptions) reads it by the option's
        /// integer value. As a static field initializer it is filled once, when the type
        /// initializes, and then shared by every caller.
        /// </summary>
        public static readonly Dictionary<int, object> _formatOptionBoxes = CreateFormatOptionsBoxes();

        /// <summary>
        /// Builds the table with one entry per integer in the closed range 0 to 63, so it holds 64
        /// boxes.
        /// </summary>
        static Dictionary<int, object> CreateFormatOptionsBoxes()
        {
            Dictionary<int, object> dictionary = new Dictionary<int, object>();
            // The bound is inclusive; each key is added once, so Dictionary.Add never meets a
            // duplicate key and cannot throw here.
            for (int i = 0; i <= 63; i++)
            {
                // Casting before storing as object makes each stored box report
                // WorksheetCellFormatOptions as its runtime type, matching what the fall-through
                // path in Get returns for values outside the table.
                dictionary.Add(i, (WorksheetCellFormatOptions)i);
            }

            return dictionary;
        }


        /// <summary>
        /// Returns the shared box for each listed CellBorderLineStyle member, so repeated calls
        /// with Thin, for example, yield the same reference every time. The switch has a case for
        /// every CellBorderLineStyle field declared above.
        /// </summary>
        public static object Get(CellBorderLineStyle value)
        {
            switch (value)
            {
                case CellBorderLineStyle.Default:
                    return KnownBoxes.CellBorderLineStyle_Default;
                case CellBorderLineStyle.None:
                    return KnownBoxes.CellBorderLineStyle_None;
                case CellBorderLineStyle.DashDot:
                    return KnownBoxes.CellBorderLineStyle_DashDot;
                case CellBorderLineStyle.DashDotDot:
                    return KnownBoxes.CellBorderLineStyle_DashDotDot;
                case CellBorderLineStyle.Dashed:
                    return KnownBoxes.CellBorderLineStyle_Dashed;
                case CellBorderLineStyle.Dotted:
                    return KnownBoxes.CellBorderLineStyle_Dotted;
                case CellBorderLineStyle.Double:
                    return KnownBoxes.CellBorderLineStyle_Double;
                case CellBorderLineStyle.Hair:
                    return KnownBoxes.CellBorderLineStyle_Hair;
                case CellBorderLineStyle.Medium:
                    return KnownBoxes.CellBorderLineStyle_Medium;
                case CellBorderLineStyle.MediumDashDot:
                    return KnownBoxes.CellBorderLineStyle_MediumDashDot;
                case CellBorderLineStyle.MediumDashDotDot:
                    return KnownBoxes.CellBorderLineStyle_MediumDashDotDot;
                case CellBorderLineStyle.MediumDashed:
                    return KnownBoxes.CellBorderLineStyle_MediumDashed;
                case CellBorderLineStyle.SlantedDashDot:
                    return KnownBoxes.CellBorderLineStyle_SlantedDashDot;
                case CellBorderLineStyle.Thick:
                    return KnownBoxes.CellBorderLineStyle_Thick;
                case CellBorderLineStyle.Thin:
                    return KnownBoxes.CellBorderLineStyle_Thin;
                // A value without a case, such as an integer cast to CellBorderLineStyle, is boxed
                // by this return on every call. Two such results compare equal through Equals but
                // are different references.
                default:
                    return value;
            }
        }

        /// <summary>
        /// Same shape as the other overloads: a named case returns its cached field, anything else
        /// reaches the default branch.
        /// </summary>
        public static object Get(DiagonalBorders value)
        {
            switch (value)
            {
                case DiagonalBorders.Default:
                    return KnownBoxes.DiagonalBorders_Default;
                case DiagonalBorders.All:
                    return KnownBoxes.DiagonalBorders_All;
                case DiagonalBorders.DiagonalDown:
                    return KnownBoxes.DiagonalBorders_DiagonalDown;
                case DiagonalBorders.DiagonalUp:
                    return KnownBoxes.DiagonalBorders_DiagonalUp;
                case DiagonalBorders.None:
                    return KnownBoxes.DiagonalBorders_None;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Three cases, three shared boxes; a value cast from any other integer is boxed per call
        /// by the default branch.
        /// </summary>
        public static object Get(ExcelDefaultableBoolean value)
        {
            switch (value)
            {
                case ExcelDefaultableBoolean.Default:
                    return KnownBoxes.ExcelDefaultableBoolean_Default;
                case ExcelDefaultableBoolean.False:
                    return KnownBoxes.ExcelDefaultableBoolean_False;
                case ExcelDefaultableBoolean.True:
                    return KnownBoxes.ExcelDefaultableBoolean_True;
                default:
                    return value;
            }
        }

        /// <summary>
        /// The cached field is boxed from the same member the case matches, so unboxing the result
        /// gives back exactly the argument.
        /// </summary>
        public static object Get(FontSuperscriptSubscriptStyle value)
        {
            switch (value)
            {
                case FontSuperscriptSubscriptStyle.Default:
                    return KnownBoxes.FontSuperscriptSubscriptStyle_Default;
                case FontSuperscriptSubscriptStyle.None:
                    return KnownBoxes.FontSuperscriptSubscriptStyle_None;
                case FontSuperscriptSubscriptStyle.Subscript:
                    return KnownBoxes.FontSuperscriptSubscriptStyle_Subscript;
                case FontSuperscriptSubscriptStyle.Superscript:
                    return KnownBoxes.FontSuperscriptSubscriptStyle_Superscript;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Callers may compare the result with the matching field by reference for the six listed
        /// members; for any other value only Equals is meaningful.
        /// </summary>
        public static object Get(FontUnderlineStyle value)
        {
            switch (value)
            {
                case FontUnderlineStyle.Default:
                    return KnownBoxes.FontUnderlineStyle_Default;
                case FontUnderlineStyle.None:
                    return KnownBoxes.FontUnderlineStyle_None;
                case FontUnderlineStyle.Double:
                    return KnownBoxes.FontUnderlineStyle_Double;
                case FontUnderlineStyle.DoubleAccounting:
                    return KnownBoxes.FontUnderlineStyle_DoubleAccounting;
                case FontUnderlineStyle.Single:
                    return KnownBoxes.FontUnderlineStyle_Single;
                case FontUnderlineStyle.SingleAccounting:
                    return KnownBoxes.FontUnderlineStyle_SingleAccounting;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Returns one of the nine cached alignment boxes, or a fresh box when the value has no
        /// case.
        /// </summary>
        public static object Get(HorizontalCellAlignment value)
        {
            switch (value)
            {
                case HorizontalCellAlignment.Default:
                    return KnownBoxes.HorizontalCellAlignment_Default;
                case HorizontalCellAlignment.General:
                    return KnownBoxes.HorizontalCellAlignment_General;
                case HorizontalCellAlignment.Left:
                    return KnownBoxes.HorizontalCellAlignment_Left;
                case HorizontalCellAlignment.Center:
                    return KnownBoxes.HorizontalCellAlignment_Center;
                case HorizontalCellAlignment.Right:
                    return KnownBoxes.HorizontalCellAlignment_Right;
                case HorizontalCellAlignment.Fill:
                    return KnownBoxes.HorizontalCellAlignment_Fill;
                case HorizontalCellAlignment.Justify:
                    return KnownBoxes.HorizontalCellAlignment_Justify;
                case HorizontalCellAlignment.CenterAcrossSelection:
                    return KnownBoxes.HorizontalCellAlignment_CenterAcrossSelection;
                case HorizontalCellAlignment.Distributed:
                    return KnownBoxes.HorizontalCellAlignment_Distributed;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Example: Get(0) called twice returns Int32_Zero both times, the same reference. Get(5)
        /// called twice returns two separate boxes that are equal only through Equals.
        /// </summary>
        public static object Get(int value)
        {
            switch (value)
            {
                case -1:
                    return KnownBoxes.Int32_NegativeOne;
                case 0:
                    return KnownBoxes.Int32_Zero;
                // Every integer other than -1 and 0 is boxed here, allocating on each call.
                default:
                    return value;
            }
        }

        /// <summary>
        /// Same lookup for ST_CellType: a listed member returns its shared field, any other value
        /// is boxed on return.
        /// </summary>
        public static object Get(Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType value)
        {
            switch (value)
            {
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.b:
                    return KnownBoxes.ST_CellType_b;
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.d:
                    return KnownBoxes.ST_CellType_d;
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.n:
                    return KnownBoxes.ST_CellType_n;
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.e:
                    return KnownBoxes.ST_CellType_e;
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.s:
                    return KnownBoxes.ST_CellType_s;
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.str:
                    return KnownBoxes.ST_CellType_str;
                case Infragistics.Documents.OfficeOpenXml.Excel.ST_CellType.inlineStr:
                    return KnownBoxes.ST_CellType_inlineStr;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Six cases, each returning the vertical alignment box declared for that member.
        /// </summary>
        public static object Get(VerticalCellAlignment value)
        {
            switch (value)
            {
                case VerticalCellAlignment.Default:
                    return KnownBoxes.VerticalCellAlignment_Default;
                case VerticalCellAlignment.Bottom:
                    return KnownBoxes.VerticalCellAlignment_Bottom;
                case VerticalCellAlignment.Center:
                    return KnownBoxes.VerticalCellAlignment_Center;
                case VerticalCellAlignment.Distributed:
                    return KnownBoxes.VerticalCellAlignment_Distributed;
                case VerticalCellAlignment.Justify:
                    return KnownBoxes.VerticalCellAlignment_Justify;
                case VerticalCellAlignment.Top:
                    return KnownBoxes.VerticalCellAlignment_Top;
                default:
                    return value;
            }
        }

        /// <summary>
        /// Looks the option's integer value up in the prebuilt table. For example, an option whose
        /// value is 5 gets the shared box stored under key 5, while 64 or any negative value is not
        /// a key and is boxed fresh.
        /// </summary>
        public static object Get(WorksheetCellFormatOptions value)
        {
            object boxedValue;

            // TryGetValue reports a miss instead of throwing for keys outside 0 to 63; on a miss
            // boxedValue is left null, so the value itself is returned instead.
            if (!_formatOptionBoxes.TryGetValue((int)value, out boxedValue))
            {
                return value;
            }

            return boxedValue;
        }

    }
}
