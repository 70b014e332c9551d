/*
 * Base for named report groups that also act as document map items; a null name becomes empty, the
 * name drives the default data names, and subclasses supply label, label value and custom
 * properties.
 */
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Layout;
namespace GrapeCity.QuaveRen.Rendering
{
	internal abstract class Group : IGroup, IDocumentMapItem
	{
		public string Name { get; private set; }

		/// <summary>
		/// For a group named "Detail" this yields "Detail_Collection"; an empty name yields
		/// "_Collection".
		/// </summary>
		public virtual string DataCollectionName => Name + "_Collection";

		public virtual string DataElementName => Name;

		public virtual PageBreakLocation PageBreak => PageBreakLocation.None;

		public virtual EndSection EndSection => EndSection.PageBreak;

		public virtual bool Hidden => false;

		public virtual string Custom => "";

		public abstract string Label { get; }
		public abstract object LabelValue { get; }
		public abstract CustomPropertyCollection CustomProperties { get; }

		internal Group(string name)
		{
			// name can be null at report element (report item) level
			if (name == null)
				name = "";

			Name = name;
		}
	}
}
