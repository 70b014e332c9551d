using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Designer of the report style sheet.
	/// </summary>
	internal sealed class StyleSheetDesigner : ItemDesignerBase, IWizardProvider, IStyleSheetHost
	{
		/// <summary>
		/// Specifies the source for the report style sheet.
		/// </summary>
		public readonly PropertyDescriptor SourceProperty;

		/// <summary>
		/// Specifies the value of the report style sheet.
		/// </summary>
		public readonly PropertyDescriptor ValueProperty;

		/// <summary>
		/// Specifies the content of the report style sheet.
		/// </summary>
		public readonly PropertyDescriptor ContentProperty;

		/// <summary>
		/// Specifies the default values of the style sheet properties.
		/// </summary>
		public static class Defaults
		{
			/// <summary>
			/// Specifies the default source.
			/// </summary>
			public const PageReportModel.StyleSheetSource Source = PageReportModel.StyleSheetSource.External;

			/// <summary>
			/// Specifies the default value.
			/// </summary>
			public const string Value = "";
		}

		/// <summary>
		/// Case-insensitive matching lets a label map back to its source whatever its casing.
		/// </summary>
		static readonly IDictionary<string, object> SourceLabels = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
		{
			{ StyleSheetResources.SourceExternal, PageReportModel.StyleSheetSource.External},
			{ StyleSheetResources.SourceEmbedded, PageReportModel.StyleSheetSource.Embedded}
		};

		/// <summary>
		/// Specifies the report that holds the style sheet.
		/// </summary>
		public PageReportModel.Report Item { get; private set; }

		/// <summary>
		/// Specifies the source of the style sheet.
		/// </summary>
		public PageReportModel.StyleSheetSource Source
		{
			get { return Item.StyleSheetSource; }
			set { Item.StyleSheetSource = value; }
		}

		/// <summary>
		/// Specifies the value of the style sheet.
		/// </summary>
		public ExpressionInfo Value
		{
			get { return Item.StyleSheetValue; }
			set { Item.StyleSheetValue = value; }
		}

		#region Design-time only properties

		/// <summary>
		/// Specifies the content of the style sheet.
		/// </summary>
		public object Content { get; set; }

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="StyleSheetDesigner"/> class.
		/// </summary>
		/// <param name="item">The report that holds the style sheet.</param>
		public StyleSheetDesigner(PageReportModel.Report item)
		{
			Item = item;
			SourceProperty = AddProperty(this, x => x.Source, Categories.General, RefreshPropertiesAttribute.Repaint,
																				 Attributes.Get<object, DefaultValueAttribute>(Defaults.Source), new SourceStandardValuesAttribute(SourceLabels),
																				 new TypeConverterAttribute(typeof(SourceTypeConverter)));
			ValueProperty = AddProperty(this, x => x.Value, Categories.General, RefreshPropertiesAttribute.Repaint,
																				 Attributes.Get<object, DefaultValueAttribute>(Defaults.Value),
																				 Attributes.Get<EditorAttribute>(typeof(ExpressionEditor2)),
																				 new TypeConverterAttribute(typeof(ExpressionTypeConverter)),
																				 Attributes.Get<ExpressionBaseTypeAttribute>(typeof(string)));
			// Hidden from the property grid, yet used as the property named in change notices when
			// the sheet itself has to be reloaded.
			ContentProperty = AddProperty(this, x => x.Content, BrowsableAttribute.No);
		}

		/// <summary>
		/// Returns an empty string.
		/// </summary>
		/// <returns>An empty string.</returns>
		public override string ToString()
		{
			return string.Empty;
		}

		/// <summary>
		/// Checks if the property is design-time only.
		/// </summary>
		/// <param name="memberInfo">The property to verify.</param>
		/// <returns>True if the property is design-time only, otherwise false.</returns>
		public bool IsDesignTimeOnly(MemberDescriptor memberInfo)
		{
			// Only Content counts as design-time only; Source and Value are read from and written
			// to the report.
			return memberInfo.Name == ContentProperty.Name;
		}

		/// <summary>
		/// Adds a new step to the wizard.
		/// </summary>
		/// <param name="group">Wizard group.</param>
		public void AddStep(WizardGroup group)
		{
			group.AddStep(new StyleSheetPropertyPage(Site).Attach(this, true),
				StyleSheetResources.PanelTitle, StyleSheetResources.StepLabel, StyleSheetResources.General_16);
		}

		/// <summary>
		/// Creates the wizard navigator.
		/// </summary>
		/// <returns>The wizard navigator.</returns>
		public IWizardNavigator CreateWizard()
		{
			// A wizard with this single step and no parent.
			var group = new WizardGroup(null, null, Site);
			AddStep(group);
			return group;
		}

		/// <summary>
		/// Updates report object
		/// </summary>
		/// <param name="report">Report object.</param>
		/// <param name="styleSheetSource">StyleSheetSource value</param>
		/// <param name="styleSheetValue">StyleSheetValue value</param>
		public static void UpdateReport(PageReportModel.Report report,
			PageReportModel.StyleSheetSource styleSheetSource,
			ExpressionInfo styleSheetValue)
		{
			if (report == null)
			{
				throw new ArgumentException(nameof(report));
			}

			// Decides which notification path below is taken.
			var changed = report.StyleSheetSource != styleSheetSource ||
				  report.StyleSheetValue != styleSheetValue;

			var site = report.Site;
			var host = site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var designer = host?.GetDesigner(report) as ReportDesigner;
			var changeService = site?.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			// A report not sited in a designer host with a ReportDesigner and a change service is
			// left untouched, even when the values differ.
			if (designer == null || changeService == null)
			{
				return;
			}

			// Values go through the property descriptors so that the change is made through the
			// designer rather than on the report directly.
			if (changed)
			{
				designer.StyleSheet.SourceProperty.SetValue(designer, styleSheetSource);
				designer.StyleSheet.ValueProperty.SetValue(designer, styleSheetValue);
			}
			else
			{
				// With equal values the report fields are rewritten directly, and a change on
				// Content is still raised so that listeners reload the style sheet.
				report.StyleSheetSource = styleSheetSource;
				report.StyleSheetValue = styleSheetValue;

				changeService.OnComponentChanged(designer.StyleSheet, designer.StyleSheet.ContentProperty, null, null);
			}
		}

		/// <summary>
		/// Updates report object
		/// </summary>
		/// <param name="report">Report object.</param>
		public static void UpdateReport(PageReportModel.Report report)
		{
			// Passes the report's own values, so nothing compares as changed and only the Content
			// notification is raised, as long as the report is sited in a designer.
			UpdateReport(report, report.StyleSheetSource, report.StyleSheetValue);
		}
	}
}
