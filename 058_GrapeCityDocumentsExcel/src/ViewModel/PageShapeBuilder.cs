/*
 * Builds the drawing content for one printed page from the shapes that overlap its cell range.
 * OnUpdateLayout gets those shapes from the page's layout engine and keeps the ones that intersect
 * the page. It moves each one into page-relative coordinates and sends it down its own path:
 * pictures, auto shapes and connectors, charts, slicers, signature lines or form controls. Every
 * element goes into one container, which is clipped to this item's Width and Height and becomes
 * Content. In draft mode the container stays empty.
 */
namespace GrapeCity.Documents.Excel.ViewModel;

using System;
using System.Collections.Generic;
using System.Numerics;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Forms;

/// <summary>
/// Page-level view item whose content is rebuilt on each layout pass from the sheet's shapes,
/// limited to the given cell range.
/// </summary>
internal class PageShapeBuilder : ViewModelItem
{
	private readonly PrintSheetPage page;

	private CellRange4 range;

	private readonly PageSettings pageSettings;

	/// <summary>
	/// When true, checkboxes, drop-downs, list boxes and option buttons are drawn with the legacy
	/// control views instead of FormControlBase.
	/// </summary>
	private readonly bool standalone;

	public PageShapeBuilder(PrintSheetPage host, CellRange4 sheet, PageSettings settings, bool isStandalone)
	{
		HitTestEnabled = false;
		page = host;
		range = sheet;
		pageSettings = settings;
		standalone = isStandalone;
	}

	protected override void OnUpdateLayout()
	{
		// The engine's range bounds are in sheet coordinates, so every shape box below is compared
		// and offset against them.
		DrawingLayoutEngine layout = page.ViewModel;
		DoubleRect rangeBounds = layout.GetRangeBoundsFromCells(range);
		List<ShapeGeometry> shapes = layout.ShapesIn(rangeBounds);
		DrawingContainer group = new DrawingContainer();
		// A draft page or a null shape list skips all shape rendering but still gets an empty,
		// clipped container.
		if (!pageSettings.Draft && shapes != null)
		{
			DoubleRect pageBounds = layout.GetRangeBoundsFromCells(range);
			List<ShapeGeometry> pageShapes = new List<ShapeGeometry>();
			// The loop runs backwards so that RemoveAt does not shift entries not yet visited. For
			// [A, B, C] all intersecting, pageShapes fills as [C, B, A], and the Reverse below
			// restores A, B, C.
			for (int index = shapes.Count - 1; index >= 0; index--)
			{
				ShapeGeometry geometry = shapes[index];
				if (pageBounds.IntersectsWith(geometry.Box))
				{
					pageShapes.Add(geometry);
					// Only shapes fully inside the page are removed from the list ShapesIn
					// returned; shapes that cross the page edge stay in it.
					if (pageBounds.ContainsRect(geometry.Box))
					{
						shapes.RemoveAt(index);
					}
				}
			}
			pageShapes.Reverse();
			IValueFactory valueFactory = page.Context.Settings;
			// Names from the sheet's slicer context act as a filter, so only slicers known to that
			// context are drawn for GroupModel shapes.
			HashSet<string> slicerNames = new HashSet<string>();
			foreach (SlicerCache4 slicerEntry in page.Sheet.Core.SlicerContext.oi)
			{
				slicerNames.Add(slicerEntry.Name);
			}
			foreach (ShapeGeometry item in pageShapes)
			{
				DoubleRect bounds = item.SourceBounds;
				// Converts to page-relative coordinates. A page at (100, 200) and a shape at (150,
				// 260) give (50, 60).
				bounds.Offset(-pageBounds.X, -pageBounds.Y);
				if (item.Shape is GrapeCity.Documents.Excel.Drawing.PictureShape picture)
				{
					// The crop rectangle's position is the page-relative origin plus the crop
					// offsets, and its width and height are the crop ratios as returned.
					double cropX = bounds.X + ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropOffsetX();
					double cropY = bounds.Y + ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropOffsetY();
					double cropWidth = ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropWidthRatio();
					double cropHeight = ((GrapeCity.Documents.Excel.Drawing.PictureFormat)picture.PictureFormat).GetCropHeightRatio();
					DoubleRect cropBounds = new DoubleRect(cropX, cropY, cropWidth, cropHeight);
					// The uncropped page-relative bounds serve as both the anchor and the outline
					// passed to AddPicture.
					DoubleRect? anchor = bounds;
					AddPicture(group, bounds, cropBounds, anchor, picture, pageBounds);
				}
				else if (item.Shape is AutoShape2 or ConnectorShape)
				{
					AddShape(group, item, bounds, pageBounds, pageSettings);
				}
				else if (item.Shape is GrapeCity.Documents.Excel.Drawing.ChartShape chart)
				{
					// Charts whose kind does not support regular axes produce no element at all.
					if (GrapeCity.Documents.Excel.Drawing.ChartTypeHelper.SupportsRegularAxes(chart.Extension.ChartKind))
					{
						ChartOptionsBuilder options = new ChartOptionsBuilder(item.Shape as GrapeCity.Documents.Excel.Drawing.ChartShape, item.Shape.OwnerWorksheet, bounds.Height);
						// Zero-width or zero-height charts are skipped, together with their border
						// line.
						if (bounds.Width > 0 && bounds.Height > 0)
						{
							AddChart(group, options, bounds, page.Sheet);
							GrapeCity.Documents.Excel.Drawing.ILineFormat line = chart.Extension.ChartFormat.ChartFormat.Line;
							// The border stroke is added after the chart, so it comes later in
							// Elements. It is added only when the line has a color that is not of
							// type None.
							if (line.Color != null && line.Color.ColorType != GrapeCity.Documents.Excel.Drawing.SolidColorType.None)
							{
								StrokeShape outline = new StrokeShape(bounds, (Color2)line.Color.RGB, line.Weight);
								outline.CapStyle = line.CapStyle;
								outline.JoinStyle = line.JoinStyle;
								outline.DashStyle = line.DashStyle;
								group.Elements.Add(outline);
							}
						}
					}
				}
				else if (!(item.Shape is GrapeCity.Documents.Excel.Drawing.GroupShape))
				{
					// GroupShape items produce nothing, because the enclosing test excludes them.
					// A GroupModel is matched to slicers by name across every slicer cache, and
					// there is no break, so each matching slicer is added.
					if (item.Shape is GrapeCity.Documents.Excel.Drawing.GroupModel)
					{
						foreach (ISlicerCache slicerCache in page.Sheet.Book.SlicerCaches)
						{
							foreach (ISlicer slicer in slicerCache.Slicers)
							{
								if (slicerNames.Contains(slicer.Name) && item.Shape.Name == slicer.Name)
								{
									AddSlicer(slicer, group, bounds, valueFactory, pageSettings, page.Context.Workbook.GetDefinedStyle(0).Font);
								}
							}
						}
					}
					else if (item.Shape is GrapeCity.Documents.Excel.Drawing.PictureShape2)
					{
						// Signature lines are matched by shape GUID. The first signature whose
						// line shape matches is drawn, and the search then stops.
						foreach (ISignature signature in page.Sheet.Book.Signatures)
						{
							GrapeCity.Documents.Excel.Drawing.IShape signatureShape = signature.SignatureLineShape;
							if (signatureShape != null && ((GrapeCity.Documents.Excel.Drawing.PictureShape4)signatureShape).PictureData.ClientData.ShapeGuid == ((GrapeCity.Documents.Excel.Drawing.PictureShape2)item.Shape).ClientData.ShapeGuid)
							{
								AddSignature(signature, group, bounds, valueFactory, pageSettings, page.Context.Workbook.GetDefinedStyle(0).Font);
								break;
							}
						}
					}
					else if (item.Shape is GrapeCity.Documents.Excel.Drawing.FormControlShape)
					{
						// Form controls use the font of defined style 0 as their default text
						// font.
						FontStyle2 font = page.Context.Workbook.GetDefinedStyle(0).Font;
						GrapeCity.Documents.Excel.Forms.IControl control = null;
						// Every worksheet is searched by shape name and there is no break, so if
						// names repeat, the last matching shape's control is used.
						foreach (IWorksheet worksheet in page.Context.Workbook.Worksheets)
						{
							foreach (GrapeCity.Documents.Excel.Drawing.IShape sheetShape in worksheet.Shapes)
							{
								if (sheetShape.Name == item.Shape.Name)
								{
									control = sheetShape.Control;
								}
							}
						}
						if (control != null)
						{
							// Legacy views are tried first; the generic FormControlBase element is
							// built only when TryAddLegacyControl returns false.
							if (!TryAddLegacyControl(group, valueFactory, bounds, font, control))
							{
								PageSettings settings = pageSettings;
								FormControlBase formControl = FormControlBase.CreateControl(control, valueFactory, bounds, font, settings);
								group.Elements.Add(formControl.CreateElement());
							}
						}
					}
				}
			}
		}
		// The clip is in the same page-relative space as the offset bounds, so shape parts beyond
		// the item's size are cut off.
		group.Clip = new DoubleRect(0, 0, Width, Height);
		Content = group;
	}

	/// <summary>
	/// Returns true only in standalone mode and only for the four control types handled here; any
	/// other type, or non-standalone mode, returns false and adds nothing.
	/// </summary>
	private bool TryAddLegacyControl(DrawingContainer group, IValueFactory valueFactory, DoubleRect bounds, FontStyle2 font, GrapeCity.Documents.Excel.Forms.IControl control)
	{
		if (standalone)
		{
			FormControlType controlType = control.FormControlType;
			switch (controlType)
			{
			case GrapeCity.Documents.Excel.Forms.FormControlType.CheckBox:
			{
				LegacyCheckBoxControl checkBox = new LegacyCheckBoxControl((GrapeCity.Documents.Excel.Forms.ICheckBox)control, bounds, valueFactory, pageSettings, font);
				group.Elements.Add(((ViewModelItem)checkBox).CreateElement());
				return true;
			}
			case GrapeCity.Documents.Excel.Forms.FormControlType.DropDown:
			{
				ComboBoxControl comboBox = new ComboBoxControl((GrapeCity.Documents.Excel.Forms.IDropDown)control, bounds, valueFactory, pageSettings, font);
				group.Elements.Add(((ViewModelItem)comboBox).CreateElement());
				return true;
			}
			case GrapeCity.Documents.Excel.Forms.FormControlType.ListBox:
			{
				LegacyListBoxControl listBox = new LegacyListBoxControl((GrapeCity.Documents.Excel.Forms.IListBox)control, bounds, valueFactory, pageSettings, font);
				group.Elements.Add(((ViewModelItem)listBox).CreateElement());
				return true;
			}
			case GrapeCity.Documents.Excel.Forms.FormControlType.OptionButton:
			{
				OptionButtonItemControl optionButton = new OptionButtonItemControl((GrapeCity.Documents.Excel.Forms.IOptionButton)control, bounds, valueFactory, pageSettings, font);
				group.Elements.Add(((ViewModelItem)optionButton).CreateElement());
				return true;
			}
			}
		}
		return false;
	}

	private void AddSignature(ISignature signature, DrawingContainer group, DoubleRect bounds, IValueFactory valueFactory, PageSettings settings, FontStyle2 font)
	{
		SignatureStatusView view = new SignatureStatusView(signature, bounds, valueFactory, settings, font);
		group.Elements.Add(view.CreateElement());
	}

	private void AddSlicer(ISlicer slicer, DrawingContainer group, DoubleRect bounds, IValueFactory valueFactory, PageSettings settings, FontStyle2 font)
	{
		SlicerLayout2 layout = new SlicerLayout2(slicer, bounds, valueFactory, settings, font);
		group.Elements.Add(((ViewModelItem)layout).CreateElement());
	}

	/// <summary>
	/// Wraps the chart options in a ChartScaler, which is added directly as an element rather than
	/// through CreateElement.
	/// </summary>
	private void AddChart(DrawingContainer group, ChartOptionsBuilder options, DoubleRect bounds, Worksheet2 sheet)
	{
		ChartScaler scaler = new ChartScaler(bounds, sheet, options.TextStyles, options.AllOptions, options.RuleActionOptions);
		scaler.Options = options.DvOption;
		scaler.Shape = options.Chart;
		group.Elements.Add(scaler);
	}

	/// <summary>
	/// Adds an optional border stroke and then the image for one picture shape, both carrying the
	/// rotation and flip transforms of the picture and its parents.
	/// </summary>
	private void AddPicture(DrawingContainer group, DoubleRect outline, DoubleRect imageBounds, DoubleRect? anchor, GrapeCity.Documents.Excel.Drawing.PictureShape picture, DoubleRect pageBounds)
	{
		GrapeCity.Documents.Excel.Drawing.PictureFormat format = picture.PictureFormat as GrapeCity.Documents.Excel.Drawing.PictureFormat;
		// Because && binds tighter than ||, WMF pictures are always skipped, and EMF pictures are
		// skipped only when they have no picture reference.
		if (format.Type == GrapeCity.Documents.Excel.Drawing.ImageType.EMF && !picture.HasPictureReference || format.Type == GrapeCity.Documents.Excel.Drawing.ImageType.WMF)
		{
			return;
		}
		byte[] imageData = format.ImageData;
		if (imageData == null || imageData.Length == 0)
		{
			return;
		}
		// Each entry holds a rotation, a flip code and a page-relative center, listed from the
		// picture outward through its parents.
		List<Tuple<double, int, Vector2>> transforms = new List<Tuple<double, int, Vector2>>();
		CollectTransforms(transforms, picture, picture.BoundingBox, pageBounds);
		// Grows the outline by half the line weight on every side. An outline of (10, 10, 100, 50)
		// with weight 2 gives (9, 9, 102, 52).
		DoubleRect strokeBounds = new DoubleRect(outline.X - picture.Line.Weight / 2, outline.Y - picture.Line.Weight / 2, outline.Width + picture.Line.Weight, outline.Height + picture.Line.Weight);
		StrokeShape gradientStroke;
		ImageShape image;
		// Only Solid and Gradient line types draw a border; any other type draws just the image.
		// The stroke goes into Elements before the image.
		switch (picture.Line.Type)
		{
		case GrapeCity.Documents.Excel.Drawing.FillType.Solid:
			// The solid border is skipped for SVG images and for lines whose color type is None.
			// Its color passes through ToLineColor, but the gradient and chart borders do not.
			if (picture.Line.Color.ColorType != GrapeCity.Documents.Excel.Drawing.SolidColorType.None && format.Type != GrapeCity.Documents.Excel.Drawing.ImageType.SVG)
			{
				StrokeShape solidStroke = new StrokeShape(strokeBounds, ToLineColor((Color2)picture.Line.Color.RGB), picture.Line.Weight);
				solidStroke.CapStyle = picture.Line.CapStyle;
				var joinStyle = picture.Line.JoinStyle;
				solidStroke.JoinStyle = joinStyle;
				var dashStyle = picture.Line.DashStyle;
				solidStroke.DashStyle = dashStyle;
				solidStroke.Angle = picture.Rotation;
				foreach (Tuple<double, int, Vector2> item in transforms)
				{
					solidStroke.Points.Add(new Tuple<double, int, Vector2>(item.Item1, item.Item2, item.Item3));
				}
				group.Elements.Add(solidStroke);
			}
			break;
		case GrapeCity.Documents.Excel.Drawing.FillType.Gradient:
			// The gradient border is drawn in the color of its first stop only.
			gradientStroke = new StrokeShape(strokeBounds, (Color2)picture.Line.GradientStops[0].Color.RGB, picture.Line.Weight);
			gradientStroke.CapStyle = picture.Line.CapStyle;
			var gradientJoinStyle = picture.Line.JoinStyle;
			gradientStroke.JoinStyle = gradientJoinStyle;
			var gradientDashStyle = picture.Line.DashStyle;
			gradientStroke.DashStyle = gradientDashStyle;
			gradientStroke.Angle = picture.Rotation;
			foreach (Tuple<double, int, Vector2> item2 in transforms)
			{
				gradientStroke.Points.Add(new Tuple<double, int, Vector2>(item2.Item1, item2.Item2, item2.Item3));
			}
			group.Elements.Add(gradientStroke);
			break;
		}
		image = new ImageShape(imageBounds);
		image.Anchor = anchor;
		image.Outline = outline;
		// The image is marked filled when the page prints in black and white or the picture's own
		// color type is grayscale or black and white.
		image.IsFilled = pageSettings.BlackAndWhite || format.ColorType == GrapeCity.Documents.Excel.Drawing.PictureColorType.Grayscale || format.ColorType == GrapeCity.Documents.Excel.Drawing.PictureColorType.BlackAndWhite;
		image.ImageData = imageData;
		image.Angle = picture.Rotation;
		image.FillFormat = picture.Fill;
		image.Opacity = format.Transparency;
		// The image takes the transforms list itself, while the strokes above received copies of
		// each tuple.
		image.Points = transforms;
		image.IsTransparent = picture.HasPictureReference;
		if (picture.Hyperlink != null)
		{
			image.Label = picture.Hyperlink.Address;
		}
		image.ImageKind = format.Type;
		group.Elements.Add(image);
	}

	/// <summary>
	/// Walks from the shape up through its parents, using each one's bounding box. Every rotated or
	/// flipped level whose picture fill allows a fill value adds one entry. The flip code is 0 for
	/// none, 1 for vertical, 2 for horizontal and 3 for both. A box (150, 260, 40, 20) on a page at
	/// (100, 200) gives the center (70, 70).
	/// </summary>
	private void CollectTransforms(List<Tuple<double, int, Vector2>> transforms, ShapeBase shape, DoubleRect box, DoubleRect pageBounds)
	{
		if (shape.Rotation != 0 || shape.IsFlippedHorizontal || shape.IsFlippedVertical)
		{
			double left = box.Left;
			double top = box.Top;
			double width = box.Width;
			double height = box.Height;
			Vector2 center;
			center = default(Vector2);
			center.X = (float)(left + width * 0.5 - pageBounds.X);
			center.Y = (float)(top + height * 0.5 - pageBounds.Y);
			int flip = 0;
			if (shape.IsFlippedVertical && shape.IsFlippedHorizontal)
			{
				flip = 3;
			}
			else if (shape.IsFlippedVertical)
			{
				flip = 1;
			}
			else if (shape.IsFlippedHorizontal)
			{
				flip = 2;
			}
			if (((FillFormat)shape.Fill).PictureFill.AllowsFillValue)
			{
				transforms.Add(new Tuple<double, int, Vector2>(shape.Rotation, flip, center));
			}
		}
		if (shape.Parent != null)
		{
			CollectTransforms(transforms, ((ShapeBase)shape.Parent), ((ShapeBase)shape.Parent).BoundingBox, pageBounds);
		}
	}

	private void AddShape(DrawingContainer group, ShapeGeometry geometry, DoubleRect bounds, DoubleRect pageBounds, PageSettings settings)
	{
		ShapeViewBuilder view = new ShapeViewBuilder(geometry, bounds, pageBounds, settings);
		group.Elements.Add(view.CreateElement());
	}

	/// <summary>
	/// In black-and-white page mode every solid picture border color is replaced by Color2.w;
	/// otherwise the color is returned unchanged.
	/// </summary>
	private Color2 ToLineColor(Color2 color)
	{
		if (this.pageSettings.BlackAndWhite)
		{
			return Color2.w;
		}
		return color;
	}
}
