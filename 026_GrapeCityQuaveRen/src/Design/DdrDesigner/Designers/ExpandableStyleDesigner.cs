/*
 * Base for designers that expose part of a Style as expandable properties. It holds the style,
 * hides StyleName and ParentStyle, and maps each property to a parent member name and a style
 * member name that subclasses can override.
 */
using System;
using System.Linq.Expressions;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	internal abstract class ExpandableStyleDesigner : ItemDesignerBase, IMappedStyleDesigner
	{
		protected readonly Style Style;

		protected ExpandableStyleDesigner(Style style)
		{
			// Checked before anything else, since subclasses read Style in their constructor
			// bodies.
			if (style == null)
			{
				throw new ArgumentNullException("style");
			}

			Style = style;
			AddProperty<Style>(style, s => s.StyleName, Attributes.Get<bool, BrowsableAttribute>(false));
			AddProperty<Style>(style, s => s.ParentStyle, Attributes.Get<bool, BrowsableAttribute>(false));
		}

		public virtual string StyleParentPropertyName
		{
			get { return null; }
		}

		public virtual string StylePropertyName(string propertyName)
		{
			return propertyName;
		}

		public string GetParentPropertyName(PropertyDescriptor b)
		{
			return StyleParentPropertyName;
		}

		public string GetPropertyName(PropertyDescriptor prop)
		{
			return StylePropertyName(prop.Name);
		}
	}
}
