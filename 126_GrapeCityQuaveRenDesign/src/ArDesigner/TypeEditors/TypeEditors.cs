/*
 * Supplies design-time editing for report controls: a modal editor that sets the output format and
 * currency culture of one or more text boxes, a converter that shows print widths in the current
 * design unit, a converter that limits the offered Micro QR error levels to those the chosen
 * version allows, and parsers for measurement lists with a unit suffix. The editor gathers the
 * target text boxes, fills the dialog from them, and writes the result back through property
 * descriptors. Width values are kept in inches and converted only at the string boundary. Each
 * ParseMeasurement overload relies on the array form, which removes one unit suffix and divides
 * each number into inches.
 */
using GrapeCity.QuaveRen.Design.ArDesigner.Dialogs;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using ViewSettings = DataDynamics.Globalization.Globals;
using GrapeCity.QuaveRen.SectionReportModel;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using TextBox = GrapeCity.QuaveRen.SectionReportModel.TextBox;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
	/// <exclude/>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public sealed class OutputFormatTypeEditor : UITypeEditor
	{
		private string resValue = string.Empty;
		/// <summary>
		/// Assigned again on each EditValue call from the provider that call receives.
		/// </summary>
		private IWindowsFormsEditorService edSvc;

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			// The modal dialog is offered only when there is an instance to edit; otherwise the
			// base edit style is used.
			if (context != null && context.Instance != null)
			{
				return UITypeEditorEditStyle.Modal;
			}

			return base.GetEditStyle(context);
		}

		[System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Unrestricted = true)]
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object val)
		{
			// Returning val unchanged leaves the property as it was.
			if (context == null || provider == null || context.Instance == null)
			{
				return val;
			}

			edSvc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

			if (edSvc == null)
			{
				return val;
			}

			CultureInfo ci = null;
			// A single selection gives a TextBox, while a multi-selection gives an object array of
			// the selected components.
			TextBox control = context.Instance as TextBox;
			List<TextBox> modifiedControls = new List<TextBox>();
			if (control != null)
			{
				ci = control.CurrencyCulture;
				modifiedControls.Add(control);
			}
			else
			{
				object[] instances = context.Instance as object[];
				if (instances == null || instances.Length == 0)
				{
					return val;
				}

				// If any selected component is not a TextBox, the whole edit is abandoned and the
				// original value is returned.
				for (int i = 0; i < instances.Length; i++)
				{
					var t = instances[i] as TextBox;
					if (t == null)
					{
						return val;
					}

					modifiedControls.Add(t);
				}

				// check if all controls has the same culture value
				ci = modifiedControls[0].CurrencyCulture;
				// The shared culture is kept only if every box agrees; for example en-US, en-US,
				// fr-FR turns ci to null, so the dialog starts with no currency culture.
				for (int i = 1; i < modifiedControls.Count; i++)
				{
					if (!object.Equals(modifiedControls[i].CurrencyCulture, ci))
					{
						ci = null;
						break;
					}
				}
			}

			OutputFormatDialog dlg = new OutputFormatDialog();

			// A culture is kept only if the format string actually contains its currency symbol;
			// for example "$#,##0.00" with en-US keeps it, while "0.00" drops it.
			string value = val as string;
			if (value == null)
				ci = null;
			else if (ci != null && !value.Contains(ci.NumberFormat.CurrencySymbol))
				ci = null;
			dlg.CurrencySymbolCultureString = ci == null ? "" : ci.Name;

			dlg.FormatString = value;
			// For a multi-selection control is null, so the dialog gets no calendar or culture.
			dlg.Calendar = control?.Calendar;
			dlg.Culture = control?.Culture;

			if (edSvc.ShowDialog(dlg) == DialogResult.OK)
			{
				val = dlg.FormatString;
				// An empty culture string from the dialog clears CurrencyCulture on every edited
				// box.
				ci = string.IsNullOrEmpty(dlg.CurrencySymbolCultureString) ? null : CultureInfo.GetCultureInfo(dlg.CurrencySymbolCultureString);
				foreach (TextBox tb in modifiedControls)
				{
					// Each box gets its own transaction, so the OutputFormat and CurrencyCulture
					// changes to that box are grouped together.
					IDesignerHost host = context.Container as IDesignerHost;
					if (host != null)
					{
						using (DesignerTransaction trans = host.CreateTransaction())
						{
							TypeDescriptor.GetProperties(tb)["OutputFormat"].SetValue(tb, val);
							TypeDescriptor.GetProperties(tb)["CurrencyCulture"].SetValue(tb, ci);
							trans.Commit();
						}
					}
					else
					{
						// Without a designer host only the culture is set here; the format reaches
						// the property through the value returned to the caller.
						tb.CurrencyCulture = ci;
					}
				}
			}

			// The new format string on OK, the original value on cancel.
			return val;
		}
	}

	internal sealed class PrintWidthTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string)
			{
				// Non-numeric text throws from Convert.ToSingle. In metric mode the centimetres
				// are turned into inches, so "5.08" becomes 2.
				var result = Convert.ToSingle(value, culture);
				if (ViewSettings.DesignUnits == MeasurementUnits.Metric)
					result /= 2.54f;
				return result;
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object val, Type destinationType)
		{
			if (destinationType == null)
			{
				// A null destination type is rejected before any conversion is tried.
				throw new ArgumentNullException(CommonResources.UnitConverterArgumentError);
			}

			// Inches are shown as centimetres in metric mode, so 2 becomes "5.08". The "0.###"
			// format keeps at most three decimals and drops trailing zeros.
			if ((val is float) && (destinationType == typeof(string)))
			{
				var source = (float)val;

				switch (ViewSettings.DesignUnits)
				{
					case MeasurementUnits.Metric:
						return string.Format("{0:0.###}", source * 2.54f);
					default:
						return string.Format("{0:0.###}", source);
				}
			}

			return base.ConvertTo(context, culture, val, destinationType);
		}
	}

	internal sealed class MicroQRCodeErrorLevelEnumConverter : TypeConverter
	{
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// Only one of these casts is expected to succeed; each one that does sets version, and
			// later checks override earlier ones.
			var sectionReportControl = context.Instance as Barcode;
			var pageReportControl = context.Instance as GrapeCity.QuaveRen.PageReportModel.CustomReportItem;
			var fromDialogControl = context.Instance is GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignMicroQRCodeOptions;
			var fromBarcodeOptionsControl = context.Instance as GrapeCity.QuaveRen.BarCodes.MicroQRCodeOptions;

			string version = "";
			if (sectionReportControl != null) version = sectionReportControl.MicroQRCode.Version.ToString();
			// Page report items keep the version in a custom property; a missing entry counts as
			// Auto.
			if (pageReportControl != null) version = pageReportControl.CustomProperties["dd:MicroQRCodeOptions.Version"] != null ?
					pageReportControl.CustomProperties["dd:MicroQRCodeOptions.Version"].Value.ToString() : GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.MicroQRVersion.Auto.ToString();
			if (fromDialogControl) version = ((GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DesignMicroQRCodeOptions)context.Instance).Version.ToString();
			if (fromBarcodeOptionsControl != null) version = fromBarcodeOptionsControl.Version.ToString();

			object noneEcl = null;
			object lEcl = null;
			object mEcl = null;
			object qEcl = null;

			// The offered values must match the type the target holds: the designer enum, the
			// barcode enum, or plain strings for report controls.
			if (fromDialogControl)
			{
				noneEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.MicroQRErrorLevel), "None");
				lEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.MicroQRErrorLevel), "L");
				mEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.MicroQRErrorLevel), "M");
				qEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Barcode.MicroQRErrorLevel), "Q");
			}
			if (fromBarcodeOptionsControl != null)
			{
				noneEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel), "None");
				lEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel), "L");
				mEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel), "M");
				qEcl = Enum.Parse(typeof(GrapeCity.QuaveRen.BarCodes.MicroQRCodeErrorLevel), "Q");
			}
			if (sectionReportControl != null || pageReportControl != null)
			{
				noneEcl = "None";
				lEcl = "L";
				mEcl = "M";
				qEcl = "Q";
			}

			// M1 offers only None, M2 and M3 offer L and M, and M4 or Auto offer L, M and Q. Any
			// other version, such as the empty string for an unrecognised instance, falls back to
			// every value of the property's enum.
			switch (version)
			{
				case "M1":
					return new StandardValuesCollection(new object[] { noneEcl });
				case "M2":
				case "M3":
					return new StandardValuesCollection(new object[] { lEcl, mEcl });
				case "M4":
				case "Auto":
					return new StandardValuesCollection(new object[] { lEcl, mEcl, qEcl });
			}

			return new EnumConverter(context.PropertyDescriptor.PropertyType).GetStandardValues(context);
		}
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			// Exclusive values turn the grid entry into a closed drop-down list.
			return true;
		}
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// These targets are claimed here, but the conversion itself is passed to an
			// EnumConverter for the property type.
			if (destinationType == typeof(InstanceDescriptor) || destinationType == typeof(Enum[]))
				return true;

			return base.CanConvertTo(context, destinationType);
		}

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string) || sourceType == typeof(Enum[]))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			// Needs a context with a PropertyDescriptor to know which enum to parse into.
			return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (context == null)
			{
				// With no context the property type is unknown, so the base converter is used.
				return (base.ConvertTo(null, culture, value, destinationType));
			}

			return new EnumConverter(context.PropertyDescriptor.PropertyType).ConvertTo(context, culture, value, destinationType);
		}
	}

	internal static class MeasurementUtils
	{
		/// <summary>
		/// Pairs a unit suffix with the divisor that turns a value in that unit into inches; the
		/// one-argument form uses 1.
		/// </summary>
		private struct UnitDescriptor
		{
			public readonly string Suffix;
			private readonly float _divFactor;

			public float DivFactor => _divFactor;

			public UnitDescriptor(string suffix) : this(suffix, 1)
			{
			}

			public UnitDescriptor(string suffix, float divFactor)
			{
				Suffix = suffix;
				_divFactor = divFactor;
			}
		}

		/// <summary>
		/// Array.Find returns the first suffix the text ends with. The empty suffix is last and
		/// matches any text, so a match is always found and bare numbers count as inches.
		/// </summary>
		private static readonly UnitDescriptor[] KnownUnits = new[]
		{
			new UnitDescriptor("cm", 2.54f),
			new UnitDescriptor("pt", 72),
			new UnitDescriptor("in"),
			new UnitDescriptor("inches"),
			new UnitDescriptor("\""),
			new UnitDescriptor("")
		};

		internal static bool ParseMeasurement(string str, out float x, out float y, CultureInfo culture)
		{
			// Outputs are zeroed first, so a failed parse leaves them at 0.
			x = y = 0;
			if (!ParseMeasurement(str, out var values, culture))
				return false;

			// Exactly two values are required; one or three values fail.
			if (values.Length != 2)
				return false;

			x = values[0];
			y = values[1];

			return true;
		}

		internal static bool ParseMeasurement(string str, out float l, out float r, out float t, out float b, CultureInfo culture)
		{
			l = r = t = b = 0;
			if (!ParseMeasurement(str, out var values, culture))
				return false;

			// Only four values are accepted, taken in left, right, top, bottom order.
			switch (values.Length)
			{
				case 4:
					l = values[0];
					r = values[1];
					t = values[2];
					b = values[3];
					return true;
				default:
					return false;
			}
		}

		internal static bool ParseMeasurement(string str, out float[] values, CultureInfo culture)
		{
			// A null culture falls back to the current culture for both the separator and the
			// number format.
			culture = culture ?? CultureInfo.CurrentCulture;
			values = new float[0];

			if (string.IsNullOrEmpty(str))
				return false;


			// With en-US "2.54,5.08cm" loses "cm" and becomes "2.54,5.08", then splits into 2.54
			// and 5.08, which are divided by 2.54 to give 1 and 2; "144pt" gives 2.
			var knownUnit = Array.Find(KnownUnits, d => str.EndsWith(d.Suffix));
			if (knownUnit.Suffix.Length > 0)
				str = str.Substring(0, str.Length - knownUnit.Suffix.Length).Trim();

			// One suffix applies to every value. Because empty entries are kept, a trailing
			// separator produces an empty string whose parse fails.
			string[] units = str.Split(new[] { culture.TextInfo.ListSeparator }, StringSplitOptions.None);
			values = new float[units.Length];

			for (int i = 0; i < units.Length; ++i)
			{
				try
				{
					// The division is skipped when the unit is already inches.
					values[i] = (knownUnit.DivFactor == 1)
									? float.Parse(units[i], culture)
									: float.Parse(units[i], culture) / knownUnit.DivFactor;
				}
				catch (Exception)
				{
					// Any bad number fails the whole parse, and values is left partly filled.
					return false;
				}
			}

			return true;
		}

		internal static bool ParseMeasurement(string str, out float x, out float y)
		{
			// Uses the current culture for the list separator and number format.
			return ParseMeasurement(str, out x, out y, CultureInfo.CurrentCulture);
		}
	}
}
