/*
 * Wraps a tablix cell's contents for the designer and exposes its column and row span as hidden
 * properties. Reads come straight from the wrapped contents, while writes go through property
 * descriptors registered in the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.Enterprise.Data.DataEngine;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class CellContentsDesigner : ItemDesignerBase, IItemDesigner<CellContents>
	{
		public CellContentsDesigner(CellContents cellContents)
		{
			// A null argument raises ArgumentException before any descriptor is registered.
			if (cellContents == null)
				throw new ArgumentException(nameof(cellContents));
			Component = cellContents;
			ColSpanProperty = AddProperty(cellContents, x => x.ColSpan, BrowsableAttribute.No);
			RowSpanProperty = AddProperty(cellContents, x => x.RowSpan, BrowsableAttribute.No);
		}

		[Browsable(false)]
		public CellContents Component { get; private set; }

		#region ColSpan / RowSpan

		public readonly PropertyDescriptor ColSpanProperty;

		public readonly PropertyDescriptor RowSpanProperty;

		[Browsable (false)]
		public int ColSpan
		{
			get { return Component.ColSpan; }
			// Setting goes through ColSpanProperty rather than assigning Component.ColSpan, so
			// every edit uses the descriptor built in the constructor; RowSpan below works the
			// same way.
			set { ColSpanProperty.SetValue(Component, value); }
		}

		[Browsable(false)]
		public int RowSpan
		{
			get { return Component.RowSpan; }
			set { RowSpanProperty.SetValue(Component, value); }
		}

		#endregion
	}
}
