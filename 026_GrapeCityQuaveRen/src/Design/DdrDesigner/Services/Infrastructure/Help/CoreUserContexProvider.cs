using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Design.DdrDesigner.ReportViewerWinForms.Utils;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.Help
{
	/// <summary>
	/// Represents a user context provider. Polls core and ui services for (UI) context bags.
	/// </summary>
	internal sealed class CoreUserContexProvider : ICoreUserContexProvider
	{
		private readonly IServiceProvider serviceProvider;
		private readonly ICoreSelectionTrackService selectionService;
		private readonly IDesignerHost host;
		private readonly Hashtable contexts;

        const string attributeGuid = "guid";
        const string attributeName = "name";
        const string attributeValue = "value";
        const string attributeKeyword = "keyword";
        const string attributeTopic = "topic";

		/// <summary>
		/// Represents a core context bag implementation.
		/// </summary>
		private sealed class CoreContextBag : ICoreContextBag
		{
			private readonly Guid contextId;
			private readonly ContextBagCollection subcontexts;
			private readonly ContextAttributeCollection attributes;
			private readonly int priority;

			/// <summary>
			/// Initializes a new instance of the <see cref="CoreContextBag"/> class.
			/// </summary>
			/// <param name="contextId">UI context id GUID.</param>
			public CoreContextBag(Guid contextId) : this(contextId, 0)
			{
			}

			private CoreContextBag(Guid contextId, int priority)
			{
				this.contextId = contextId;
				this.subcontexts = new ContextBagCollection();
				this.attributes = new ContextAttributeCollection();
				this.priority = priority;
			}

			#region ICoreContextBag Members

			/// <summary>
			/// Gets the UI context id GUID.
			/// </summary>
			/// <value>The UI context id GUID.</value>
			public Guid ContextID
			{
				get { return contextId; }
			}

			/// <summary>
			/// Gets the Subcontexts.
			/// </summary>
			/// <value>The collection of the context bags that are contained within this one.</value>
			public ContextBagCollection Subcontexts
			{
				get { return subcontexts; }
			}

			/// <summary>
			/// Gets the Attributes.
			/// </summary>
			/// <value>
			/// The collection of the context attributes that are associated with this context.
			/// </value>
			public ContextAttributeCollection Attributes
			{
				get { return attributes; }
			}

			/// <summary>
			/// Gets the priority of the context.
			/// </summary>
			/// <value>The priority of the context.</value>
			public int Priority
			{
				get { return priority; }
			}

			#endregion
		}
		#region constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CoreUserContexProvider"/> class.
		/// </summary>
		/// <param name="serviceProvider">Service provider.</param>
		public CoreUserContexProvider(IServiceProvider serviceProvider)
		{
			if (serviceProvider == null)
			{
				throw new ArgumentNullException("serviceProvider");
			}
			this.serviceProvider = serviceProvider;
			selectionService = serviceProvider.GetService(typeof(ICoreSelectionTrackService)) as ICoreSelectionTrackService;
			host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			contexts = new Hashtable();
			InitializeContexts();
		}
		#endregion

		#region public methods

		/// <summary>
		/// Polls the first available <see cref="ICoreContextBag"/> for a given context id.
		/// </summary>
		/// <param name="contextID">Context id requested.</param>
		/// <returns>The context bag for the specified context id.</returns>
		public ICoreContextBag GetContext(Guid contextID)
		{
			if (contextID == CommandConstants.DefaultUIContext)
			{
				contextID = GetDefaultContext();
			}
			else
			{
				IContextSelector contextSelector = GetContextSelector(contextID);
				if (contextSelector != null)
					contextID = contextSelector.UserContext;
			}
			var retContext = contexts[contextID] as CoreContextBag;

			if (retContext == null)
			{
				Trace.TraceError("Failed to find context with guid {0}", contextID);
				retContext = new CoreContextBag(contextID); // empty context bag should proper work while ref help page
			}
			return retContext;
		}

		/// <summary>
		/// Polls the first available <see cref="ICoreContextBag"/>.
		/// </summary>
		/// <returns>
		/// The first <see cref="ICoreContextBag"/> available,
		/// or null if no <see cref="ICoreContextBag"/> is available from currently registered services.
		/// </returns>
		public ICoreContextBag GetContext()
		{
			return this.GetContext(this.GetDefaultContext());
		}
		#endregion

		#region helper methods

		/// <summary>
		/// Loads the list of contexts and associated attributes from the embedded XML resource.
		/// </summary>
		private void InitializeContexts()
		{
			try
			{
				var document = new XmlDocument();
				document.LoadXml(CommonResources.HelpContexts);
				if (document.DocumentElement == null ||
					document.DocumentElement.ChildNodes.Count == 0)
				{
					return;
				}
				foreach (XmlNode node in document.DocumentElement.ChildNodes)
				{
					if (node is XmlComment == false)
						InitializeContext(node as XmlElement);
				}
			}
			catch (XmlException xe)
			{
				Trace.TraceError(xe.Message);
			}
		}

		/// <summary>
		/// Adds the specified context to the contexts table.
		/// </summary>
		/// <param name="context">The context XML element.</param>
		private void InitializeContext(XmlElement context)
		{
			if (context == null)
				return;

			var bag = new CoreContextBag(GetGuidAttribute(context));
			var attributes = context.SelectSingleNode("./*[local-name()='Attributes']");
			if (attributes == null || attributes.ChildNodes.Count == 0)
			{
				Trace.TraceError("No attributes are defined for the context, skipping");
				return;
			}
			foreach (var attrNode in attributes.ChildNodes.OfType<XmlElement>())
			{
				if (attrNode == null ||
					attrNode.HasAttribute(attributeName) == false ||
					attrNode.HasAttribute(attributeValue) == false)
				{
					continue;
				}
				string name = attrNode.GetAttribute(attributeName);
				string value = attrNode.GetAttribute(attributeValue);
				var attribute = new ContextAttribute(
					name == attributeTopic ? ContextAttributeUsage.UsageLookupF1 : ContextAttributeUsage.UsageFilter,
					name,
					value);
				bag.Attributes.Add(attribute);
			}

			contexts[bag.ContextID] = bag;
			var subcontexts = context.SelectNodes("./*[local-name()='Context']");
			if (subcontexts == null || subcontexts.Count <= 0)
				return;

			// add subcontexts
			foreach (var subcontext in subcontexts.OfType<XmlElement>())
			{
				if (subcontext == null ||
					subcontext.HasAttribute(attributeGuid) == false)
				{
					continue;
				}

				var subcontextBag = new CoreContextBag(GetGuidAttribute(subcontext));
				foreach (ContextAttribute contextAttribute in bag.Attributes)
				{
					subcontextBag.Attributes.Add(new ContextAttribute(contextAttribute));
				}
				contexts[subcontextBag.ContextID] = subcontextBag;
			}
		}

		private static Guid GetGuidAttribute(XmlElement element)
		{
			// create a default ContextID value
			string guidString = string.Empty;
			if (element != null && element.HasAttribute(attributeGuid))
			{
				guidString = element.GetAttribute(attributeGuid);
			}
			return guidString.Length > 0 ? new Guid(guidString) : Guid.Empty;
		}

		/// <summary>
		/// Gets the ID of the default UI context, based on the user selection.
		/// </summary>
		/// <returns>The ID of the default UI context, based on the user selection.</returns>
		private Guid GetDefaultContext()
		{
			return Utils.GetUserContextForComponent(selectionService.PrimarySelection, host);
		}

		private IContextSelector GetContextSelector(Guid contextID)
		{
			IContextSelector contextSelector = null;
			if (contextID == UserContexts.CodeUIContext ||
				contextID == UserContexts.DataUIContext ||
				contextID == UserContexts.PreviewUIContext ||
				contextID == CommandConstants.OutlineUIContext ||
				contextID == UserContexts.DataExplorerUIContext)
			{
				var uiService = serviceProvider.GetService(typeof(CoreUIService)) as CoreUIService;
				if (uiService == null)
					return null;
				if (contextID == UserContexts.CodeUIContext)
					contextSelector = uiService.GetCodeEditor();
				if (contextID == UserContexts.PreviewUIContext)
					contextSelector = uiService.GetPreview();
			}
			return contextSelector;
		}
		#endregion
	}
}
