/*
 * Exposes text and appearance settings of a text-bearing control by property name, reading through
 * GetPropertyValue and writing through UpdateProperty, so a control without a property reads its
 * default and ignores writes. RealText instead uses the typed Text of TextBox, Label or CheckBox.
 */
using System.ComponentModel;
using System.Drawing;
using GrapeCity.QuaveRen.Design.ArDesigner.SurfaceItems;
using GrapeCity.QuaveRen.SectionReportModel;

#nullable disable

namespace GrapeCity.QuaveRen.Design.ArDesigner.ControlItems
{
	internal class TextControlItem : ArControlItem
	{
		public TextControlItem(ISectionItem sectionItem, ARControl arControl)
			: base(sectionItem, arControl)
		{
		}

		public Color BackColor
		{
			get { return GetPropertyValue<Color>(this.ReportItem, "BackColor"); }
			// Each setter's lambda ignores the current value and stores the assigned one.
			set { this.UpdateProperty<Color>(this.ReportItem, "BackColor", b => value); }
		}

		public Color ForeColor
		{
			get { return GetPropertyValue<Color>(this.ReportItem, "ForeColor"); }
			set { this.UpdateProperty<Color>(this.ReportItem, "ForeColor", b => value); }
		}

		public string Text
		{
			get { return GetPropertyValue<string>(this.ReportItem, "Text"); }
			set { this.UpdateProperty<string>(this.ReportItem, "Text", b => value); }
		}

		/// <summary>
		/// Reads and writes the typed Text property directly, bypassing BehaviorsImpl.SetProperty;
		/// other control types read an empty string, ignore writes, and still get their
		/// TypeDescriptor cache refreshed.
		/// </summary>
		public string RealText
		{
			get
			{
				if (this.ReportItem is TextBox)
				{
					return ((TextBox)this.ReportItem).Text;
				}

				if (this.ReportItem is Label)
				{
					return ((Label)this.ReportItem).Text;
				}

				if (this.ReportItem is CheckBox)
				{
					return ((CheckBox)this.ReportItem).Text;
				}

				return string.Empty;
			}

			set
			{
				if (this.ReportItem is TextBox)
				{
					((TextBox)this.ReportItem).Text = value;
				}
				else if (this.ReportItem is Label)
				{
					((Label)this.ReportItem).Text = value;
				}
				else if (this.ReportItem is CheckBox)
				{
					((CheckBox)this.ReportItem).Text = value;
				}

				TypeDescriptor.Refresh(this.ReportItem);
			}
		}

		public Font Font
		{
			get { return (Font)GetPropertyValue<Font>(this.ReportItem, "Font"); }
			set { this.UpdateProperty<Font>(this.ReportItem, "Font", b => value); }
		}

		public bool RightToLeft
		{
			get { return GetPropertyValue<bool>(this.ReportItem, "RightToLeft"); }
			set { this.UpdateProperty<bool>(this.ReportItem, "RightToLeft", b => value); }
		}

		public GrapeCity.QuaveRen.Drawing.TextAlignment TextAlignment
		{
			// Maps to the control's property named "Alignment".
			get { return GetPropertyValue<GrapeCity.QuaveRen.Drawing.TextAlignment>(this.ReportItem, "Alignment"); }
			set { this.UpdateProperty<GrapeCity.QuaveRen.Drawing.TextAlignment>(this.ReportItem, "Alignment", b => value); }
		}

		public bool WordWrap
		{
			get { return GetPropertyValue<bool>(this.ReportItem, "WordWrap"); }
			set { this.UpdateProperty<bool>(this.ReportItem, "WordWrap", b => value); }
		}
	}
}
