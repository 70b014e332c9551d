using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	/// <summary>
	/// The in-place editors' selection formatting: font size (in twips, -1 when the selection mixes
	/// fonts), font name and style toggles over the selection font, the paragraph alignment the
	/// framework has no member for (justify), and the window message the editors send keys with
	/// (user32 and the rich edit paragraph message: Windows only).
	/// </summary>
	internal static class DDRichTextBoxExtension
	{
		private const int EM_SETPARAFORMAT = 0x447;
		private const uint PFM_ALIGNMENT = 0x8;

		[StructLayout(LayoutKind.Sequential)]
		private struct PARAFORMAT2
		{
			public int cbSize;
			public uint dwMask;
			public short wNumbering;
			public short wReserved;
			public int dxStartIndent;
			public int dxRightIndent;
			public int dxOffset;
			public short wAlignment;
			public short cTabCount;
			[MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
			public int[] rgxTabs;
			public int dySpaceBefore;
			public int dySpaceAfter;
			public int dyLineSpacing;
			public short sStyle;
			public byte bLineSpacingRule;
			public byte bOutlineLevel;
			public short wShadingWeight;
			public short wShadingStyle;
			public short wNumberingStart;
			public short wNumberingStyle;
			public short wNumberingTab;
			public short wBorderSpace;
			public short wBorderWidth;
			public short wBorders;
		}

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		internal static extern IntPtr SendMessage2(HandleRef hWnd, int msg, int wParam, int lParam);

		[DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern IntPtr SendMessage(HandleRef hWnd, int msg, int wParam, ref PARAFORMAT2 lParam);

		/// <summary>Sets the selected paragraphs' alignment (1 left, 2 right, 3 center, 4 justify).</summary>
		public static void SetAlignment(RichTextBox editor, int alignment)
		{
			var format = new PARAFORMAT2 { rgxTabs = new int[32] };
			format.cbSize = Marshal.SizeOf(format);
			format.dwMask = PFM_ALIGNMENT;
			format.wAlignment = (short)alignment;
			SendMessage(new HandleRef(editor, editor.Handle), EM_SETPARAFORMAT, 0, ref format);
		}

		public static float GetSelFontSize(this RichTextBox editor)
		{
			var font = editor.SelectionFont;
			return font == null ? -1 : font.SizeInPoints * 20;
		}

		public static void SetSelFontSize(this RichTextBox editor, float size)
		{
			var font = editor.SelectionFont ?? editor.Font;
			editor.SelectionFont = new Font(font.FontFamily, size, font.Style);
		}

		public static string GetSelFontName(this RichTextBox editor)
		{
			var font = editor.SelectionFont;
			return font == null ? string.Empty : font.Name;
		}

		public static void SetSelFontName(this RichTextBox editor, string name)
		{
			var font = editor.SelectionFont ?? editor.Font;
			editor.SelectionFont = new Font(name, font.Size, font.Style);
		}

		public static void ToggleSelectionBold(this RichTextBox editor)
		{
			ToggleStyle(editor, FontStyle.Bold);
		}

		public static void ToggleSelectionItalic(this RichTextBox editor)
		{
			ToggleStyle(editor, FontStyle.Italic);
		}

		public static void ToggleSelectionUnderline(this RichTextBox editor)
		{
			ToggleStyle(editor, FontStyle.Underline);
		}

		private static void ToggleStyle(RichTextBox editor, FontStyle style)
		{
			var font = editor.SelectionFont ?? editor.Font;
			editor.SelectionFont = new Font(font, font.Style ^ style);
		}
	}
}
