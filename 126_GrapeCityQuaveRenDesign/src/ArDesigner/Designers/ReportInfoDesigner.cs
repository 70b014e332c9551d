/*
 * Designer for ReportInfo controls that opts out of mirroring the font into the CSS style rule. It
 * adds Style and ClassName properties that pass through to the control. Setting either one
 * refreshes the designer's Font from the font the control reports afterwards.
 */
using System.Collections;
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	public sealed class ReportInfoDesigner : ReportControlDesignerWithFont
	{
		/// <summary>
		/// Returning false also leaves FontInternalStyle out of the CodeDOM property set.
		/// </summary>
		protected override bool RequiredFontInternalStyle
		{
			get
			{
				return false;
			}
		}

		[NotifyParentProperty(true)]
		[Localizable(true)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Category("Appearance")]
		[lp("PropertyStyleDescription")]
		public string Style
		{
			get
			{
				return ((ReportInfo)base.Control).Style;
			}
			set
			{
				((ReportInfo)base.Control).Style = value;
				// Passing through the Font setter raises change notifications and writes the font
				// back to the control.
				this.Font = new ReportControlDesignerWithFont.FontWrapper(((ReportInfo)base.Control).Font);
			}
		}

		[Localizable(true)]
		[TypeConverter(typeof(ReportClassNameConverter))]
		[NotifyParentProperty(true)]
		[Category("Appearance")]
		[lp("PropertyDescriptionClassName")]
		[DefaultValue("Normal")]
		public string ClassName
		{
			get
			{
				return ((ReportInfo)base.Control).ClassName;
			}
			set
			{
				((ReportInfo)base.Control).ClassName = value;
				// Same refresh as for Style, because the class name can change the control's font.
				this.Font = new ReportControlDesignerWithFont.FontWrapper(((ReportInfo)base.Control).Font);
			}
		}

		/// <summary>
		/// In CodeDOM mode, exposes the designer's Style and ClassName in place of the control's
		/// own.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);
			if (this.IsCodeDOM)
			{
				PropertyDescriptorCollection properties2 = TypeDescriptor.GetProperties(this);
				properties["Style"] = properties2["Style"];
				properties["ClassName"] = properties2["ClassName"];
			}
		}

		internal override IWizardNavigator CreateWizardCore()
		{
			// Uses the ReportInfo wizard only when the control really is a ReportInfo, and
			// otherwise falls back to the base wizard.
			if (base.Control is ReportInfo)
			{
				return ReportInfoWizard.CreateWizard(this);
			}
			return base.CreateWizardCore();
		}
	}
}
