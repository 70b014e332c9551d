/*
 * Attaches a text label to a code element; the label can be changed after construction.
 */
using System;

namespace GrapeCity.QuaveRen.Document.Section
{
	public class LabelAttribute : Attribute
	{
		private string label;

		public string Label
		{
			get
			{
				return label;
			}
			set
			{
				label = value;
			}
		}

		public LabelAttribute(string label)
		{
			this.label = label;
		}
	}
}
