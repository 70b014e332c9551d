using System;
using System.Collections.Generic;
using System.ComponentModel;
using GrapeCity.Documents.Drawing;
using GrapeCity.Documents.Pdf.Annotations;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    /// <summary>
    /// Represents a check button form field, the <see cref="FieldType"/>/>  is /Btn, and the <see cref="Flags"/> is checkbox).
    /// </summary>
    public class CheckBoxField : Field
    {
        #region object model

        /// <summary>
        /// Default rotation for new checkbox appearances, in degrees, where 0 means no rotation.
        /// </summary>
        internal const float DefaultRotation = 0;

        internal static readonly Font DefaultFont = FontDefaults.CheckMarkFont;

        internal CheckBoxField(IPdfDict d)
           : base(d)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckBoxField"/> class.
        /// </summary>
        /// <remarks>
        /// In order to create a check box field, you also need to create a widget and link
        /// it with the <see cref="CheckBoxField"/> object, and add the widget to a page's
        /// <see cref="Page.Annotations"/> property as well.
        /// </remarks>
        public CheckBoxField()
        {
            // A checkbox is a Btn field with neither the radio flag nor the pushbutton flag, so
            // Flags must stay None.
            FieldType = FieldType.Btn;
            Flags = FieldFlags.None;
        }

        /// <summary>
        /// Checkbox field's widget. Shortcut of <see cref="Field.Widgets"/>[0].
        /// </summary>
        /// <remarks>
        /// If the widget doesn't exist, the property will create one and link it to the field.
        /// Notes that if the widget was created by the property and the widget is not added to any
        /// page at the time <see cref="EldeRaDocument.AcroForm"/> gets saved, the widget will be
        /// automatically added to the first page of the document.
        /// </remarks>
        public WidgetAnnotation Widget
        {
            get
            {
                // The getter is not read-only: reading Widget on a field with no widgets creates
                // one with a solid border and links it to the field.
                if (Widgets.Count <= 0)
                {
                    var w = new WidgetAnnotation();
                    w.Border.Style = BorderStyle.Solid;
                    Widgets.Add(w);
                }

                return Widgets[0];
            }
        }

        /// <summary>
        /// Non-bool values count as checked when their text equals the on-state name of any widget.
        /// </summary>
        private bool toBool(object value)
        {
            if (value == null)
                return false;
            if (value is bool)
                return (bool)value;

            var s = value.ToString();
            CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var hasRadioButtonBehavior);
            return Array.Exists(onValueNames, n => s == n.AsString());
        }

        private protected override PdfWrapperBase CreateMergeTarget(MergeDocumentsData data)
        {
            return new CheckBoxField((IPdfDict)null);
        }

        internal override IPdfObject GetOffValue()
        {
            return PdfName.Std.Off;
        }

        /// <summary>
        /// Takes exactly one string, and any other count is rejected. "true" maps to the first on
        /// name, "Off" maps to Off, and an empty string clears the value. Anything else is
        /// URL-decoded and used as a state name.
        /// </summary>
        internal override bool TryParseValue(IList<string> values, out IPdfObject value)
        {
            value = null;
            if (values.Count != 1)
                return false;

            var s = values[0];
            if (string.IsNullOrEmpty(s))
            {
                value = null;
            }
            else if (s == "true")
            {
                CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var _);
                value = onValueNames[0];
            }
            else if (s == "Off")
            {
                value = PdfName.Std.Off;
            }
            else
            {
                value = PdfName.GetOrCreate(DocumentUtils.UrlDecode(s));
            }

            return true;
        }

        private protected override IPdfObject ToPdfValue(object value)
        {
            if (value == null)
                return null;

            if (value is bool b)
            {
                if (b)
                {
                    CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var _);
                    return onValueNames[0];
                }

                return PdfName.Std.Off;
            }

            if (value is IPdfName n)
                return n;

            return PdfName.GetOrCreate(value.ToString());
        }

        private protected override object FromPdfValue(IPdfObject value)
        {
            // Any non-name value, including a missing value, reads as unchecked.
            if (!(value is IPdfName n))
                return false;
            if (n.Name == PdfName.Std.Off)
                return false;

            CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var hasRadioButtonBehavior);
            // With radio button behavior the value is the chosen state name, so a string is
            // returned instead of a bool.
            if (hasRadioButtonBehavior)
                return n.AsString();

            return n.Name == onValueNames[0];
        }

        private protected override void SetPdfValue(IPdfObject value)
        {
            // A null or non-name value turns every widget off.
            IPdfName state = value as IPdfName ?? PdfName.Std.Off;

            for (int i = 0; i < Widgets.Count; i++)
            {
                var w = Widgets[i];
                // Each widget shows its own on-state only when that state equals the value.
                // Widgets with no on-state have their state reset.
                if (FontDefaults.TryGetOnStateName(w, out var onName))
                    w.FieldState = onName == state.Name ? onName : PdfName.Std.Off;
                else
                    w.ResetFieldState();
            }

            // The value is stored after the widget states are updated.
            StoreValue(value);
        }

        /// <summary>
        /// Value of the field or the widget's appearance is created.
        /// </summary>
        public object ValueObj
        {
            get => GetVal();
            set => SetVal(value);
        }

        /// <summary>
        /// Gets and sets the checked value of the field; if true the field is checked, otherwise the field is not checked.
        /// </summary>
        public bool Checked
        {
            get => toBool(ValueObj);
            set
            {
                // The comparison goes through toBool, so setting true on a field that already
                // holds its on name leaves the stored value alone.
                if (Checked == value)
                    return;
                ValueObj = value;
            }
        }

        /// <summary>
        /// Gets the value object objct of the field.
        /// </summary>
        [Obsolete("Use the Checked property instead. See also the ValueObj property.")]
        public bool Value
        {
            get => Checked;
            set => Checked = value;
        }

        /// <summary>
        /// Default value of the field.
        /// </summary>
        public object DefaultValueObj
        {
            get => GetDV();
            set => SetDV(value);
        }

        /// <summary>
        /// Gets and sets the checked default value of the field; if true the field is checked, otherwise the field is not checked.
        /// </summary>
        public bool DefaultChecked
        {
            get => toBool(DefaultValueObj);
            set
            {
                if (DefaultChecked == value)
                    return;
                DefaultValueObj = value;
            }
        }

        /// <summary>
        /// Gets the default value object objct of the field.
        /// </summary>
        [Obsolete("Use the DefaultChecked property instead.")]
        public bool DefaultValue
        {
            get => DefaultChecked;
            set => DefaultChecked = value;
        }

        /// <summary>
        /// Opt entry of the field. See the document for the Opt entry of the choice
        /// field's dictionary for details.
        /// </summary>
        public string[] Opt
        {
            get => m_PdfObject.GetStringArray(PdfName.Std.Opt, false);
            set
            {
                if (Opt == value)
                    return;
                m_PdfObject.SetStringArray(PdfName.Std.Opt, value, false);
            }
        }

        /// <summary>
        /// Returns true if the field has hte radio button behavior.
        /// </summary>
        /// <returns></returns>
        public bool HasRadioButtonBehavior()
        {
            CheckBoxStateHelper.GetOnValueNames(this, out var _, out var hasRadioButtonBehavior);
            return hasRadioButtonBehavior;
        }

        /// <summary>
        /// Returns the appearance stream names of the field.
        /// </summary>
        /// <returns></returns>
        public string[] GetCheckedAppearanceStreamNames()
        {
            CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var _);
            var r = new string[onValueNames.Length];
            for (int i = 0; i < onValueNames.Length; i++)
            {
                r[i] = onValueNames[i].AsString();
            }

            return r;
        }

        /// <summary>
        /// Returns the name of the appearance stream, which will be used to create the appearance
        /// when the ValueObj is set to true, for the <paramref name="wa"/> of the field.
        /// </summary>
        /// <param name="wa">A widget annotation dictionary.</param>
        /// <returns></returns>
        public string GetCheckedAppearanceStreamName(WidgetAnnotation wa)
        {
            // Widget positions line up with the on-name list, so the index here selects that
            // widget's name.
            var index = Widgets.IndexOf(wa);
            if (index == -1)
                throw new ArgumentException(
                    nameof(wa));

            CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var _);
            return onValueNames[index].AsString();
        }

        /// <summary>
        /// Sets the name of the appearance stream to the field's appearance stream dictionary.
        /// When the ValueObj is set to true later on, the appearance stream will be used to create the
        /// check appearance of the field respectively.
        /// </summary>
        /// <param name="wa">The widget annotation.</param>
        /// <param name="name">The name of the appearance stream.</param>
        public void SetCheckedAppearanceStreamName(WidgetAnnotation wa, string name)
        {
            CheckStateNames names = default;

            var index = Widgets.IndexOf(wa);
            if (index < 0)
                throw new ArgumentException(nameof(wa));

            names.newName = PdfName.GetOrCreate(name);

            // When the widget already has an on-state, that name is renamed in the N, D and R
            // appearance dictionaries and in V and DV. The flags are then cleared so the
            // appearances are rebuilt.
            if (FontDefaults.TryGetOnStateName(wa, out names.oldName))
            {
                wa.SetAsName(PdfName.Std.N, names.oldName, names.newName);
                wa.SetAsName(PdfName.Std.D, names.oldName, names.newName);
                wa.SetAsName(PdfName.Std.R, names.oldName, names.newName);
                m_PdfObject.Set(PdfName.Std.V, ReplaceName(PdfValue, ref names));
                m_PdfObject.Set(PdfName.Std.DV, ReplaceName(PdfDefaultValue, ref names));
                _fieldAppearanceCreated = false;
                _widgetAppearanceCreated = false;

                if (wa.FieldState?.Name == names.oldName)
                    wa.FieldState = names.newName;

                return;
            }

            // When the widget has no on-state yet, the name is set fresh and every widget's state
            // is recomputed from the current value.
            CheckBoxStateHelper.SetOnValueName(this, wa, names.newName);


            CheckBoxStateHelper.GetOnValueNames(this, out var onValueNames, out var hasRadioButtonBehavior);
            for (int i = 0; i < Widgets.Count; i++)
            {
                var w = Widgets[i];
                var isOn = CheckBoxStateHelper.IsWidgetOn(this, i, onValueNames, hasRadioButtonBehavior);

                w.FieldState = isOn ? onValueNames[i] : PdfName.Std.Off;
            }
        }

        /// <summary>
        /// Similar to <see cref="SetCheckedAppearanceStreamName"/>(<see cref="Field.Widgets"/>[i], names[i]).
        /// And a shortcut fo the field with one widget.
        /// </summary>
        /// <param name="name"></param>
        public void SetCheckedAppearanceStreamNames(string name)
        {
            // Gives every widget the same on name, which is what makes them toggle together as a
            // single checkbox.
            foreach (var w in Widgets)
            {
                SetCheckedAppearanceStreamName(w, name);
            }
        }

        private struct CheckStateNames
        {
            public PdfName oldName;
            public PdfName newName;
        }

        /// <summary>
        /// Only a name equal to the old on-state is swapped. Off, null and other values pass
        /// through unchanged.
        /// </summary>
        private static IPdfObject ReplaceName(IPdfObject v, ref CheckStateNames r)
        {
            if (v is IPdfName n && n.Name == r.oldName)
                return r.newName;

            return v;
        }

        #endregion object model
    }
}
