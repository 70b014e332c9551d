/*
 * Wraps a model TablixColumn for the designer and reaches its Width through a property descriptor
 * hidden from the property grid. SetWidth goes through that descriptor's SetValue rather than
 * assigning Width directly.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;

using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Tablix
{
	internal sealed class TxBodyColumnDesigner : ItemDesignerBase, IItemDesigner<TablixColumn>
	{
		public TxBodyColumnDesigner(TablixColumn tablixBodyColumn)
		{
			if (tablixBodyColumn == null)
			{
				throw new ArgumentException("tablixBodyColumn");
			}
			Component = tablixBodyColumn;

			WidthProperty = this.AddProperty(tablixBodyColumn, t => t.Width, BrowsableAttribute.No);
		}

		public override bool SkipComponentChanged
		{
			get { return true; }
		}

		[Browsable(false)]
		public TablixColumn Component { get; private set; }

		public PropertyDescriptor WidthProperty { get; private set; }

		public void SetWidth(Length width)
		{
			WidthProperty.SetValue(Component, width);
		}
	}
}
