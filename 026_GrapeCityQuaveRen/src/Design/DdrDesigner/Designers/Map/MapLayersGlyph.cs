using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.Resources;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	/// <summary>
	/// The map's layers panel: a band under the map, shown with the view controls (MapViewGlyph) while the map is
	/// active, listing the map's layers by kind and name. A click on a layer selects it (MapUi.SelectedItem, which the
	/// layer commands and the smart panel follow), a click beside the layers clears that choice; the right button
	/// opens the layers context menu (add, delete, layer data, embed). Written from MapUi, its creator, on the
	/// pattern of MapViewGlyph and the chart's data adorners.
	/// </summary>
	internal class MapLayersGlyph : Glyph
	{
		private static readonly int BorderWidth = ConversionService.ToDisplayWidthUnscaled(new Length("3pt"));
		private static readonly Pen BorderPen = new Pen(new SolidBrush(Color.FromKnownColor(KnownColor.Control)), BorderWidth);
		private static readonly Brush BackgroundBrush = new SolidBrush(Color.FromKnownColor(KnownColor.Window));
		private static readonly Pen SelectedPen = new Pen(Color.FromKnownColor(KnownColor.Highlight));
		private const int Height = 24;
		private const int Padding = 4;
		private const int IconSize = 16;

		private readonly MapUi _mapUi;
		// The item areas of the last paint, which hit testing reuses.
		private readonly List<KeyValuePair<Rectangle, LayerDesigner>> _items = new List<KeyValuePair<Rectangle, LayerDesigner>>();

		public MapLayersGlyph(MapUi mapUi)
			: base(new MapLayersGlyphBehavior())
		{
			_mapUi = mapUi;
		}

		public override IComponent Component
		{
			get { return _mapUi.Designer.Component; }
		}

		public override Control ComponentDesigner
		{
			get { return _mapUi.Designer; }
		}

		public override Guid UIContext
		{
			get { return CommandConstants.MapLayersAdornerUIContext; }
		}

		public override Rectangle Bounds
		{
			get
			{
				if (_mapUi.Designer == null)
				{
					return new Rectangle();
				}
				var designerBounds = Utils.GetClientRectangle(_mapUi.Designer);
				return new Rectangle(designerBounds.Left, designerBounds.Bottom, designerBounds.Width, Height);
			}
		}

		public override Cursor GetHitTest(Point point)
		{
			return Bounds.Contains(point) ? Behavior.Cursor : null;
		}

		internal override object GetObjectAtPoint(Point point)
		{
			var item = _items.FirstOrDefault(x => x.Key.Contains(point));
			_mapUi.SelectedItem = item.Value;
			return Component;
		}

		public override void Paint(PaintEventArgs pe)
		{
			var bounds = Bounds;
			pe.Graphics.DrawRectangle(BorderPen, bounds);
			bounds.Inflate(-BorderWidth / 2, -BorderWidth / 2);
			pe.Graphics.FillRectangle(BackgroundBrush, bounds);
			_items.Clear();

			var font = Control.DefaultFont;
			var layers = _mapUi.Designer.Layers.Where(x => x != null).ToList();
			using (var textFormat = new StringFormat(StringFormatFlags.NoWrap) { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
			{
				PaintItems(pe.Graphics, bounds, layers, font, textFormat);
			}
		}

		private void PaintItems(Graphics graphics, Rectangle bounds, IList<LayerDesigner> layers, Font font, StringFormat textFormat)
		{
			var left = bounds.Left + Padding;
			var label = (layers.Count == 0 ? CommonResources.MapDesigner_LayersAdornerText : CommonResources.MapDesigner_LayersAdornerLeftItemsLabel) ?? string.Empty;
			var labelWidth = (int)Math.Ceiling(graphics.MeasureString(label, font).Width);
			graphics.DrawString(label, font, SystemBrushes.GrayText, new Rectangle(left, bounds.Top, labelWidth, bounds.Height), textFormat);
			left += labelWidth + Padding;

			foreach (var layer in layers)
			{
				var name = layer.Component.Name ?? string.Empty;
				var width = IconSize + Padding + (int)Math.Ceiling(graphics.MeasureString(name, font).Width) + Padding;
				if (left + width > bounds.Right)
				{
					width = bounds.Right - left;
				}
				if (width <= IconSize)
				{
					break;
				}
				var itemBounds = new Rectangle(left, bounds.Top + 1, width, bounds.Height - 2);
				_items.Add(new KeyValuePair<Rectangle, LayerDesigner>(itemBounds, layer));
				var icon = GetIcon(layer);
				if (icon != null)
				{
					graphics.DrawImage(icon, new Rectangle(itemBounds.Left + 1, itemBounds.Top + (itemBounds.Height - IconSize) / 2, IconSize, IconSize));
				}
				var textBounds = Rectangle.FromLTRB(itemBounds.Left + IconSize + Padding, itemBounds.Top, itemBounds.Right, itemBounds.Bottom);
				graphics.DrawString(name, font, SystemBrushes.WindowText, textBounds, textFormat);
				if (ReferenceEquals(layer, _mapUi.SelectedItem))
				{
					graphics.DrawRectangle(SelectedPen, new Rectangle(itemBounds.Left, itemBounds.Top, itemBounds.Width - 1, itemBounds.Height - 1));
				}
				left += width + Padding;
			}
		}

		private static System.Drawing.Image GetIcon(LayerDesigner layer)
		{
			if (layer is PolygonLayerDesigner) return MapLayerTypesIcons.PolygonLayer;
			if (layer is LineLayerDesigner) return MapLayerTypesIcons.LineLayer;
			if (layer is PointLayerDesigner) return MapLayerTypesIcons.PointLayer;
			if (layer is TileLayerDesigner) return MapLayerTypesIcons.TileLayer;
			return null;
		}

		private sealed class MapLayersGlyphBehavior : Behavior.Behavior
		{
			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLocation)
			{
				return true;
			}
		}
	}
}
