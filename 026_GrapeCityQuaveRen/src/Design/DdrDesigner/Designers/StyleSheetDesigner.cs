/*
 * Exposes a Report's style sheet settings (source kind and value expression) as designer
 * properties, and hosts a one-step wizard page for editing them. The constructor registers Source,
 * Value and a hidden Content property, each with descriptors built from lambdas. UpdateReport is
 * the static entry point for writing new settings to a report. It goes through the report's
 * ReportDesigner and the IComponentChangeService, so change notifications reach whatever listens
 * to the style sheet designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI.Controls;
using GrapeCity.QuaveRen.Design.DdrDesigner.TypeConverters;
using GrapeCity.QuaveRen.Design.DdrDesigner.UITypeEditors;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using System.Collections;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal sealed class StyleSheetDesigner : ItemDesignerBase, IWizardProvider, IDesignTimeComponentDescriptor
	{
		/// <summary>
		/// The report whose StyleSheetSource and StyleSheetValue are read and written by Source and
		/// Value.
		/// </summary>
		public Report Item
		{
			get;
			private set;
		}

		public StyleSheetSource Source
		{
			get
			{
				return Item.StyleSheetSource;
			}
			set
			{
				Item.StyleSheetSource = value;
			}
		}

		public ExpressionInfo Value
		{
			get
			{
				return Item.StyleSheetValue;
			}
			set
			{
				Item.StyleSheetValue = value;
			}
		}

		/// <summary>
		/// Not browsable, and reported as design-time only by IsDesignTimeOnly. UpdateReport names
		/// it in a change notification when neither setting changed.
		/// </summary>
		public object Content
		{
			get;
			set;
		}

		public readonly PropertyDescriptor SourceProperty;
		public readonly PropertyDescriptor ValueProperty;
		public readonly PropertyDescriptor ContentProperty;

		/// <summary>
		/// Constant defaults, fed to the DefaultValue attributes of the Source and Value
		/// properties.
		/// </summary>
		public static class Defaults
		{
			public const StyleSheetSource Source = StyleSheetSource.External;
			public const string Value = "";
		}

		public StyleSheetDesigner(Report item)
		{
			this.Item = item;

			SourceProperty = AddProperty(this, x => x.Source,
				Categories.General,
				RefreshPropertiesAttribute.Repaint,
				Attributes.Get<object, DefaultValueAttribute>(Defaults.Source),
				new EnumLabelsAttribute(SourceLabels),
				Attributes.Get<TypeConverterAttribute>(typeof(CustomEnumConverter)));

			ValueProperty = AddProperty(this, x => x.Value,
				Categories.General,
				RefreshPropertiesAttribute.Repaint,
				Attributes.Get<object, DefaultValueAttribute>(Defaults.Value),
				Attributes.Get<EditorAttribute>(typeof(StyleSheetValueTypeEditor)),
				Attributes.Get<TypeConverterAttribute>(typeof(StyleSheetValueExpressionInfoConverter)),
				Attributes.Get<ExpressionBaseTypeAttribute>(typeof(string)));

			ContentProperty = AddProperty(this, x => x.Content,
				BrowsableAttribute.No);
		}

		/// <summary>
		/// Maps display labels to enum values for the Source property's EnumLabelsAttribute.
		/// Lookups ignore case under the current culture.
		/// </summary>
		private static readonly IDictionary<string, object> SourceLabels = new Dictionary<string, object>(StringComparer.CurrentCultureIgnoreCase)
		{
			{ StyleSheetResources.SourceExternal, StyleSheetSource.External },
			{ StyleSheetResources.SourceEmbedded, StyleSheetSource.Embedded }
		};

		/// <summary>
		/// Returns an empty string, so the designer shows no text wherever it is converted to a
		/// string.
		/// </summary>
		public override string ToString()
		{
			return string.Empty;
		}

		public bool IsDesignTimeOnly(MemberDescriptor memberInfo)
		{
			return memberInfo.Name == ContentProperty.Name;
		}

		/// <summary>
		/// Adds the style sheet property page, bound to this designer, as a single step of the
		/// given wizard group.
		/// </summary>
		public void AddStep(WizardGroup group)
		{
			group.AddStep(
				new StyleSheetPropertyPage(Site).Attach(this),
				StyleSheetResources.PanelTitle,
				StyleSheetResources.StepLabel,
                    StyleSheetResources.General_16
			);
		}

		public IWizardNavigator CreateWizard()
		{
			var group = new WizardGroup(null, null, Site);
			this.AddStep(group);
			return group;
		}

		/// <summary>
		/// Throws ArgumentException when report is null. Returns without touching the report when
		/// no ReportDesigner or change service is available through its site.
		/// </summary>
		public static void UpdateReport(Report report, StyleSheetSource styleSheetSource, ExpressionInfo styleSheetValue)
		{
			if (report == null)
				throw new ArgumentException("report");

			// Tells apart a real edit from a refresh. When either setting differs, the values are
			// written through the property descriptors. Otherwise they are assigned directly and a
			// change on Content is still raised, with null old and new values, so listeners react
			// even though nothing differs.
			bool hasSideEffects = report.StyleSheetSource != styleSheetSource || report.StyleSheetValue != styleSheetValue;

			var site = report.Site;
			var host = site?.GetService(typeof(IDesignerHost)) as IDesignerHost;
			var designer = host?.GetDesigner(report) as ReportDesigner;
			var changeService = site?.GetService(typeof(IComponentChangeService)) as IComponentChangeService;

			if (designer == null || changeService == null)
				return;

			if (hasSideEffects)
			{
				designer.StyleSheet.SourceProperty.SetValue(designer, styleSheetSource);
				designer.StyleSheet.ValueProperty.SetValue(designer, styleSheetValue);
			}
			else
			{
				report.StyleSheetSource = styleSheetSource;
				report.StyleSheetValue = styleSheetValue;
				changeService.OnComponentChanged(designer.StyleSheet, designer.StyleSheet.ContentProperty, null, null);
			}
		}

		/// <summary>
		/// Reapplies the report's own current values. The comparison therefore finds no difference,
		/// and only the Content change notification is raised.
		/// </summary>
		public static void UpdateReport(Report report)
		{
			UpdateReport(report, report.StyleSheetSource, report.StyleSheetValue);
		}
	}
}
