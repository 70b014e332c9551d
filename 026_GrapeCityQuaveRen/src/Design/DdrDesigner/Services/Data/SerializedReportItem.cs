/*
 * Captures a ReportItem as a UTF-8 string produced by the item's component serialization service,
 * together with its type name and localization resources, so it can be stored and rebuilt later.
 * Deserialization first rebuilds the item through the host's serializer without siting it.
 * Localization resources are mapped before siting and reapplied afterwards. The container
 * overloads also check that the parent designer accepts the item and its nested components, let
 * IARDesignerService veto the add, and then add the item to the container's ReportItems.
 */
using DataDynamics.Globalization;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Text;

using GrapeCity.QuaveRen.Design.ArDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	[Serializable]
	internal sealed class SerializedReportItem
	{
		private readonly string _serializedData;
		private readonly string _objectType;
		private readonly SerializedLocalizationResources _resources;

		/// <summary>
		/// Resolved on each access from the assembly-qualified name stored at construction.
		/// </summary>
		private Type ObjectType
		{
			get
			{
				return Type.GetType(_objectType);
			}
		}

		private SerializedReportItem()
		{
		}

		/// <summary>
		/// Needs either a Site or a provider, and an explicit provider takes precedence over the
		/// Site's service. An empty serialization result is only traced, not thrown.
		/// </summary>
		internal SerializedReportItem(ReportItem item, IComponentSerializationProvider provider = null)
		{
			if (item == null)
			{
				throw new ArgumentNullException("item");
			}
			if (item.Site == null && provider == null)
			{
				throw new ArgumentException("Invalid item", "item");
			}
			_objectType = item.GetType().AssemblyQualifiedName;
			_serializedData = string.Empty;

			IComponentSerializationProvider p = provider ?? item.Site.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			if (p == null)
			{
				throw new InvalidOperationException("Failed to obtain serialization provider");
			}
			IComponentSerializationService s = p.GetSerializer(item.GetType()) as IComponentSerializationService;
			if (s == null)
			{
				throw new InvalidOperationException("Failed to obtain serialization service");
			}
			using (MemoryStream ms = new MemoryStream())
			{
				s.Serialize(item, ms);
				_serializedData = Encoding.UTF8.GetString(ms.ToArray());
			}
			if (String.IsNullOrEmpty(_serializedData))
			{
				Trace.TraceError("Failed to serialize component");
			}
			_resources = Utils.GetSerializedLocalizationResources(item);
		}

		/// <summary>
		/// The resource map is built from the unsited item before renameAction and siting run, then
		/// applied after siting.
		/// </summary>
		public ReportItem Deserialize(IDesignerHost host, Action<ReportItem> renameAction = null)
		{
			var item = DeserializeWithoutSiting(host);

			var sourceItemsMap = Utils.GetItemsMapForLocalizationResources(_resources, item);
			if (renameAction != null)
			{
				renameAction(item);
			}

			Utils.SiteReportComponent(host, item);

			Utils.ApplyLocalizationResources(_resources, item, sourceItemsMap);

			return item;
		}

		/// <summary>
		/// Returns null when the host has no serialization provider or no serializer for the stored
		/// type.
		/// </summary>
		public ReportItem DeserializeWithoutSiting(IDesignerHost host)
		{
			IComponentSerializationProvider p = host.GetService(typeof(IComponentSerializationProvider)) as IComponentSerializationProvider;
			if (p == null)
			{
				return null;
			}
			IComponentSerializationService s = p.GetSerializer(ObjectType) as IComponentSerializationService;
			if (s == null)
			{
				return null;
			}
			using (MemoryStream ms = new MemoryStream(Encoding.UTF8.GetBytes(_serializedData)))
			{
				return Utils.DeserializeReportComponentWithoutSiting(host, s, ms, null) as ReportItem;
			}
		}

		/// <summary>
		/// The parent designer comes from the host and may be null, in which case the designer
		/// checks in the next overload are skipped.
		/// </summary>
		public ReportItem Deserialize(IRdlContainer parentContainer)
		{
			IDesignerHost host;
			if (parentContainer.Site == null || (host = parentContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost) == null)
			{
				throw new ArgumentException("Parent container should have valid Site", "parentContainer");
			}
			var parentDesigner = host.GetDesigner(parentContainer) as IReportItemCompositeDesigner;
			return Deserialize(parentContainer, parentDesigner);
		}

		public ReportItem Deserialize(IRdlContainer parentContainer, IReportItemCompositeDesigner parentDesigner)
		{
			if (parentContainer == null)
			{
				throw new ArgumentNullException("parentContainer");
			}
			IDesignerHost host;
			if (parentContainer.Site == null || (host = parentContainer.Site.GetService(typeof(IDesignerHost)) as IDesignerHost) == null)
			{
				throw new ArgumentException("Parent container should have valid Site", "parentContainer");
			}
			if (String.IsNullOrEmpty(_serializedData))
			{
				Trace.TraceError("Can't deserialize report item: serialization data is empty");
				return null;
			}
			var item = DeserializeWithoutSiting(host);
			if (item == null)
			{
				return null;
			}
			// Rejects the item if it, or any component nested inside it, fails the parent
			// designer's type check.
			if (!CheckIfCompositeDdesignerCantAcceptItem(item, parentDesigner))
			{
				Trace.TraceError("Composite designer can't accept '{0}'", _objectType);
				return null;
			}
			var designerService = host.GetService(typeof(IARDesignerService)) as IARDesignerService;

			var allowChange = true;
			if (designerService != null)
			{
				// allowChange is passed by reference; if a handler clears it, the item is
				// destroyed and null is returned.
				designerService.OnLayoutChanging(LayoutChangeType.ControlAdd, SelectionType.Control, item.Name, item, null, string.Empty, string.Empty, ref allowChange);
			}
			if (!allowChange)
			{
				Utils.DestroyRecursively(host, item);
				return null;
			}

			var sourceItemsMap = Utils.GetItemsMapForLocalizationResources(_resources, item);
			Utils.SiteReportComponent(host, item);

			Utils.ApplyLocalizationResources(_resources, item, sourceItemsMap);

			if (item == null)
			{
				return null;
			}

			// Types whose check needs a designer are tested here, after siting, using the designer
			// type the host returns for the item. If that test fails, the item is destroyed.
			if (parentDesigner != null && Utils.CanAcceptRequiresDesigner(ObjectType))
			{
				var itemDesigner = (host.GetDesigner(item) as ReportItemDesigner);
				if (itemDesigner == null || !(bool)parentDesigner.CanAccept(itemDesigner.GetType()))
				{
					Trace.TraceError("Composite designer can't accept '{0}'", _objectType.ToString());
					Utils.DestroyRecursively(host, item);
					return null;
				}
			}
			// The item is added to the container only if siting gave it a Site.
			if (item.Site != null)
			{
				parentContainer.ReportItems.Add(item);
			}
			if (designerService != null)
			{
				designerService.OnLayoutChanged(LayoutChangeType.ControlAdd);
			}

			return item;
		}

		/// <summary>
		/// Returns false when the parent designer rejects this type and true otherwise. Types
		/// needing a designer are skipped here, and the check recurses through the Components of
		/// any IReportComponentContainer.
		/// </summary>
		private bool CheckIfCompositeDdesignerCantAcceptItem(object item, IReportItemCompositeDesigner parentDesigner)
		{
			var itemType = item.GetType();
			if (parentDesigner != null && !Utils.CanAcceptRequiresDesigner(itemType) && !(bool)parentDesigner.CanAccept(itemType))
			{
				return false;
			}
			var itemContainer = item as IReportComponentContainer;
			if (itemContainer != null)
			{
				foreach (var innerItem in itemContainer.Components)
				{
					if (!CheckIfCompositeDdesignerCantAcceptItem(innerItem, parentDesigner))
					{
						return false;
					}
				}
			}
			return true;
		}
	}
}
