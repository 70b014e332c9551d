/*
 * Looks up a Color from the current Visual Studio theme for a given kind of control and a visual
 * element of it, and themes bitmaps through the Visual Studio shell. GetVsColor is the public
 * entry for colors. It dispatches on ControlType to one private method per control kind. That
 * method then switches on ElementType and reads a theme key through VSColorTheme.GetThemedColor,
 * or derives a shade from one. Nothing here caches a color, so every call reflects whichever theme
 * is active when it runs. CreateInvertedBitmap copies a bitmap and hands its raw pixels to the
 * shell's ThemeDIBits, reaching the shell through the lazily cached VsUIShell5 property, the
 * class's only mutable state.
 */
using GrapeCity.QuaveRen.Viewer.Win.Theming;
using Microsoft.VisualStudio.PlatformUI;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.VisualStudio.Theming
{
	/// <summary>
	/// Static helper with no instances. Apart from the cached shell service, each call computes its
	/// answer from scratch, so callers can ask again after a theme switch and get the new colors.
	/// </summary>
	internal static class ColorHelper
	{
		private static readonly Color WrongBackColor = Color.Red;
		private static readonly Color WrongTextColor = Color.DarkRed;
		/// <summary>
		/// Backing store for the VsUIShell5 property. It stays null until a lookup through the
		/// global service provider yields an IVsUIShell5, and then keeps that object for the rest
		/// of the process.
		/// </summary>
		private static IVsUIShell5 _vsUIShell5;

		/// <summary>
		/// Returns a new bitmap whose pixels have been themed by the shell, leaving the argument
		/// untouched. The caller owns the returned Bitmap and is responsible for disposing it.
		/// backgroundColor goes to the shell as its background color, packed with ToArgb and
		/// reinterpreted as an unsigned 32-bit value.
		/// </summary>
		public static Bitmap CreateInvertedBitmap(Bitmap bitmap, Color backgroundColor)
		{
			// Working on a copy is what keeps the caller's bitmap unchanged; every later lock,
			// copy and write targets result only.
			var result = new Bitmap(bitmap);
			// The lock rectangle covers the whole image, so every row and column is handed to the
			// shell, not just a region.
			Rectangle lockRect = new Rectangle(0, 0, result.Width, result.Height);
			// ReadWrite is required because the themed bytes are written back into this same
			// locked buffer. Keeping the copy's own pixel format means no conversion happens, and
			// the byte layout the shell receives is exactly the bitmap's.
			BitmapData bitmapData = result.LockBits(lockRect, ImageLockMode.ReadWrite, result.PixelFormat);
			// Scan0 is the address of the first scan line in the locked buffer; it stays valid
			// only until UnlockBits is called below.
			IntPtr pBits = bitmapData.Scan0;
			// Stride is the byte width of one row including padding, and it can be negative for
			// bottom-up layouts, hence the absolute value. For a 16x16 image at 32 bits per pixel,
			// stride is 64 and the buffer is 64 * 16 = 1024 bytes.
			int byteCount = Math.Abs(bitmapData.Stride) * result.Height;
			// The managed array has to hold the entire locked buffer, padding included, because
			// the shell is told its full length as the first argument.
			var byteValues = new byte[byteCount];
			// ThemeDIBits takes a managed byte array, not the raw pointer. The pixels are
			// therefore copied out here, themed in the array, and copied back afterwards.
			Marshal.Copy(pBits, byteValues, 0, byteCount);

			// Invert icon
			VsUIShell5.ThemeDIBits((uint)byteValues.Length, byteValues, (uint)result.Width, (uint)result.Height, true, (uint)backgroundColor.ToArgb());

			// The write-back has to come before UnlockBits. Once the bits are unlocked, pBits no
			// longer points at the image, and the themed bytes would never reach the bitmap.
			Marshal.Copy(byteValues, 0, pBits, byteCount);
			// Unlocking commits the edited buffer to result. The lock is released only on this
			// normal path, after the shell call has returned.
			result.UnlockBits(bitmapData);

			// The result is the copy made at the start, now holding the themed pixels.
			return result;
		}

		/// <summary>
		/// Lazily resolves the shell's UI service as IVsUIShell5 through the package's global
		/// service provider. CreateInvertedBitmap is the only code here that reads it.
		/// </summary>
		private static IVsUIShell5 VsUIShell5
		{
			// The as cast yields null if the service does not implement IVsUIShell5. Because ??
			// only stores a non-null result, a null outcome is not remembered, and the next access
			// queries the provider again.
			get => _vsUIShell5 ?? (_vsUIShell5 = ServiceProvider.GlobalProvider.GetService(typeof(SVsUIShell)) as IVsUIShell5);
		}

		/// <summary>
		/// Public entry point for themed colors. It picks the per-control method for control and
		/// passes element through unchanged. For example, (Button, Border) goes to GetButtonColor
		/// and returns the SystemButtonShadow theme color. Several control kinds share one method:
		/// DesignerSurface, PageDesignerPanel and Panel all resolve through GetPanelColor and so
		/// always match each other.
		/// </summary>
		public static Color GetVsColor(ControlType control, ElementType element)
		{
			// Each case returns directly, so there is no fall-through. Any ControlType value
			// without a case reaches the throw after the switch.
			switch (control)
			{
				case ControlType.ActiveCaption: return GetActiveCaptionColor(element);
				case ControlType.Button: return GetButtonColor(element);
				case ControlType.ButtonChecked: return GetButtonCheckedColor(element);
				case ControlType.ButtonDisabled: return GetButtonDisabledColor(element);
				case ControlType.ButtonHover: return GetButtonHoverColor(element);
				case ControlType.ButtonPressed: return GetButtonPressedColor(element);
				case ControlType.CheckBox: return GetCheckBoxColor(element);
				case ControlType.CheckBoxDisabled: return GetCheckBoxDisabledColor(element);
				case ControlType.ComboBox: return GetComboBoxColor(element);
				case ControlType.ComboBoxDisabled: return GetComboBoxDisabledColor(element);
				case ControlType.ComboBoxItem: return GetComboBoxItemColor(element);
				case ControlType.ComboBoxItemHover: return GetComboBoxItemHoverColor(element);
				case ControlType.DateTimePicker: return GetDateTimePickerColor(element);
				case ControlType.DateTimePickerCalendarTitle: return GetDateTimePickerCalendarTitleColor(element);
				case ControlType.DesignerPanel: return GetDesignerPanelColor(element);
				// DesignerSurface has no method of its own and reuses the plain panel colors.
				// Changing GetPanelColor therefore changes this surface, the page designer panel
				// and ordinary panels together.
				case ControlType.DesignerSurface: return GetPanelColor(element);
				case ControlType.GroupBox: return GetGroupBoxColor(element);
				case ControlType.Label: return GetLabelColor(element);
				case ControlType.LayerListToolbar: return GetLayerListToolbarColor(element);
				case ControlType.LayerListToolbarButton: return GetLayerListToolbarButtonColor(element);
				case ControlType.ListBox: return GetListBoxColor(element);
				case ControlType.ListBoxItem: return GetListBoxItemolor(element);
				case ControlType.ListBoxItemChecked: return GetListBoxItemCheckedColor(element);
				// PageDesignerPanel also maps to GetPanelColor, so it cannot be given distinct
				// colors without adding a separate method and case.
				case ControlType.PageDesignerPanel: return GetPanelColor(element);
				case ControlType.PageThumbnail: return GetPageThumbnailColor(element);
				case ControlType.PageThumbnailSelected: return GetPageThumbnailSelectedColor(element);
				case ControlType.Panel: return GetPanelColor(element);
				case ControlType.PanelSeparator: return GetPanelSeparatorColor(element);
				case ControlType.RadioButton: return GetRadioButtonColor(element);
				case ControlType.RadioButtonDisabled: return GetRadioButtonDisabledColor(element);
				case ControlType.Ruler: return GetRulerColor(element);
				case ControlType.RulerInner: return GetRulerInnerColor(element);
				case ControlType.RulerOuter: return GetRulerOuterColor(element);
				case ControlType.TextBox: return GetTextBoxColor(element);
				case ControlType.TextBoxDisabled: return GetTextBoxDisabledColor(element);
				case ControlType.TreeView: return GetTreeViewColor(element);
				case ControlType.Viewer: return GetViewerColor(element);

				// The tool strip combo box group splits the arrow, by state, from the box border,
				// by state. Each state has its own method, so a caller must pass the exact state
				// variant it is drawing.
				case ControlType.ToolStripComboBoxArrow: return GetToolStripComboBoxArrowColor(element);
				case ControlType.ToolStripComboBoxArrowChecked: return GetToolStripComboBoxArrowCheckedColor(element);
				case ControlType.ToolStripComboBoxArrowDisabled: return GetToolStripComboBoxArrowDisabledColor(element);
				case ControlType.ToolStripComboBoxArrowHover: return GetToolStripComboBoxArrowHoverColor(element);
				case ControlType.ToolStripComboBoxArrowHoverDisabled: return GetToolStripComboBoxArrowHoverDisabledColor(element);
				case ControlType.ToolStripComboBoxChecked: return GetToolStripComboBoxCheckedColor(element);
				case ControlType.ToolStripComboBoxDisabled: return GetToolStripComboBoxDisabledColor(element);
				case ControlType.ToolStripComboBoxHover: return GetToolStripComboBoxHoverColor(element);
				case ControlType.ScriptEditorGutter: return GetScriptEditorGutterColor(element);

				// These two kinds stand for the generic highlight and window surfaces. Each maps
				// to a matching system color pair from the theme.
				case ControlType.ControlRenderingHighlight: return GetControlRenderingHighlightColor(element);
				case ControlType.ControlRenderingWindow: return GetControlRenderingWindowColor(element);

				case ControlType.LayerList: return GetLayerListColor(element);
				case ControlType.LayerListCell: return GetLayerListCellColor(element);
				case ControlType.LayerListCellSelected: return GetLayerListCellSelectedlColor(element);
				case ControlType.LayerListHeaderCell: return GetLayerListHeaderCelllColor(element);

				// The Tablix group kinds cover static and dynamic groups, each plain or selected,
				// plus hover and pressed shades for their buttons. Some of these colors are
				// computed by darkening a base color, not read directly.
				case ControlType.TablixGroupButtonHover: return GetTablixGroupButtonHoverColor(element);
				case ControlType.TablixGroupButtonPressed: return GetTablixGroupButtonPressedColor(element);
				case ControlType.TablixGroupDynamic: return GetTablixGroupDynamicColor(element);
				case ControlType.TablixGroupDynamicSelected: return GetTablixGroupDynamicSelectedColor(element);
				case ControlType.TablixGroupSelectedButtonHover: return GetTablixGroupSelectedButtonHoverColor(element);
				case ControlType.TablixGroupSelectedButtonPressed: return GetTablixGroupSelectedButtonPressedColor(element);
				case ControlType.TablixGroupStatic: return GetTablixGroupStaticColor(element);
				case ControlType.TablixGroupStaticSelected: return GetTablixGroupStaticSelectedColor(element);

				case ControlType.TabButton: return GetTabButtonColor(element);
				case ControlType.TabButtonDisabled: return GetTabButtonDisabledColor(element);
				case ControlType.TabButtonHover: return GetTabButtonHoverColor(element);
				case ControlType.TabButtonSelected: return GetTabButtonSelectedColor(element);
				case ControlType.TabControl: return GetTabControlColor(element);
				case ControlType.TabControlHover: return GetTabControlHoverColor(element);
				case ControlType.TabControlSelected: return GetTabControlSelectedColor(element);

				case ControlType.Menu: return GetMenuColor(element);
				case ControlType.MenuItemArrow: return GetMenuItemArrowColor(element);
				case ControlType.MenuItemPressed: return GetMenuItemPressedColor(element);
				case ControlType.MenuItemSelected: return GetMenuItemSelectedColor(element);

				case ControlType.ToolStrip: return GetToolStripColor(element);
				case ControlType.ToolStripButtonHoverActive: return GetToolStripButtonHoverActiveColor(element);
				case ControlType.ToolStripButtonHoverInactive: return GetToolStripButtonHoverInactiveColor(element);
				case ControlType.ToolStripButtonSelected: return GetToolStripButtonSelectedColor(element);
				case ControlType.ToolStripDropDown: return GetToolStripDropDownColor(element);
				case ControlType.ToolStripDropDownChecked: return GetToolStripDropDownCheckedColor(element);
				case ControlType.ToolStripDropDownCheckedSelected: return GetToolStripDropDownCheckedSelectedColor(element);
				case ControlType.ToolStripDropDownDisabled: return GetToolStripDropDownDisabledColor(element);
				case ControlType.ToolStripDropDownImageMargin: return GetToolStripDropDownImageMarginColor(element);
				case ControlType.ToolStripDropDownSelected: return GetToolStripDropDownSelectedColor(element);
				case ControlType.ToolStripGrip: return GetToolStripGripColor(element);
				case ControlType.ToolStripItem: return GetToolStripItemColor(element);
				case ControlType.ToolStripItemDisabled: return GetToolStripItemDisabledColor(element);
				case ControlType.ToolStripMenuItem: return GetToolStripMenuItemColor(element);
				case ControlType.ToolStripPanel: return GetToolStripPanelColor(element);
				case ControlType.ToolStripPanelOverflowButton: return GetToolStripPanelOverflowButtonColor(element);
				case ControlType.ToolStripSeparator: return GetToolStripSeparatorColor(element);
				case ControlType.ToolStripTextBox: return GetToolStripTextBoxColor(element);
				case ControlType.ToolStripTextBoxSelected: return GetToolStripTextBoxSelectedColor(element);

				case ControlType.TrackBar: return GetTrackBarColor(element);
				case ControlType.TrackBarHover: return GetTrackBarHoverColor(element);
				case ControlType.TrackBarLine: return GetTrackBarLineColor(element);
			}
			// Reached only for a ControlType with no case above. The exception carries the
			// offending value and names the parameter control, which tells it apart from the
			// per-control throws that name element.
			throw new ArgumentOutOfRangeException(nameof(control), control, null);
		}

		/// <summary>
		/// Every per-control method follows the same pattern. It switches on element, returns a
		/// theme color for the elements it supports, and throws ArgumentOutOfRangeException naming
		/// element for any other. Here only Background and Text are handled, so asking for Border
		/// throws.
		/// </summary>
		private static Color GetActiveCaptionColor(ElementType element)
		{
			switch (element)
			{
				// Only the Begin stop of a gradient key is read, so the caption is filled with one
				// flat color.
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Supports Background, Text and Border, all taken from the theme's system button keys, so
		/// plain buttons follow the Windows-style button palette the theme provides.
		/// </summary>
		private static Color GetButtonColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemButtonFaceColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemButtonTextColorKey);
				// The border uses the button shadow key, not a dedicated border key.
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemButtonShadowColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Shares its Background with GetButtonColor. Only the Border differs, taking the command
		/// bar selected border, so a checked button is set apart only by its outline. Text is not
		/// handled and throws.
		/// </summary>
		private static Color GetButtonCheckedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemButtonFaceColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// All three elements come from the inactive caption and inactive border system keys, which
		/// is how a disabled button is made to look dimmed.
		/// </summary>
		private static Color GetButtonDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemInactiveCaptionColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemInactiveCaptionTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemInactiveBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Background is handled. A hover state that also wants text or border colors must
		/// fetch them from the plain Button kind, or the call throws.
		/// </summary>
		private static Color GetButtonHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.MainWindowButtonHoverActiveColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background uses the system highlight key and Border the active border key. Text is
		/// absent, so asking for it throws.
		/// </summary>
		private static Color GetButtonPressedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemActiveBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Text is supported, because a check box here has no themed background or border. The
		/// same key serves Label and RadioButton.
		/// </summary>
		private static Color GetCheckBoxColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemCaptionTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The disabled text uses the gray text key, the same one GetRadioButtonDisabledColor
		/// returns.
		/// </summary>
		private static Color GetCheckBoxDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemGrayTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Uses the dedicated combo box keys for all three elements. GetTextBoxColor returns
		/// exactly the same three keys, so text boxes and combo boxes stay visually matched.
		/// </summary>
		private static Color GetComboBoxColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Mirrors GetComboBoxColor with the disabled keys. It is also mirrored by
		/// GetTextBoxDisabledColor.
		/// </summary>
		private static Color GetComboBoxDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Border deliberately returns the same key as Background, the popup background's Begin
		/// stop, so an item's border blends into its fill. Text reuses the main combo box text key.
		/// </summary>
		private static Color GetComboBoxItemColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxPopupBackgroundBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxPopupBackgroundBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// All three elements come from the mouse-over keys. For Background, only the Begin stop of
		/// its gradient is used.
		/// </summary>
		private static Color GetComboBoxItemHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxMouseOverBackgroundBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxMouseOverTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxMouseOverBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A date picker is themed with the drop-down keys, not the combo box ones, for all three
		/// elements.
		/// </summary>
		private static Color GetDateTimePickerColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The calendar title's Background uses the drop-down mouse-down background and its Text
		/// uses the drop-down glyph key. Border is not supported.
		/// </summary>
		private static Color GetDateTimePickerCalendarTitleColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownMouseDownBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownGlyphColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background matches GetPanelColor, but Text comes from the tool window tab text key. This
		/// is the one difference between a designer panel and a plain panel here.
		/// </summary>
		private static Color GetDesignerPanelColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelGradientDarkColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Border and Background share the command shelf key, so the group box outline is not
		/// visible against its own fill. Text uses the panel text key.
		/// </summary>
		private static Color GetGroupBoxColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandShelfBackgroundGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandShelfBackgroundGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Same single Text key as CheckBox and RadioButton; any other element throws.
		/// </summary>
		private static Color GetLabelColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemCaptionTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Background is handled, taken from the Begin stop of the command bar gradient, so it
		/// matches ToolStrip, ToolStripPanel and the menu pressed state.
		/// </summary>
		private static Color GetLayerListToolbarColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background uses the command bar mouse-over key and Border the selected border key. These
		/// are the same two keys used for the selected menu item fill and the menu border.
		/// </summary>
		private static Color GetLayerListToolbarButtonColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMouseOverBackgroundBeginColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background comes from the command shelf key and Text from the tool window text key.
		/// Border is not handled here, unlike GetListBoxItemolor, which adds it.
		/// </summary>
		private static Color GetListBoxColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandShelfBackgroundGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Same Background and Text as GetListBoxColor, plus a Border equal to the Background, so
		/// an unchecked item shows no visible outline.
		/// </summary>
		private static Color GetListBoxItemolor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandShelfBackgroundGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandShelfBackgroundGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background and Border both use the system highlight key, so a checked item is one solid
		/// highlight block. Text uses the matching highlight text key for contrast.
		/// </summary>
		private static Color GetListBoxItemCheckedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background shares the dark panel key with GetPanelColor. Text uses the system button
		/// text key and Border the inactive border key.
		/// </summary>
		private static Color GetPageThumbnailColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelGradientDarkColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemButtonTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemInactiveBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Uses the highlight and highlight text pair. The same pair is returned by every selected
		/// or highlight variant here: ListBoxItemChecked, ControlRenderingHighlight,
		/// LayerListCellSelected and both selected Tablix groups.
		/// </summary>
		private static Color GetPageThumbnailSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Shared by three control kinds, Panel, DesignerSurface and PageDesignerPanel, so edits
		/// here affect all three. For Background, only the dark end of the panel gradient is used.
		/// </summary>
		private static Color GetPanelColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelGradientDarkColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A separator is drawn as a filled area, so its single color is exposed as Background.
		/// </summary>
		private static Color GetPanelSeparatorColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.PanelSeparatorColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Identical to GetCheckBoxColor and GetLabelColor: Text only, from the system caption text
		/// key.
		/// </summary>
		private static Color GetRadioButtonColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemCaptionTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Identical to GetCheckBoxDisabledColor: the gray text key for Text only.
		/// </summary>
		private static Color GetRadioButtonDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemGrayTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// This is the only method that maps ElementType.Shadow; every other method throws for it.
		/// Shadow and Border share the scroll bar border key, so they always render alike.
		/// </summary>
		private static Color GetRulerColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarBackgroundColorKey);
				// Ruler text borrows the scroll bar thumb's pressed border color.
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbPressedBorderColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarBorderColorKey);
				case ElementType.Shadow: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Background is supported, from the scroll bar thumb background key, which
		/// GetTrackBarColor also uses.
		/// </summary>
		private static Color GetRulerInnerColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbBackgroundColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background matches GetRulerColor's Background.
		/// </summary>
		private static Color GetRulerOuterColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarBackgroundColorKey);
				// This is the only color here taken from Windows SystemColors instead of the
				// Visual Studio theme. It therefore does not change when the Visual Studio theme
				// changes.
				case ElementType.Border: return SystemColors.ControlDarkDark;
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Returns the same three combo box keys as GetComboBoxColor, so editing one without the
		/// other makes text boxes and combo boxes diverge.
		/// </summary>
		private static Color GetTextBoxColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Returns the same disabled keys as GetComboBoxDisabledColor, element for element.
		/// </summary>
		private static Color GetTextBoxDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// This method and GetTreeViewColor are the only ones reading TreeViewColors instead of
		/// EnvironmentColors. They handle Background and Text.
		/// </summary>
		private static Color GetTreeViewColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(TreeViewColors.BackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(TreeViewColors.BackgroundTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Background is handled. It uses the End stop of a gradient key, where almost every
		/// other gradient lookup here takes the Begin stop.
		/// </summary>
		private static Color GetViewerColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ProjectDesignerTabBackgroundGradientEndColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The arrow in its normal state reuses the combo box background and text keys. Text is the
		/// color of the arrow glyph.
		/// </summary>
		private static Color GetToolStripComboBoxArrowColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The checked arrow uses the combo box button mouse-down background and the mouse-down
		/// glyph keys.
		/// </summary>
		private static Color GetToolStripComboBoxArrowCheckedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxButtonMouseDownBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxMouseDownGlyphColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Returns exactly what GetToolStripComboBoxArrowHoverDisabledColor returns, so a disabled
		/// arrow looks the same whether or not the pointer is over it.
		/// </summary>
		private static Color GetToolStripComboBoxArrowDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Hover switches both the button background and the glyph to their mouse-over keys.
		/// </summary>
		private static Color GetToolStripComboBoxArrowHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxButtonMouseOverBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxMouseOverGlyphColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Hovering does not change anything while disabled: the same disabled combo box keys are
		/// returned as in GetToolStripComboBoxArrowDisabledColor.
		/// </summary>
		private static Color GetToolStripComboBoxArrowHoverDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ComboBoxDisabledTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The tool strip combo box states from here down support Border only. Each state picks a
		/// different command bar border key, and Background or Text throw.
		/// </summary>
		private static Color GetToolStripComboBoxCheckedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMouseDownBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A disabled tool strip combo box takes its outline from the command bar menu border key.
		/// </summary>
		private static Color GetToolStripComboBoxDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMenuBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The hover outline is the command bar selected border, the same key used by the menu
		/// border, the checked button and the selected tool strip button.
		/// </summary>
		private static Color GetToolStripComboBoxHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Same Background and Text keys as GetActiveCaptionColor and GetTabButtonColor, so the
		/// gutter matches the tool window tab look.
		/// </summary>
		private static Color GetScriptEditorGutterColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// System highlight pair, matching the other selected variants element for element.
		/// </summary>
		private static Color GetControlRenderingHighlightColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The window and window text system keys. These are the plain-surface counterpart of the
		/// highlight pair above.
		/// </summary>
		private static Color GetControlRenderingWindowColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemWindowColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemWindowTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Uses the tool window keys for Background and Text. Border comes from the floating frame
		/// key, so the list is outlined like a floating tool window.
		/// </summary>
		private static Color GetLayerListColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowFloatingFrameColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Same Background and Text as GetLayerListColor, but Border is not handled, so cells
		/// expose no border color.
		/// </summary>
		private static Color GetLayerListCellColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Selected cells use the highlight pair, like the other selected variants.
		/// </summary>
		private static Color GetLayerListCellSelectedlColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The header Background takes the tool window tab Begin stop, while Text stays on the tool
		/// window text key instead of the tab text key.
		/// </summary>
		private static Color GetLayerListHeaderCelllColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Derives its color instead of reading it directly. It looks up the drag handle color and
		/// darkens it with ControlPaint.Dark. The theme lookup runs before the switch, so even an
		/// unsupported element pays for it before throwing.
		/// </summary>
		private static Color GetTablixGroupButtonHoverColor(ElementType element)
		{
			var color = VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarDragHandleColorKey);
			switch (element)
			{
				// default is 0f here, the lighter end of ControlPaint.Dark's range; the pressed
				// state below passes 0.3f, giving a darker shade of the same base color.
				case ElementType.Background: return ControlPaint.Dark(color, default);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Same base color as the hover state, darkened further. This keeps hover and pressed on
		/// one hue with pressed visibly darker.
		/// </summary>
		private static Color GetTablixGroupButtonPressedColor(ElementType element)
		{
			var color = VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarDragHandleColorKey);
			switch (element)
			{
				// 0.3f moves the result 30 percent of the way toward ControlPaint's darkest shade,
				// beyond the 0f used for hover.
				case ElementType.Background: return ControlPaint.Dark(color, 0.3f);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A dynamic group's Background is the undarkened drag handle color, the base from which
		/// the two button shades above are computed.
		/// </summary>
		private static Color GetTablixGroupDynamicColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarDragHandleColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarTextSelectedColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Selected dynamic groups use the highlight pair.
		/// </summary>
		private static Color GetTablixGroupDynamicSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Mirrors GetTablixGroupButtonHoverColor but starts from the system highlight color, so
		/// buttons on a selected group get darker shades of the selection color.
		/// </summary>
		private static Color GetTablixGroupSelectedButtonHoverColor(ElementType element)
		{
			var color = VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
			switch (element)
			{
				// Darkened with 0f, matching the unselected hover shade's amount.
				case ElementType.Background: return ControlPaint.Dark(color, default);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Selected-group counterpart of the pressed shade: the highlight color darkened with 0.3f.
		/// </summary>
		private static Color GetTablixGroupSelectedButtonPressedColor(ElementType element)
		{
			var color = VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
			switch (element)
			{
				case ElementType.Background: return ControlPaint.Dark(color, 0.3f);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A static group's Background uses the split button separator key and its Text the
		/// hover-over-selected text key. This keeps static groups distinct from dynamic ones, which
		/// use the drag handle key.
		/// </summary>
		private static Color GetTablixGroupStaticColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSplitButtonSeparatorColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarTextHoverOverSelectedColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Selected static groups share the highlight pair with selected dynamic groups, so
		/// selection looks the same for both group kinds.
		/// </summary>
		private static Color GetTablixGroupStaticSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemHighlightTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Same keys as GetActiveCaptionColor, so an unselected tab button matches the active
		/// caption.
		/// </summary>
		private static Color GetTabButtonColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Text is taken from the inactive button border key, so a disabled tab's label shares its
		/// color with that border.
		/// </summary>
		private static Color GetTabButtonDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowButtonInactiveColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowButtonInactiveBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Hover changes only the Background; Text must come from another state or the call throws.
		/// </summary>
		private static Color GetTabButtonHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabMouseOverBackgroundBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The selected tab Background uses the same mouse-over key as hover, so hover and selected
		/// fills are identical; Text uses the tab text key.
		/// </summary>
		private static Color GetTabButtonSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabMouseOverBackgroundBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The tab control kinds handle Border only, drawing the frame around the tab strip.
		/// </summary>
		private static Color GetTabControlColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Hover and selected return the same mouse-over border key, so the frame does not tell
		/// those two states apart.
		/// </summary>
		private static Color GetTabControlHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabMouseOverBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Identical to GetTabControlHoverColor.
		/// </summary>
		private static Color GetTabControlSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ToolWindowTabMouseOverBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A menu has only a Border color, the command bar selected border.
		/// </summary>
		private static Color GetMenuColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The arrow is exposed as Background even though it is a glyph. It uses the dock target
		/// glyph arrow key.
		/// </summary>
		private static Color GetMenuItemArrowColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.DockTargetGlyphArrowColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// A pressed menu item uses the command bar Begin stop, the same color as the tool strip
		/// background, so pressing flattens the item into its bar.
		/// </summary>
		private static Color GetMenuItemPressedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The selected item fill is the command bar mouse-over Begin stop, the same as
		/// LayerListToolbarButton's Background.
		/// </summary>
		private static Color GetMenuItemSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMouseOverBackgroundBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background is the command bar Begin stop and Border its shadow key.
		/// </summary>
		private static Color GetToolStripColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarGradientBeginColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarShadowColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The active-hover fill comes from the menu background key, not a mouse-over key.
		/// </summary>
		private static Color GetToolStripButtonHoverActiveColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMenuBackgroundGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The inactive-hover fill is the command bar mouse-over key, so active and inactive hover
		/// differ only in background.
		/// </summary>
		private static Color GetToolStripButtonHoverInactiveColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMouseOverBackgroundBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The selected button uses the command bar selected fill and selected border.
		/// </summary>
		private static Color GetToolStripButtonSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The drop-down body uses the menu background Begin stop for Background and the system
		/// menu text key for Text. Its Border uses the main window button-down border.
		/// </summary>
		private static Color GetToolStripDropDownColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMenuBackgroundGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemMenuTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.MainWindowButtonDownBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Checked items expose only a Background, from the selected icon key.
		/// </summary>
		private static Color GetToolStripDropDownCheckedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedIconColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// When a checked item is also under selection, its Background switches to the
		/// hover-over-selected icon key.
		/// </summary>
		private static Color GetToolStripDropDownCheckedSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarHoverOverSelectedIconColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Disabled drop-down items use the drop-down disabled keys for both elements. The Text key
		/// also serves ToolStripItemDisabled.
		/// </summary>
		private static Color GetToolStripDropDownDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownDisabledBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownDisabledTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The image margin shares the command bar Begin stop with the tool strip itself.
		/// </summary>
		private static Color GetToolStripDropDownImageMarginColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The selected drop-down entry uses the command bar hover key.
		/// </summary>
		private static Color GetToolStripDropDownSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarHoverColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background is the drag handle shadow and Text the drag handle key. The latter is also
		/// the base color for the Tablix group shades.
		/// </summary>
		private static Color GetToolStripGripColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarDragHandleShadowColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarDragHandleColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Text is supported, using the system menu text key also used by drop-downs, menu
		/// items and text boxes.
		/// </summary>
		private static Color GetToolStripItemColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemMenuTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Disabled item text uses the drop-down disabled text key.
		/// </summary>
		private static Color GetToolStripItemDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownDisabledTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Text comes from the system menu text key and Border from the command bar selected
		/// border.
		/// </summary>
		private static Color GetToolStripMenuItemColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemMenuTextColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarSelectedBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Text only, from the drop-down disabled text key.
		/// </summary>
		private static Color GetToolStripMenuItemDisabledColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.DropDownDisabledTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The panel behind tool strips uses the same command bar Begin stop as the strips
		/// themselves.
		/// </summary>
		private static Color GetToolStripPanelColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarGradientBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The overflow button fill uses the command bar options background key.
		/// </summary>
		private static Color GetToolStripPanelOverflowButtonColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarOptionsBackgroundColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Background uses the separator highlight key and Text the separator key, so a caller can
		/// draw the two-tone separator line from these two elements.
		/// </summary>
		private static Color GetToolStripSeparatorColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarToolBarSeparatorHighlightColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarToolBarSeparatorColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Uses the same Background and Text as GetToolStripDropDownColor, but no Border, so asking
		/// for one throws.
		/// </summary>
		private static Color GetToolStripTextBoxColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMenuBackgroundGradientBeginColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.SystemMenuTextColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// Only Border is handled. It takes a mouse-down background key, so the selected outline
		/// matches a pressed command bar fill.
		/// </summary>
		private static Color GetToolStripTextBoxSelectedColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.CommandBarMouseDownBackgroundBeginColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The track bar thumb is themed with the scroll bar thumb keys: background, glyph for
		/// Text, and thumb border.
		/// </summary>
		private static Color GetTrackBarColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbGlyphColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// All three elements move to hover keys. Text uses the arrow glyph pressed key and Border
		/// the thumb glyph mouse-over border.
		/// </summary>
		private static Color GetTrackBarHoverColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbMouseOverBackgroundColorKey);
				case ElementType.Text: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarArrowGlyphPressedColorKey);
				case ElementType.Border: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbGlyphMouseOverBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}

		/// <summary>
		/// The track line is exposed as Background and drawn with the scroll bar thumb mouse-over
		/// border key.
		/// </summary>
		private static Color GetTrackBarLineColor(ElementType element)
		{
			switch (element)
			{
				case ElementType.Background: return VSColorTheme.GetThemedColor(EnvironmentColors.ScrollBarThumbMouseOverBorderColorKey);
			}
			throw new ArgumentOutOfRangeException(nameof(element), element, null);
		}
	}
}
