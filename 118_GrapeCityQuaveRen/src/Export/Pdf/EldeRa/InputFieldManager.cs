/*
 * Turns report input items into PDF AcroForm fields placed on an existing page of the document.
 * AddInputToPage is the entry point: CreateField builds the field type and its value, InitField
 * sets the name and flags, and GetWidget builds the single widget that fixes position, colors,
 * border, text format and check caption. The page's current graphics transform is captured once
 * per field and applied to the bounds, border width and font size. The field is added to the
 * form's field list last, after its name has been made unique against the fields already there.
 */
using System;
using System.Drawing;
using System.Linq;

using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Drawing.Core;
using GrapeCity.QuaveRen.Drawing.Core.Canvas;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Items;
using GrapeCity.QuaveRen.Rendering.Tools;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Text;

namespace GrapeCity.QuaveRen.Export.Pdf.EldeRa
{
    internal class InputFieldManager
    {
        private const int PointsPerInch = 72;

        private readonly EldeRaDocument _document;
        private readonly IFontsFactory _fonts;

        /// <summary>
        /// Maps a check style to the caption character shown in the check box; any other style
        /// returns null, and GetWidget then leaves the caption unset.
        /// </summary>
        private static string ConvertCheckStyle(CheckStyle checkStyle)
        {
            switch (checkStyle)
            {
                case CheckStyle.Check:
                    return "4";
                case CheckStyle.Cross:
                    return "8";
                case CheckStyle.Diamond:
                    return "u";
                case CheckStyle.Square:
                    return "n";
                case CheckStyle.Circle:
                    return "l";
                default:
                    return null;
            }
        }

        public InputFieldManager(EldeRaDocument document, IFontsFactory fonts)
        {
            _document = document;
            _fonts = fonts;
        }

        /// <summary>
        /// sourcePage is 1-based, so page 1 reads Pages[0].
        /// </summary>
        public Field AddInputToPage(int sourcePage, RectangleF sourceArea, IInputField inputField)
        {
            var currentPage = _document.Pages[sourcePage - 1];
            var field = CreateField(inputField);
            InitField(field, inputField, currentPage, sourceArea);
            // Added only after InitField, so GetUniqueName compares the new name with earlier
            // fields and never with this field itself.
            _document.AcroForm.Fields.Add(field);
            return field;
        }

        /// <summary>
        /// Text and check box inputs get a typed field with their value copied; any other input
        /// kind gets a plain Field with no value.
        /// </summary>
        private Field CreateField(IInputField inputField)
        {
            switch (inputField)
            {
                case IInputTextField textField:
                    return new TextField
                    {
                        Value = textField.ContentValue,
                        Password = textField.Password,
                        Multiline = textField.Multiline,
                        SpellCheck = textField.SpellCheck,
                        MaxLen = textField.MaxLength
                    };

                case IInputCheckBoxField checkBoxField:
                    return new CheckBoxField
                    {
                        Value = checkBoxField.Checked
                    };
            }
            return new Field();
        }

        private void InitField(Field field, IInputField fieldItem, Page currentPage, RectangleF sourceArea)
        {
            if (!string.IsNullOrEmpty(fieldItem.FieldName))
            {
                // An empty or null FieldName leaves the field's Name unset, so no uniqueness check
                // runs for it.
                field.Name = GetUniqueName(fieldItem.FieldName);
            }
            field.Required = fieldItem.Required;
            field.ReadOnly = fieldItem.ReadOnly;
            // The same captured transform is used by all three delegates, so bounds, border width
            // and font size are scaled together.
            var transform = currentPage.Graphics.Transform;
            field.Widgets.Add(GetWidget(fieldItem, currentPage, () =>
            {
                return TransformRectangle(Converter.ToRect(sourceArea, PointsPerInch), transform);
            },
            style =>
            {
                var border = GetBorder(style);
                // The border width is scaled by the horizontal scale factor M11; with M11 = 2, a 1
                // pt border becomes 2 pt.
                border.Width = border.Width * transform.M11;
                return border;
            },
            style =>
            {
                var textFormat = GetTextFormat(style);
                // The font size is scaled by the vertical scale factor M22.
                textFormat.FontSize = textFormat.FontSize * transform.M22;
                return textFormat;
            }));
            // The tooltip is used as the alternate name when present; otherwise the item's Name is
            // used.
            field.AlternateName = string.IsNullOrEmpty(fieldItem.ToolTip) ? fieldItem.Name : fieldItem.ToolTip;
        }

        /// <summary>
        /// Appends "_2", "_3" and so on until no existing field has the name: if "Name" and
        /// "Name_2" exist, the loop tries "Name_2" and then returns "Name_3".
        /// </summary>
        private string GetUniqueName(string name)
        {
            string newName = name;
            int idx = 2;
            while (_document.AcroForm.Fields.Any(f => f.Name == newName))
            {
                newName = name + "_" + idx++;
            }
            return newName;
        }

        private WidgetAnnotation GetWidget(IInputField fieldItem, Page currentPage,
            Func<RectangleF> getBounds, Func<IStyle, Border> getBorder, Func<IStyle, TextFormat> getTextFormat)
        {
            // The getBounds, getBorder and getTextFormat delegates let InitField apply its page
            // transform to values built from this style.
            var style = fieldItem.Style;
            var widget = new WidgetAnnotation
            {
                Page = currentPage,
                Rect = getBounds(),
                BackColor = style.BackgroundColor.ToColor(),
                Border = getBorder(style),
                TextFormat = getTextFormat(style),
            };
            switch (fieldItem)
            {
                case IInputTextField textField:
                    // The alignment is taken from textField.Value, not from ContentValue, which
                    // CreateField used for the field value.
                    widget.Justification = GetJustification(style, textField.Value);
                    break;

                case IInputCheckBoxField checkBoxField:
                    var checkCapture = ConvertCheckStyle(checkBoxField.CheckStyle);
                    if (checkCapture != null)
                    {
                        widget.ButtonAppearance.Caption = checkCapture;
                    }
                    break;
            }

            return widget;
        }

        private VariableTextJustification GetJustification(IStyle style, object value)
        {
            switch (style.TextAlign)
            {
                // "General" right-aligns numbers, dates and time spans and left-aligns everything
                // else, including null; alignment strings not listed below fall back to left.
                case "General":
                    return IsNumeric(value) || IsDate(value) ?
                            VariableTextJustification.RightJustified : VariableTextJustification.LeftJustified;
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

        private TextFormat GetTextFormat(IStyle style)
        {
            var fontInfo = new FontInfo(style.FontFamily, style.FontSize.ToPoints(), style.FontStyle,
                style.FontWeight, style.TextDecoration);

            var textFormat = new TextFormat
            {
                FontSizeInGraphicUnits = false,
                ForeColor = style.Color.ToColor(),
                FontSize = fontInfo.Size,
                FontItalic  = fontInfo.Style == GrapeCity.QuaveRen.Drawing.FontStyle.Italic,
                FontBold = fontInfo.Weight == FontWeight.Bold,
            };
            // Each call that finds fonts replaces the document's FontCollection with that set, so
            // the last field styled decides it. The first font found is used for this field.
            var fonts = _fonts.GetFonts(fontInfo);
            if (fonts.Count > 0)
            {
                _document.FontCollection = fonts;
                textFormat.Font = fonts.First();
            }
            else
            {
                // When no font resolves, only the family name is recorded.
                textFormat.FontName = fontInfo.Family;
            }
            return textFormat;
        }

        private Border GetBorder(IStyle style)
        {
            return new Border
            {
                Color = style.DefaultBorderColor.ToColor(),
                Width = style.DefaultBorderWidth.ToPoints(),
                Style = ParseBorderStyle(style.DefaultBorderStyle),
            };
        }

        private BorderStyle ParseBorderStyle(string borderStyle)
        {
            switch (borderStyle)
            {
                case "None":
                    return BorderStyle.NoBorder;
                case "Inset":
                    return BorderStyle.Inset;
                case "Solid":
                    return BorderStyle.Solid;
                case "Dashed":
                    return BorderStyle.Dashed;
                default:
                    // Unrecognized and null border style names also give no border.
                    return BorderStyle.NoBorder;
            }
        }

        private static bool IsNumeric(object value)
        {
            if (value == null) return false;
            return value is short || value is int || value is long || value is decimal || value is ushort || value is uint || value is ulong || value is float || value is double;
        }

        private static bool IsDate(object value)
        {
            if (value == null) return false;
            return value is DateTime || value is TimeSpan;
        }

        /// <summary>
        /// Only the top-left and bottom-right corners are mapped, and the size is their difference,
        /// so the result stays axis-aligned. For example, (10, 20, 30, 40) under a scale of 2 maps
        /// to corners (20, 40) and (80, 120), which gives (20, 40, 60, 80).
        /// </summary>
        private static RectangleF TransformRectangle(RectangleF rectangle, System.Numerics.Matrix3x2 transform)
        {
            var points = new PointF[] { rectangle.Location, new PointF(rectangle.X + rectangle.Width, rectangle.Y + rectangle.Height) };
            MatrixEx.TransformPoints(transform, points);
            var topLeft = points[0];
            var bottomRight = points[1];
            return new RectangleF(topLeft, new SizeF(bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y));
        }
    }
}
