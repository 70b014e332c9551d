/*
 * Turns report input fields into interactive PDF form fields on pages of an existing document.
 * AddInputToPage chooses a text, check-box or plain field from the input's runtime type, then
 * SetupField copies its name and flags and attaches one widget annotation. The widget's rectangle,
 * border width and font size are mapped through the target page's graphics transform. Each field
 * is added to the document's AcroForm only after setup, so the unique-name check never sees the
 * field being built.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using CheckStyle = GrapeCity.QuaveRen.Rendering.Components.CheckStyle;

namespace GrapeCity.QuaveRen.Core.Export.Pdf.Page.Extensions
{
	using Border = GrapeCity.Documents.Pdf.Border;

	internal class FormFieldBuilder
	{
		private const int PointsPerInch = 72;

		private readonly EldeRaDocument document;

		private readonly IFontsFactory fonts;

		public FormFieldBuilder(EldeRaDocument document, IFontsFactory fonts)
		{
			this.document = document;
			this.fonts = fonts;
		}

		/// <summary>
		/// The sourcePage argument is 1-based: page 1 reads Pages[0]. The field is registered after
		/// SetupField, so GetUniqueName compares only against fields already on the form.
		/// </summary>
		public Field AddInputToPage(int sourcePage, RectangleF sourceArea, IInputField inputField)
		{
			GrapeCity.Documents.Pdf.Page page = document.Pages[sourcePage - 1];
			Field field = CreateField(inputField);
			SetupField(field, inputField, page, sourceArea);
			document.AcroForm.Fields.Add(field);
			return field;
		}

		private Field CreateField(IInputField inputField)
		{
			if (inputField is IInputTextField iInputTextField)
			{
				return new TextField
				{
					Value = iInputTextField.ContentValue,
					Password = iInputTextField.Password,
					Multiline = iInputTextField.Multiline,
					SpellCheck = iInputTextField.SpellCheck,
					MaxLen = iInputTextField.MaxLength
				};
			}
			if (inputField is IInputCheckBoxField iInputCheckBoxField)
			{
				return new CheckBoxField
				{
					Value = iInputCheckBoxField.Checked
				};
			}
			// Any input that is neither a text nor a check-box field gets a plain Field with no
			// value.
			return new Field();
		}

		private void SetupField(Field field, IInputField inputField, GrapeCity.Documents.Pdf.Page page, RectangleF sourceArea)
		{
			if (!string.IsNullOrEmpty(inputField.FieldName))
			{
				// An empty or null FieldName leaves the field's name unset instead of running the
				// uniqueness search.
				field.Name = GetUniqueName(inputField.FieldName);
			}
			field.Required = inputField.Required;
			field.ReadOnly = inputField.ReadOnly;
			// The transform is read once here and captured by the lambdas below. Border width
			// scales by M11 and font size by M22; with M11 = 0.5, a 2-point border becomes 1
			// point.
			Matrix3x2 transform = page.Graphics.Transform;
			field.Widgets.Add(CreateWidget(inputField, page, () => TransformRect(sourceArea.ToRect(72f), transform), (IStyle st) =>
			{
				Border border = GetBorder(st);
				border.Width = border.Width * transform.M11;
				return border;
			}, (IStyle st) => st.FontSize.ToPoints() * transform.M22));
			// The tooltip is preferred. When it is empty, the input's Name is used instead.
			field.AlternateName = (string.IsNullOrEmpty(inputField.ToolTip) ? inputField.Name : inputField.ToolTip);
		}

		/// <summary>
		/// Appends an increasing suffix starting at 2 until no form field has the name. If "Total"
		/// and "Total_2" both exist, the result is "Total_3". Each attempt rescans all fields.
		/// </summary>
		private string GetUniqueName(string name)
		{
			string newName = name;
			int num = 2;
			while (document.AcroForm.Fields.Any((Field f) => f.Name == newName))
			{
				newName = name + "_" + num++;
			}
			return newName;
		}

		private WidgetAnnotation CreateWidget(IInputField inputField, GrapeCity.Documents.Pdf.Page page, Func<RectangleF> getRect, Func<IStyle, Border> getBorder, Func<IStyle, float> getFontSize)
		{
			IStyle style = inputField.Style;
			WidgetAnnotation widgetAnnotation = new WidgetAnnotation
			{
				Page = page,
				Rect = getRect(),
				BackColor = style.BackgroundColor.ToColor(),
				Border = getBorder(style)
			};
			widgetAnnotation.DefaultAppearance.FontSize = getFontSize(style);
			widgetAnnotation.DefaultAppearance.ForeColor = style.Color.ToColor();
			// The font lookup uses the unscaled style size, while the appearance size above comes
			// from getFontSize. Only the first match is used, and with no match the widget keeps
			// its default font.
			GrapeCity.Documents.Text.Font font = fonts.GetFonts(new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle, style.FontWeight, style.TextDecoration)).FirstOrDefault();
			if (font != null)
			{
				widgetAnnotation.DefaultAppearance.Font = font;
			}
			if (inputField is IInputTextField iInputTextField)
			{
				// Alignment is decided from the runtime type of Value, not ContentValue.
				widgetAnnotation.Justification = GetJustification(style, iInputTextField.Value);
			}
			else if (inputField is IInputCheckBoxField iInputCheckBoxField)
			{
				string text = GetCheckCaption(iInputCheckBoxField.CheckStyle);
				// A null caption, returned for unlisted check styles, leaves the button's default
				// caption untouched.
				if (text != null)
				{
					widgetAnnotation.ButtonAppearance.Caption = text;
				}
			}
			return widgetAnnotation;
		}

		private VariableTextJustification GetJustification(IStyle style, object value)
		{
			switch (style.TextAlign)
			{
				// "General" right-aligns numbers and dates or times and left-aligns everything
				// else. Unrecognised alignments also fall back to left.
				case "General":
					if (IsNumeric(value) || IsDateOrTime(value))
					{
						return VariableTextJustification.RightJustified;
					}
					return VariableTextJustification.LeftJustified;
				case "Left":
					return VariableTextJustification.LeftJustified;
				case "Center":
					return VariableTextJustification.Centered;
				case "Right":
					return VariableTextJustification.RightJustified;
				default:
					return VariableTextJustification.LeftJustified;
			}
		}

		private Border GetBorder(IStyle style)
		{
			return new Border
			{
				Color = style.DefaultBorderColor.ToColor(),
				Width = style.DefaultBorderWidth.ToPoints(),
				Style = GetBorderStyle(style.DefaultBorderStyle)
			};
		}

		private BorderStyle GetBorderStyle(string borderStyle)
		{
			switch (borderStyle)
			{
				case "None":
					// "None" and any unknown style both yield the enum's default value.
					return default(BorderStyle);
				case "Inset":
					return BorderStyle.Inset;
				case "Solid":
					return BorderStyle.Solid;
				case "Dashed":
					return BorderStyle.Dashed;
				default:
					return default(BorderStyle);
			}
		}

		private static bool IsNumeric(object value)
		{
			if (value != null)
			{
				// Only these nine numeric types count. Byte, sbyte and other numeric types fall
				// through and are treated as non-numeric.
				if (!(value is short) && !(value is int) && !(value is long) && !(value is decimal) && !(value is ushort) && !(value is uint) && !(value is ulong) && !(value is float))
				{
					return value is double;
				}
				return true;
			}
			return false;
		}

		private static bool IsDateOrTime(object value)
		{
			if (value != null)
			{
				if (!(value is DateTime))
				{
					return value is TimeSpan;
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the top-left and bottom-right corners are transformed, and the size is their
		/// difference. Scaling by 0.5 with an offset of (5,5) turns (10,20,100,40) into
		/// (10,15,50,20). A transform that flips an axis gives a negative width or height.
		/// </summary>
		private static RectangleF TransformRect(RectangleF rect, Matrix3x2 matrix)
		{
			PointF[] array = new PointF[2]
			{
				rect.Location,
				new PointF(rect.X + rect.Width, rect.Y + rect.Height)
			};
			MatrixEx.TransformPoints(matrix, array);
			PointF pointF = array[0];
			PointF pointF2 = array[1];
			return new RectangleF(pointF, new SizeF(pointF2.X - pointF.X, pointF2.Y - pointF.Y));
		}

		private static string GetCheckCaption(CheckStyle checkStyle)
		{
			// Each listed style maps to a fixed one-character caption. Unlisted styles return
			// null.
			switch (checkStyle)
			{
				case CheckStyle.Check:
					return "4";
				case CheckStyle.Cross:
					return "8";
				case CheckStyle.Diamond:
					return "u";
				case CheckStyle.Circle:
					return "l";
				case CheckStyle.Square:
					return "n";
				default:
					return null;
			}
		}
	}
}
