/*
 * Presents a tablix corner cell to the designer. Its contents are exposed as a
 * CellContentsDesigner under a hidden property. A hidden descriptor for the model's CellContents
 * is used both for writes by SetCellContents and for change subscription. On each change the
 * handler rebuilds the wrapper, or clears it to null, so CellContents follows the model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxCornerCellDesigner : ItemDesignerBase, IItemDesigner<TablixCornerCell>
	{
		public TxCornerCellDesigner(TablixCornerCell tablixCornerCell)
		{
			if (tablixCornerCell == null)
			{
				throw new ArgumentException("tablixCornerCell");
			}
			Component = tablixCornerCell;

			var contents = tablixCornerCell.CellContents;
			CellContents = contents != null ? new CellContentsDesigner(contents) : null;
			this.AddProperty(this, x => x.CellContents, BrowsableAttribute.No);

			ComponentCellContentsProperty = this.AddProperty(tablixCornerCell, c => c.CellContents, BrowsableAttribute.No);
			ComponentCellContentsProperty.AddValueChanged(Component, ComponentCellContentsPropertyChanged);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixCornerCell Component { get; private set; }

		public CellContentsDesigner CellContents { get; private set; }
		/// <summary>
		/// Because this is a public field, assigning another descriptor would leave the change
		/// handler attached to the one subscribed in the constructor.
		/// </summary>
		public PropertyDescriptor ComponentCellContentsProperty;

		public void SetCellContents(CellContents cellContents)
		{
			ComponentCellContentsProperty.SetValue(Component, cellContents);
		}

		private void ComponentCellContentsPropertyChanged(object sender, EventArgs e)
		{
			CellContents = Component.CellContents != null ? new CellContentsDesigner(Component.CellContents) : null;
		}
	}
}
