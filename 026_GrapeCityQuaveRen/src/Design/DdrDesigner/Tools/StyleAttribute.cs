/*
 * Tags a field with a Styles value, and AllowMultiple lets one field carry several of them.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
	[AttributeUsage(AttributeTargets.Field,Inherited = false,AllowMultiple = true)]
	public sealed class StyleAttribute:Attribute
	{
		private Styles style;
		public StyleAttribute(Styles style)
		{
			this.style = style;
		}

		public Styles Style
		{
			get { return style; }
			set { style = value; }
		}

	}
}
