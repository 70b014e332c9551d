/*
 * Wraps a model TablixRow for the designer. Its cells become a TxBodyCellCollection sited on the
 * row under the name Cells, giving the nesting body, rows, cells. Height is reached through a
 * hidden descriptor, which SetHeight writes through.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyRowDesigner : ItemDesignerBase, IItemDesigner<TablixRow>
	{
		public TxBodyRowDesigner(TablixRow tablixBodyRow)
		{
			if (tablixBodyRow == null)
			{
				throw new ArgumentException("tablixBodyRow");
			}
			Component = tablixBodyRow;

			// As in the body designer, the lambda reads this row designer's current Site whenever
			// it is called.
			Cells = new TxBodyCellCollection(tablixBodyRow.TablixCells, new ItemSite(() => Site, tablixBodyRow, "Cells"));
			HeightProperty = this.AddProperty(tablixBodyRow, t => t.Height, BrowsableAttribute.No);
			this.AddProperty(this, x => x.Cells, BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixRow Component { get; private set; }

		public TxBodyCellCollection Cells { get; private set; }

		public PropertyDescriptor HeightProperty { get; private set; }

		public void SetHeight(Length height)
		{
			HeightProperty.SetValue(Component, height);
		}
	}
}
