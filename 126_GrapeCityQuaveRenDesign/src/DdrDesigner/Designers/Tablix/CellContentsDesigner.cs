/*
 * Wraps a tablix cell's contents for the designer and exposes its column and row spans. Reads come
 * straight from the model, while writes go through property descriptors that the constructor
 * registers.
 */
using System;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class CellContentsDesigner : ItemDesignerBase, IItemDesigner<CellContents>
	{
		public readonly System.ComponentModel.PropertyDescriptor ColSpanProperty;
		public readonly System.ComponentModel.PropertyDescriptor RowSpanProperty;

		public CellContentsDesigner(CellContents cellContents)
		{
			if (cellContents == null)
			{
				throw new ArgumentException("cellContents");
			}
			Component = cellContents;
			// The spans are registered as not browsable, so they stay out of the property grid
			// while the setters still go through these descriptors.
			ColSpanProperty = AddProperty(cellContents, x => x.ColSpan, System.ComponentModel.BrowsableAttribute.No);
			RowSpanProperty = AddProperty(cellContents, x => x.RowSpan, System.ComponentModel.BrowsableAttribute.No);
		}

		[System.ComponentModel.Browsable(false)]
		public CellContents Component { get; private set; }

		[System.ComponentModel.Browsable(false)]
		public int ColSpan
		{
			get => Component.ColSpan;
			set => ColSpanProperty.SetValue(Component, value);
		}

		[System.ComponentModel.Browsable(false)]
		public int RowSpan
		{
			get => Component.RowSpan;
			set => RowSpanProperty.SetValue(Component, value);
		}
	}
}
