/*
 * Converts the contents of a rich edit window into a RichText value by way of the Text Object
 * Model. Document asks the window for its OLE interface and queries it for ITextDocument; the
 * result and the raw pointers are kept until Release. ToRichText uses Document, then walks the
 * text one run of uniform character formatting at a time. ConvertToFont maps each run's TOM font
 * onto a Font.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Native.TOM
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class TextObjectModel : System.IDisposable
	{
		private const int EM_GETOLEINTERFACE = 0x043C;
		private const int tomCharFormat = 13;
		private const int tomAutoColor = -9999997;

		public TextObjectModel(System.IntPtr handle)
		{
			hwnd = handle;
		}
		~TextObjectModel()
		{
			Release();
		}
		public void Dispose()
		{
			Release();
			System.GC.SuppressFinalize(this);
		}
		// Releases the held COM interface pointers
		private void Release()
		{
			if (ptDocument != System.IntPtr.Zero)
			{
				Marshal.Release(ptDocument);
				ptDocument = System.IntPtr.Zero;
			}
			if (ptUnk != System.IntPtr.Zero)
			{
				Marshal.Release(ptUnk);
				ptUnk = System.IntPtr.Zero;
			}
		}

		public ITextDocument Document
		{
			// The wrapper is cached only on success. A failed attempt returns null, so the next
			// call tries again.
			get
			{
				var document = m_document;
				if (document == null)
				{
				 	try
					{
						object ro;
						if (NativeMethods.SendMessage(new HandleRef(this, hwnd),
							EM_GETOLEINTERFACE, 0, out ro) == 0)
							return null;
						ptUnk = Marshal.GetIUnknownForObject(ro);
						if (ptUnk == System.IntPtr.Zero)
							return null;
						var guid = typeof(ITextDocument).GUID;
						try
						{
							// QueryInterface fills ptDocument with a second reference, which
							// Release also frees.
							Marshal.QueryInterface(ptUnk, ref guid, out ptDocument);
						}
						catch
						{
							Release();
							return null;
						}

						if (ptDocument == System.IntPtr.Zero)
							return null;

						document = Marshal.GetObjectForIUnknown(ptDocument) as ITextDocument;
						if (document == null)
						{
							Release();
							return null;
						}
						m_document = document;
					}
					catch
					{
						Release();
						return null;
					}
				}

				return document;
			}
		}

		public RichText ToRichText()
		{
			var document = Document;
			if (document != null)
			{
				var range = document.Range(0, 0);
				// Expand with tomCharFormat widens the empty range to the run sharing one
				// character format and returns that run's length; zero or less means the text has
				// no run to convert.
				int num = range.Expand(tomCharFormat);
				if (num > 0)
				{
					int cpmin = 0;
					var rt = new RichText();
					for (; ; )
					{
						string text = range.Text;
						var font = ConvertToFont(range.Font);
						cpmin += num;
						// A run of length 3 starting at 0 moves cpmin to 3, the start of the next
						// run.
						range = document.Range(cpmin, cpmin);
						// If the range does not start at cpmin, the requested position was
						// adjusted. The loop treats that as the end of the text, so this run is
						// the last one.
						if (range.Start != cpmin)
						{
							// A trailing carriage return in the last run is dropped; a run holding
							// nothing but that return adds nothing.
							if (text[text.Length - 1] == '\r')
							{
								if (num == 1)
									return rt;
								text = text.Substring(0, num - 1);
							}
							// Line breaks are normalized: "\r\n" first, then any lone '\r', both
							// become '\n'.
							rt.Append(text.Replace("\r\n", "\n").Replace('\r', '\n'), font);
							break;
						}
						num = range.Expand(tomCharFormat);
						if (num <= 0)
						{
							num = text.Length;
							if (num > 0)
							{
								if (text[num - 1] == '\r')
								{
									if (num == 1)
										break;
									text = text.Substring(0, num - 1);
								}
								rt.Append(text.Replace("\r\n", "\n").Replace('\r', '\n'), font);
							}
							break;
						}
						rt.Append(text.Replace("\r\n", "\n").Replace('\r', '\n'), font);
					}
					return rt;
				}
			}
			return null;
		}

		private Font ConvertToFont(GrapeCity.Native.TOM.ITextFont f)
		{
			// Only attributes the font reports definitely are set, so undefined TOM values leave
			// the matching Font property unset.
			var font = Font.EmptyInternal;

			// Bold
			switch (f.Bold)
			{
				case Bool.True:
					font.Bold = true;
					break;
				case Bool.False:
					font.Bold = false;
					break;
				default:
					// When Bold is neither True nor False, Weight decides; a zero or negative
					// Weight leaves Bold unset.
					if (f.Weight >= 400)
						font.Bold = true;
					else if (f.Weight > 0)
						font.Bold = false;
					break;
			}

			// Italic
			switch (f.Italic)
			{
				case Bool.True:
					font.Italic = true;
					break;
				case Bool.False:
					font.Italic = false;
					break;
			}

			// Outline
			switch (f.Outline)
			{
				case Bool.True:
					font.Outline = true;
					break;
				case Bool.False:
					font.Outline = false;
					break;
			}

			// Shadow
			switch (f.Shadow)
			{
				case Bool.True:
					font.Shadow = true;
					break;
				case Bool.False:
					font.Shadow = false;
					break;
			}

			// Strikethrough
			switch (f.StrikeThrough)
			{
				case Bool.True:
					font.Strikethrough = true;
					break;
				case Bool.False:
					font.Strikethrough = false;
					break;
			}

			// VerticalAlign & Script
			if (f.Subscript == Bool.True)
				font.VerticalAlign = VerticalTextAlignment.Subscript;
			else if (f.Superscript == Bool.True)
				font.VerticalAlign = VerticalTextAlignment.Superscript;

			// Underline
			switch (f.Underline)
			{
				case Underline.None:
					font.Underline = UnderlineStyle.None;
					break;
				case Underline.Double:
					font.Underline = UnderlineStyle.Double;
					break;
				case Underline.Undefined:
					break;
				default:
					font.Underline = UnderlineStyle.Single;
					break;
			}

			// Size
			float size = f.Size;
			if (size > 0)
				font.Size = size;

			// Name
			string name = f.Name;
			if (!string.IsNullOrEmpty(name))
				font.Name = name;

			// ForeColor
			int color = f.ForeColor;
			if (color == tomAutoColor)
			{
				// Auto
				font.Color = Color.AutoInternal;
			}
			else
			{
				// A high byte of 0 marks a 0x00BBGGRR value, and a high byte of 0x01 marks an
				// index kept in the low 16 bits. Any other high byte leaves Color unset.
				switch (color & 0xFF000000)
				{
					case 0:
						// The red and blue bytes are swapped and full opacity is added, so
						// 0x000000FF becomes 0xFFFF0000.
						font.Color = Color.FromArgb(unchecked((int)0xFF000000) |
							((color & 0x0000FF) << 16) |
							((color & 0x00FF00)) |
							((color & 0xFF0000) >> 16));
						break;
					case 0x01000000:
						font.Color = Color.FromIndexedColor((color & 0x0000FFFF), 0);
						break;
				}
			}

			return font;
		}

		private System.IntPtr hwnd;
		private System.IntPtr ptDocument;
		private System.IntPtr ptUnk;
		private ITextDocument m_document;
	}
}
