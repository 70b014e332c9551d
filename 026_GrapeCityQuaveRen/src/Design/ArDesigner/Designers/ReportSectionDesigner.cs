/*
 * Designs report sections. At initialization it sets the section's Modifiers to private and picks
 * a setup wizard according to the section type. In the property grid it replaces Height, and
 * ColumnSpacing on Detail sections, with properties declared on this designer. These forward to
 * the section and use SectionHeightTypeConverter. The new descriptors keep the category,
 * description and default value of the properties they replace.
 */
using System;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Windows.Forms.Design;

using GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner;
using GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.SectionReportModel;
using DesignTime = GrapeCity.QuaveRen.Design.ArDesigner.SmartDialog;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	public class ReportSectionDesigner : SectionReportComponentDesigner
	{
		public override void Initialize(IComponent component)
		{
			base.Initialize(component);
			// Modifiers is looked up by name, and this step is skipped if the component does not
			// expose it. Setting it to MemberAttributes.Private makes the section's generated
			// member private.
			PropertyDescriptor pd = TypeDescriptor.GetProperties(this.Component).Find("Modifiers", true);
			if(pd != null)
				pd.SetValue(this.Component, MemberAttributes.Private);
			// The section is stored only after base initialization; until then, Height reads 0 and
			// writes are ignored.
			section = component as Section;
		}

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// These variables are shared by both blocks and never reset. An attribute that
			// ColumnSpacing lacks keeps the value found on Height.
			Attribute categoryAttribute = null;
			Attribute descriptionAttribute = null;
			Attribute defaultValueAttribute = null;

			if(properties.Contains("Height"))
			{
				foreach(Attribute attribute in ((PropertyDescriptor)properties["Height"]).Attributes)
				{
					if(attribute is CategoryAttribute)
						categoryAttribute = attribute;
					if(attribute is DescriptionAttribute)
						descriptionAttribute = attribute;
					if(attribute is DefaultValueAttribute)
						defaultValueAttribute = attribute;
				}

				properties.Remove("Height");
				// The descriptor is declared on ReportSectionDesigner, so the property grid reads
				// and writes the private Height property below, which forwards to the section. The
				// original descriptor is removed first so the replacement takes its key.
				properties["Height"] = TypeDescriptor.CreateProperty(typeof(ReportSectionDesigner),
					"Height", typeof(float),
					new Attribute[]
						{
							BrowsableAttribute.Yes,
							new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SectionHeightTypeConverter)), 
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible),
							descriptionAttribute,
							categoryAttribute,
							defaultValueAttribute
						});
			}

			// Only Detail sections get the ColumnSpacing replacement.
			if (((Component is Detail) && properties.Contains("ColumnSpacing")))
			{
				foreach(Attribute attribute in ((PropertyDescriptor)properties["ColumnSpacing"]).Attributes)
				{
					if(attribute is CategoryAttribute)
						categoryAttribute = attribute;
					if(attribute is DescriptionAttribute)
						descriptionAttribute = attribute;
					if(attribute is DefaultValueAttribute)
						defaultValueAttribute = attribute;
				}
				properties.Remove("ColumnSpacing");
				properties["ColumnSpacing"] = TypeDescriptor.CreateProperty(typeof(ReportSectionDesigner),
					"ColumnSpacing", typeof(float),
					new Attribute[]
						{
							BrowsableAttribute.Yes,
							new TypeConverterAttribute(typeof(GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.SectionHeightTypeConverter)), 
							new DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Visible), 
							descriptionAttribute,
							categoryAttribute,
							defaultValueAttribute 
						});
			}
		}

		internal override IWizardNavigator CreateWizardCore()
		{
			// The section type is checked in order, and any other section type falls back to the
			// base designer's wizard.
			if (Component is PageHeader || Component is PageFooter)
			{
				return PageHeaderFooterWizard.CreateWizard(this);
			}
			else if (Component is ReportHeader || Component is ReportFooter)
			{
				return ReportHeaderFooterWizard.CreateWizard(this);
			}
			else if (Component is Detail)
			{
				return DetailWizard.CreateWizard(this);
			}
			else if (Component is GroupHeader)
			{
				return GroupHeaderWizard.CreateWizard(this);
			}
			else if (Component is GroupFooter)
			{
				return GroupFooterWizard.CreateWizard(this);
			}
			return base.CreateWizardCore();
		}

		Section section;

		[DesignOnly(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		private float Height
		{
			get
			{
				// If the component is not a Section, or initialization has not run, this reads 0
				// and ignores writes.
				if (section == null) return 0;
				return section.Height;
			}
			set
			{
				if (section == null) return;
				section.Height = value;
			}
		}
		[DesignOnly(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		private float ColumnSpacing
		{
			get
			{
				// Sections other than Detail read 0 and ignore writes. The cast relies on the
				// section field referring to the same component that is checked here.
				return ((Component is Detail)) ? ((Detail)section).ColumnSpacing : 0;
			}
			set
			{
				if((Component is Detail))
					((Detail)section).ColumnSpacing = value;
			}
		}
	}
}
