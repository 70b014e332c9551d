/*
 * Holds a plot's overlays, giving each new overlay the first free numbered name and a designer
 * tied to the parent plot.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using GrapeCity.QuaveRen.PageReportModel.DV;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DvChart
{
	internal sealed class OverlayCollection : DesignCollection<Overlay, OverlayDesigner>
	{
		public OverlayCollection(Collection<Overlay> overlays, Plot parent)
		{
			_parent = parent;
			Initialize(overlays);
		}

		private Plot _parent;

		private string _overlayName = "Overlay";

		protected override Overlay CreateItem(Type type)
		{
			var name = _overlayName;
			// Tries Overlay1 up to Overlay(Count+1) and stops at the first name no item has; with
			// items Overlay1 and Overlay2, Count is 2, so Overlay3 is chosen.
			for (int i = 1; i <= Count + 1; i++)
			{
				name = _overlayName + i;
				if (this.All(x => x.Component.Name != name))
					break;
			}

			return new Overlay { Name = name };
		}

		public override OverlayDesigner CreateDesigner(Overlay item)
		{
			return new OverlayDesigner(item, _parent);
		}
	}
}
