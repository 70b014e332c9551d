/*
 * Groups a shape's style references (fill, line, effects and font reference) over a formatting
 * store, with the three parts created lazily under its RootKey. ResetParts resets each part in
 * turn.
 */
using System.Drawing.Text;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
	/// <summary>
	/// 	图形的预设样式。
	/// </summary>
	public class ShapeStyle:FormattingBag
	{
		private StyleFill fill;

		private StyleLine line;

		private StyleEffects effects;

		/// <summary>
		/// Kept on this object only, not in the formatting store, unlike FontReference.
		/// </summary>
		private string styleId;

		internal ShapeStyle(IFormattingSource2 store, string parentKey) : base(store,parentKey)
		{
		}

		/// <summary>
		/// 	填充样式。
		/// </summary>
		public StyleFill Fill
		{
			get
			{
				if(fill == null)
				{
					fill=new StyleFill(Store,RootKey);
				}
				return fill;
			}
		}

		/// <summary>
		/// 	轮廓样式。
		/// </summary>
		public StyleLine Line
		{
			get
			{
				if(line == null)
				{
					line=new StyleLine(Store,RootKey);
				}
				return line;
			}
		}

		/// <summary>
		/// 	效果样式。
		/// </summary>
		public StyleEffects Effects
		{
			get
			{
				if(effects == null)
				{
					effects=new StyleEffects(Store,RootKey);
				}
				return effects;
			}
		}

		internal void ResetParts()
		{
			Fill.ResetFill();
			Line.ResetLine();
			Effects.ResetPlaceholder();
		}

		internal AdjustValueCollection FontReference
		{
			get
			{
				// Reads null when no layer holds a value.
				return GetPropertyFormatting<AdjustValueCollection>(null, "FontReference");
			}
			set
			{
				SetPropertyFormatting(value, "FontReference");
			}
		}

		internal string StyleId
		{
			get
			{
				return styleId;
			}
			set
			{
				styleId=value;
			}
		}
	}
}
