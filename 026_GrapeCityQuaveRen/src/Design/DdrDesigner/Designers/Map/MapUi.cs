/*
 * Drives the design-surface UI of a map report item. While the report item is in wizard mode, a
 * template selector glyph lays out the template choices, each an image and a title, in a grid. A
 * left click on one removes the selector and asks the designer to process that template inside a
 * ComponentUpdate, which is rolled back if processing reports cancellation. Outside wizard mode, a
 * content glyph paints the map through the designer's Render. A separate adorner holding the view
 * and layers glyphs is inserted on a click over a focused map and removed when the designer loses
 * selection; while it is shown, the content glyph cannot be moved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.Resources;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Map
{
	internal sealed class MapUi
	{
		private readonly MapDesigner _designer;
		/// <summary>
		/// Holds the view and layers glyphs; it is registered with the behavior service only
		/// between AddAdorner and RemoveAdorner, and that membership is what AdornerVisible
		/// reports.
		/// </summary>
		private readonly Adorner _adorner;
		private readonly MapBehavior _behavior;
		/// <summary>
		/// Created lazily by ControlGlyph, as is _templateSelectorGlyph.
		/// </summary>
		private MapContentGlyph _contentGlyph;
		private readonly MapViewGlyph _viewGlyph;
		private readonly MapLayersGlyph _layersGlyph;
		private CoreNotificationService _notificationService;
		private readonly PropertyItemProvider _properties;
		private IComponent _selectedItem;
		private MapTemplateSelectorGlyph _templateSelectorGlyph;

		/// <summary>
		/// Throws ArgumentNullException for a null designer and InvalidOperationException when it
		/// has no ReportItem. _behavior is assigned before any glyph that copies it can be built,
		/// and the adorner stays unregistered until AddAdorner.
		/// </summary>
		public MapUi(MapDesigner designer)
		{
			if (designer == null)
				throw new ArgumentNullException("designer");

			_designer = designer;

			if (designer.ReportItem == null)
				throw new InvalidOperationException();

			_properties = PropertyItemProvider.Create(designer.ReportItem);

			_behavior = new MapBehavior(this);

			_viewGlyph = new MapViewGlyph(this);
			_layersGlyph = new MapLayersGlyph(this);

			_adorner = new Adorner(_designer.BehaviorService);

			_adorner.Glyphs.Add(_viewGlyph);
			_adorner.Glyphs.Add(_layersGlyph);
			
			AttachEvents();
		}

		/// <summary>
		/// Returns the selector glyph while in wizard mode and the content glyph otherwise; each is
		/// created on first request and added to the default adorner at that moment only.
		/// </summary>
		public Glyph ControlGlyph
		{
			get
			{
				if (ShowTemplateSelector)
				{
					if (_templateSelectorGlyph == null)
					{
						_templateSelectorGlyph = new MapTemplateSelectorGlyph(this);
						_designer.BehaviorService.AddToDefaultAdorner(_templateSelectorGlyph);
					}
					return _templateSelectorGlyph;
				}
				if (_contentGlyph == null)
				{
					_contentGlyph = new MapContentGlyph(this);
					_designer.BehaviorService.AddToDefaultAdorner(_contentGlyph);
				}
				return _contentGlyph;
			}
		}

		/// <summary>
		/// Stored on the report item's InWizardMode, so the wizard state lives with the item rather
		/// than with this object.
		/// </summary>
		private bool ShowTemplateSelector
		{
			get { return _designer.ReportItem.InWizardMode; }
			set { _designer.ReportItem.InWizardMode = value; }
		}

		internal Adorner Adorner
		{
			get { return _adorner; }
		}

		internal void InvalidateViewAdorner()
		{
			_viewGlyph.Invalidate();
		}

		/// <summary>
		/// Bounds are inflated by the selection frame size so the frame drawn around the layers
		/// glyph is repainted too, not just its body.
		/// </summary>
		internal void InvalidateLayersAdorner()
		{
			var bounds = _layersGlyph.Bounds;
			bounds.Inflate(ControlBodyGlyph.SelectionFrameSize);
			_designer.BehaviorService.Invalidate(new Region(bounds));
		}

		internal MapDesigner Designer
		{
			get { return _designer; }
		}

		/// <summary>
		/// Assigning the current value is a no-op; a real change raises the designer-action
		/// selection notification and repaints the layers glyph.
		/// </summary>
		public IComponent SelectedItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				if (_selectedItem != value)
				{
					_selectedItem = value;
					_designer.NotificationService.OnDesignerActionSelectionChanged(_designer, _selectedItem);
					InvalidateLayersAdorner();
				}
			}
		}

		#region Class MapContentGlyph

		private class MapContentGlyph : ControlBodyGlyph, IImageGlyph
		{
			private readonly MapUi _mapUi;
			private readonly MapBehavior _behavior;

			public MapContentGlyph(MapUi mapUi)
				: base(mapUi._designer.BehaviorService, mapUi._designer)
			{
				_mapUi = mapUi;
				_behavior = mapUi._behavior;
			}

			public override Behavior.Behavior Behavior
			{
				get { return _behavior; }
			}

			public override void Paint(PaintEventArgs pe)
			{
				Paint(pe, null);
			}

			/// <summary>
			/// The graphics state is saved and restored in finally so transforms or clipping set by
			/// Render cannot leak into the selection painting. The optional color matrix applies to
			/// bitmaps only. Selection and borders are drawn on every call, including
			/// selection-only passes.
			/// </summary>
			public void Paint(PaintEventArgs args, ColorMatrix colorMatrix)
			{
				if (!PaintSelectionOnly(args))
				{
					var gstate = args.Graphics.Save();

					try
					{
						var graphics = args.Graphics;
						var bounds = Bounds;
						var scale = _mapUi._designer.ConversionService.ScalingFactor;
						var imageAttributes = new ImageAttributes();
						if (colorMatrix != null)
						{
							imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
						}
						_mapUi._designer.Render(graphics, bounds, scale, BackgroundBrush, imageAttributes);
					}
					finally
					{
						args.Graphics.Restore(gstate);
					}
				}

				RenderSelectionAndBorders(args, colorMatrix);
			}
		}
		#endregion

		#region Class MapBehavior

		private sealed class MapBehavior : LogicalSelectionBehavior
		{
			private readonly MapUi _mapUi;
			/// <summary>
			/// Snapshot of the base value taken on each mouse down; DisableAllCommands reports this
			/// snapshot, not the live base value.
			/// </summary>
			private bool _disableAllCommands;

			public MapBehavior(MapUi mapUi)
			{
				_mapUi = mapUi;
			}

			public override bool DisableAllCommands
			{
				get
				{
					return _disableAllCommands;
				}
			}

			/// <summary>
			/// In wizard mode, the glyph is assumed to be the selector glyph. A miss or a non-left
			/// button falls through to the base handler. A hit removes the selector (clearing
			/// wizard mode), processes the template, rolls back if ProcessTemplate returns false,
			/// then reads ControlGlyph so the glyph for the current mode is created and registered.
			/// </summary>
			public override bool OnMouseDown(Glyph glyph, MouseButtons button, Point mouseLoc)
			{
				_disableAllCommands = base.DisableAllCommands;

				if (_mapUi.ShowTemplateSelector)
				{
					var templateGlyph = (MapTemplateSelectorGlyph)glyph;
					var info = templateGlyph.GetMapTemplateAtPoint(mouseLoc);
					if (info == null || button != MouseButtons.Left)
						return base.OnMouseDown(glyph, button, mouseLoc); 
					using (var update = new ComponentUpdate(_mapUi._designer.ReportItem))
					{
						_mapUi.RemoveTemplateSelectorGlyph(templateGlyph);
						var cancelled = !_mapUi._designer.ProcessTemplate(info.TemplateType);
						if (cancelled)
						    update.Rollback();
						var g = _mapUi.ControlGlyph;
					}
					return true;
				}

				// The first click on an unfocused map only focuses it. A later click adds the
				// adorner when the point offers no size or move capability and the adorner is not
				// already shown.
				if (!(glyph.ComponentDesigner is MapDesigner))
					return base.OnMouseDown(glyph, button, mouseLoc);
				if (!glyph.ComponentDesigner.Focused)
				{
					glyph.ComponentDesigner.Focus();
					return base.OnMouseDown(glyph, button, mouseLoc);
				}
				var hit = glyph.GetHitTest(mouseLoc);
				if ((glyph.Behavior.GetSizeMoveCapabilities(glyph, mouseLoc, hit) & (SizeMoveCapabilities.CanSizeVertically | SizeMoveCapabilities.CanSizeHorizontally | SizeMoveCapabilities.CanMoveHorizontally | SizeMoveCapabilities.CanMoveVertically)) == 0 && !_mapUi.AdornerVisible) _mapUi.AddAdorner();

				return true;
			}

			/// <summary>
			/// Only the current control glyph can be moved, and only while the view and layers
			/// adorner is absent, so dragging and map interaction do not compete.
			/// </summary>
			public override bool CanMoveGlyph(Glyph glyph)
			{
				return base.CanMoveGlyph(glyph) &&
					glyph == _mapUi.ControlGlyph &&
					!_mapUi._designer.BehaviorService.Adorners.Contains(_mapUi._adorner);
			}
		}
		#endregion

		#region Class MapTemplateSelector

		private sealed class MapTemplateSelector
		{
			public static readonly Brush ForeColorBrush = new SolidBrush(Color.FromArgb(105, 105, 105));
			private const float SpaceBetweenTitleAndList = 10;
			private readonly MapUi _mapUi;
			private readonly ListContainer _templatesList;
			private readonly string _title;
			private readonly List<MapTemplateInfo> _mapTemplateInfos;
			private RectangleF _titleArea;
			private static Font _titleFont;
			private bool _hasItemsToRender;

			/// <summary>
			/// Created once and shared. The size is parsed with the invariant culture so a decimal
			/// separator in the resource value reads the same under every UI culture.
			/// </summary>
			private static Font TitleFont
			{
				get
				{
					return _titleFont ?? (_titleFont = new Font(MapUI.TitleFont,
						float.Parse(MapUI.TitleFontSize, System.Globalization.CultureInfo.InvariantCulture), FontStyle.Bold));
				}
			}

			public MapTemplateSelector(MapUi mapUi)
			{
				_mapUi = mapUi;
				_title = MapWizard.MapTemplateSelectorTitle;

				_templatesList = new ListContainer();

				// List order is the order of grid placement and of hit testing.
				_mapTemplateInfos = new List<MapTemplateInfo>{
																new MapTemplateInfo(MapWizard.MapTemplateTitleEmpty,
						GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(MapWizard.MapTemplateImageEmpty) , MapTemplateType.Empty),
					new MapTemplateInfo(MapWizard.MapTemplateTitleEmbeddedMap,
						GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(MapWizard.MapTemplateImageEmbeddedMap), MapTemplateType.Embedded),
					new MapTemplateInfo(MapWizard.MapTemplateTitleEsriFile,
						GrapeCity.QuaveRen.Design.Resources.Ddr.Resources.MakeTransparent(MapWizard.MapTemplateImageEsriFile), MapTemplateType.EsriFile)
															};

				_templatesList.Items.AddRange(_mapTemplateInfos.Cast<IElement>());
			}

			/// <summary>
			/// The title is measured first, plus SpaceBetweenTitleAndList, and the list gets the
			/// remaining height. When no grid cell fits, the method returns early and Paint then
			/// draws only the background and border. Example: area 400x300, title 200x30 (40 with
			/// spacing), list 300x60 gives a group of 300x100 with top 100. The title sits at x 100
			/// and y 100, and the list at x 50 and y 140.
			/// </summary>
			public void Layout(RectangleF area)
			{
				using (var graphics = _mapUi._designer.CreateGraphics())
				{
					var titleAreaSize = graphics.MeasureString(_title, TitleFont, area.Size);
					titleAreaSize.Height += SpaceBetweenTitleAndList;
					var templateListSize = _templatesList.Measure(graphics, new SizeF(area.Width, area.Height - titleAreaSize.Height));
					_hasItemsToRender = !templateListSize.IsEmpty;
					if (templateListSize.IsEmpty) return;

					var groupSize = new SizeF(Math.Max(titleAreaSize.Width, templateListSize.Width),
						titleAreaSize.Height + templateListSize.Height);
					_titleArea = titleAreaSize.Width > templateListSize.Width
						? new RectangleF(area.Left + (area.Width - groupSize.Width) / 2, area.Top + (area.Height - groupSize.Height) / 2,
							titleAreaSize.Width, titleAreaSize.Height)
						: new RectangleF(area.Left + (area.Width - titleAreaSize.Width) / 2, area.Top + (area.Height - groupSize.Height) / 2,
							titleAreaSize.Width, titleAreaSize.Height);
					var bounds = new RectangleF(area.Left + (area.Width - groupSize.Width) / 2, area.Top + (area.Height - groupSize.Height) / 2 + titleAreaSize.Height
						, templateListSize.Width, templateListSize.Height);
					_templatesList.Arrange(bounds, graphics);
				}
			}

			/// <summary>
			/// Returns null until a layout has found room for items; otherwise returns the first
			/// template whose image or title rectangle contains the point.
			/// </summary>
			public MapTemplateInfo HitTest(PointF location)
			{
				if (!_hasItemsToRender) return null;
				return _mapTemplateInfos.FirstOrDefault(info => info.HitTest(location));
			} 

			/// <summary>
			/// The clip rectangle is used as the paint area; the selector glyph passes its own
			/// Bounds there, so the gradient fills the whole glyph.
			/// </summary>
			public void Paint(PaintEventArgs eventArgs)
			{
				var bounds = eventArgs.ClipRectangle;

				using (var backgroundBrush = CreateBackgroundBrush(bounds))
					eventArgs.Graphics.FillRectangle(backgroundBrush, bounds);

				Utils.RenderBorders(eventArgs.Graphics, _mapUi._designer);
				if (!_hasItemsToRender) return;

				using (var textFormat = new StringFormat(StringFormat.GenericDefault) { Alignment = StringAlignment.Center })
					eventArgs.Graphics.DrawString(_title, TitleFont, ForeColorBrush, _titleArea, textFormat);
				foreach (var info in _mapTemplateInfos)
				{
					info.Paint(eventArgs.Graphics);
				}
			}

			/// <summary>
			/// The constructor colors are replaced by a three-stop blend at top, middle and bottom,
			/// each stop darker than the one above it; the caller disposes the brush.
			/// </summary>
			private static Brush CreateBackgroundBrush(Rectangle bounds)
			{
				var result = new LinearGradientBrush(bounds, Color.FromArgb(160, 201, 218), Color.FromArgb(160, 201, 218),
					LinearGradientMode.Vertical);
				result.InterpolationColors = new ColorBlend
												{
													Positions = new float[] { 0f, 0.5f, 1f },
													Colors = new[]
													{
														Color.FromArgb(176, 212, 227), Color.FromArgb(161, 202, 219), Color.FromArgb(136, 186, 207)
													}
												};
				return result; 
			}
		}

		#endregion

		#region Class MapTemplateInfo

		/// <summary>
		/// Tag carries the template type, and TemplateType casts it back.
		/// </summary>
		internal sealed class MapTemplateInfo : ImageLabelElement
		{
			public MapTemplateInfo(string title, Image image, MapTemplateType tag)
				: base(title, image, tag)
			{
			}

			public MapTemplateType TemplateType
			{
				get { return (MapTemplateType)Tag; }
			}
		}

		#endregion

		#region Class MapTemplateSelectorGlyph

		/// <summary>
		/// Shares MapUi's behavior, so clicks on the selector reach MapBehavior.OnMouseDown.
		/// </summary>
		internal sealed class MapTemplateSelectorGlyph : ControlBodyGlyph
		{
			private readonly MapTemplateSelector _mapTemplateSelector;
			private readonly Behavior.Behavior _behavior;
			/// <summary>
			/// Bounds used for the last layout; it starts empty, so the first non-empty bounds
			/// trigger a layout.
			/// </summary>
			private RectangleF _lastBoundsLayout;

			public override Behavior.Behavior Behavior
			{
				get { return _behavior; }
			}

			public MapTemplateSelectorGlyph(MapUi mapUi)
				: base(mapUi._designer.BehaviorService, mapUi._designer)
			{
				_mapTemplateSelector = new MapTemplateSelector(mapUi);
				_behavior = mapUi._behavior;
			}

			internal override bool CanBeTransparent
			{
				get { return false; }
			}

			/// <summary>
			/// Layout is recomputed only when Bounds changed since the last one. A zero or negative
			/// size skips painting, although the layout for those bounds has already been recorded.
			/// </summary>
			public override void Paint(PaintEventArgs eventArgs)
			{
				base.Paint(eventArgs);
				if (PaintSelectionOnly(eventArgs)) return;
				if (_lastBoundsLayout != Bounds)
				{
					_mapTemplateSelector.Layout(Bounds);
					_lastBoundsLayout = Bounds;
				}
				if (Bounds.Width <= 0 || Bounds.Height <= 0) return;
				{
					_mapTemplateSelector.Paint(new PaintEventArgs(eventArgs.Graphics, Bounds));
				}
			}

			/// <summary>
			/// Points outside the glyph return null before the selector's hit test is consulted.
			/// </summary>
			internal MapTemplateInfo GetMapTemplateAtPoint(Point point)
			{
				if (!Bounds.Contains(point))
					return null;
				var info = _mapTemplateSelector.HitTest(point);
				if (info != null)
				{
					return info;
				}
				return null;
			}

			/// <summary>
			/// Shows the hand cursor over a template entry; elsewhere, the base hit test decides.
			/// </summary>
			public override Cursor GetHitTest(Point point)
			{
				if (GetMapTemplateAtPoint(point) != null)
					return Cursors.Hand;
				return base.GetHitTest(point);
			}
		}

		#endregion

		#region Class ListContainer

		/// <summary>
		/// Places items in a grid of equal cells sized by the widest and tallest item, filling each
		/// column top to bottom before moving to the next.
		/// </summary>
		private sealed class ListContainer : IElement
		{
			public List<IElement> Items { get; private set; }

			public ListContainer()
			{
				Items = new List<IElement>();
			}

			/// <summary>
			/// Each item is measured against the whole area. Enumerable.Max requires Items to be
			/// non-empty. Example: cells of 150x60 in a 450x60 area give one row and three columns,
			/// so the items land at x offsets 0, 150 and 300. Placement stops after the last item.
			/// </summary>
			public void Arrange(RectangleF area, Graphics graphics)
			{
				var measureItems = Items.Select(m => m.Measure(graphics, area.Size)).ToArray();

				var size = new SizeF(measureItems.Max(m => m.Width), measureItems.Max(m => m.Height));
				
				var gridSize = CalculateGridSize(size, area.Size, Items.Count);
				var rows = gridSize.Height;

				var i = 0;
				for (int c = 0; c < gridSize.Width; c++)
				{
					for (int r = 0; r < rows && i < Items.Count; r++, i++)
					{
						var bounds = new RectangleF(area.X + c * size.Width, area.Y + r * size.Height, size.Width, size.Height);
						Items[i].Arrange(bounds, graphics);
					}
				}
			}

			/// <summary>
			/// Returns SizeF.Empty when not even one row or one column fits; Layout relies on that
			/// to hide the list.
			/// </summary>
			public SizeF Measure(Graphics graphics, SizeF availableSize)
			{
				var measureItems = Items.Select(m => m.Measure(graphics, availableSize)).ToArray();

				var size = new SizeF(measureItems.Max(m => m.Width), measureItems.Max(m => m.Height));
				
				var gridSize = CalculateGridSize(size, availableSize, Items.Count);
				if (gridSize.Height == 0 || gridSize.Width == 0) return SizeF.Empty;
				return new SizeF(gridSize.Width * size.Width, gridSize.Height * size.Height);
			}

			/// <summary>
			/// rows is how many cells fit vertically, capped at count; maxRows is the number of
			/// columns needed to hold count items in that many rows. The result has columns as
			/// Width and rows as Height.
			/// </summary>
			private static Size CalculateGridSize(SizeF itemSize, SizeF area, int count)
			{
				var rows = Math.Min(count, (int)(area.Height / itemSize.Height));
				// Worked example: item height 60, count 3, area height 100 gives 1 row and
				// maxRows = ceil(3 / 1) = 3; the column count is capped by this value.
				var maxRows = rows == 0 ? 0 : (count + rows - 1) / rows;
				var columns = Math.Min((int)(area.Width / itemSize.Width), maxRows);
				return new Size(columns, rows);
			}
		}

		#endregion

		#region Class ImageLabelElement

		internal class ImageLabelElement : IElement
		{
			private const float RightAndLeftImageMargin = 10;
			private const float TopAndBottomMargin = 5;
			private const float SpaceBetweenImageAndText = 5;
			private static Font _mapTemplateFont;
			private readonly string _title;

			private readonly Image _image;
			private RectangleF _titleArea;
			private RectangleF _imageArea;

			private static Font MapTemplateFont
			{
				get
				{
					return _mapTemplateFont ?? (_mapTemplateFont = new Font(MapUI.TemplateFont,
												float.Parse(MapUI.TemplateFontSize,
													System.Globalization.CultureInfo.InvariantCulture)));
				}
			}


			public object Tag { get; private set; }

			public ImageLabelElement(string title, Image image, object tag)
			{
				_image = image;
				_title = title;
				Tag = tag;
			}

			public void Arrange(RectangleF area, Graphics graphics)
			{
				// With a cell height of image height plus both margins, as Measure gives, the
				// image top lands 10 below the cell top. The title starts to the right of the
				// image plus spacing, at the cell's vertical middle, and its size is capped to the
				// space left.
				_imageArea = new RectangleF(new PointF(area.X + RightAndLeftImageMargin, (int)(area.Y + TopAndBottomMargin + (area.Height - _image.Height) / 2)), _image.Size);
				var availableArea = new Rectangle((int)(_imageArea.Right + SpaceBetweenImageAndText), (int)area.Y, (int)(area.Right - _imageArea.Right - SpaceBetweenImageAndText), (int)area.Height);
				var textSize = graphics.MeasureString(_title, MapTemplateFont, availableArea.Size);
				_titleArea = new RectangleF(new PointF(availableArea.Left, availableArea.Top + availableArea.Height / 2),
					new SizeF(Math.Min(availableArea.Width, textSize.Width), Math.Min(availableArea.Height, textSize.Height)));

			}

			/// <summary>
			/// Width reserves 1.5 image widths plus text, both side margins and the spacing; height
			/// ignores the text. Example: a 64x48 image with 80-wide text gives 96 + 80 + 20 + 5 =
			/// 201 by 58.
			/// </summary>
			public SizeF Measure(Graphics graphics, SizeF availableSize)
			{
				var textSize = graphics.MeasureString(_title, MapTemplateFont, availableSize);
				return new SizeF(_image.Width * 1.5f + textSize.Width + RightAndLeftImageMargin * 2 + SpaceBetweenImageAndText,
					_image.Height + TopAndBottomMargin * 2);
			}

			public void Paint(Graphics graphics)
			{
				graphics.DrawImage(_image, _imageArea);
				using (var textFormat = new StringFormat(StringFormat.GenericDefault) { Alignment = StringAlignment.Near })
					graphics.DrawString(_title, MapTemplateFont, MapTemplateSelector.ForeColorBrush, _titleArea, textFormat);
			}

			/// <summary>
			/// A click on either the image or the title counts as a hit.
			/// </summary>
			public bool HitTest(PointF location)
			{
				return _imageArea.Contains(location) || _titleArea.Contains(location);
			}
		}

		#endregion

		#region Interface IElement

		/// <summary>
		/// Measure reports the size wanted within the available space, and Arrange then positions
		/// the element inside the rectangle it is given.
		/// </summary>
		internal interface IElement
		{
			void Arrange(RectangleF area, Graphics graphics);
			SizeF Measure(Graphics graphics, SizeF availableSize);
		}

		#endregion

		#region Enum MapTemplateType

		internal enum MapTemplateType
		{
			Empty,
			Embedded,
			EsriFile
		}

		#endregion

		/// <summary>
		/// SelectionChanged is subscribed only when the site provides the notification service;
		/// view glyph zoom and center events always go to the designer's viewport methods.
		/// </summary>
		private void AttachEvents()
		{
			if (NotificationService != null)
			{
				NotificationService.SelectionChanged += SelectionChangedCallback;
			}
			_viewGlyph.CenterMoved += ViewGlyphOnCenterMoved;
			_viewGlyph.ZoomChanged += ViewGlyphOnZoomChanged;
		}

		private void ViewGlyphOnZoomChanged(double value)
		{
			_designer.ChangeViewportZoom(value);
		}

		private void ViewGlyphOnCenterMoved(MapDesigner.MoveDirection direction)
		{
			_designer.ChangeViewportCenter(direction);
		}

		/// <summary>
		/// Inserting at index 0 puts this adorner ahead of those already registered. Calling it
		/// while the adorner is present does nothing; otherwise it also raises the selection
		/// notification for the report item and repaints everything.
		/// </summary>
		private void AddAdorner()
		{
			if (!_designer.BehaviorService.Adorners.Contains(_adorner))
			{
				_designer.BehaviorService.Adorners.Insert(0, _adorner);
				_designer.NotificationService.OnDesignerActionSelectionChanged(_designer, _designer.ReportItem);
				InvalidateMap();
			}
		}

		/// <summary>
		/// Does nothing when the adorner is not registered.
		/// </summary>
		private void RemoveAdorner()
		{
			if (_designer.BehaviorService.Adorners.Contains(_adorner))
			{
				_designer.BehaviorService.Adorners.Remove(_adorner);
				InvalidateMap();
			}
		}

		internal bool AdornerVisible
		{
			get { return _designer.BehaviorService.Adorners.Contains(_adorner); }
		}

		private void InvalidateMap()
		{
			_designer.BehaviorService.Invalidate();
		}
		
		/// <summary>
		/// Only hides the adorner; being selected again does not show it, which waits for a click
		/// handled by MapBehavior.
		/// </summary>
		private void SelectionChangedCallback(object sender, EventArgs e)
		{
			if (!_designer.IsSelected())
			{
				RemoveAdorner();
			}
		}

		/// <summary>
		/// A found service is cached; a null lookup is retried on each access because the ??
		/// operator falls through again.
		/// </summary>
		private CoreNotificationService NotificationService
		{
			get { return _notificationService ?? (_notificationService = _designer.Component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService); }
		}

		/// <summary>
		/// Wizard mode is cleared first so the next ControlGlyph read returns the content glyph;
		/// only the first adorner that holds the glyph is changed.
		/// </summary>
		private void RemoveTemplateSelectorGlyph(Glyph glyph)
		{
			ShowTemplateSelector = false;
			foreach (Adorner adorner in _designer.BehaviorService.Adorners)
			{
				if (adorner.Glyphs.Contains(glyph))
				{
					adorner.Glyphs.Remove(glyph);
					break;
				}
			}
		}
	}
}
