using System;
using System.Collections;
using System.Drawing;

using GrapeCity.QuaveRen.Chart.Graphics;
namespace GrapeCity.QuaveRen.Chart.Rendering
{
	/// <summary>
	/// Общий элемент (индикатор, элемент графика, объемные стены и т.п.)
	/// </summary>
	internal class ChartElement2 : IAxis, IMeasurable, IHasLayout
	{
		/// <summary>
		/// Фон
		/// </summary>
		public BorderElement Frame
		{
			// Frame, Border and Items may each be null; every method below checks them before use.
			get
			{
				return frame;
			}
			set
			{
				frame = value;
			}
		}

		private BorderElement frame;

		/// <summary>
		/// Фон, если стиль не задан, иначе адаптер стиля
		/// </summary>
		public RectangleAdjuster Content
		{
			get
			{
				// With no ChartStyle the frame itself acts as the content adjuster. Once a style
				// is set, the style adapter replaces it, and Frame is no longer laid out or drawn
				// through this property.
				if(ChartStyle == null) return Frame;
				return styleAdapter;
			}
		}

		/// <summary>
		/// Рамка
		/// </summary>
		public BackdropElement Border
		{
			get
			{
				return border;
			}
			set
			{
				border = value;
			}
		}

		private BackdropElement border;

		/// <summary>
		/// Контейнер содержимого
		/// </summary>
		public ItemCollection Items
		{
			get
			{
				return items;
			}
			set
			{
				items = value;
			}
		}

		private ItemCollection items;
		
		/// <summary>
		/// Полный размер с учетом рамки
		/// </summary>
		public virtual SizeF ContentSize
		{
			get
			{
				return contentSize;
			}
		}

		private SizeF contentSize = Size.Empty;

		/// <summary>
		/// Рисование содержимого
		/// </summary>
		/// <param name="eng">Графический движок</param>
		protected override void DrawContent(ChartRendererBase eng)
		{
			// Nothing is drawn, not even the border, unless this check passes.
			if(!cio) return;

			if(Border != null)
			{
				Border.ciq(eng);
			}

			if(Items != null)
			{
				// Items for which cmb returns true are collected here and drawn only after all the
				// others, so they end up on top.
				ArrayList timgv = new ArrayList();

				foreach(IAxis timg in Items.fdq)
				{
					// Items with zero or negative width or height are skipped entirely, deferred
					// or not.
					if(timg.cio && ((ChartElement)timg).fcq.Width > 0 && ((ChartElement)timg).fcq.Height > 0)
					{
						if(Items.cmb(timg))
						{
							timgv.Add(timg);
						}
						else
						{
							timg.ciq(eng);
						}
					}
				}
				foreach(IAxis timg in timgv)
				{
					timg.ciq(eng);
				}
			}

			// Content is drawn last, after the border and the items.
			if(Content != null)
			{
				Content.ciq(eng);
			}
		}

		/// <summary>
		/// Размещение элементов
		/// </summary>
		/// <param name="eng">Графический движок</param>
		/// <param name="pt">"Полное" положение</param>
		public override void Layout(ChartRendererBase eng, RectangleF pt)
		{
			if(Content != null)
			{
				// Content is laid out on the full rectangle first. AdjustBounds with true then
				// shrinks pt, so the border and items receive only the inner area. Swapping these
				// steps would place the items over the frame.
				Content.Layout(eng, pt);
				Content.AdjustBounds(ref pt, true);
			}
			if(Border != null)
			{
				Border.Layout(eng, pt);
			}
			cip = pt;
			if(Items != null)
			{
				Items.cly(eng, cip);
			}
		}

		/// <summary>
		/// Определение размеров
		/// </summary>
		/// <param name="eng">Графический движок</param>
		public override void PrepareRender(ChartRendererBase eng)
		{
			SizeF tsz = MeasureContent(eng);
			// The measured size is floored before it is merged with the items' size, for example
			// 10.7 x 3.2 becomes 10 x 3.
			tsz.Width = (float)Math.Floor(tsz.Width);
			tsz.Height = (float)Math.Floor(tsz.Height);

			if(Items != null)
			{
				Items.clz(eng);
				SizeF timgsz = Items.fdr;
				tsz.Width = Math.Max(tsz.Width, timgsz.Width);
				tsz.Height = Math.Max(tsz.Height, timgsz.Height);
			}

			if(Content != null)
			{
				RectangleF tbnd = new RectangleF(new PointF(0, 0), tsz);
				// AdjustBounds with false grows the rectangle outward, so ContentSize includes the
				// content's margins and frame.
				Content.AdjustBounds(ref tbnd, false);
				tsz = tbnd.Size;
			}

			contentSize = tsz;
		}

		/// <summary>
		/// Размер области рисования (основного элемента без учета рамки и пр.)
		/// </summary>
		/// <param name="eng">Графический движок</param>
		/// <returns></returns>
		protected virtual SizeF MeasureContent(ChartRendererBase eng)
		{
			// Default measured size is 10 x 10; subclasses override this.
			return new SizeF(10, 10);
		}
		
		/// <summary>
		/// Возвращает слева и справа от области рисования
		/// </summary>
		public virtual float OffsetX
		{
			get
			{
				// Without items there is no extra offset.
				if(Items != null) return Items.fdt;
				return 0;
			}
		}

		/// <summary>
		/// Возвращает сверху и снизу от области рисования
		/// </summary>
		public virtual float OffsetY
		{
			get
			{
				if(Items != null) return Items.fdu;
				return 0;
			}
		}

		public IItemLayout ChartStyle
		{
			get
			{
				return chartStyle;
			}
			set
			{
				chartStyle = value;
				// A new adapter is created on every assignment, even when the same style is set
				// again.
				if(value != null) styleAdapter = new StyleAdapter(chartStyle);
				else styleAdapter = null;
			}
		}
		private IItemLayout chartStyle;
		private StyleAdapter styleAdapter;
	}
}
