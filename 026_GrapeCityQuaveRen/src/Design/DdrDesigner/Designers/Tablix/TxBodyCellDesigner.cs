/*
 * Presents a tablix body cell to the designer. Its contents are wrapped in a CellContentsDesigner
 * and exposed as a hidden property, and AutoMergeMode is shown in the Layout category with a
 * localized name and description. A hidden descriptor for the model's CellContents is subscribed
 * to in the constructor. Each value change rebuilds the wrapper, or sets it to null when the
 * contents are removed, so CellContents follows the model.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Common;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyCellDesigner : ItemDesignerBase, IItemDesigner<TablixCell>
	{
		public TxBodyCellDesigner(TablixCell tablixBodyCell)
		{
			if (tablixBodyCell == null)
			{
				throw new ArgumentException("tablixBodyCell");
			}
			Component = tablixBodyCell;

			var contents = tablixBodyCell.CellContents;
			CellContents = contents != null ? new CellContentsDesigner(contents) : null;
			this.AddProperty(this, x => x.CellContents, BrowsableAttribute.No);

			AutoMergeProperty =
				this.AddProperty(Component, c => c.AutoMergeMode, Categories.Layout,
					new DescriptionAttribute(CommonResources.PropertyAutoMergeModeDescription),
					new DisplayNameAttribute(CommonResources.PropertyAutoMergeMode),
					Attributes.Get<object, DefaultValueAttribute>(false));

			ComponentCellContentsProperty = this.AddProperty(tablixBodyCell, c => c.CellContents, BrowsableAttribute.No);
			ComponentCellContentsProperty.AddValueChanged(Component, ComponentCellContentsPropertyChanged);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixCell Component { get; private set; }

		public CellContentsDesigner CellContents { get; private set; }
		public PropertyDescriptor ComponentCellContentsProperty { get; private set; }

		public PropertyDescriptor AutoMergeProperty { get; private set; }

		/// <summary>
		/// A new wrapper is built instead of updating the old one, so a reference taken earlier
		/// from CellContents still points at the previous wrapper.
		/// </summary>
		private void ComponentCellContentsPropertyChanged(object sender, EventArgs e)
		{
			CellContents = Component.CellContents != null ? new CellContentsDesigner(Component.CellContents) : null;
		}
	}
}
