/*
 * Gives InputMan cell parts an Office 2007 look by reporting edge sizes and preferred sizes and by
 * painting each theme element. The constructor wraps the required skin in an Office2007SkinPaint,
 * and Draw hands every element type it recognizes to that painter. Any other element is drawn by a
 * SystemTheme, or by a ClassicTheme when the system theme reports no support. IsSupported returns
 * true here, so its guards only take effect in a subclass that overrides it.
 */
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Themes
{
	using System;
	using System.Windows.Forms;
	using System.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
	using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;

	internal class Office2007Theme : Theme
	{
		#region Fields

		private Office2007Skin _skin;
		private Office2007SkinPaint _skinPaint;

		#endregion

		#region Constructors

		public Office2007Theme(Office2007Skin skin)
		{
			if (skin == null)
			{
				throw new ArgumentNullException("skin");
			}

			_skin = skin;
			// The painter is built once from the same skin and reused by every Draw call; neither
			// field can be replaced after construction.
			_skinPaint = new Office2007SkinPaint(skin);
		}
		#endregion

		#region Properties
		public Office2007Skin Skin
		{
			get
			{
				return _skin;
			}
		}
		protected Office2007SkinPaint SkinPaint
		{
			get
			{
				return _skinPaint;
			}
		}
		#endregion

		#region Theme Members
		public override bool IsSupported
		{
			get
			{
				return true;
			}
		}

		public override Padding GetEdgesSize(
			ThemeElement element, Rectangle bounds)
		{
			if (!this.IsSupported)
				return Padding.Empty;

			// Each Padding value applies to all four sides, so a border reserves 2 pixels on each
			// edge, 4 per axis.
			if (element is PushButtonThemeElement)
				return new Padding(1);
			if (element is ScrollBarThemeElement.ThumbButtonThemeElement)
				return new Padding(1);
			if (element is BorderThemeElement)
				return new Padding(2);

			return Padding.Empty;
		}

		public override Size GetPreferredSize(
			ThemeElement element, Size proposedSize)
		{
			if (!this.IsSupported)
				return proposedSize;

			// These glyphs get fixed sizes that ignore proposedSize; every other element gets
			// proposedSize back unchanged.
			if (element is CheckBoxThemeElement)
				return new Size(13, 13);
			if (element is RadioButtonThemeElement)
				return new Size(12, 12);

			return proposedSize;
		}

		public override void Draw(Graphics graphics,
			ThemeElement element, Rectangle bounds)
		{
			// Bounds rejected by ComponentRender.IsValidBounds draw nothing at all.
			if (!this.IsSupported || !ComponentRender.IsValidBounds(bounds))
				return;

			// The first matching type test wins, so if one listed element class derives from
			// another, whichever is tested earlier handles it.
			if (element is BorderThemeElement)
				_skinPaint.DrawEditBorder(graphics, element as BorderThemeElement, bounds);

			else if (element is DropDownButtonThemeElement)
				_skinPaint.DrawDropdownButton(graphics, element as DropDownButtonThemeElement, bounds);

			else if (element is SpinThemeElement.SpinButtonThemeElement)
				_skinPaint.DrawSpinButton(graphics, element as SpinThemeElement.SpinButtonThemeElement, bounds);

			else if (element is PushButtonThemeElement)
				_skinPaint.DrawPushButton(graphics, element as PushButtonThemeElement, bounds);

			else if (element is SymbolThemeElement)
				_skinPaint.DrawSymbol(graphics, element as SymbolThemeElement, bounds);

			else if (element is CheckBoxThemeElement)
				_skinPaint.DrawCheckBox(graphics, element as CheckBoxThemeElement, bounds);

			else if (element is ScrollBarThemeElement.ArrowButtonThemeElement)
				_skinPaint.DrawScrollbarArrowButton(graphics, element as ScrollBarThemeElement.ArrowButtonThemeElement, bounds);

			else if (element is ScrollBarThemeElement.ThumbButtonThemeElement)
				_skinPaint.DrawScrollbarThumbButton(graphics, element as ScrollBarThemeElement.ThumbButtonThemeElement, bounds);

			else if (element is ScrollBarThemeElement.GripperThemeElement)
				_skinPaint.DrawScrollbarGripper(graphics, element as ScrollBarThemeElement.GripperThemeElement, bounds);

			else if (element is ScrollBarThemeElement.LowerTrackThemeElement)
				_skinPaint.DrawScrollbarLowerTrack(graphics, element as ScrollBarThemeElement.LowerTrackThemeElement, bounds);

			else if (element is ScrollBarThemeElement.UpperTrackThemeElement)
				_skinPaint.DrawScrollbarUpperTrack(graphics, element as ScrollBarThemeElement.UpperTrackThemeElement, bounds);

			else
			{
				// The fallback themes are created anew on each call for an unrecognized element.
				Theme systemTheme = new SystemTheme();
				if (!systemTheme.IsSupported)
				{
					systemTheme = new ClassicTheme();
				}
				systemTheme.Draw(graphics, element, bounds);
			}
		}
		#endregion
	}
}
