/*
 * Wraps a report Action so a designer can edit it as properties: bookmark link, hyperlink,
 * drillthrough target and an action Type. The constructor infers Type from whichever target is
 * filled. Setting a new Type clears every target and replaces the drillthrough designer.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	/// <exclude />
	[TypeConverter(typeof(ActionConverter))]
	internal sealed class ActionDesigner : ItemDesignerBase<Action>, IReportItemChild
	{
		internal const string Prefix = "PlotAction";
		private ActionType _type;

		public ActionDesigner(Action action, ReportItem parent) : base(action)
		{
			Parent = parent;
			BookmarkLink = ComponentProperty(m => m.BookmarkLink, Prefix, Categories.Common);
			Hyperlink = ComponentProperty(m => m.Hyperlink, Prefix, Categories.Common);
			Drillthrough = new DrillthroughDesigner(action.Drillthrough, parent);
			DrillthroughProp = AddProperty(this, x => x.Drillthrough, Prefix, Categories.Common);
			AddProperty(this, x => x.Type, Prefix);

			// Checks in the order bookmark, hyperlink, drillthrough report name, so if both a
			// bookmark and a hyperlink are set, Type starts as Bookmark.
			_type = !action.BookmarkLink.IsEmptyString ? ActionType.Bookmark :
				!action.Hyperlink.IsEmptyString ? ActionType.Hyperlink :
				!action.Drillthrough.ReportName.IsEmptyString ? ActionType.Drillthrough : ActionType.None;
		}

		public ReportItem Parent { get; }

		public DrillthroughDesigner Drillthrough { get; private set; }

		public PropertyDescriptor DrillthroughProp { get; }

		public PropertyDescriptor BookmarkLink { get; }

		public PropertyDescriptor Hyperlink { get; }

		[RefreshProperties(RefreshProperties.All)]
		[DefaultValue(ActionType.None)]
		public ActionType Type
		{
			get => _type;
			set
			{
				// Reassigning the current type is ignored, so existing targets survive.
				if (_type != value)
				{
					_type = value;
					BookmarkLink.SetValue(Component.BookmarkLink, ExpressionInfo.EmptyString);
					Hyperlink.SetValue(Component.Hyperlink, ExpressionInfo.EmptyString);
					Component.Drillthrough.ReportName = ExpressionInfo.EmptyString;
					Component.Drillthrough.Parameters.Clear();
					// A new designer wraps the cleared drillthrough, so editors show the emptied
					// report name and parameters.
					var drillthroughDesigner = new DrillthroughDesigner(Component.Drillthrough, Parent);
					Drillthrough = drillthroughDesigner;
					// The lambda reads Drillthrough each time it runs, so it returns the designer
					// assigned just above.
					SetSite(DrillthroughProp, () => Drillthrough);
				}
			}
		}

		public override string ToString()
		{
			// None shows as empty text and any other type shows its enum name.
			return Type switch
			{
				ActionType.None => string.Empty,
				_ => Type.ToString(),
			};
		}
	}
}
