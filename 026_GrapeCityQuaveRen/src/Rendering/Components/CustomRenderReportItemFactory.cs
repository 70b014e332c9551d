/*
 * Creates rendering components for custom report items and prefers a type that the reporting
 * configuration maps to the item's type name, falling back to the base factory otherwise. The
 * public override builds the property bag, then ConstructCustomReportItem resolves a configuration
 * manager from the rendering context and checks the built-in type list. Only for other types does
 * it try reflection-based creation. An instance created from configuration is initialized with the
 * data scope and the properties. A null instance, or any swallowed creation failure, hands the
 * definition back to the base implementation.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.QuaveRen.FormattedText;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

using System;
using System.Diagnostics;
using System.Reflection;
using GrapeCity.QuaveRen.Configuration;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Servicing;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal class CustomRenderReportItemFactory : RenderReportItemFactory
    {
        /// <summary>
        /// Shared instance, set once by the static constructor before any static member is first
        /// used; the field itself is not readonly.
        /// </summary>
        public static CustomRenderReportItemFactory Instance;

        /// <summary>
        /// The runtime runs this once, before the first access to Instance or the first
        /// construction, so the error message is configured before any item is built through this
        /// type.
        /// </summary>
        static CustomRenderReportItemFactory()
        {
            Instance = new CustomRenderReportItemFactory();
            FormattedTextException.SpecifyErrorMessage(CommonResources.HtmlBodyNodeNotFound);
        }

        /// <summary>
        /// The property bag is built first so the configured item can receive it in Initialize;
        /// built-in and fallback paths go to the base factory instead.
        /// </summary>
        public override IReportItem CreateCustomReportItem(IReportRenderingContext reportRenderingContext, CustomReportItem rdlItem,
            IDataScopeInternal dataContext, IReportItemProgram<ReportItem> program)
        {
            var properties = CreatePropertiesBag(rdlItem, reportRenderingContext, dataContext, program);
            return ConstructCustomReportItem(reportRenderingContext, rdlItem, dataContext, properties, program);
        }

        /// <summary>
        /// Only these three resource kinds are supplied here, the two banners through String.Format
        /// with a fixed argument; every other kind is answered by the base class.
        /// </summary>
        protected override string GetResource(ResourceType resourceType)
        {
            switch (resourceType)
            {
                case ResourceType.TocLicenseBanner:
                    return String.Format(CommonResources.TocLicenseBanner, "14");
                case ResourceType.MapLicenseBanner:
                    return String.Format(CommonResources.MapLicenseBanner, "14");
                case ResourceType.BarcodeFitError:
                    return Resources.ErrBarcodeFit;
                default:
                    return base.GetResource(resourceType);
            }
        }

        /// <summary>
        /// Throws ArgumentNullException for a null definition. A built-in type name never reaches
        /// the configured-type lookup, so configuration cannot replace a built-in item.
        /// </summary>
        private IReportItem ConstructCustomReportItem(IReportRenderingContext reportRenderingContext, CustomReportItem customReportItemDefinition,
            IDataScopeInternal dataContext, IPropertyBag reportItemProperties, IReportItemProgram<ReportItem> program = null)
        {
            if (customReportItemDefinition == null)
                throw new ArgumentNullException("customReportItemDefinition");

            // Passing false means no default provider is made up here: with no manager or provider
            // in the context the result is null and only built-in or base items are produced.
            // Resolution runs before the built-in check, so a newly built manager may be
            // registered even for built-in items.
            IConfigurationManager configurationManager = ResolveConfigurationManager(reportRenderingContext, false);

            // List of build-in types
            if (GetBuildInCustomReportItemTypes().ContainsKey(customReportItemDefinition.Type))
                return base.CreateCustomReportItem(reportRenderingContext, customReportItemDefinition, dataContext, program);

            // Returns null when no configuration exists, no type is mapped to the name, or
            // creation failed, which sends control to the base factory below.
            var customReportItem = CreateCustomReportItem(reportRenderingContext, configurationManager,
                customReportItemDefinition.Type, customReportItemDefinition.Name, program, dataContext);
            if (customReportItem != null)
            {
                // When the definition carries CustomData, the item sees an adapted scope over that
                // data instead of the plain data context.
                var scope = (IDataScope)dataContext;
                if(customReportItemDefinition.CustomData != null)
                    scope = CustomDataAdapter.AsCustomData(dataContext, customReportItemDefinition);
                customReportItem.Initialize(scope, reportItemProperties);
                              
                return customReportItem;
            }

            return base.CreateCustomReportItem(reportRenderingContext, customReportItemDefinition, dataContext, program);
        }

        /// <summary>
        /// Lookup order: an existing manager, then a provider to wrap, then the default provider
        /// only when the caller allows it.
        /// </summary>
        private static IConfigurationManager ResolveConfigurationManager(IServiceProvider context, bool fallbackDefaultConfigProvider)
        {
            IConfigurationManager configurationManager = context.GetService(typeof(IConfigurationManager)) as IConfigurationManager;
            if (configurationManager == null)
            {
                // If configuration manager is not defined, obtain configuration provider to construct a manager.
                IConfigurationProvider configurationProvider = context.GetService(typeof(IConfigurationProvider)) as IConfigurationProvider;

                // Provide reasonable defaults only when really necessary (not in the initialization code path)
                if (configurationProvider == null && fallbackDefaultConfigProvider)
                    configurationProvider = new DefaultConfigurationProvider();

                // A manager built here is added to the service container when one is available, so
                // later calls in the same context find it in the first lookup.
                if (configurationProvider != null)
                {
                    configurationManager = new ReportingConfiguration(configurationProvider);
                    IServiceContainer serviceContainer = context.GetService(typeof(IServiceContainer)) as IServiceContainer;
                    if (serviceContainer != null)
                    {
                        serviceContainer.AddService(typeof(IConfigurationManager), configurationManager);
                    }
                }
            }

            return configurationManager;
        }

        /// <summary>
        /// Always returns null when configManager is null; the warning is only traced.
        /// </summary>
        private static IReportItem CreateCustomReportItem(IReportRenderingContext renderingContext, IConfigurationManager configManager, string type, string name, IReportItemProgram<ReportItem> program, IDataScopeInternal dataScope)
        {
            IReportItem item = null;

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
                    // A public constructor taking exactly (program, data scope) is preferred;
                    // otherwise the parameterless constructor is used. A type that does not
                    // implement IReportItem yields null through the as cast.
                    var constructorWithReportItemProgram = customReportItemType.GetConstructor(new[] {typeof(IReportItemProgram<ReportItem>), typeof(IDataScopeInternal)});
                    if (constructorWithReportItemProgram !=null)
                        item = Activator.CreateInstance(customReportItemType, program, dataScope) as IReportItem;
                    else
                        item = Activator.CreateInstance(customReportItemType) as IReportItem;
                }
                catch (TargetInvocationException tie)
                {
                    // An InvalidOperationException thrown inside the item's constructor reaches
                    // the caller; every other construction failure leaves item null.
                    if (tie.InnerException is InvalidOperationException)
                        throw tie.InnerException;

                    // Ignore the exception - continue with up to base report item type.
                }
                catch (Exception)
                {
                    // Ignore the exception - continue with up to base report item type.
                }
            }
            return item;
        }
    }
}
