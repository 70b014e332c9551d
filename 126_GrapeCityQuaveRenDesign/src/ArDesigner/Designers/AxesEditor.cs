/*
 * A collection editor for chart axes. It blocks removing Axis items, offers only CustomAxis for
 * new items, and tears down Item instances when they are destroyed.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Chart;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
	internal sealed class AxesEditor : ComponentlessCollectionEditor
	{
		public AxesEditor(Type type)
			: base(type)
		{
		}

		protected override bool CanRemoveInstance(object value)
		{
			// The "is" test also matches subclasses of Axis, so no instance of any Axis-derived
			// type can be removed here.
			return !(value is Axis);
		}

		protected override Type[] CreateNewItemTypes()
		{
			return new[] { typeof(CustomAxis) };
		}

		protected override void DestroyInstance(object instance)
		{
			base.DestroyInstance(instance);
			// Only Item instances get the extra Destroy(false) call after base cleanup; anything
			// else gets only the base cleanup.
			var item = instance as Item;
			if (item != null)
				item.Destroy(false);
		}

	}
}
