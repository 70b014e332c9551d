/*
 * Makes a designer-side component whose property-grid properties come from a
 * ShadowPropertyCollection instead of its own reflected members. The constructor infers the shadow
 * properties from the concrete runtime type. RegisterStyles can later site the StyleDesigner under
 * an owner and merge its properties into the same collection. GetProperties builds a descriptor
 * collection from the shadow set and caches it, with one cache for unfiltered calls and one for
 * the latest attribute filter. Setting Site looks for a DesignerActionService and, when one is
 * found, builds the lists returned by ActionLists.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
	using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;


	internal abstract class ReportItemCustomTypeDescriptor : ICustomTypeDescriptor, IComponent
	{
		#region sub types

		/// <summary>
		/// Holds the attribute filter of the last filtered GetProperties call together with its
		/// result, so a repeat call with an equivalent filter can reuse the collection.
		/// </summary>
		internal sealed class FilterCache
		{
			public Attribute[] Attributes;
			public PropertyDescriptorCollection FilteredProperties;

			/// <summary>
			/// Matches only when both arrays are non-null, have the same length and each attribute
			/// matches the one at the same index; order counts, so [A, B] against [B, A] fails
			/// unless A matches B and B matches A.
			/// </summary>
			public bool IsValid(Attribute[] other)
			{
				if (other == null || Attributes == null)
					return false;
				if (Attributes.Length != other.Length)
					return false;

				return !other.Where((t, i) => !Attributes[i].Match(t)).Any();
			}
		}

		#endregion

		/// <summary>
		/// Cached result for calls with no filter, meaning a null or empty attribute array.
		/// </summary>
		private PropertyDescriptorCollection _propCache;

		private FilterCache _filterCache;

		/// <summary>
		/// Source of every descriptor this object exposes; it is seeded from the runtime type and
		/// extended by AddForeignProperties.
		/// </summary>
		private readonly ShadowPropertyCollection _shadowProperties;

		private DesignerActionListCollection _actionLists;

		private ISite _site;

		#region ctor

		protected ReportItemCustomTypeDescriptor()
		{
			_shadowProperties = new ShadowPropertyCollection();
			// GetType() returns the concrete subclass, so the inferred shadow properties belong to
			// the derived designer, not to this abstract base.
			_shadowProperties.InferShadowProperties(GetType());
		}

		#endregion

		#region ICustomTypeDescriptor members

		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			// Descriptors come from the shadow collection, yet the owner reported for each of them
			// is this object.
			return this;
		}

		/// <summary>
		/// Passing true makes TypeDescriptor skip this ICustomTypeDescriptor implementation, which
		/// keeps these delegating calls from looping back into this class.
		/// </summary>
		public virtual AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public virtual string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public virtual string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public virtual TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public virtual EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public virtual PropertyDescriptor GetDefaultProperty()
		{
			return TypeDescriptor.GetDefaultProperty(this, true);
		}

		public virtual object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public virtual EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public virtual EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public virtual PropertyDescriptorCollection GetProperties()
		{
			// Routes through the interface, so an override of the filtered overload also serves
			// this call; null selects the unfiltered cache.
			return ((ICustomTypeDescriptor)this).GetProperties(null);
		}

		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Only the latest filter is cached, so a call with a new filter replaces _filterCache,
			// and alternating two filters rebuilds the collection each time.
			var filtering = attributes != null && attributes.Length > 0;
			var propertiesCache = _propCache;
			var filterCache = _filterCache;

			if (filtering && filterCache != null && filterCache.IsValid(attributes))
				return filterCache.FilteredProperties;
			if (!filtering && propertiesCache != null)
				return propertiesCache;

			// Create a new collection and populate it
			// with PropertyDescriptor objects, possibly
			// filtering using the given attributes.

			var filtered = new PropertyDescriptorCollection(null);
			// With a filter, a descriptor is kept only if its attributes contain every attribute
			// in the array; without one, every shadow descriptor is copied.
			foreach (var descriptor in ShadowProperties.PropertyDescriptors.Where(descriptor => !filtering || descriptor.Attributes.Contains(attributes)))
			{
				filtered.Add(descriptor);
			}

			if (filtering)
			{
				var propertyCache = new FilterCache { Attributes = attributes, FilteredProperties = filtered };
				_filterCache = propertyCache;
			}
			else
				_propCache = filtered;
			return filtered;
		}

		#endregion

		#region Properties

		protected virtual Styles[] StyleProperties
		{
			get { return null; }
		}

		public virtual StyleDesigner StyleDesigner
		{
			get { return null; }
		}

		public virtual ShadowPropertyCollection ShadowProperties
		{
			get { return _shadowProperties; }
		}

		/// <summary>
		/// List of allowed tasks.
		/// </summary>
		public virtual DesignerActionListCollection ActionLists
		{
			get { return _actionLists; }
		}

		#endregion

		#region methods
		/// <summary>
		/// When there is no StyleDesigner, only a trace error is logged. Otherwise the
		/// StyleDesigner is sited under owner with an empty name, and its properties are merged
		/// only when StyleProperties is non-null, which the base getter never is.
		/// </summary>
		protected void RegisterStyles(IComponent owner)
		{
			if (StyleDesigner == null)
			{
				System.Diagnostics.Trace.TraceError("Unable to resolve StyleDesigner");
				return;
			}

			StyleDesigner.Site = new Designers.ItemSite(owner, StyleDesigner, string.Empty);

			if (StyleProperties == null) return;

			GrabProperties(StyleDesigner);
		}

		private void GrabProperties<T>(T item) where T : ItemDesignerBase
		{
			var properties = item.GetProperties().OfType<PropertyDescriptor>();
			AddForeignProperties(item, properties);
		}

		protected virtual void AddForeignProperties<T>(T item, IEnumerable<PropertyDescriptor> properties)
		{
			foreach (var descriptor in properties)
			{
				// Assigning through the indexer means a foreign descriptor whose name matches an
				// existing shadow property replaces it.
				_shadowProperties[descriptor.Name] = descriptor;
			}
		}
		#endregion

		#region IComponent members

		public event EventHandler Disposed;

		public ISite Site
		{
			get { return _site; }
			// Action lists are rebuilt only when a non-null site supplies a DesignerActionService;
			// setting null, or a site without that service, leaves the previous lists in place.
			set
			{
				_site = value;
				if (_site == null)
					return;

				var service = _site.GetService(typeof(DesignerActionService)) as DesignerActionService;
				if (service != null)
					_actionLists = new DesignerActionListCollection(this, service);
			}
		}

		/// <summary>
		/// Only raises Disposed; nothing else is released here.
		/// </summary>
		public void Dispose()
		{
			if (Disposed != null)
			{
				Disposed(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
