using System;
using System.Collections.Generic;
using System.Drawing;
using System.Numerics;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Pdf.AcroForms;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Graphics;
using GrapeCity.Documents.Pdf.Spec;
using Font = GrapeCity.Documents.Text.Font;

namespace GrapeCity.Documents.OpenType
{
    /// <summary>
    /// Draws the appearance of a form field's widget (PDF 12.7.4.3): one renderer for each kind of
    /// field (check box, radio button, text, comb text, combo box, list box, push button,
    /// signature), chosen by <see cref="Field.GetFieldKind"/>. Each draws through the field
    /// painters of <see cref="GcGraphicsExt"/>. Written from its callers.
    /// </summary>
    internal abstract class AppearanceRendererBase
    {
        /// <summary>The renderer of a field without a type: it draws nothing.</summary>
        public static readonly AppearanceRendererBase None = new EmptyAppearanceRenderer();

        public static Font StandardFont => StandardFonts.Helvetica;
        public static Font DefaultFont => StandardFonts.Helvetica;
        public static Font SymbolFont => StandardFonts.ZapfDingbats;

        /// <summary>Check styles by their ZapfDingbats character (the /MK /CA of a check box).</summary>
        public static readonly Dictionary<string, CheckStyle> CheckStyleByName = new Dictionary<string, CheckStyle>
        {
            { "4", CheckStyle.Check }, { "l", CheckStyle.Circle }, { "8", CheckStyle.Cross },
            { "u", CheckStyle.Diamond }, { "n", CheckStyle.Square }, { "H", CheckStyle.Star },
        };

        /// <summary>The ZapfDingbats character of each check style.</summary>
        public static readonly Dictionary<CheckStyle, string> CheckStyleNames = new Dictionary<CheckStyle, string>
        {
            { CheckStyle.Check, "4" }, { CheckStyle.Circle, "l" }, { CheckStyle.Cross, "8" },
            { CheckStyle.Diamond, "u" }, { CheckStyle.Square, "n" }, { CheckStyle.Star, "H" },
        };

        /// <summary>The widget's "on" appearance state (the normal appearance's state other than Off).</summary>
        public static bool TryGetOnStateName(WidgetAnnotation widget, out PdfName name)
        {
            name = widget.GetCurrentAppearanceState(PdfName.Std.N);
            return name != null;
        }

        /// <summary>Turns an appearance form by the widget's rotation (/MK /R, a multiple of 90).</summary>
        public static void ApplyRotation(FormXObject form, float rotation)
        {
            int r = ((int)Math.Round(rotation / 90f) % 4 + 4) % 4;
            if (form == null || r == 0)
                return;
            var b = form.Bounds;
            Matrix3x2 m;
            switch (r)
            {
                case 1: m = new Matrix3x2(0, 1, -1, 0, b.Height, 0); break;
                case 2: m = new Matrix3x2(-1, 0, 0, -1, b.Width, b.Height); break;
                default: m = new Matrix3x2(0, -1, 1, 0, 0, b.Width); break;
            }
            form.PdfDict.Set(PdfName.Std.Matrix, new PdfArray(m));
        }

        /// <summary>Builds the widget's appearance streams from the field's value.</summary>
        public virtual void UpdateWidgetAppearance(Field field, WidgetAnnotation widget)
        {
            widget.SetNormalAppearance(BuildAnnotAppearance(field, widget));
        }

        /// <summary>Paints the widget as the field's value shows it.</summary>
        public abstract void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds);

        public void UpdateVisualization(Field field, WidgetAnnotation widget) => UpdateWidgetAppearance(field, widget);

        public FormXObject BuildAnnotAppearance(Field field, WidgetAnnotation widget)
        {
            var form = widget.CreateFormXObjectForRect();
            ApplyRotation(form, widget.RotationAngle);
            PaintAppearance(form.Graphics, field, widget, form.Bounds);
            return form;
        }

        public void Paint(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds) => PaintAppearance(graphics, field, widget, bounds);

        /// <summary>The widget's font, size and colour (from /DA), with the given fallbacks.</summary>
        protected static void ResolveText(WidgetAnnotation widget, Font fallback, out Font font, out float fontSize, out Color color)
        {
            widget.DefaultAppearance.ResolveWithFallback(out font, out fontSize, out color, fallback, 0, Color.Black, true);
        }

        private sealed class EmptyAppearanceRenderer : AppearanceRendererBase
        {
            public override void UpdateWidgetAppearance(Field field, WidgetAnnotation widget)
            {
            }

            public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
            {
            }
        }
    }

    /// <summary>Check boxes: an "on" and an Off appearance per widget; the on-state names of the widgets.</summary>
    internal sealed class CheckBoxStates : AppearanceRendererBase
    {
        public static readonly CheckBoxStates Instance = new CheckBoxStates();

        /// <summary>The "on" state of each widget (Yes when it has none); radio behaviour when they differ.</summary>
        public static void GetOnStates(CheckBoxField field, out PdfName[] onStates, out bool hasRBB)
        {
            int n = Math.Max(1, field.Widgets.Count);
            onStates = new PdfName[n];
            for (int i = 0; i < n; i++)
            {
                PdfName name = null;
                if (i < field.Widgets.Count)
                    TryGetOnStateName(field.Widgets[i], out name);
                onStates[i] = name ?? PdfName.GetOrCreate("Yes");
            }
            hasRBB = false;
            for (int i = 1; i < n; i++)
            {
                if (onStates[i] != onStates[0])
                {
                    hasRBB = true;
                    break;
                }
            }
        }

        /// <summary>Whether the widget at index is on for the field's value.</summary>
        public static bool GetAS(CheckBoxField field, int index, PdfName[] states, bool hasRBB)
        {
            var value = field.PdfValue as IPdfName;
            return value != null && value.Name != PdfName.Std.Off && index < states.Length && value.Name == states[index];
        }

        /// <summary>Gives a widget without an "on" state the name: its appearances are built under it.</summary>
        public static void SetOnName(CheckBoxField field, WidgetAnnotation widget, PdfName name)
        {
            Instance.BuildStates(field, widget, name);
        }

        public override void UpdateWidgetAppearance(Field field, WidgetAnnotation widget)
        {
            TryGetOnStateName(widget, out var onName);
            BuildStates(field, widget, onName ?? PdfName.GetOrCreate("Yes"));
        }

        private void BuildStates(Field field, WidgetAnnotation widget, PdfName onName)
        {
            var on = widget.CreateFormXObjectForRect();
            ApplyRotation(on, widget.RotationAngle);
            Draw(on.Graphics, widget, on.Bounds, true);
            var off = widget.CreateFormXObjectForRect();
            ApplyRotation(off, widget.RotationAngle);
            Draw(off.Graphics, widget, off.Bounds, false);
            widget.SetAppearanceStream(PdfName.Std.N, onName, on);
            widget.SetAppearanceStream(PdfName.Std.N, PdfName.Std.Off, off);
            var value = field.PdfValue as IPdfName;
            widget.AppearanceStateName = value != null && value.Name == onName ? onName : PdfName.Std.Off;
        }

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            bool on = TryGetOnStateName(widget, out var onName) && widget.AppearanceStateName == onName;
            Draw(graphics, widget, bounds, on);
        }

        internal static void Draw(GcGraphics graphics, WidgetAnnotation widget, RectangleF bounds, bool on)
        {
            ResolveText(widget, SymbolFont, out var font, out var fontSize, out var color);
            string mark = CheckStyleNames[widget.CheckStyle ?? CheckStyle.Check];
            graphics.DrawCheckBox(bounds, on, SymbolFont, fontSize, color, widget.BackColor, widget.Border, mark);
        }
    }

    /// <summary>Radio buttons: each widget's "on" state names its option.</summary>
    internal sealed class ChoiceOptionsHelper : AppearanceRendererBase
    {
        public static readonly ChoiceOptionsHelper Instance = new ChoiceOptionsHelper();

        /// <summary>The "on" state name of each widget (its index when it has none).</summary>
        public static PdfName[] GetUniqueApStreamNames(RadioButtonField field)
        {
            var names = new PdfName[field.Widgets.Count];
            for (int i = 0; i < names.Length; i++)
            {
                TryGetOnStateName(field.Widgets[i], out var name);
                names[i] = name ?? PdfName.GetOrCreate(i.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            return names;
        }

        /// <summary>Gives the widget the option name: its appearances are built under it.</summary>
        public static void SetExportValue(RadioButtonField field, WidgetAnnotation widget, PdfName name)
        {
            var on = widget.CreateFormXObjectForRect();
            ApplyRotation(on, widget.RotationAngle);
            Draw(on.Graphics, widget, on.Bounds, true);
            var off = widget.CreateFormXObjectForRect();
            ApplyRotation(off, widget.RotationAngle);
            Draw(off.Graphics, widget, off.Bounds, false);
            widget.SetAppearanceStream(PdfName.Std.N, name, on);
            widget.SetAppearanceStream(PdfName.Std.N, PdfName.Std.Off, off);
        }

        /// <summary>Whether the widget at index is the one the value selects.</summary>
        public static bool IsChecked(int index, PdfName[] names, IPdfObject value)
        {
            return value is IPdfName n && n.Name != PdfName.Std.Off && index < names.Length && n.Name == names[index];
        }

        public override void UpdateWidgetAppearance(Field field, WidgetAnnotation widget)
        {
            var radio = (RadioButtonField)field;
            int index = field.Widgets.IndexOf(widget);
            var names = GetUniqueApStreamNames(radio);
            var name = index >= 0 ? names[index] : PdfName.GetOrCreate("Yes");
            SetExportValue(radio, widget, name);
            widget.AppearanceStateName = index >= 0 && IsChecked(index, names, field.PdfValue) ? name : PdfName.Std.Off;
        }

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            bool on = TryGetOnStateName(widget, out var onName) && widget.AppearanceStateName == onName;
            Draw(graphics, widget, bounds, on);
        }

        private static void Draw(GcGraphics graphics, WidgetAnnotation widget, RectangleF bounds, bool on)
        {
            ResolveText(widget, SymbolFont, out var font, out var fontSize, out var color);
            string mark = CheckStyleNames[widget.CheckStyle ?? CheckStyle.Circle];
            // A round button is drawn as a circle (the painter does so for the "●" mark).
            graphics.DrawCheckBox(bounds, on, SymbolFont, fontSize, color, widget.BackColor, widget.Border, mark == "l" ? "●" : mark);
        }
    }

    /// <summary>Text fields: the value, or a formatted text given for it, in the widget's font.</summary>
    internal class ValueFormatter : AppearanceRendererBase
    {
        public static readonly ValueFormatter Instance = new ValueFormatter();

        /// <summary>The renderer text fields use when their kind gives another.</summary>
        public static ValueFormatter Default => Instance;

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            Draw(graphics, field, widget, bounds, (field as TextField)?.Value, null);
        }

        /// <summary>Draws a formatted text (and colour) instead of the value into the widget's normal appearance.</summary>
        public void SetFormattedText(Field field, WidgetAnnotation widget, string text, Color? color)
        {
            var form = widget.CreateFormXObjectForRect();
            ApplyRotation(form, widget.RotationAngle);
            Draw(form.Graphics, field, widget, form.Bounds, text, color);
            widget.SetNormalAppearance(form);
        }

        private static void Draw(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds, string text, Color? colorOverride)
        {
            ResolveText(widget, StandardFont, out var font, out var fontSize, out var color);
            bool multiline = (field as TextField)?.Multiline ?? false;
            graphics.DrawTextBox(bounds, text ?? string.Empty, multiline, font, fontSize, colorOverride ?? color, widget.BackColor, widget.Border,
                field.Justification ?? VariableTextJustification.LeftJustified, field.Required, 0);
        }
    }

    /// <summary>Comb text fields: one character a cell.</summary>
    internal sealed class CombTextAppearanceRenderer : AppearanceRendererBase
    {
        public static readonly CombTextAppearanceRenderer Instance = new CombTextAppearanceRenderer();

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            var text = field as TextField;
            ResolveText(widget, StandardFont, out var font, out var fontSize, out var color);
            graphics.DrawCombTextBox(bounds, text?.Value ?? string.Empty, text?.MaxLen ?? 0, font, fontSize, color, widget.BackColor, widget.Border,
                field.Justification ?? VariableTextJustification.LeftJustified, field.Required, 0);
        }
    }

    /// <summary>Combo boxes: the selected item (or the edited text) with a drop-down button.</summary>
    internal sealed class Appearances : AppearanceRendererBase
    {
        public static readonly Appearances DefaultAppearance2 = new Appearances();

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            ResolveText(widget, StandardFont, out var font, out var fontSize, out var color);
            var combo = field as ComboBoxField;
            graphics.DrawComboBox(bounds, combo?.Text ?? string.Empty, font, fontSize, color, widget.BackColor, widget.Border, field.Required, 0, true);
        }

        /// <summary>Draws a formatted text (and colour) instead of the value into the widget's normal appearance.</summary>
        public void SetFormattedText(Field field, WidgetAnnotation widget, string text, Color? color)
        {
            var form = widget.CreateFormXObjectForRect();
            ApplyRotation(form, widget.RotationAngle);
            ResolveText(widget, StandardFont, out var font, out var fontSize, out var textColor);
            form.Graphics.DrawComboBox(form.Bounds, text ?? string.Empty, font, fontSize, color ?? textColor, widget.BackColor, widget.Border, field.Required, 0, true);
            widget.SetNormalAppearance(form);
        }
    }

    /// <summary>List boxes: the items from the top one, the selected ones highlighted.</summary>
    internal sealed class ListBoxAppearanceRenderer : AppearanceRendererBase
    {
        public static readonly ListBoxAppearanceRenderer Instance = new ListBoxAppearanceRenderer();

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            ResolveText(widget, StandardFont, out var font, out var fontSize, out var color);
            var list = field as ListBoxField;
            graphics.DrawListBox(bounds, list?.Items, list?.SelectedIndexes ?? new int[0], list?.TopIndex ?? 0, font, fontSize, color,
                widget.BackColor, widget.Border, field.Required, 0);
        }
    }

    /// <summary>Signature fields before they are signed.</summary>
    internal sealed class SignatureAppearanceRenderer : AppearanceRendererBase
    {
        public static readonly SignatureAppearanceRenderer Instance = new SignatureAppearanceRenderer();

        public override void PaintAppearance(GcGraphics graphics, Field field, WidgetAnnotation widget, RectangleF bounds)
        {
            ResolveText(widget, StandardFont, out var font, out var fontSize, out var color);
            graphics.DrawUnsignedSignature(bounds, font, fontSize, color, widget.BackColor, widget.Border, 0);
        }
    }
}
