/*
 * Turns report input-field items into PDF AcroForm fields placed on a page. AddInputToPage builds
 * a typed field (text, checkbox, or a plain field for any other item kind), sets its name and
 * flags, attaches one widget annotation, then appends it to the document's form fields. The widget
 * rectangle comes from the item's bounds multiplied by 72, while border width and font size are
 * scaled by the page graphics transform. Field names are made unique against fields already added,
 * so call order decides which duplicate keeps the bare name.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Document.Section;
using TextAlignment = GrapeCity.QuaveRen.Drawing.TextAlignment;
using GrapeCity.QuaveRen.Export.Pdf.Win.Tools;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Section.Forms
{
	internal class InputFieldExporter
	{
		private readonly GrapeCity.Documents.Pdf.EldeRaDocument document;

		private readonly IDocumentFontsFactory fontCache;

		public InputFieldExporter(GrapeCity.Documents.Pdf.EldeRaDocument document, IDocumentFontsFactory fontCache)
		{
			this.document = document;
			this.fontCache = fontCache;
		}

		public void AddInputToPage(InputFieldItem inputField, RenderState state, GrapeCity.Documents.Pdf.Page currentPage)
		{
			GrapeCity.Documents.Pdf.AcroForms.Field field = this.CreateField(inputField);
			this.ConfigureField(field, inputField, currentPage, state);
			// The field is added only after configuration, so the uniqueness scan in
			// GetUniqueFieldName does not see the field being named and cannot match it against
			// itself.
			this.document.AcroForm.Fields.Add(field);
		}

		private GrapeCity.Documents.Pdf.AcroForms.Field CreateField(InputFieldItem inputField)
		{
			// Item kinds are tested text first, then checkbox; any other InputFieldItem falls
			// through to a base Field with no value.
			InputFieldTextItem inputFieldTextItem = inputField as InputFieldTextItem;
			if (inputFieldTextItem != null)
			{
				return new GrapeCity.Documents.Pdf.AcroForms.TextField()
				{
					Value = inputFieldTextItem.Text,
					Password = inputFieldTextItem.Password,
					Multiline = inputFieldTextItem.Multiline,
					SpellCheck = inputFieldTextItem.SpellCheck,
					MaxLen = inputFieldTextItem.MaxLength
				};
			}
			InputFieldCheckBoxItem inputFieldCheckBoxItem = inputField as InputFieldCheckBoxItem;
			if (inputFieldCheckBoxItem != null)
			{
				return new GrapeCity.Documents.Pdf.AcroForms.CheckBoxField()
				{
					Value = inputFieldCheckBoxItem.Checked
				};
			}
			return new GrapeCity.Documents.Pdf.AcroForms.Field();
		}

		private void ConfigureField(GrapeCity.Documents.Pdf.AcroForms.Field field, InputFieldItem inputField, GrapeCity.Documents.Pdf.Page page, RenderState state)
		{
			// A null or empty FieldName leaves the field's name unset and skips the uniqueness
			// check.
			if (!string.IsNullOrEmpty(inputField.FieldName))
			{
				field.Name = this.GetUniqueFieldName(inputField.FieldName);
			}
			field.Required = inputField.Required;
			field.ReadOnly = inputField.ReadOnly;
			GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation item = this.CreateWidget(inputField, page, state);
			field.Widgets.Add(item);
		}

		private GrapeCity.Documents.Pdf.Border CreateScaledBorder(InputFieldItem inputField, GrapeCity.Documents.Pdf.EldeRaGraphics graphics)
		{
			GrapeCity.Documents.Pdf.Border border = this.CreateBorder(inputField);
			// M11 is the horizontal scale of the page transform, so a border width of 1 with M11
			// of 2 becomes 2.
			border.Width = border.Width * graphics.Transform.M11;
			return border;
		}

		private float GetScaledFontSize(RenderState state, GrapeCity.Documents.Pdf.EldeRaGraphics graphics)
		{
			// M22 is the vertical scale, so a 10 point font with M22 of 1.5 yields 15.
			return state.Font.Size * graphics.Transform.M22;
		}

		private GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation CreateWidget(InputFieldItem inputField, GrapeCity.Documents.Pdf.Page page, RenderState state)
		{
			// Each bound is multiplied by 72 and not by the transform, so bounds (1, 2, 3, 0.5)
			// give a rect at (72, 144) sized 216 by 36.
			RectangleF rect = new RectangleF(inputField.Bounds.X * 72f, inputField.Bounds.Y * 72f, inputField.Bounds.Width * 72f, inputField.Bounds.Height * 72f);
			GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation widgetAnnotation = new GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation()
			{
				Page = page,
				Rect = rect,
				BackColor = state.BackColor,
				Border = this.CreateScaledBorder(inputField, page.Graphics)
			};
			GrapeCity.Documents.Pdf.Annotations.WidgetAnnotation widgetAnnotation2 = widgetAnnotation;
			widgetAnnotation2.DefaultAppearance.FontSize = this.GetScaledFontSize(state, page.Graphics);
			widgetAnnotation2.DefaultAppearance.ForeColor = state.ForeColor;
			// Only the first font the cache returns is used; if it returns none, DefaultAppearance
			// keeps the font it already had.
			GrapeCity.Documents.Text.Font font = this.fontCache.GetFonts(state.Font.ToSection()).FirstOrDefault<GrapeCity.Documents.Text.Font>();
			if (font != null)
			{
				widgetAnnotation2.DefaultAppearance.Font = font;
			}
			// Text items get a justification and return early, checkbox items may get a caption
			// instead, and other items get neither.
			if (inputField is InputFieldTextItem)
			{
				widgetAnnotation2.Justification = this.GetJustification(state);
				return widgetAnnotation;
			}
			InputFieldCheckBoxItem inputFieldCheckBoxItem = inputField as InputFieldCheckBoxItem;
			if (inputFieldCheckBoxItem != null)
			{
				string text = InputFieldExporter.GetCheckCaption(inputFieldCheckBoxItem.CheckStyle);
				// Check styles without a mapped caption leave the button caption as it was.
				if (text != null)
				{
					widgetAnnotation2.ButtonAppearance.Caption = text;
				}
			}
			return widgetAnnotation;
		}

		/// <summary>
		/// Maps each listed check style to a one-character caption; any other style yields null.
		/// </summary>
		private static string GetCheckCaption(InputCheckStyle checkStyle)
		{
			switch (checkStyle)
			{
			case InputCheckStyle.Circle:
				return "l";
			case InputCheckStyle.Cross:
				return "8";
			case InputCheckStyle.Diamond:
				return "u";
			case InputCheckStyle.Square:
				return "n";
			case InputCheckStyle.Star:
				return "H";
			default:
				return null;
			}
		}

		/// <summary>
		/// Any alignment other than Center or Right ends up left-justified.
		/// </summary>
		private GrapeCity.Documents.Pdf.VariableTextJustification GetJustification(RenderState state)
		{
			switch (state.TextAlignment)
			{
			case TextAlignment.Left:
				return GrapeCity.Documents.Pdf.VariableTextJustification.LeftJustified;
			case TextAlignment.Center:
				return GrapeCity.Documents.Pdf.VariableTextJustification.Centered;
			case TextAlignment.Right:
				return GrapeCity.Documents.Pdf.VariableTextJustification.RightJustified;
			default:
				return GrapeCity.Documents.Pdf.VariableTextJustification.LeftJustified;
			}
		}

		/// <summary>
		/// The width here is unscaled; CreateScaledBorder applies the page transform afterwards.
		/// </summary>
		private GrapeCity.Documents.Pdf.Border CreateBorder(InputFieldItem inputField)
		{
			return new GrapeCity.Documents.Pdf.Border()
			{
				Color = inputField.BorderColor,
				Width = inputField.BorderWidth,
				Style = this.ConvertBorderStyle(inputField.BorderStyle)
			};
		}

		/// <summary>
		/// Values outside the listed cases fall back to Solid.
		/// </summary>
		private GrapeCity.Documents.Pdf.Annotations.BorderStyle ConvertBorderStyle(InputBorderStyle borderStyle)
		{
			switch (borderStyle)
			{
			case InputBorderStyle.Solid:
				return GrapeCity.Documents.Pdf.Annotations.BorderStyle.Solid;
			case InputBorderStyle.Double:
				return GrapeCity.Documents.Pdf.Annotations.BorderStyle.Underline;
			case InputBorderStyle.Dashed:
				return GrapeCity.Documents.Pdf.Annotations.BorderStyle.Dashed;
			case InputBorderStyle.Dotted:
				return GrapeCity.Documents.Pdf.Annotations.BorderStyle.Beveled;
			default:
				return GrapeCity.Documents.Pdf.Annotations.BorderStyle.Solid;
			}
		}

		/// <summary>
		/// Tries the name as given, then appends _2, _3 and so on until no existing field has it;
		/// with "Name" and "Name_2" present the result is "Name_3". Each attempt scans every field
		/// in the form.
		/// </summary>
		private string GetUniqueFieldName(string fieldName)
		{
			InputFieldExporter.FieldNameMatcher matcher = new InputFieldExporter.FieldNameMatcher();
			matcher.newName = fieldName;
			int num = 2;
			while (this.document.AcroForm.Fields.Any(matcher.MatchesName))
			{
				matcher.newName = fieldName + "_" + num++.ToString();
			}
			return matcher.newName;
		}

		/// <summary>
		/// Holds the candidate name so MatchesName can serve as the predicate for Any while the
		/// loop keeps changing newName.
		/// </summary>
		private sealed class FieldNameMatcher
		{
			public string newName;

			internal bool MatchesName(GrapeCity.Documents.Pdf.AcroForms.Field field)
			{
				return field.Name == this.newName;
			}
		}
	}
}
