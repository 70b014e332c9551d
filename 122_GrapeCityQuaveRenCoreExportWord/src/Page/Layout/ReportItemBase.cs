/*
 * Base layout node for a report item: it copies the item's position and size, keeps a Parent link,
 * and serves either the item's style or a lazily created MutableStyle override.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout
{
	internal abstract class ReportItemBase : LayoutContainer, LayoutItem2
	{
		readonly GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem reportItem;
		LayoutItem2 parent;
		Length left;
		Length top;
		Length width;
		Length height;
		MutableStyle overrideStyle;

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem ReportItem { get { return reportItem; } }
		internal ReportItemBase(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IReportItem item)
		{
			reportItem = item;
			if (item == null)
			{
				return;
			}

			Top = item.Top;

			Height = item.Height;

			Left = item.Left;

			Width = item.Width;

			// Widens the copied width by whatever StyleExtensions2.GetActualSideBorderWidth
			// returns for the item's style.
			Width += StyleExtensions2.GetActualSideBorderWidth( item.Style );
		}

		#region LayoutItem2 Members

		public LayoutItem2 Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}

		public GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle Style
		{
			get
			{
				GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style = overrideStyle;
				return style ?? reportItem.Style;
			}
		}

		public Length Left
		{
			get
			{
				return left;
			}
			set
			{
				left = value;
			}
		}

		public Length Top
		{
			get
			{
				return top;
			}
			set
			{
				top = value;
			}
		}

		public Length Width
		{
			get
			{
				if ( reportItem != null )
				{
					if ( reportItem.Width.IsUndefined )
					{
						if ( Parent != null )
						{
							// When the item's width is undefined, the stored width is ignored and
							// the span to the parent's right edge is used: a parent width of 100pt
							// with Left 20pt gives 80pt.
							return Parent.Width - Left;
						}
					}
				}
				return width;
			}
			set
			{
				width = value;
			}
		}

		public Length Height
		{
			get
			{
				if ( reportItem != null && reportItem.Height.IsUndefined )
				{
					if ( Parent != null )
					{
						return Parent.Height - Top;
					}
				}
				return height;
			}
			set
			{
				height = value;
			}
		}
		#endregion
		public MutableStyle OverrideStyle()
		{
			// Created on the first call from the item's style and then cached; after that Style
			// returns this object, so overrides such as ItemWrapper's TextIndent take effect.
			return overrideStyle ?? (overrideStyle = new MutableStyle( reportItem.Style ));
		}

		public override string ToString()
		{
			if ( reportItem != null && !string.IsNullOrEmpty( reportItem.Name ) )
			{
				return reportItem.Name;
			}
			return base.ToString();
		}
	}
}
