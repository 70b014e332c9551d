/*
 * Rebuilds a GradientEffect from the designer's property-value dictionary by copying Direction,
 * EndColor, StartColor and Style onto a new instance; creation is always reported as supported.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
	internal class GradientEffectConverter : ExpandableObjectConverter
	{
		public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
		{
			// Each entry is cast to its exact type, so a missing or mistyped color entry throws
			// instead of falling back to a default.
			GradientEffect instance = new GradientEffect();
			instance.Direction = (GradientDirection)propertyValues["Direction"];
			instance.EndColor = (Color)propertyValues["EndColor"];
			instance.StartColor = (Color)propertyValues["StartColor"];
			instance.Style = (GradientStyle)propertyValues["Style"];
			return instance;
		}

		public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
		{
			return true;
		}
	}
}
