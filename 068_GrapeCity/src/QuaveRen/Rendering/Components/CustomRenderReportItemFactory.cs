/*
 * Creates report items from custom report item definitions. A built-in type, or a type name that
 * maps to no configured class that can be created, goes to the base factory. A configured class is
 * created by reflection and initialized with a data scope and a property bag. The configuration
 * manager comes from the rendering context's services, or is built from a configuration provider
 * and registered back into the service container. One shared instance is created in the static
 * constructor, which also sets the formatted-text error message.
 */
using System;
using System.Reflection;
using System.Diagnostics;

using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.FormattedText;
using ResType = GrapeCity.QuaveRen.Rendering.Components.RenderReportItemFactory.ResourceType;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	internal class CustomRenderReportItemFactory : RenderReportItemFactory
	{
		/// <summary>
		/// The shared instance, set once by the static constructor.
		/// </summary>
		public static CustomRenderReportItemFactory Instance;

		static CustomRenderReportItemFactory()
		{
			Instance = new CustomRenderReportItemFactory();
			FormattedTextException.SpecifyErrorMessage(CommonResources.HtmlBodyNodeNotFound);
		}

		public override IReportItem CreateCustomReportItem(
			IReportRenderingContext reportRenderingContext,
			CustomReportItem rdlItem,
			IDataScopeInternal dataContext,
			IReportItemProgram<ReportItem> program)
		{
			// The property bag is built before the type is resolved, so it is built even when the
			// base factory ends up creating the item.
			var reportItemProperties = CreatePropertiesBag(rdlItem, reportRenderingContext, dataContext, program);
			return ConstructCustomReportItem(reportRenderingContext, rdlItem, dataContext, reportItemProperties, program);
		}

		/// <summary>
		/// Three resource types get their text from this assembly's resources, and the two banners
		/// are formatted with the literal "15" as their argument. All other resource types come
		/// from the base factory.
		/// </summary>
		protected override string GetResource(ResType resourceType)
		{
			switch (resourceType)
			{
				case ResType.TocLicenseBanner:
					return string.Format(CommonResources.TocLicenseBanner, "15");
				case ResType.MapLicenseBanner:
					return string.Format(CommonResources.MapLicenseBanner, "15");
				case ResType.BarcodeFitError:
					return CommonResources.ErrBarcodeFit;
				default:
					return base.GetResource(resourceType);
			}
		}

		private IReportItem ConstructCustomReportItem(
			IReportRenderingContext reportRenderingContext,
			CustomReportItem customReportItemDefinition,
			IDataScopeInternal dataContext,
			IPropertyBag reportItemProperties,
			IReportItemProgram<ReportItem> program)
		{
			if (customReportItemDefinition == null)
			{
				throw new ArgumentNullException(nameof(customReportItemDefinition));
			}

			// Passing false means no default provider is created here. So mgr is null when the
			// context offers neither a manager nor a provider, and the item then falls to the base
			// factory.
			var mgr = ResolveConfigurationManager(reportRenderingContext, false);

			if (GetBuildInCustomReportItemTypes().ContainsKey(customReportItemDefinition.Type))
				return base.CreateCustomReportItem(reportRenderingContext, customReportItemDefinition, dataContext, program);

			IReportItem reportItem = CreateCustomReportItem(
				reportRenderingContext,
				mgr,
				customReportItemDefinition.Type,
				customReportItemDefinition.Name,
				program,
				dataContext
			);

			if (reportItem != null)
			{
				IDataScope scope = dataContext;

				// An item with custom data sees it through an adapter over the data context
				// instead of the plain scope.
				if (customReportItemDefinition.CustomData != null)
					scope = CustomDataAdapter.AsCustomData(dataContext, customReportItemDefinition);

				reportItem.Initialize(scope, reportItemProperties);
				return reportItem;
			}

			return base.CreateCustomReportItem(reportRenderingContext, customReportItemDefinition, dataContext, program);
		}

		private static IConfigurationManager ResolveConfigurationManager(IServiceProvider context, bool fallbackDefaultConfigProvider)
		{
			// A registered manager wins. Otherwise one is built from a provider and added to the
			// service container, so later lookups on the same context find it.
			IConfigurationManager result = context.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
			if (result == null)
			{
				IConfigurationProvider configProvider = context.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;
				if (configProvider == null & fallbackDefaultConfigProvider)
				{
					configProvider = new DefaultConfigurationProvider();
				}
				if (configProvider != null)
				{
					result = new ReportingConfiguration(configProvider);
					var sc = context.GetService(typeof(GrapeCity.QuaveRen.Servicing.IServiceContainer)) as GrapeCity.QuaveRen.Servicing.IServiceContainer;
					if (sc != null)
						sc.AddService(typeof(IConfigurationManager), result);
				}
			}
			return result;
		}

		private static IReportItem CreateCustomReportItem(
			IReportRenderingContext renderingContext,
			IConfigurationManager configManager,
			string type,
			string name,
			IReportItemProgram<ReportItem> program,
			IDataScopeInternal dataScope)
		{
			IReportItem result = null;

			if (configManager == null)
			{
				Trace.TraceWarning("Unable to find IConfigurationProvider/IConfiguratonManager.  Will not be able to get custom reportitem information.");
			}

			Type customReportItemType = null;
			if (configManager != null)
			{
				customReportItemType = configManager.ReportItems.GetReportItemForCustomTypeName(type);
			}

			if (customReportItemType != null)
			{
				Trace.TraceInformation("Using type '{0}' for custom ReportItem type name '{1}'.", customReportItemType, type);

				try
				{
					// A constructor taking (program, data scope) is preferred, otherwise the
					// parameterless one is used. A type that does not implement IReportItem gives
					// null through the as cast.
					if (customReportItemType.GetConstructor(
						new Type[] { typeof(IReportItemProgram<ReportItem>), typeof(IDataScopeInternal) })
						!= null)
					{
						result = Activator.CreateInstance(
							customReportItemType,
							program,
                            dataScope)
							as IReportItem;

					}
					else
					{
						result = Activator.CreateInstance(
							customReportItemType)
							as IReportItem;
					}
				}
				catch (TargetInvocationException ex)
				{
					// Activator wraps constructor exceptions, and only an inner
					// InvalidOperationException is rethrown. Any other failure leaves result null,
					// so the caller uses the base factory.
					if (ex.InnerException is InvalidOperationException)
						throw ex.InnerException;
				}
				catch (Exception)
				{
				}
			}

			return result;
		}
	}
}
