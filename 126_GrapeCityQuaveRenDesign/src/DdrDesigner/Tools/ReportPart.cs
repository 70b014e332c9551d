/*
 * Gives report items a property-grid-facing type descriptor, turns report items into named report
 * parts, and edits sub-item fonts through a modal dialog. ReportItemCustomTypeDescriptor reports
 * its ShadowPropertyCollection as its property set, caching the results. It can pull a
 * StyleDesigner's properties into that collection once the designer is sited. ReportPartUtils
 * picks a size mode by item type and a name not already used by existing parts. The font editor
 * finds a descriptor for the edited instance and hands it to a FontEditorForm.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Rdl.Tools;
using rm = GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	/// <summary>
	/// Base descriptor and component for designer-side report items; the property grid sees only
	/// shadow properties, with other descriptor queries delegated to the default TypeDescriptor.
	/// </summary>
	internal abstract class ReportItemCustomTypeDescriptor : ICustomTypeDescriptor, IComponent
	{
		/// <summary>
		/// Unfiltered property set, built on the first GetProperties call without attributes and
		/// returned as-is afterwards.
		/// </summary>
		private PropertyDescriptorCollection _propCache;
		/// <summary>
		/// Holds only the most recent filtered query; a different attribute filter replaces it.
		/// </summary>
		private FilterCache _filterCache;
		private readonly ShadowPropertyCollection _shadowProperties;
		private GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListCollection _actionLists;

		protected ReportItemCustomTypeDescriptor()
		{
			_shadowProperties = new ShadowPropertyCollection();
			// Seeds the shadow collection from the runtime type, so derived classes get their own
			// properties from the start.
			_shadowProperties.InferShadowProperties(GetType());
		}

		public virtual object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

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
			return GetProperties(null);
		}

		public virtual PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			// Null and an empty array both count as no filter and share the unfiltered cache.
			bool filtering = attributes != null && attributes.Length > 0;

			if (!filtering && _propCache != null)
			{
				return _propCache;
			}

			FilterCache cache = _filterCache;
			if (filtering && cache != null && cache.IsValid(attributes))
			{
				return cache.FilteredProperties;
			}

			var filteredProperties = new PropertyDescriptorCollection(null);

			// A descriptor passes the filter only when its attributes contain every requested
			// attribute.
			foreach (PropertyDescriptor descriptor in ShadowProperties.PropertyDescriptors.Where(descriptor => !filtering || descriptor.Attributes.Contains(attributes)))
			{
				filteredProperties.Add(descriptor);
			}

			// The fresh result goes into the cache matching the query kind, so repeating the same
			// query skips the scan.
			if (filtering)
			{
				cache = new FilterCache {Attributes = attributes, FilteredProperties = filteredProperties};
				_filterCache = cache;
			}
			else
			{
				_propCache = filteredProperties;
			}

			return filteredProperties;
		}

		internal sealed class FilterCache
		{
			public Attribute[] Attributes;
			public PropertyDescriptorCollection FilteredProperties;

			/// <summary>
			/// Matches position by position with Attribute.Match. For example, [Browsable(true),
			/// Category("x")] does not hit a cache built from [Category("x"), Browsable(true)], and
			/// the scan runs again.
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

		/// <summary>
		/// Null here makes RegisterStyles site the StyleDesigner but skip copying its properties.
		/// </summary>
		protected virtual Styles[] StyleProperties
		{
			get
			{
				return null;
			}
		}

		private EventHandler disposed;

		public event EventHandler Disposed
		{
			// Lock-free subscribe: the combined delegate is stored only if the field still holds
			// the value read, otherwise the loop retries with the newer value, so concurrent adds
			// are not lost.
			add
			{
				EventHandler old;
				EventHandler cur = disposed;
				do
				{
					old = cur;
					EventHandler combined = (EventHandler)Delegate.Combine(old, value);
					cur = System.Threading.Interlocked.CompareExchange(ref disposed, combined, old);
				} while (cur != old);
			}
			remove
			{
				// Same compare-exchange retry as add, so a concurrent subscribe is not overwritten
				// by this removal.
				EventHandler old;
				EventHandler cur = disposed;
				do
				{
					old = cur;
					EventHandler removed = (EventHandler)Delegate.Remove(old, value);
					cur = System.Threading.Interlocked.CompareExchange(ref disposed, removed, old);
				} while (cur != old);
			}
		}

		public virtual StyleDesigner StyleDesigner
		{
			get
			{
				return null;
			}
		}

		private ISite _site;
		public ISite Site
		{
			get
			{
				return _site;
			}
			set
			{
				this._site = value;
				// Clearing the site stops here, so action lists created for an earlier site are
				// kept.
				if (_site == null)
					return;
				var designerActionService = _site.GetService(typeof(GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService)) as GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionService;
				// Action lists exist only when the site offers a DesignerActionService; otherwise
				// ActionLists stays as it was, null on a never-sited item.
				if (designerActionService != null)
					_actionLists = new GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListCollection(this, designerActionService);
			}
		}

		/// <summary>
		/// Gets a collection of additional properties that are to be attached
		/// to the CustomTypeDescriptor for the item.
		/// </summary>
		public virtual ShadowPropertyCollection ShadowProperties 
		{ 
			get => _shadowProperties;
		}

		/// <summary>
		/// Gets a collection of item related designer actions.
		/// </summary>
		public virtual GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionListCollection ActionLists
		{
			get => _actionLists;
		}

		/// <summary>
		/// Registers the designer (mainly StyleDesigner) with the site (this component as the Owner and the StyleDesigner
		/// itself) and brings the properties of StyleDesigner into the component descriptor directly.
		/// </summary>
		/// <param name="owner">The owner component.</param>
		protected void RegisterStyles(IComponent owner)
		{
			// Without a style designer there is nothing to site or merge.
			if (StyleDesigner == null)
				return;
			// The ItemSite ties the StyleDesigner to the owner component and gives it an empty
			// name.
			StyleDesigner.Site = new ItemSite(owner, StyleDesigner, string.Empty);
			if (StyleProperties == null)
				return;
			GrabProperties(StyleDesigner);
		}

		private void GrabProperties<T>(T item) where T : GrapeCity.QuaveRen.Design.DdrDesigner.Designers.ItemDesignerBase
		{
			// Takes the designer's full unfiltered property set.
			var properties = item.GetProperties().OfType<PropertyDescriptor>();
			AddForeignProperties(item, properties);
		}

		/// <summary>
		/// Forces the specified properties into the component descriptor directly.
		/// </summary>
		/// <param name="item">Designer.</param>
		/// <param name="properties">Code properties.</param>
		protected virtual void AddForeignProperties<T>(T item, IEnumerable<PropertyDescriptor> properties)
		{ 
			// Stored by descriptor name into the same collection GetProperties reads.
			foreach (var descriptor in properties)
				_shadowProperties[descriptor.Name] = descriptor;
		}

		public void Dispose()
		{
			// Raises Disposed with this item as sender; nothing else is released here.
			if (disposed != null)
				disposed(this, EventArgs.Empty);
		}
	}

	internal static class ReportPartUtils
	{
		internal const string ReportItemPrefix = "ReportItem";

		/// <summary>
		/// Builds a part that points at the item by name, uses the item name as the display name,
		/// and gets a unique part name.
		/// </summary>
		internal static rm.ReportPart ConvertReportItemToReportPart(rm.ReportItem item, rm.ReportPartsCollection existingReportParts)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (existingReportParts == null)
				throw new ArgumentNullException("existingReportParts");

			return new rm.ReportPart
			{
				SizeMode = GetSizeMode(item),
				ReportItemName = item.Name,
				DisplayName = item.Name,
				Name = CreateReportPartName(item, existingReportParts)
			};
		}

		/// <summary>
		/// Data regions, containers, lines and subreports size themselves (AutoSize); fixed-content
		/// items such as text boxes, images, charts and maps fill the part (Fill). Any unlisted
		/// type throws ArgumentException.
		/// </summary>
		private static rm.ReportPartSizeMode GetSizeMode(rm.ReportItem item)
		{
			if (item is rm.Table)
				return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.Tablix)
				return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.List)
				return rm.ReportPartSizeMode.AutoSize;

			if (item is rm.TableOfContents) return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.Matrix) return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.Line) return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.BandedList) return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.Container) return rm.ReportPartSizeMode.AutoSize;
			if (item is rm.Subreport) return rm.ReportPartSizeMode.AutoSize;

			if (item is rm.TextBox || item is rm.CheckBox || item is rm.Shape || item is rm.Image ||
					item is rm.Chart || item is rm.DV.Chart || item is rm.Map)
				return rm.ReportPartSizeMode.Fill;

			// Custom items are classified by their report item type name instead of their CLR
			// type.
			if (item is rm.CustomReportItem custItem)
			{
				string name = custItem.GetReportItemTypeName();

				switch (name)
				{
					case "BandedList":
						return rm.ReportPartSizeMode.AutoSize;
					case "FormattedText":
					case "Calendar":
					case "InputField":
					case "Sparkline":
					case "Barcode":
					case "Bullet":
						return rm.ReportPartSizeMode.Fill;
					default:
						throw new ArgumentException(string.Format("The SizeMode is not defined for the given item of type {0} with name {1}", item.GetType(), name), "item");
				}
			}

			throw new ArgumentException(string.Format("The SizeMode is not defined for the given item of type {0}", item.GetType()), "item");
		}

		internal static string CreateReportPartName(rm.ReportItem item, rm.ReportPartsCollection collection)
		{
			if (item == null)
				throw new ArgumentNullException("item");
			if (collection == null)
				throw new ArgumentNullException("collection");

			// Base name is the item name plus "_ReportItem".
			string name = item.Name + "_" + ReportPartUtils.ReportItemPrefix;
			short seqCount = 0;
			string candidate = name;
			// Names are compared case-insensitively with the invariant culture. For example, if
			// "Table1_ReportItem" and "table1_reportitem_1" both exist, the loop returns
			// "Table1_ReportItem_2".
			while (collection.Any(reportPart => string.Compare(reportPart.Name, candidate, true, System.Globalization.CultureInfo.InvariantCulture) == 0))
			{
				seqCount++;
				candidate = name + string.Format("_{0}", seqCount);
			}
			return candidate;
		}
	}

	/// <summary>
	/// Modal editor that opens FontEditorForm for the edited instance.
	/// </summary>
	internal sealed class SubItemFontUITypeEditor : UITypeEditor
	{
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			// Each missing prerequisite (context, provider, editor service, UI service, instance)
			// falls back to the base editor without showing the dialog.
			if (context == null)
				return base.EditValue(context, provider, value);

			if (provider == null)
				return base.EditValue(context, provider, value);

			IWindowsFormsEditorService editor = provider.GetService(typeof(IWindowsFormsEditorService)) as IWindowsFormsEditorService;
			if (editor == null)
				return base.EditValue(context, provider, value);
			
			IUIService uiService = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IUIService), context) as IUIService;
			if (uiService == null)
				return base.EditValue(context, provider, value);

			if (context.Instance == null)
				return base.EditValue(context, provider, value);

			// An instance that is itself a custom type descriptor is used directly; otherwise the
			// component designer's StyleDesigner is tried, and if neither is found the form gets
			// only the context.
			var descriptor = context.Instance as ICustomTypeDescriptor ?? GetStyleDesigner(context);
			var form = (descriptor != null) ? new FontEditorForm(context, descriptor) : new FontEditorForm(context);

			uiService.ShowDialog(form);
			// The base call returns the value passed in, so the dialog makes its changes through
			// the descriptor or context, not through this return value.
			return base.EditValue(context, provider, value);
		}

		private static StyleDesigner GetStyleDesigner(ITypeDescriptorContext context)
		{
			// Only report components are looked up in the designer host, and only a
			// ReportComponentDesigner supplies a StyleDesigner.
			if (context.Instance is rm.ReportComponent component)
			{
				var host = DesignerHelpers.GetServiceFromTypeDescriptorContext(typeof(IDesignerHost), context) as IDesignerHost;
				var designer = host?.GetDesigner(component) as ReportComponentDesigner;
				return designer?.StyleDesigner;
			}

			return null;
		}
	}
}
