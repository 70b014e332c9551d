using GrapeCity.Documents.Pdf.Annotations;
using System;
using System.Runtime.InteropServices;
using GrapeCity.Documents.Pdf.Spec;
using System.Collections.Generic;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Text;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	internal class CheckBoxField : Field
	{
		#region CheckBoxField.ctor #2
		internal CheckBoxField(IPdfDict dict)
			: base(dict)
		{
		}

		public CheckBoxField()
		{
			OwnFieldType = FieldType.Btn;
			OwnFlags = FieldFlags.None;
		}
		#endregion
		#region CheckBoxField.Checked #3
		public bool Checked
		{
			get => _isChecked(ValueObj);
			set
			{
				if (Checked == value)
					return;
				ValueObj = value;
			}
		}
		#endregion

		#region CheckBoxField.DefaultChecked #4
		public bool DefaultChecked
		{
			get => _isChecked(DefaultValueObj);
			set
			{
				if (DefaultChecked == value)
					return;
				DefaultValueObj = value;
			}
		}
		#endregion

		[Obsolete("Use the Checked property instead. See also the ValueObj property.")]
		public bool Value
		{
			get => Checked;
			set => Checked = value;
		}

		[Obsolete("Use the DefaultChecked property instead.")]
		public bool DefaultValue
		{
			get => DefaultChecked;
			set => DefaultChecked = value;
		}

		#region CheckBoxField.Widget #5
		public WidgetAnnotation Widget
		{
			get
			{
				if (Widgets.Count <= 0)
				{
					var wa = new WidgetAnnotation();
					// A widget created here gets a solid border. Reading Widget on a field with no
					// widgets always adds one.
					wa.Border.Style = BorderStyle.Solid;
					Widgets.Add(wa);
				}
				return Widgets[0];
			}
		}
		#endregion

		#region Privates
		internal const float DefaultBorderWidth = 0;
		internal static readonly Font DefaultFont = AppearanceRendererBase.DefaultFont;

		private bool _isChecked(object value)
		{
			if (value == null)
				return false;
			if (value is bool b)
				return b;
			// Any value that is not a bool is compared as text with each of the field's on-states.
			string str = value.ToString();
			CheckBoxStates.GetOnStates(this, out Pdf.Spec.PdfName[] onStates, out bool hasRBB);
			return Array.Exists(onStates, s => str == s.AsString());
		}

		private protected override GrapeCity.Documents.Pdf.Wrappers.PdfWrapperBase CreateForMerge(MergeDocumentsData data)
		{
			// Only an empty shell is made here. The contents are copied in a later step of the
			// merge.
			var clone = new CheckBoxField((IPdfDict)null);
			return clone;
		}

		internal override IPdfObject GetCustomObject()
		{
			// Off is the custom object for a check box.
			return PdfName.Std.Off;
		}

		internal override bool TryGetExportValue(IList<string> value, out Pdf.Spec.IPdfObject fixedValue)
		{
			fixedValue = null;

			// An export value needs exactly one entry. Empty or multi-valued input is rejected
			// without changing fixedValue's null.
			if (value.Count != 1)
				return false;

			var v = value[0];
			if (string.IsNullOrEmpty(v))
			{
				fixedValue = null;
			}
			else
			{
				// The literal "true" maps to the field's first on-state, and "Off" maps to the
				// standard Off name. Any other text is unescaped from percent-hex and used as the
				// state name.
				if (v == "true")
				{
					CheckBoxStates.GetOnStates(this, out var states, out _);
					fixedValue = states[0];
				}
				else if (v == "Off")
				{
					fixedValue = PdfName.Std.Off;
				}
				else
				{
					fixedValue = PdfName.GetOrCreate(DocumentUtilities.UnescapePercentHex(v));
				}
			}
			return true;
		}

		private protected override IPdfObject ConvertToPdf(object value)
		{
			if (value == null)
				return null;
			if (value is bool b)
			{
				if (b)
				{
					CheckBoxStates.GetOnStates(this, out var states, out _);
					// true becomes the first on-state name, not a fixed name, so the stored value
					// matches this field's own appearance states.
					return states[0];
				}
				else
				{
					return PdfName.Std.Off;
				}
			}

			if (value is IPdfName n)
				return n;

			// Any other object is stored as a name made from its text, with no check that such an
			// appearance state exists.
			return PdfName.GetOrCreate(value.ToString());
		}

		
		private protected override object ConvertFromPdf(IPdfObject value)
		{
			IPdfName n;

			if (value is IPdfName v)
				n = v;
			else
				return false;

			if (n.Name == PdfName.Std.Off)
				return false;

			CheckBoxStates.GetOnStates(this, out var onStates, out var hasRBB);

			// With radio button behavior the state name itself is returned, because a bool cannot
			// say which option is on. Otherwise the result is a bool against the first on-state.
			if (hasRBB)
				return n.AsString();
			else
				return n.Name == onStates[0];
		}

		private protected override void SetPdfValueAndRefresh(IPdfObject value)
		{
			// * CheckBox 
			//		Set Widget's AP State to the first normal ap state (normally it is 'Yes')
			//		And Widget's AS to the same value

			// * RadioButton
			//		Set AS to the first normal ap state for the widget whose normal ap's name's value equals V
			//		And set all other widgets' AS to 'Off'

			IPdfName onState; // PdfName ('Off' or some state name)

			if (value is IPdfName v)
				onState = v;
			else
				onState = PdfName.Std.Off;

			for (int iw = 0; iw < Widgets.Count; iw++)
			{
				var widget = Widgets[iw];

				// Check its widget
				if (AppearanceRendererBase.TryGetOnStateName(widget, out var onName))
					widget.AppearanceStateName = onName == onState.Name ? onName : PdfName.Std.Off;
				else
					widget.InvalidateAppearance();
			}

			// Widget states are set before the stored value is changed.
			SetPdfValue(value);
		}

		/// <summary>
		/// Indicates if this <see cref="CheckBoxField"/> instance has radio button behavior (an option in 
		/// an exclusive-or group).
		/// </summary>
		/// <returns>True if this <see cref="CheckBoxField"/> instance has radio button behavior; otherwise false.</returns>
		public bool HasRadioButtonBehavior()
		{
			CheckBoxStates.GetOnStates(this, out _, out var hasRBB);
			return hasRBB;
		}

		/// <summary>
		/// Gets the names of all possible checked appearance states.
		/// </summary>
		/// <returns>The names of all possible checked appearance states.</returns>
		public string[] GetCheckedAppearanceStreamNames()
		{
			// N is a name reference dictionary that typically contains two entries, 
			// named Off and Yes, for check boxes and radio buttons.
			CheckBoxStates.GetOnStates(this, out var names, out var hasRBB);
			var result = new string[names.Length];
			for (int i = 0; i < names.Length; i++)
				result[i] = names[i].AsString();
			return result;
		}

		/// <summary>
		/// Gets the name of the appearance state used to display the specified <paramref name="wa"/>.
		/// </summary>
		/// <param name="wa">The widget annotation whose appearance state to return.</param>
		/// <returns>The name of the appearance state used to display the specified <paramref name="wa"/>.</returns>
		/// <exception cref="ArgumentException"><paramref name="wa"/> is not a widget that belongs to this field.</exception>
		public string GetCheckedAppearanceStreamName(WidgetAnnotation wa)
		{
			var index = Widgets.IndexOf(wa);
			if (index == -1)
				throw new ArgumentException(nameof(wa));
			CheckBoxStates.GetOnStates(this, out var states, out var hasRBB);
			// Indexing assumes GetOnStates returns one name per widget, in the same order as
			// Widgets.
			return states[index].AsString();
		}

		/// <summary>
		/// Sets the name of the appearance state for the specified <paramref name="wa"/>.
		/// </summary>
		/// <param name="wa">The widget annotation to set.</param>
		/// <param name="name">The state name. 
		/// It must be one of the names returned by the <see cref="GetCheckedAppearanceStreamNames"/> method.</param>
		/// <exception cref="ArgumentException">
		/// <para><paramref name="wa"/> is not a widget that belongs to this field.</para> 
		/// <para>- or - </para>
		/// <para><paramref name="name"/> is invalid.</para>
		/// </exception>
		public void SetCheckedAppearanceStreamName(WidgetAnnotation wa, string name)
		{
			var index = Widgets.IndexOf(wa);
			if (index < 0)
				throw new ArgumentException(nameof(wa));

			var nameObj = PdfName.GetOrCreate(name);

			if (AppearanceRendererBase.TryGetOnStateName(wa, out var oldOnName))
			{
				// The old on-state is renamed in the normal, down and rollover appearances, and in
				// V and DV. If only some were renamed, the value would stop matching any
				// appearance.
				wa.RenameAppearanceState(PdfName.Std.N, oldOnName, nameObj);
				wa.RenameAppearanceState(PdfName.Std.D, oldOnName, nameObj);
				wa.RenameAppearanceState(PdfName.Std.R, oldOnName, nameObj);
				m_PdfObject.Set(PdfName.Std.V, _replaceOnNameWithNewName(PdfValue, oldOnName, nameObj));
				m_PdfObject.Set(PdfName.Std.DV, _replaceOnNameWithNewName(PdfDefaultValue, oldOnName, nameObj));
				// The cached parsed values came from the old name, so they are marked stale to
				// force a re-parse.
				CustomValueParsed = false;
				CustomDefaultValueParsed = false;
				if (wa.AppearanceStateName?.Name == oldOnName)
					wa.AppearanceStateName = nameObj;
			}
			else
			{
				// A widget with no on-state gets the name first. Then every widget's AS is worked
				// out again from the refreshed states.
				CheckBoxStates.SetOnName(this, wa, nameObj);
				CheckBoxStates.GetOnStates(this, out var states, out var hasRBB);
				for (int iw = 0; iw < Widgets.Count; iw++)
				{
					var widget = Widgets[iw];
					var isChecked = CheckBoxStates.GetAS(this, iw, states, hasRBB);
					widget.AppearanceStateName = isChecked ? states[iw] : PdfName.Std.Off;
				}
			}
		}

		/// <summary>
		/// Sets the same name of the appearance state for all widget annotations of this field.
		/// </summary>
		/// <param name="name">The state name.
		/// It must be one of the names returned by the <see cref="GetCheckedAppearanceStreamNames"/> method.</param>
		/// <exception cref="ArgumentException"><paramref name="name"/> is invalid.</exception>
		public void SetCheckedAppearanceStreamNames(string name)
		{
			foreach (var wa in Widgets)
			{
				SetCheckedAppearanceStreamName(wa, name);
			}
		}

		private static IPdfObject _replaceOnNameWithNewName(IPdfObject value, PdfName oldName, PdfName newName)
		{
			if (value is IPdfName n && n.Name == oldName)
			{
				return newName;
			}
			return value;
		}

		/// <summary>
		/// Gets or sets the export values of the child widget annotations of this field.
		/// An export value defines a name to be exported in certain ways to identify the selected option.
		/// </summary>
		/// <remarks>
		/// <para>
		/// The export values are expected to be listed in the same order as the corresponding children in the Kids array.
		/// For combo and list boxes whose items have two values: a name and an export value, 
		/// in this array, the export values shall be in the same order as in their corresponding options array entries.
		/// </para>
		/// <para>
		/// Note, not all non-terminal fields have children. 
		/// The child widget annotations of this field are displayed in the <see cref="Children3"/> property.
		/// </para>
		/// </remarks>
		public string[] Opt
		{
			get => m_PdfObject.GetStringArray(PdfName.Std.Opt, false);
			set
			{
				// Comparison is by reference, so an equal but separate array is still written.
				if (Opt == value)
					return;

				m_PdfObject.SetStringArray(PdfName.Std.Opt, value, false);
			}
		}

		/// <summary>
		/// Gets or sets the arbitrary value associated with this field.
		/// </summary>
		/// <remarks>
		/// <para>Use this property, for example, to determine whether the field is checked.</para> 
		/// <para>ValueObj returns a boolean - true if the check box is checked; otherwise false.</para> 
		/// <para>A named string associated with the checked state of this field is returned by the <see cref="Field.Value"/> property.</para>
		/// </remarks>
		public object ValueObj
		{
			get => GetCustomValue();
			set => SetCustomValue(value);
		}

		/// <summary>
		/// Gets or sets the default value to which the field reverts when a reset-form action is executed. 
		/// The value of this entry should match the field's format as defined by its Value entry.
		/// </summary>
		/// <remarks>
		/// DefaultValueObj returns a boolean - true if the check box should be checked's default value; otherwise false.
		/// </remarks>
		public object DefaultValueObj
		{
			get => GetCustomDefaultValue();
			set => SetCustomDefaultValue(value);
		}
		#endregion
	}
}
