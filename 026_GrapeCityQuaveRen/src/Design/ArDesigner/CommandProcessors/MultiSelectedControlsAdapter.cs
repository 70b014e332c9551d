/*
 * Presents one shared view of formatting properties (alignment, font, colors, class name) over the
 * ARControl components currently picked in the designer's selection service. Each property is read
 * and written by name through TypeDescriptor. Getters read the value from each selected control
 * and report it only when all controls agree; otherwise they return null or the type's default.
 * Setters either write one value to every control or apply a per-control transform of that
 * control's current value. Every accessor first calls EnsureControlsHasProperty, and the selection
 * is read again on each access, so the class keeps no state beyond the service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using ArDrawing = GrapeCity.QuaveRen.Drawing;
using Fonts = GrapeCity.QuaveRen.Dashboard.Design.Tools.Fonts;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.CommandProcessors
{
    /// <summary>
    /// Provide the functionalities to access controls' properties that enable control to be selected together.
    /// </summary>
    internal sealed class MultiSelectedControlsAdapter
    {
        internal const string AlignmentPropertyName = "Alignment";
        internal const string VerticalAlignmentPropertyName = "VerticalAlignment";
        internal const string FontPropertyName = "Font";
        internal const string ForeColorPropertyName = "ForeColor";
        internal const string BackColorPropertyName = "BackColor";
        internal const string ClassNamePropertyName = "ClassName";

        /// <summary>
        /// The only state held; the Controls property asks it for the current selection on every
        /// use.
        /// </summary>
        private readonly ISelectionService _selectionService;


        /// <summary>
        /// Rejects a null service with ArgumentNullException.
        /// </summary>
        public MultiSelectedControlsAdapter(ISelectionService selectionService)
        {
            if (selectionService == null)
            {
                throw new ArgumentNullException("selectionService");
            }

            _selectionService = selectionService;
        }


        /// <summary>
        /// Controls may store alignment either as TextAlignment or as StringAlignment; both are
        /// mapped onto TextAlignment, so one control with StringAlignment.Far and another with
        /// TextAlignment.Right together report Right.
        /// </summary>
        public ArDrawing.TextAlignment? Alignment
        {
            get
            {
                if (!EnsureControlsHasProperty(AlignmentPropertyName))
                {
                    return null;
                }

                // Maps Near to Left, Center to Center and Far to Right; a null or unrecognised
                // value becomes null, which also makes the result null when it differs from the
                // other controls' values.
                Converter<object, ArDrawing.TextAlignment?> convert = o =>
                {
                    if (o == null)
                    {
                        return null;
                    }
                    if (o is ArDrawing.TextAlignment)
                    {
                        return (ArDrawing.TextAlignment)o;
                    }
                    else if (o is StringAlignment)
                    {
                        switch ((StringAlignment)o)
                        {
                            case StringAlignment.Center:
                                return ArDrawing.TextAlignment.Center;
                            case StringAlignment.Far:
                                return ArDrawing.TextAlignment.Right;
                            case StringAlignment.Near:
                                return ArDrawing.TextAlignment.Left;
                        }
                    }
                    return null;
                };
                return GetControlsValue(AlignmentPropertyName, convert);
            }
            set
            {
                if (!EnsureControlsHasProperty(AlignmentPropertyName))
                {
                    return;
                }

                // Each control is handled by the declared type of its own Alignment property, so a
                // selection that mixes both kinds is written correctly in one pass.
                foreach (ARControl c in Controls)
                {
                    PropertyDescriptor p = TypeDescriptor.GetProperties(c)[AlignmentPropertyName];
                    if (p.PropertyType.Equals(typeof(ArDrawing.TextAlignment)))
                    {
                        // A TextAlignment property receives the nullable value as it is.
                        p.SetValue(c, value);
                    }
                    else if (p.PropertyType.Equals(typeof(StringAlignment)))
                    {
                        // A null value leaves StringAlignment controls untouched, and a
                        // TextAlignment member with no case below also leaves that control
                        // unchanged.
                        if (value != null)
                        {
                            switch (value.Value)
                            {
                                case ArDrawing.TextAlignment.Center:
                                    p.SetValue(c, StringAlignment.Center);
                                    break;
                                case ArDrawing.TextAlignment.Left:
                                    p.SetValue(c, StringAlignment.Near);
                                    break;
                                case ArDrawing.TextAlignment.Right:
                                    p.SetValue(c, StringAlignment.Far);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as Alignment, using Near to Top, Center to Middle and Far to Bottom for
        /// StringAlignment properties.
        /// </summary>
        public ArDrawing.VerticalTextAlignment? VerticalAlignment
        {
            get
            {
                if (!EnsureControlsHasProperty(VerticalAlignmentPropertyName))
                {
                    return null;
                }
                Converter<object, ArDrawing.VerticalTextAlignment?> convert = o =>
                {
                    if (o == null)
                    {
                        return null;
                    }
                    if (o is ArDrawing.VerticalTextAlignment)
                    {
                        return (ArDrawing.VerticalTextAlignment)o;
                    }
                    else if (o is StringAlignment)
                    {
                        switch ((StringAlignment)o)
                        {
                            case StringAlignment.Center:
                                return ArDrawing.VerticalTextAlignment.Middle;
                            case StringAlignment.Far:
                                return ArDrawing.VerticalTextAlignment.Bottom;
                            case StringAlignment.Near:
                                return ArDrawing.VerticalTextAlignment.Top;
                        }
                    }
                    return null;
                };
                return GetControlsValue(VerticalAlignmentPropertyName, convert);
            }
            set
            {
                if (!EnsureControlsHasProperty(VerticalAlignmentPropertyName))
                {
                    return;
                }

                foreach (ARControl c in Controls)
                {
                    PropertyDescriptor p = TypeDescriptor.GetProperties(c)[VerticalAlignmentPropertyName];
                    // Dispatch on the declared property type, as in the Alignment setter.
                    if (p.PropertyType.Equals(typeof(ArDrawing.VerticalTextAlignment)))
                    {
                        p.SetValue(c, value);
                    }
                    else if (p.PropertyType.Equals(typeof(StringAlignment)))
                    {
                        // A null value or an unmatched member leaves StringAlignment controls
                        // unchanged.
                        if (value != null)
                        {
                            switch (value.Value)
                            {
                                case ArDrawing.VerticalTextAlignment.Middle:
                                    p.SetValue(c, StringAlignment.Center);
                                    break;
                                case ArDrawing.VerticalTextAlignment.Top:
                                    p.SetValue(c, StringAlignment.Near);
                                    break;
                                case ArDrawing.VerticalTextAlignment.Bottom:
                                    p.SetValue(c, StringAlignment.Far);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The getter formats each control's size with float.ToString and compares the strings, so
        /// sizes 10 and 10 give "10", while 10 and 12 give null.
        /// </summary>
        public string FontSize
        {
            get
            {
                return GetControlsValue(FontPropertyName, (Font f) => { return f.Size.ToString(); });
            }
            set
            {
                float size;
                // Text that does not parse as a float is ignored and nothing changes.
                if (!float.TryParse(value, out size))
                {
                    return;
                }

                // Sizes of 0 and below or at 1000000 and above are ignored, since the Font
                // constructor takes only a positive size.
                if (size <= 0 || size >= 1000000)
                {
                    return;
                }

                // Each control keeps its own font name and style; only the size is replaced.
                SetControlsValue(FontPropertyName, (Font f) => { return new Font(f.Name, size, f.Style); });
            }
        }

        /// <summary>
        /// The getter returns null when the selected controls use different font names.
        /// </summary>
        public string FontName
        {
            get
            {
                return GetControlsValue(FontPropertyName, (Font f) => { return f.Name; });
            }
            set
            {
                // Each control keeps its size, and its current style is first passed to
                // Fonts.ValidateStyle together with the new name.
                SetControlsValue(FontPropertyName, (Font f) => { return new Font(value, f.Size, Fonts.ValidateStyle(value, f.Style)); });
            }
        }

        /// <summary>
        /// The getter combines the distinct styles with bitwise AND, so a flag is reported only
        /// when every control with a font has it; for example, Bold|Italic and Bold give Bold.
        /// </summary>
        public FontStyle FontStyle
        {
            get
            {
                if (!EnsureControlsHasProperty(FontPropertyName))
                {
                    return FontStyle.Regular;
                }

                IList<FontStyle> styles = new List<FontStyle>();
                foreach (ARControl c in Controls)
                {
                    // Controls whose Font value is null or not a Font are skipped rather than
                    // counted as Regular.
                    Font font = GetPropertyValue(c, FontPropertyName) as Font;
                    if (font != null)
                    {
                        if (!styles.Contains(font.Style))
                        {
                            styles.Add(font.Style);
                        }
                    }
                }

                if (styles.Count == 0)
                {
                    return FontStyle.Regular;
                }

                FontStyle result = styles[0];
                foreach (FontStyle style in styles)
                {
                    result &= style;
                }
                return result;
            }
            set
            {
                // The setter toggles the flags in value against the common style read here, before
                // any control changes, so one decision applies to the whole selection.
                FontStyle oldFontStyle = FontStyle;
                Converter<Font, Font> validate = (Font f) =>
                    {
                        // If no control shares the flags, they are added to each control;
                        // otherwise they are removed from each. Example: one bold and one plain
                        // control give a common style of Regular, so setting Bold makes both bold,
                        // and setting Bold again removes it from both.
                        FontStyle validatedStyle =
                            (FontStyle)(((oldFontStyle & value) == 0
                                ? (int)f.Style | (int)value
                                : (int)f.Style & ~(int)value));
                        return new Font(f.Name, f.Size, Fonts.ValidateStyle(f.Name, validatedStyle));
                    };

                SetControlsValue(FontPropertyName, validate);
            }
        }

        /// <summary>
        /// Mixed or unavailable colors return default(Color), which is Color.Empty.
        /// </summary>
        public Color ForeColor
        {
            get
            {
                return GetControlsValue<Color>(ForeColorPropertyName);
            }
            set
            {
                SetControlsValue(ForeColorPropertyName, value);
            }
        }

        public Color BackColor
        {
            get
            {
                return GetControlsValue<Color>(BackColorPropertyName);
            }
            set
            {
                SetControlsValue(BackColorPropertyName, value);
            }
        }

        /// <summary>
        /// Returns null when class names differ or when the property is not available on every
        /// selected control.
        /// </summary>
        public string ClassName
        {
            get
            {
                return GetControlsValue<string>(ClassNamePropertyName);
            }
            set
            {
                SetControlsValue(ClassNamePropertyName, value);
            }
        }

        /// <summary>
        /// A lazy iterator that skips selected components that are not ARControl; each enumeration
        /// queries the selection service again.
        /// </summary>
        private IEnumerable<ARControl> Controls
        {
            get
            {
                ICollection components = _selectionService.GetSelectedComponents();
                foreach (object comp in components)
                {
                    ARControl c = comp as ARControl;
                    if (c != null)
                    {
                        yield return c;
                    }
                }
            }
        }


        /// <summary>
        /// Returns null for a null control or a missing property instead of throwing.
        /// </summary>
        private static object GetPropertyValue(ARControl c, string property)
        {
            if (c == null)
            {
                return null;
            }
            PropertyDescriptor p = TypeDescriptor.GetProperties(c)[property];
            if (p == null)
            {
                return null;
            }
            return p.GetValue(c);
        }

        /// <summary>
        /// A missing property is skipped silently; only a null control throws.
        /// </summary>
        private static void SetPropertyValue(ARControl c, string property, object value)
        {
            if (c == null)
            {
                throw new ArgumentNullException("c");
            }

            PropertyDescriptor p = TypeDescriptor.GetProperties(c)[property];
            if (p != null)
            {
                p.SetValue(c, value);
            }
        }

        private TProperty GetControlsValue<TProperty>(string property)
        {
            // Identity converter, so the raw property values are compared directly.
            return GetControlsValue<TProperty, TProperty>(property, (TProperty value) => { return value; });
        }

        /// <summary>
        /// Gathers the distinct converted values using the list's default equality; exactly one
        /// distinct value is returned, while any disagreement, such as Red and Blue, yields
        /// default(TSubProp).
        /// </summary>
        private TSubProp GetControlsValue<TProp, TSubProp>(string property, Converter<TProp, TSubProp> converter)
        {
            // No ARControl selected, or any control missing the property or hiding it, gives
            // default(TSubProp) before any value is read.
            if (!EnsureControlsHasProperty(property))
            {
                return default(TSubProp);
            }

            IList<TSubProp> values = new List<TSubProp>();
            foreach (ARControl c in Controls)
            {
                // A control's value is cast to TProp before conversion, so TProp must match the
                // property's stored type.
                TProp value = (TProp)GetPropertyValue(c, property);
                TSubProp subProp = converter(value);
                if (!values.Contains(subProp))
                {
                    values.Add(subProp);
                }
            }

            if (values.Count == 1)
            {
                return values[0];
            }
            else
            {
                return default(TSubProp);
            }
        }

        private void SetControlsValue<TProperty>(string property, TProperty value)
        {
            // Every control receives the same value whatever it held before.
            SetControlsValue<TProperty>(property, (TProperty b) => { return value; });
        }

        /// <summary>
        /// The converter receives each control's current value, which lets font setters keep the
        /// parts of a Font they do not change.
        /// </summary>
        private void SetControlsValue<TProperty>(string property, Converter<TProperty, TProperty> converter)
        {
            if (!EnsureControlsHasProperty(property))
            {
                return;
            }
            
            foreach (ARControl c in Controls)
            {
                // Reads and writes happen per control inside one loop, so each control's new value
                // depends only on its own old value.
                TProperty value = (TProperty)GetPropertyValue(c, property);
                SetPropertyValue(c, property, converter(value));
            }
        }

        /// <summary>
        /// Returns false when no ARControl is selected, or when any selected control lacks the
        /// property or marks it Browsable(false); a single such control blocks the whole get or
        /// set.
        /// </summary>
        internal bool EnsureControlsHasProperty(string property)
        {
            // The selection is copied once so the count check and the loop see the same controls.
            IList<ARControl> controls = new List<ARControl>(Controls);
            if (controls.Count == 0)
            {
                return false;
            }
            
            foreach (ARControl c in controls)
            {
                PropertyDescriptor p = TypeDescriptor.GetProperties(c)[property];
                if (p == null)
                {
                    return false;
                }
                // A property with no BrowsableAttribute counts as browsable.
                BrowsableAttribute browsableAttributes = (BrowsableAttribute)p.Attributes[typeof(BrowsableAttribute)];
                if (browsableAttributes != null && !browsableAttributes.Browsable)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
