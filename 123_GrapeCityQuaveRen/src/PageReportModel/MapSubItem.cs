using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.QuaveRen.Core.Rdl.Serialization;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Rdl;

namespace GrapeCity.QuaveRen.PageReportModel
{
    /// <summary>
    /// Base class for various MapMarker subitems
    /// </summary>
	public abstract class MapSubItem
	{
	    /// <summary>
	    /// Initializes default values common for MapSubItems
	    /// </summary>
		protected MapSubItem() 
		{
			// ShadowOffset uses the literal "1pt", the same value as Defaults.ShadowOffset, so the
			// two must be kept in step if either changes.
			Style = new Style
			{
			    BackgroundColor = Defaults.BackgroundColor,
			    BackgroundGradientEndColor = Defaults.BackgroundGradientEndColor,
			    BackgroundGradientType = Defaults.BackgroundGradientType,
			    ShadowOffset = "1pt",
            };
			// Defaults.BorderStyle already holds the enum name as a string, "Solid", so it is
			// assigned without conversion.
			Style.BorderStyle.Default = Defaults.BorderStyle; 
			Style.BorderColor.Default = Defaults.BorderColor;
			// ZIndex starts as the integer expression "0", matching Defaults.ZIndex and its
			// DefaultValue attribute. The margins, MapSize and MapLocation are not set here, so
			// they stay null until assigned.
			ZIndex = ExpressionInfo.Parse("0", ExpressionResultType.Integer);
		}


		#region Abstract

        /// <summary>
        /// Style
        /// </summary>
        public Style Style { get; set; }

		/// <summary>
		/// Sets Location
		/// </summary>
		public MapLocation MapLocation { get; set; }

		/// <summary>
		/// Sets Size
		/// </summary>
		public MapSize MapSize { get; set; }

	    /// <summary>
        /// Specifies the margin from the left edge of the outer rectangle of an embedded element,
        /// including its left border width and left padding width, if any, expressed in length measurement.
	    /// The default value is "0in".
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue("0in")]
		public ExpressionInfo LeftMargin { get; set; }

		/// <summary>
		/// Specifies the margin from the right edge of the outer rectangle of an embedded element,
		/// including its right border width and right padding width, if any, expressed in length measurement.
		/// The default value is "0in".
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue("0in")]
		public ExpressionInfo RightMargin { get; set; }

		/// <summary>
		/// Specifies the margin from the top edge of the outer rectangle of an embedded element,
		/// including its top border width and top padding width, if any, expressed in length measurement.
		/// The default value is "0in".
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue("0in")]
		public ExpressionInfo TopMargin { get; set; }

		/// <summary>
		/// Specifies the margin from the bottom edge of the outer rectangle of an embedded element,
		/// including its bottom border width and bottom padding width, if any, expressed in length measurement.
		/// The default value is "0in".
		/// </summary>
		[ExpressionBaseType(typeof(Length))]
		[DefaultValue("0in")]
		public ExpressionInfo BottomMargin { get; set; }

		/// <summary>
		/// Specifies the Z-order of an item, relative to other elements. ZIndex is
		/// expressed as an OpenType INTEGER value.
		/// The default value is "0".
		/// </summary>
		[ExpressionBaseType(typeof(int))]
		[DefaultValue("0")]
		public ExpressionInfo ZIndex { get; set; }
		#endregion 
		
		/// <summary>
		/// Yields the item's own ZIndex and margin expressions first, then those of MapSize,
		/// MapLocation and Style, each of those three skipped when null. Margin entries are yielded
		/// even when null, since the constructor leaves them unset.
		/// </summary>
		internal virtual IEnumerable<ExpressionInfo> GetExpressions()
		{
			yield return ZIndex;
			yield return BottomMargin;
			yield return TopMargin;
			yield return RightMargin;
			yield return LeftMargin;
			yield return BottomMargin;
			yield return BottomMargin;

			if (MapSize != null)
			{
				foreach (var expression in MapSize.GetExpressions())
				{
					yield return expression;
				}
			}

            if (MapLocation != null)
            {
                foreach (var expression in MapLocation.GetExpressions())
                {
                    yield return expression;
                }
            }

            // The Style setter accepts null, so Style is checked like MapSize and MapLocation
            // before its expressions are read.
            if (Style != null)
            {
                foreach (var expression in ((ExpressionSource)Style).GetExpressions())
                {
                    yield return expression;
                }
            }
        }
        /// <summary>
        /// Defaults for MapSubItem properties.
        /// </summary>
        public static class Defaults
        {
            /// <summary>
            /// Specifies the expression for server MapSubItems property BackgroundColor.
			/// The default value is "White".
			/// </summary>
            public static readonly string BackgroundColor = "White";

            /// <summary>
            /// The expression for server MapSubItems property BackgroundGradientEndColor.
			/// The default value is "Gainsboro".
			/// </summary>
            public static readonly string BackgroundGradientEndColor = "Gainsboro";

            /// <summary>
            /// Specifies the expression for server MapSubItems property BackgroundGradientType.
			/// The default value is "DiagonalLeft".
			/// </summary>
            public static readonly string BackgroundGradientType = PageReportModel.BackgroundGradientType.DiagonalLeft.ToString();

            /// <summary>
            /// Specifies the expression for server MapSubItem property BorderColor.
			/// The default value is "Gray".
			/// </summary>
            public static readonly string BorderColor = "Gray";

            /// <summary>
            /// Specifies the expression for server MapSubItems property BorderStyle.
			/// The default value is "Solid".
			/// </summary>
            public static readonly string BorderStyle = BorderDrawingStyle.Solid.ToString();

            /// <summary>
            /// Specifies the Z-order of an item, relative to other elements.
			/// The default value is "0".
			/// </summary>
            public const string ZIndex = "0";

            /// <summary>
            /// Specifies the margin from the left edge of the outer rectangle of an embedded element,
            /// including its left border width and left padding width, if any, expressed in length measurement.
			/// The default value is "0in".
			/// </summary>
            public const string Margin = "0in";

            /// <summary>
            /// Specifies the amount that the horizontal and vertical positions of the shadow.
            /// The default value is "1pt".
            /// </summary>
            public const string ShadowOffset = "1pt";
        }//class: Defaults
    }
}
