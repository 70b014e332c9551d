/*
 * Turns report input-field items into PDF AcroForm fields and appends them to the document's form.
 * AddInputToPage drives each item through three steps: CreateField picks the field kind and its
 * value from the item's runtime type, InitField sets the name and flags, and GetWidget builds the
 * on-page widget. The widget's rectangle, border and text format are scaled by the page graphics
 * transform. The shared _document is both read and written: its field list is checked for name
 * clashes and then grows, and its FontCollection is reassigned whenever the font factory resolves
 * fonts.
 */
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Text;
using Border = GrapeCity.Documents.Pdf.Annotations.Border;
using Page = GrapeCity.Documents.Pdf.Page;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Section
{
	internal class InputFieldManager
	{
		private readonly EldeRaDocument _document;
		private readonly IDocumentFontsFactory _fonts;

		public InputFieldManager(EldeRaDocument document, IDocumentFontsFactory fontCache)
		{
			_document = document;
			_fonts = fontCache;
		}

		public void AddInputToPage(InputFieldItem inputField, RenderState state, Page currentPage)
		{
			var field = CreateField(inputField);
			InitField(field, inputField, currentPage, state);
			// The field is added only after InitField, so GetUniqueName compares against earlier
			// fields and never against this one.
			_document.AcroForm.Fields.Add(field);
		}

		private GrapeCity.Documents.Pdf.AcroForms.Field CreateField(InputFieldItem inputFieldItem)
		{
			switch (inputFieldItem)
			{
				case InputFieldTextItem text:
					return new GrapeCity.Documents.Pdf.AcroForms.TextField
					{
						Value = text.Text,
						Password = text.Password,
						Multiline = text.Multiline,
						SpellCheck = text.SpellCheck,
						MaxLen = text.MaxLength
					};
				case InputFieldCheckBoxItem checkItem:
					return new GrapeCity.Documents.Pdf.AcroForms.CheckBoxField
					{
						Value = checkItem.Checked
					};
				// Items that are neither text nor check box become a plain Field with no value
				// set.
				default:
					return new GrapeCity.Documents.Pdf.AcroForms.Field();
			}
		}

		private void InitField(GrapeCity.Documents.Pdf.AcroForms.Field field, InputFieldItem fieldItem, Page currentPage,
			RenderState state)
		{
			// A null or empty name skips renaming, so such fields never get a numeric suffix.
			if (!string.IsNullOrEmpty(fieldItem.FieldName))
			{
				field.Name = GetUniqueName(fieldItem.FieldName);
			}

			field.Required = fieldItem.Required;
			field.ReadOnly = fieldItem.ReadOnly;

			var widget = GetWidget(fieldItem, currentPage, state);
			field.Widgets.Add(widget);
		}

		private Border TransformBorder(InputFieldItem fieldItem, EldeRaGraphics graphics)
		{
			var border = GetBorder(fieldItem);
			// Only the horizontal scale factor is applied, so rotation or skew is ignored; a width
			// of 1 with M11 of 2 becomes 2.
			border.Width *= graphics.Transform.M11;
			return border;
		}

		private TextFormat TransformTextFormat(RenderState state, EldeRaGraphics graphics)
		{
			var textFormat = GetTextFormat(state);
			// The vertical scale factor drives font size, e.g. 10 with M22 of 0.5 gives 5.
			textFormat.FontSize *= graphics.Transform.M22;
			return textFormat;
		}

		private Documents.Pdf.Annotations.WidgetAnnotation GetWidget(InputFieldItem fieldItem, Page currentPage, RenderState state)
		{
			// Each bound is multiplied by 72, the number of PDF points per inch, so a width of 2
			// becomes 144.
			var rect = new RectangleF(fieldItem.Bounds.X * 72, fieldItem.Bounds.Y * 72,
				fieldItem.Bounds.Width * 72, fieldItem.Bounds.Height * 72);

			var widget = new Documents.Pdf.Annotations.WidgetAnnotation()
			{
				Page = currentPage,
				Rect = rect,
				BackColor = state.BackColor,
				Border = TransformBorder(fieldItem, currentPage.Graphics),
				TextFormat = TransformTextFormat(state, currentPage.Graphics)
			};

			// Justification is set only for text fields; check boxes get a caption instead.
			switch (fieldItem)
			{
				case InputFieldTextItem text:
					widget.Justification = GetJustification(state);
					break;
				case InputFieldCheckBoxItem checkItem:
					var check = ConvertCheckStyle(checkItem.CheckStyle);
					// A null result for an unmapped style leaves the widget's default caption in
					// place.
					if (check != null)
					{
						widget.ButtonAppearance.Caption = check;
					}
					break;
			}

			return widget;
		}

		private TextFormat GetTextFormat(RenderState state)
		{
			var textFormat = new TextFormat()
			{
				FontSizeInGraphicUnits = false,
				ForeColor = state.ForeColor,
				FontSize = state.Font.Size,
				FontItalic = state.Font.Style.HasFlag(System.Drawing.FontStyle.Italic),
				FontBold = state.Font.Style.HasFlag(System.Drawing.FontStyle.Bold)
			};
			// When the factory resolves fonts, the document's font collection is replaced by that
			// set and the first font is used; otherwise only the font name is passed on.
			var fonts = _fonts.GetFonts(state.Font);
			if (fonts.Count>0)
			{
				_document.FontCollection = fonts;
				textFormat.Font = fonts.First();
			}
			else
			{
				textFormat.FontName = state.Font.Name;
			}
			return textFormat;
		}

		/// <summary>
		/// Maps each known style to a one-character caption string and returns null for any other
		/// value.
		/// </summary>
		private static string ConvertCheckStyle(InputCheckStyle checkStyle)
		{
			switch (checkStyle)
			{
				case InputCheckStyle.Check: return "4";
				case InputCheckStyle.Cross: return "8";
				case InputCheckStyle.Diamond: return "u";
				case InputCheckStyle.Circle: return "l";
				case InputCheckStyle.Star: return "H";
				default: return null;
			}
		}

		private VariableTextJustification GetJustification(RenderState state)
		{
			switch (state.TextAlignment)
			{
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Left:
					return VariableTextJustification.LeftJustified;
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Right:
					return VariableTextJustification.RightJustified;
				case GrapeCity.QuaveRen.Document.Section.TextAlignment.Center:
					return VariableTextJustification.Centered;
				// Any other alignment falls back to left justification.
				default: return VariableTextJustification.LeftJustified;
			}
		}

		private Border GetBorder(InputFieldItem fieldItem)
		{
			return new Border
			{
				Color = fieldItem.BorderColor,
				Width = fieldItem.BorderWidth,
				Style = ParseBorderStyle(fieldItem.BorderStyle)
			};
		}

		private Documents.Pdf.Annotations.BorderStyle ParseBorderStyle(GrapeCity.QuaveRen.Document.Section.InputBorderStyle borderStyle)
		{
			switch (borderStyle)
			{
				case GrapeCity.QuaveRen.Document.Section.InputBorderStyle.Solid:
					return Documents.Pdf.Annotations.BorderStyle.Solid;
				case GrapeCity.QuaveRen.Document.Section.InputBorderStyle.Underline:
					return Documents.Pdf.Annotations.BorderStyle.Underline;
				case GrapeCity.QuaveRen.Document.Section.InputBorderStyle.Dash:
					return Documents.Pdf.Annotations.BorderStyle.Dashed;
				case GrapeCity.QuaveRen.Document.Section.InputBorderStyle.Beveled:
					return Documents.Pdf.Annotations.BorderStyle.Beveled;
				// Any unlisted style falls back to a solid border.
				default: return Documents.Pdf.Annotations.BorderStyle.Solid;
			}
		}

		/// <summary>
		/// Tries the name as given, then appends _2, _3 and so on until no existing field has it;
		/// with "Name" and "Name_2" taken, the result is "Name_3".
		/// </summary>
		private string GetUniqueName(string name)
		{
			string newName = name;
			int count = 2;
			while (_document.AcroForm.Fields.Any(f => f.Name == newName))
			{
				newName = name + "_" + count++;
			}
			return newName;
		}
	}
}
