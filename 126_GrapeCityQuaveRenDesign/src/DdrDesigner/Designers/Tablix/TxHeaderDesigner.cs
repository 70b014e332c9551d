/*
 * Wraps a TablixHeader for the designer, exposing its cell contents through a nested designer and
 * its Size through a registered property descriptor that SetSize writes through.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxHeaderDesigner : ItemDesignerBase, IItemDesigner<TablixHeader>
	{
		public readonly PropertyDescriptor SizeProperty;

		public TxHeaderDesigner(TablixHeader tablixHeader)
		{
			// A null header is rejected before any state is set.
			if (tablixHeader == null) throw new ArgumentException("tablixHeader");
			Component = tablixHeader;
			//cellContents
			CellContents = new CellContentsDesigner(tablixHeader.CellContents);

			// Both properties are registered as non-browsable, so they stay out of the property
			// grid.
			SizeProperty = this.AddProperty(tablixHeader, x => x.Size, new Attribute[] { BrowsableAttribute.No });
			this.AddProperty(this, x => x.CellContents, new Attribute[] { BrowsableAttribute.No });
		}

		public override bool SkipComponentChanged => true;

		public void SetSize(Length size)
		{
			// Writes through the descriptor rather than assigning Component.Size directly.
			SizeProperty.SetValue(Component, size);
		}

		[Browsable(false)]
		public TablixHeader Component { get; private set; }

		public CellContentsDesigner CellContents { get; private set; }
	}
}
