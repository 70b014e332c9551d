/*
 * Rebuilds a ListHeaderInfo from the designer's property-value dictionary by copying thirteen
 * named entries onto a new instance; creation is always reported as supported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Collections;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class ListHeaderInfoConvert : ExpandableObjectConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			ListHeaderInfo instance = new ListHeaderInfo();
			instance.ContentAlignment = (ContentAlignment)propertyValues["ContentAlignment"];
			instance.AllowResize = (bool)propertyValues["AllowResize"];
			instance.BackColor = (Color)propertyValues["BackColor"];
			instance.Clickable = (bool)propertyValues["Clickable"];
			instance.Ellipsis = (bool)propertyValues["Ellipsis"];
			instance.ForeColor = (Color)propertyValues["ForeColor"];
			instance.GradientEffect = (GradientEffect)propertyValues["GradientEffect"];
			// Image is assigned without a cast, so whatever object the dictionary holds, null
			// included, is passed on unchanged.
			instance.Image = propertyValues["Image"];
			instance.ImageTextSpace = (int)propertyValues["ImageTextSpace"];
			instance.SortIndicatorAlignment = (System.Windows.Forms.LeftRightAlignment)propertyValues["SortIndicatorAlignment"];
			// The string cast accepts null, while a missing bool, Color or int entry above fails
			// on unboxing.
			instance.Text = (string)propertyValues["Text"];
			instance.TextAttachAlignment = (AttachAlignment)propertyValues["TextAttachAlignment"];
			instance.TextEffect = (TextEffect)propertyValues["TextEffect"];
			return instance;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}

	}
}
