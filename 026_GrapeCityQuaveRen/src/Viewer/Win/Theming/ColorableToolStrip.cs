/*
 * Provides one shared tool strip renderer whose colors come from a custom professional color table
 * that can be recolored at runtime. The table's GetColors hands out elements that each pair a
 * control and element type with a setter for one stored color. Until a setter runs, every
 * overridden table property falls back to the base professional color. The render overrides read
 * the same static table, so a color applied through GetElements shows up on every strip that uses
 * Instance the next time it paints. Button backgrounds pick a color by item state, then either
 * defer to the base renderer or fill the item with the hover color. Check images can pass through
 * the optional InvertIcon callback before they are drawn.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Viewer.Win.Theming
{
	/// <summary>
	/// Renders colorable tool strip
	/// </summary>
	public class ColorableToolStrip : ToolStripProfessionalRenderer, IIconicControl, IColorableControl
	{
		/// <summary>
		/// Static, so the single renderer and every element returned by GetElements share one set
		/// of colors; it is handed to the base constructor, which makes the base ColorTable
		/// property return this same table.
		/// </summary>
		private static readonly ToolStripCustomColorTable _colorTable = new();
		/// <summary>
		/// Lazy creates the renderer on the first Instance read, and with its default mode
		/// concurrent first reads still get one object; the private constructor keeps Lazy as the
		/// only way to build it.
		/// </summary>
		private static readonly Lazy<ColorableToolStrip> Lazy = new(() => new ColorableToolStrip());

		/// <summary>
		/// Returns the instance of the <see cref="ColorableToolStrip"/>
		/// </summary>
		public  static ColorableToolStrip Instance => Lazy.Value;

		/// <summary>
		/// Initializes a new instance of the <see cref="ColorableToolStrip"/>
		/// </summary>
		ColorableToolStrip() : base(_colorTable) => RoundedEdges = false;

		/// <inheritdoc/>
		public IEnumerable<ColorableElement> GetElements() => _colorTable.GetColors();

		/// <inheritdoc/>
		public IEnumerable<IColorableControl> GetChildControls() => Enumerable.Empty<IColorableControl>();

		/// <inheritdoc/>
		public Action<IColorableControl> ReApplyColors { get; set; }

		/// <inheritdoc/>
		public Func<Bitmap, Color, Bitmap> InvertIcon { get; set; }

		/// <inheritdoc/>
		protected override void OnRenderItemText(ToolStripItemTextRenderEventArgs e)
		{
			// Chosen from the item's Enabled flag and written into the event args, so the base
			// text drawing below uses the themed color instead of its own.
			e.TextColor = e.Item.Enabled ?
				_colorTable.ToolStripItemTextColor : _colorTable.ToolStripDisabledItemTextColor;

			// Must come after the color is set, since the base call does the actual text drawing.
			base.OnRenderItemText(e);
		}

		/// <inheritdoc/>
		protected override void OnRenderArrow(ToolStripArrowRenderEventArgs e)
		{
			// Replaces whatever arrow color the event arrived with, so every arrow uses the single
			// themed color regardless of item state.
			e.ArrowColor = _colorTable.DropDownArrowColor;
			base.OnRenderArrow(e);
		}

		/// <inheritdoc/>
		protected override void OnRenderButtonBackground(ToolStripItemRenderEventArgs e) =>
			DrawButtonBackground(e, base.OnRenderButtonBackground);

		/// <inheritdoc/>
		protected override void OnRenderDropDownButtonBackground(ToolStripItemRenderEventArgs e) =>
			DrawButtonBackground(e, base.OnRenderDropDownButtonBackground);

		/// <summary>
		/// Shared by plain and drop-down button backgrounds; the caller passes its own base method
		/// so the non-hover cases still get the matching standard drawing. It also writes the
		/// item's BackColor, which stays on the item after painting.
		/// </summary>
		private static void DrawButtonBackground(ToolStripItemRenderEventArgs e, Action<ToolStripItemRenderEventArgs> raiseBaseRenderEvent)
		{
			// Only ToolStripButton has a Checked flag; any other item, such as a drop-down button,
			// counts as unchecked.
			var isChecked = (e.Item as ToolStripButton)?.Checked ?? false;

			// The checks run in priority order, so an item that is both selected and pressed gets
			// the selected color, and checked only wins when the item is neither selected nor
			// pressed.
			if (e.Item.Selected)
				e.Item.BackColor = _colorTable.ButtonSelectedGradientBegin;
			else if (e.Item.Pressed)
				e.Item.BackColor = _colorTable.ButtonPressedGradientBegin;
			else if (isChecked)
				e.Item.BackColor = _colorTable.ButtonCheckedGradientBegin;
			else
				e.Item.BackColor = _colorTable.ToolStripGradientBegin;

			// Only a hovered item that is neither pressed nor checked skips the base renderer; for
			// example Selected true, Pressed false, unchecked falls through to the flat fill,
			// while Selected true with a check goes to the base.
			if ((!e.Item.Selected || e.Item.Pressed) || isChecked)
			{
				// The early return keeps the flat fill below from painting over what the base
				// renderer drew.
				raiseBaseRenderEvent(e);
				return;
			}

			// Item-local coordinates starting at 0,0 and covering the item's full size, so the
			// fill hides any gradient and draws no border.
			var rect = new Rectangle(0, 0, e.Item.Size.Width, e.Item.Size.Height);

			// The using declaration disposes the brush when the method ends, right after the fill.
			using var brush = new SolidBrush(_colorTable.ButtonSelectedGradientBegin);
			e.Graphics.FillRectangle(brush, rect);
		}

		/// <inheritdoc/>
		protected override void OnRenderItemCheck(ToolStripItemImageRenderEventArgs e)
		{
			// The image is swapped for a possibly inverted copy before the base check drawing
			// runs.
			var invertedImage = GetInvertedImage(e.Image, e.Item);

			// New args carry the converted image and keep the original graphics, item and image
			// rectangle, so the check still lands where the base renderer expects it.
			var expandingArgs = new ToolStripItemImageRenderEventArgs(e.Graphics, e.Item, invertedImage, e.ImageRectangle);
			base.OnRenderItemCheck(expandingArgs);
		}

		/// <summary>
		/// Returns the image unchanged when no InvertIcon callback is set. Otherwise it passes the
		/// callback a new Bitmap made from the image and the background that the image sits on: the
		/// drop-down background for items on a drop-down, and the strip's middle gradient
		/// otherwise. Both colors come from the themed table through the base ColorTable property.
		/// </summary>
		private Image GetInvertedImage(Image image, ToolStripItem item)
		{
			if (InvertIcon == null)
				return image;

			return InvertIcon(new Bitmap(image), item.IsOnDropDown ?
				ColorTable.ToolStripDropDownBackground : ColorTable.ToolStripGradientMiddle);
		}

		/// <summary>
		/// Each nullable field stays null until its GetColors setter runs, and the overrides return
		/// the base color while it is null. Several gradient properties read one field, so applying
		/// it flattens the gradient; for example, setting the strip background makes Begin, Middle
		/// and End equal, and the strip paints as one solid color.
		/// </summary>
		class ToolStripCustomColorTable : ProfessionalColorTable
		{
			/// <summary>
			/// These three colors have no base counterpart, so they start from system colors
			/// instead of null, and only the GetColors setters can change them.
			/// </summary>
			public Color DropDownArrowColor { get; private set; } = SystemColors.ControlDark;

			public Color ToolStripItemTextColor { get; private set; } = SystemColors.ControlText;

			public Color ToolStripDisabledItemTextColor { get; private set; } = SystemColors.GrayText;

			#region Colors

			private Color? _toolStripBorder;

			private Color? _toolStripGradient;

			private Color? _checkBackground;

			private Color? _checkSelectedBackground;

			private Color? _imageMarginGradient;

			private Color? _menuItemSelected;

			private Color? _toolStripDropDownBackground;

			private Color? _menuItemSelectedGradient;
			private Color? _menuItemPressedGradient;

			private Color? _menuBorder;

			private Color? _menuItemBorder;

			private Color? _buttonSelected;
			private Color? _buttonSelectedBorder;
			private Color? _buttonHoverActive;
			private Color? _buttonHoverInactive;

			private Color? _buttonSelectedHighlightBorder;

			private Color? _buttonPressedBorder;

			private Color? _overflowButtonGradient;

			private Color? _toolStripPanelGradient;

			private Color? _separatorDark;
			private Color? _separatorLight;

			private Color? _gripDark;
			private Color? _gripLight;

			/// <summary>
			/// The null-coalescing pattern here repeats for every override below, so an unset field
			/// leaves the standard professional look in place.
			/// </summary>
			public override Color ToolStripBorder => _toolStripBorder ?? base.ToolStripBorder;

			public override Color ToolStripGradientBegin => _toolStripGradient ?? base.ToolStripGradientBegin;
			public override Color ToolStripGradientEnd => _toolStripGradient ?? base.ToolStripGradientEnd;
			public override Color ToolStripGradientMiddle => _toolStripGradient ?? base.ToolStripGradientMiddle;

			public override Color CheckBackground => _checkBackground ?? base.CheckBackground;

			public override Color CheckSelectedBackground => _checkSelectedBackground ?? base.CheckSelectedBackground;

			public override Color ImageMarginGradientBegin => _imageMarginGradient ?? base.ImageMarginGradientBegin;
			public override Color ImageMarginGradientEnd => _imageMarginGradient ?? base.ImageMarginGradientEnd;
			public override Color ImageMarginGradientMiddle => _imageMarginGradient ?? base.ImageMarginGradientMiddle;

			public override Color MenuItemSelected => _menuItemSelected ?? base.MenuItemSelected;

			public override Color ToolStripDropDownBackground => _toolStripDropDownBackground ?? base.ToolStripDropDownBackground;

			public override Color MenuItemSelectedGradientBegin => _menuItemSelectedGradient ?? base.MenuItemSelectedGradientBegin;
			public override Color MenuItemSelectedGradientEnd => _menuItemSelectedGradient ?? base.MenuItemSelectedGradientEnd;

			public override Color MenuItemPressedGradientBegin => _menuItemPressedGradient ?? base.MenuItemPressedGradientBegin;
			public override Color MenuItemPressedGradientMiddle => _menuItemPressedGradient ?? base.MenuItemPressedGradientMiddle;
			public override Color MenuItemPressedGradientEnd => _menuItemPressedGradient ?? base.MenuItemPressedGradientEnd;

			public override Color MenuBorder => _menuBorder ?? base.MenuBorder;

			public override Color MenuItemBorder => _menuItemBorder ?? base.MenuItemBorder;

			/// <summary>
			/// The checked-button gradient reads the field set by the ToolStripButtonSelected
			/// background element.
			/// </summary>
			public override Color ButtonCheckedGradientBegin => _buttonSelected ?? base.ButtonCheckedGradientBegin;
			public override Color ButtonCheckedGradientEnd => _buttonSelected ?? base.ButtonCheckedGradientEnd;
			public override Color ButtonCheckedGradientMiddle => _buttonSelected ?? base.ButtonCheckedGradientMiddle;

			public override Color ButtonSelectedBorder => _buttonSelectedBorder ?? base.ButtonSelectedBorder;

			/// <summary>
			/// The pressed-button gradient reads the field set by the ToolStripButtonHoverActive
			/// element.
			/// </summary>
			public override Color ButtonPressedGradientBegin => _buttonHoverActive ?? base.ButtonPressedGradientBegin;
			public override Color ButtonPressedGradientEnd => _buttonHoverActive ?? base.ButtonPressedGradientEnd;
			public override Color ButtonPressedGradientMiddle => _buttonHoverActive ?? base.ButtonPressedGradientMiddle;

			/// <summary>
			/// The selected-button gradient reads the ToolStripButtonHoverInactive field, so that
			/// element's color is also the flat hover fill and the selected BackColor used by
			/// DrawButtonBackground.
			/// </summary>
			public override Color ButtonSelectedGradientBegin => _buttonHoverInactive ?? base.ButtonSelectedGradientBegin;
			public override Color ButtonSelectedGradientEnd => _buttonHoverInactive ?? base.ButtonSelectedGradientEnd;
			public override Color ButtonSelectedGradientMiddle => _buttonHoverInactive ?? base.ButtonSelectedGradientMiddle;

			public override Color ButtonSelectedHighlightBorder => _buttonSelectedHighlightBorder ?? base.ButtonSelectedHighlightBorder;

			public override Color ButtonPressedBorder => _buttonPressedBorder ?? base.ButtonPressedBorder;

			public override Color OverflowButtonGradientBegin => _overflowButtonGradient ?? base.OverflowButtonGradientBegin;
			public override Color OverflowButtonGradientEnd => _overflowButtonGradient ?? base.OverflowButtonGradientEnd;
			public override Color OverflowButtonGradientMiddle => _overflowButtonGradient ?? base.OverflowButtonGradientMiddle;

			public override Color ToolStripPanelGradientBegin => _toolStripPanelGradient ?? base.ToolStripPanelGradientBegin;
			public override Color ToolStripPanelGradientEnd => _toolStripPanelGradient ?? base.ToolStripPanelGradientEnd;

			public override Color SeparatorDark => _separatorDark ?? base.SeparatorDark;
			public override Color SeparatorLight => _separatorLight ?? base.SeparatorLight;

			public override Color GripDark => _gripDark ?? base.GripDark;
			public override Color GripLight => _gripLight ?? base.GripLight;

			#endregion Colors

			/// <summary>
			/// Builds a new array on every call, but each setter captures this shared table, so
			/// applying a color through any returned element changes the same stored value. Calling
			/// a setter only stores the color; it shows up at the next paint.
			/// </summary>
			public IEnumerable<ColorableElement> GetColors()
			{
				return new ColorableElement[]
				{
				   new()
					{
						// An element is identified by its control and element type together. Some
						// control types appear twice: ToolStripSeparator with Background sets
						// SeparatorDark and with Text sets SeparatorLight, and ToolStripGrip does
						// the same for its dark and light colors.
						ControlType = ControlType.ToolStrip,
						ElementType = ElementType.Background,
						ApplyColor = color => _toolStripGradient = color,
					},
					new()
					{
						ControlType = ControlType.ToolStrip,
						ElementType = ElementType.Border,
						ApplyColor = color => _toolStripBorder = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripDropDownChecked,
						ElementType = ElementType.Background,
						ApplyColor = color => _checkBackground = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripDropDownCheckedSelected,
						ElementType = ElementType.Background,
						ApplyColor = color => _checkSelectedBackground = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripDropDownImageMargin,
						ElementType = ElementType.Background,
						ApplyColor = color => _imageMarginGradient = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripDropDownSelected,
						ElementType = ElementType.Background,
						ApplyColor = color => _menuItemSelected = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripDropDown,
						ElementType = ElementType.Background,
						ApplyColor = color => _toolStripDropDownBackground = color,
					},
					new()
					{
						ControlType = ControlType.MenuItemArrow,
						ElementType = ElementType.Background,
						ApplyColor = color => DropDownArrowColor = color,
					},
					new()
					{
						ControlType = ControlType.MenuItemSelected,
						ElementType = ElementType.Background,
						ApplyColor = color => _menuItemSelectedGradient = color,
					},
					new()
					{
						ControlType = ControlType.MenuItemPressed,
						ElementType = ElementType.Background,
						ApplyColor = color => _menuItemPressedGradient = color,
					},
					new()
					{
						ControlType = ControlType.Menu,
						ElementType = ElementType.Border,
						ApplyColor = color => _menuBorder = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripMenuItem,
						ElementType = ElementType.Border,
						ApplyColor = color => _menuItemBorder = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripButtonSelected,
						ElementType = ElementType.Background,
						ApplyColor = color => _buttonSelected = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripButtonSelected,
						ElementType = ElementType.Border,
						ApplyColor = color => _buttonSelectedBorder = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripButtonHoverActive,
						ElementType = ElementType.Background,
						ApplyColor = color => _buttonHoverActive = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripButtonHoverInactive,
						ElementType = ElementType.Background,
						ApplyColor = color => _buttonHoverInactive = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripTextBoxSelected,
						ElementType = ElementType.Border,
						ApplyColor = color => _buttonSelectedHighlightBorder = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripPanelOverflowButton,
						ElementType = ElementType.Background,
						ApplyColor = color => _overflowButtonGradient = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripPanel,
						ElementType = ElementType.Background,
						ApplyColor = color => _toolStripPanelGradient = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripSeparator,
						ElementType = ElementType.Background,
						ApplyColor = color => _separatorDark = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripSeparator,
						ElementType = ElementType.Text,
						ApplyColor = color => _separatorLight = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripGrip,
						ElementType = ElementType.Background,
						ApplyColor = color => _gripDark = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripGrip,
						ElementType = ElementType.Text,
						ApplyColor = color => _gripLight = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripItem,
						ElementType = ElementType.Text,
						ApplyColor = color => ToolStripItemTextColor = color,
					},
					new()
					{
						ControlType = ControlType.ToolStripItemDisabled,
						ElementType = ElementType.Text,
						ApplyColor = color => ToolStripDisabledItemTextColor = color,
					},
				};
			}
		}
	}
}
