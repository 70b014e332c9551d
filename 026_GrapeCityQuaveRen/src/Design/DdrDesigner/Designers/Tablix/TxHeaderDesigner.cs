/*
 * Exposes a tablix header to the designer: its cell contents as a sub-designer, and its size as a
 * stored, hidden property descriptor that SetSize writes through.
 */
using System.ComponentModel;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	// ReSharper disable once InconsistentNaming
	internal sealed class TxHeaderDesigner : ItemDesignerBase, IItemDesigner<TablixHeader>
	{
		public TxHeaderDesigner(TablixHeader tablixHeader)
		{
			// A null header raises ArgumentException rather than ArgumentNullException.
			if (tablixHeader == null)
				throw new System.ArgumentException("tablixHeader");
			Component = tablixHeader;
			CellContents = new CellContentsDesigner(tablixHeader.CellContents);
			// SetSize writes through this descriptor instead of assigning TablixHeader.Size
			// directly.
			SizeProperty = AddProperty(tablixHeader, x => x.Size, BrowsableAttribute.No);
			AddProperty(this, x => x.CellContents, BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged => true;

		public void SetSize(Length size)
		{
			SizeProperty.SetValue(Component, size);
		}
		[Browsable(false)]
		public TablixHeader Component { get; private set; }

		public CellContentsDesigner CellContents { get; private set; }

		public readonly System.ComponentModel.PropertyDescriptor SizeProperty;
	}
}
