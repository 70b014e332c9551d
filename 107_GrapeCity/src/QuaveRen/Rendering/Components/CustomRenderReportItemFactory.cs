/*
 * Turns a custom report item definition into a rendering object. CreateCustomReportItem builds the
 * item's property bag and passes it to ConstructCustomReportItem. Built-in custom types go to the
 * base factory; for others it resolves a configuration manager from the rendering context, maps
 * the type name to a CLR type, creates it by reflection and initializes it with its data scope and
 * properties. When no instance results, the base factory handles the item. GetResource supplies
 * license banners and barcode alert text and passes other kinds to the base class.
 */
namespace GrapeCity.QuaveRen.Rendering.Components
{
	using System;
	using Cfg = GrapeCity.QuaveRen.Configuration;
	using Rdl = GrapeCity.QuaveRen.PageReportModel;
	using GrapeCity.QuaveRen.Core.Rendering;
	using GrapeCity.QuaveRen.Extensibility.Rendering;

	using GrapeCity.QuaveRen.Rendering.Core;
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
	using GrapeCity.QuaveRen.Rendering.Components.Interfaces;
	using GrapeCity.QuaveRen.FormattedText;

	internal class CustomRenderReportItemFactory : RenderReportItemFactory
	{
		 public static CustomRenderReportItemFactory Instance = new CustomRenderReportItemFactory();

		/// <summary>
		/// Runs once before any member of this factory is used, so the FormattedTextException
		/// message is registered before any item is created through it.
		/// </summary>
		static CustomRenderReportItemFactory()
		{
			//register FormattedTextException message resource
			FormattedTextException.SpecifyErrorMessage(GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources.HtmlBodyNodeNotFound);
		}

		#region protected methods
		/// <summary>
		/// Construct rendering side representation of a CustomReportItem. 
		/// </summary>
		/// <param name="reportRenderingContext">The rendering context for the report.</param>
		/// <param name="rdlItem">CustomReportItem from which to construct the rendering side representation.</param>
		/// <param name="dataContext">The data scope for the custom report item.</param>
		/// <param name="program">Reference to the ReportItemProgram that represents the rendering Item.</param>
		/// <returns>An object implementing the IReportItem interface.</returns>
		public override IReportItem CreateCustomReportItem(IReportRenderingContext reportRenderingContext, Rdl.CustomReportItem rdlItem, IDataScopeInternal dataContext, IReportItemProgram<Rdl.ReportItem> program)
		{
			// The bag is built before the type is known; only items created from configuration
			// receive it, through Initialize.
			IPropertyBag reportItemProperties = this.CreatePropertiesBag(rdlItem, reportRenderingContext, dataContext, program);
			return this.ConstructCustomReportItem(reportRenderingContext, rdlItem, dataContext, reportItemProperties, program);
		}

		/// <summary>
		/// Called to load resources.
		/// </summary>
		/// <param name="resourceType">The type of resource being requested.</param>
		/// <returns>String of the resource loaded</returns>
		protected override string GetResource(ResourceType resourceType, IReportItemProgram<Rdl.ReportItem> program)
		{
			switch (resourceType)
			{
				case ResourceType.GrapecityTocBanner:
					// The major version fills the placeholder in the banner format string.
					return string.Format(GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources.TocLicenseBanner, global::AssemblyInfo.MajorVersion);
				case ResourceType.GrapecityMapBanner:
					return string.Format(GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources.MapLicenseBanner, global::AssemblyInfo.MajorVersion);
				case ResourceType.GrapecityBarcodeAlert:
					return GrapeCity.QuaveRen.ReportsCore.AssemblyResources.CommonResources.ErrBarcodeFit;
				case ResourceType.CustomReportItem:
				default:
					return base.GetResource(resourceType, program);
			}
		}
		#endregion
		#region private methods

		private IReportItem ConstructCustomReportItem(IReportRenderingContext reportRenderingContext, Rdl.CustomReportItem customReportItemDefinition, IDataScopeInternal dataContext, IPropertyBag reportItemProperties, IReportItemProgram<Rdl.ReportItem> program)
		{
			if (customReportItemDefinition == null)
			{
				throw new ArgumentNullException("customReportItemDefinition");
			}
			// False means no default provider is created, so only a manager or provider already
			// registered in the context counts. configMgr can then be null, and the lookup below
			// yields no item.
			var configMgr = ResolveConfigurationManager(reportRenderingContext, false/*just respect AR's custom item config*/);
			// This check runs before configuration, so a built-in type name always goes to the
			// base factory even if configuration also maps it.
			if (RenderReportItemFactory.GetBuildInCustomReportItemTypes().ContainsKey(customReportItemDefinition.Type)) { return base.CreateCustomReportItem(reportRenderingContext, customReportItemDefinition, dataContext, program); }

			var customItem = CreateCustomReportItem(reportRenderingContext, configMgr, customReportItemDefinition.Type, customReportItemDefinition.Name, program, dataContext);
			if (customItem != null)
			{
				IDataScope customData = dataContext;
				// Only items that declare CustomData see the adapted scope; others get the plain
				// data context.
				if (customReportItemDefinition.CustomData != null)
				{
					customData = Rendering.CustomDataAdapter.AsCustomData(dataContext, customReportItemDefinition);
				}
				customItem.Initialize(customData, reportItemProperties);
			}
			else
			{
				return base.CreateCustomReportItem(reportRenderingContext, customReportItemDefinition, dataContext, program);
			}
			return customItem;
		}

		/// <summary>
		/// Prefers a registered manager. Otherwise it wraps a registered provider, or a default one
		/// when the flag allows, in a new ReportingConfiguration. It registers that in the
		/// IServiceContainer if one is present, so later calls on the same context find it
		/// directly. Returns null when nothing is found and no fallback applies.
		/// </summary>
		private static Cfg.IConfigurationManager ResolveConfigurationManager(IServiceProvider context, bool fallbackDefaultConfigProvider)
		{
			Cfg.IConfigurationManager cfgManager = context.GetService(typeof(Cfg.IConfigurationManager)) as Cfg.IConfigurationManager;
			if (cfgManager == null)
			{
				Cfg.IConfigurationProvider cfgProvider = context.GetService(typeof(Cfg.IConfigurationProvider)) as Cfg.IConfigurationProvider;
				if (cfgProvider == null && fallbackDefaultConfigProvider)
				{
					cfgProvider = new Cfg.DefaultConfigurationProvider();
				}

				if (cfgProvider != (Cfg.IConfigurationProvider)null)
				{
					cfgManager = new Cfg.ReportingConfiguration(cfgProvider);

					IServiceContainer container = context.GetService(typeof(IServiceContainer)) as IServiceContainer;
					if (container != null)
						container.AddService(typeof(Cfg.IConfigurationManager), cfgManager);
				}
			}

			return cfgManager;
		}

		private static IReportItem CreateCustomReportItem(IReportRenderingContext renderingContext, Cfg.IConfigurationManager configManager, string type, string name, IReportItemProgram<Rdl.ReportItem> program, IDataScopeInternal dataScope)
		{
			IReportItem customItem = null;
			System.Type customItemType = null;
			if (configManager != null)
			{
				customItemType = configManager.ReportItems.GetReportItemForCustomTypeName(type);
			}

			if (customItemType != (System.Type)null)
			{
				//constructor with two parameters (component model version) first attempt
				try
				{
					// A constructor taking the program and the data scope wins; otherwise the
					// parameterless one is used.
					if (customItemType.GetConstructor(new System.Type[] { typeof(IReportItemProgram<Rdl.ReportItem>), typeof(Rendering.IDataScopeInternal) }) != null)
					{
						customItem = Activator.CreateInstance(customItemType, program, dataScope) as IReportItem;
					}
					else
					{
						//constructor without parameters (object model version) second attempt
						customItem = Activator.CreateInstance(customItemType) as IReportItem;
					}
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					// Only an InvalidOperationException thrown inside the item's constructor
					// escapes. Any other failure leaves customItem null, so the caller falls back
					// to the base factory.
					if (e.InnerException is InvalidOperationException)
					{
						throw e.InnerException;
					}
				}
				catch (System.Exception)
				{
				}
			}

			// Null when configuration is missing, the name is unmapped, construction failed or the
			// object is not an IReportItem.
			return customItem;
		}
		#endregion
	}
}
