/*
 * Shared base for dockable map sub-item designers: it creates location and action sub-designers
 * and registers hidden, z-index, tooltip, action and location properties in their categories.
 * Subclasses choose whether to pass a SizeDesigner.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal abstract class DockableSubItemDesigner : SubItemDesigner
	{
		/// <summary>
		/// Hides the base RomObject with a typed view. The cast throws InvalidCastException if the
		/// base value is not a MapDockableSubItem.
		/// </summary>
		internal new MapDockableSubItem RomObject => (MapDockableSubItem)base.RomObject;

		protected DockableSubItemDesigner(MapDockableSubItem item) :
			this(item, null)
		{
		}

		protected DockableSubItemDesigner(MapDockableSubItem item, SizeDesigner sizeDesigner) :
			base(item, sizeDesigner)
		{
			Location = new MapLocationDesigner(item);
			Action = new ActionDesigner(item, "ActionInfo");

			HiddenProperty = AddProperty(item, d => d.Hidden, Categories.Appearance);
			ZIndexProperty = AddProperty(item, d => d.ZIndex, Categories.Layout);
			TooltipProperty = AddProperty(item, d => d.ToolTip, Categories.Misc);
			// Attaching the base TypeConverter overrides any converter declared for
			// ActionDesigner, and the base class reports no sub-properties to the grid.
			ActionProperty = AddProperty(this, p => p.Action, Categories.Misc, new TypeConverterAttribute(typeof(TypeConverter)));
			LocationProperty = AddProperty(this, d => d.Location, Categories.Layout);
		}

		public MapLocationDesigner Location { get; private set; }

		/// <summary>
		/// Gets a <see cref="ActionDesigner"/> designer for the item
		/// </summary>
		public ActionDesigner Action { get; private set; }

		public PropertyDescriptor HiddenProperty { get; private set; }

		public PropertyDescriptor ZIndexProperty { get; private set; }

		public PropertyDescriptor TooltipProperty { get; private set; }

		public PropertyDescriptor ActionProperty { get; private set; }

		public PropertyDescriptor LocationProperty { get; private set; }
	}
}
