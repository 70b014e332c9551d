/*
 * Supplies the design-surface behaviour for an image report item: it paints the item's body,
 * resolves and caches the picture its source and value point to, and keeps the item's size, sizing
 * mode and localized data properties in step as they are edited. The nested glyph paints through
 * the designer, which loads the picture via its Image property and lays it out by the sizing mode,
 * alignment and padding. The property wrappers read and write localized values held in the report
 * under the item's name, falling back to the item itself. The action list and the field selector
 * feed edits back through shadow properties, and a page flag chooses which wizard page opens next.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.ReportData;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.Resources;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using ImageSizing = GrapeCity.QuaveRen.PageReportModel.ImageSizing;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
	/// <summary>
	/// Designer class for <see cref="Image"/>.
	/// </summary>
	[ToolboxItem(false)]
    public sealed class ImageDesigner : ReportItemDesigner, IFieldSelectorDesigner, IWizardProvider
    {
        /// <summary>
        /// Body glyph that paints the image, or its source and value as text when no picture can be
        /// loaded, inside the item's padding, then the field-selector icon and the borders.
        /// </summary>
        private sealed class ImageBodyGlyph : FieldSelectorGlyph, IImageGlyph
        {
            private readonly ImageDesigner _designer;
            private static readonly Color ImageExpressionColor = Color.Black;
            private const string ImageExpressionFontFamily = "Arial";
            private const float ImageExpressionFontSize = 10;

            public ImageBodyGlyph(BehaviorService behaviorService, ImageDesigner designer)
                : base(behaviorService, designer)
            {
                _designer = designer;
                Behavior = new FieldSelectorBehavior(designer);
            }

            private ImageDesigner Designer
            {
                get { return _designer; }
            }

            public override void Paint(System.Windows.Forms.PaintEventArgs pe)
            {
                Paint(pe, null);
            }

            /// <summary>
            /// The colour matrix carries the fade used while the item is being dragged or drawn
            /// faded; its Matrix33 entry scales alpha. With no matrix, everything is drawn fully
            /// opaque.
            /// </summary>
            public void Paint(System.Windows.Forms.PaintEventArgs pe, ColorMatrix colorMatrix)
            {
                // When only the selection should be painted, the body is skipped and just the
                // selection and borders are rendered.
                if (PaintSelectionOnly(pe))
                {
                    RenderSelectionAndBorders(pe, colorMatrix);
                }
                else
                {
                    // Alpha comes from the matrix's alpha scale and is clamped to 0–255; for
                    // example Matrix33 = 0.5 gives Math.Round(127.5) = 128.
                    int alphaValue = (int)Math.Round((255 * (colorMatrix != null ? colorMatrix.Matrix33 : 1f)));
                    alphaValue = Math.Min(255, Math.Max(0, alphaValue));
                    using (Brush backgroundBrush = new SolidBrush(Color.FromArgb(alphaValue, Color.White)))
                    {
                        pe.Graphics.FillRectangle(backgroundBrush, pe.ClipRectangle);
                        // The state is saved because ClipRectanglePadding narrows the clip region
                        // with SetClip; restoring it in the finally block lets the borders below
                        // paint outside the padding.
                        GraphicsState graphicsState = pe.Graphics.Save();
                        try
                        {
                            ImageAttributes imageAttributes = new ImageAttributes();
                            if (colorMatrix != null)
                            {
                                imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
                            }

                            var expr = Designer.Value;
                            if (!Utils.IsEmptyExpression(expr))
                            {
                                Rectangle clip = ClipRectanglePadding(pe.Graphics, pe.ClipRectangle);
                                System.Drawing.Image image = Designer.Image;
                                if (image != null)
                                {
                                    // The clip is turned back into unscaled coordinates, and the
                                    // scale transform below enlarges it again, so the picture is
                                    // laid out at unscaled size and drawn at the current zoom.
                                    clip = Designer.ConversionService.ReverseScale(clip);
                                    float scale = Designer.ConversionService.ScalingFactor;
                                    // A nested save keeps the scale transform from reaching the
                                    // field-selector icon, which is drawn in display coordinates.
                                    GraphicsState state = pe.Graphics.Save();
                                    try
                                    {
                                        pe.Graphics.ScaleTransform(scale, scale);
                                        DrawSizedImage(image, Designer.Sizing, pe.Graphics, clip, Designer.HorizontalAlignment,
                                            Designer.VerticalAlignment, imageAttributes);
                                    }
                                    finally
                                    {
                                        pe.Graphics.Restore(state);
                                    }
                                }
                                else
                                {
                                    // With no loaded picture, the text shows the source and a
                                    // shortened form of the value expression, in the same alpha as
                                    // the background.
                                    string expressionText = string.Format("{0} : {1}", Designer.Source, Utils.ShortenDisplayText((string)expr));
                                    using (var font = new System.Drawing.Font(ImageExpressionFontFamily, _designer.ConversionService.ScaleFontSize(ImageExpressionFontSize)))
                                    using (Brush expressionBrush = new SolidBrush(Color.FromArgb(alphaValue, ImageExpressionColor)))
                                        pe.Graphics.DrawString(expressionText, font, expressionBrush, clip);
                                }
                            }
                            // The field-selector icon is drawn with the same attributes, so it
                            // fades along with the body.
                            if (((IFieldSelectorDesigner)Designer).ShowFieldSelector)
                            {
                                pe.Graphics.DrawImage(
                                    FieldSelectorBitmap, FieldSelectorBounds,
                                    0, 0, FieldSelectorBitmap.Width, FieldSelectorBitmap.Height,
                                    GraphicsUnit.Pixel, imageAttributes);
                            }
                        }
                        finally
                        {
                            pe.Graphics.Restore(graphicsState);
                        }
                        // Borders are drawn after the state is restored, so they are not cut by
                        // the padded clip.
                        GrapeCity.QuaveRen.Design.Utils.RenderBorders(pe.Graphics, Designer, colorMatrix != null ? colorMatrix.Matrix33 : 1f);
                    }
                }
            }

            /// <summary>
            /// Draws the picture into the clip rectangle by sizing mode. A metafile is first
            /// rasterised to a bitmap of the needed size, and that temporary bitmap is disposed at
            /// the end; the caller's image is never disposed here.
            /// </summary>
            private static void DrawSizedImage(System.Drawing.Image image, ImageSizing sizing, Graphics graphics, Rectangle clipRectangle,
                ExpressionInfo horizontalAlignment, ExpressionInfo verticalAlignment, ImageAttributes attributes)
            {
                // A rectangle one pixel or less across has no room to draw in; returning early
                // also keeps the scale ratios below from running on a zero size.
                if (clipRectangle.Width <= 1 || clipRectangle.Height <= 1)
                {
                    return;
                }

                var originalImage = image;
                switch (sizing)
                {
                    // Fit and AutoSize both stretch the whole picture over the clip rectangle; for
                    // AutoSize the item has already been resized to the picture by
                    // AdjustForAutoSize.
                    case ImageSizing.Fit:
                    case ImageSizing.AutoSize:
                        if (image is Metafile)
                        {
                            image = ConvertMetafileToBitmap(image, clipRectangle.Width, clipRectangle.Height);
                        }
                        graphics.DrawImage(image, clipRectangle, 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        break;

                    case ImageSizing.FitProportional:
                    {
                        // Size is in inches (pixels divided by DPI), and the ratio maps those
                        // inches onto the clip in pixels. For example a 200×100 px image at 100
                        // DPI is 2×1 in; in a 300×300 clip the ratio is min(150, 300) = 150,
                        // giving 300×150.
                        var size = new SizeF(image.Width / image.HorizontalResolution, image.Height / image.VerticalResolution);
                        float ratio = Math.Min(clipRectangle.Width / size.Width, clipRectangle.Height / size.Height);
                        size.Width *= ratio;
                        size.Height *= ratio;
                        if (image is Metafile)
                        {
                            image = ConvertMetafileToBitmap(image, (int)size.Width, (int)size.Height);
                        }

                        float left = clipRectangle.Left;
                        float top = clipRectangle.Top;
                        // Alignment is applied only when it is a constant expression; any other
                        // expression leaves the picture at the top-left corner.
                        if (horizontalAlignment.IsConstant)
                        {
                            string align = horizontalAlignment.ToString();
                            if (string.Compare(align, "center", true) == 0)
                            {
                                // Math.Abs keeps the offset non-negative; since the scaled picture
                                // never exceeds the clip on either side, this is the centred gap.
                                // Continuing the example, a middle alignment puts the top at |150
                                // − 300| / 2 = 75 pixels down.
                                left = clipRectangle.Left + Math.Abs(size.Width - clipRectangle.Width) / 2f;
                            }
                            else if (string.Compare(align, "right", true) == 0)
                            {
                                left = clipRectangle.Left + Math.Abs(size.Width - clipRectangle.Width);
                            }
                        }

                        if (verticalAlignment.IsConstant)
                        {
                            string align = verticalAlignment.ToString();
                            if (string.Compare(align, "middle", true) == 0)
                            {
                                top = clipRectangle.Top + Math.Abs(size.Height - clipRectangle.Height) / 2f;
                            }
                            else if (string.Compare(align, "bottom", true) == 0)
                            {
                                top = clipRectangle.Top + Math.Abs(size.Height - clipRectangle.Height);
                            }
                        }

                        graphics.DrawImage(image, new Rectangle((int)left, (int)top, (int)size.Width, (int)size.Height),
                            0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                        break;
                    }

                    case ImageSizing.Clip:
                    {
                        float offsetX = 0f;
                        float offsetY = 0f;
                        // Clip mode works in inches: the clip is converted with the device DPI and
                        // the picture with its own resolution, so the source rectangle below is a
                        // window into the picture at its natural size.
                        float clipWidth = clipRectangle.Width / graphics.DpiX;
                        float clipHeight = clipRectangle.Height / graphics.DpiY;
                        float imageWidth = image.Width / image.HorizontalResolution;
                        float imageHeight = image.Height / image.VerticalResolution;

                        if (horizontalAlignment.IsConstant)
                        {
                            string align = horizontalAlignment.ToString();
                            if (string.Equals(align, "center", StringComparison.OrdinalIgnoreCase))
                            {
                                // The offset moves the source window, not the destination; for a 4
                                // in wide picture in a 2 in wide clip, centring gives offsetX = (4
                                // − 2) / 2 = 1 in. When the clip is wider, the offset turns
                                // negative and the picture shifts the other way.
                                offsetX = (imageWidth - clipWidth) / 2f;
                            }
                            else if (string.Equals(align, "right", StringComparison.OrdinalIgnoreCase))
                            {
                                offsetX = imageWidth - clipWidth;
                            }
                        }

                        if (verticalAlignment.IsConstant)
                        {
                            string align = verticalAlignment.ToString();
                            if (string.Equals(align, "middle", StringComparison.OrdinalIgnoreCase))
                            {
                                offsetY = (imageHeight - clipHeight) / 2f;
                            }
                            else if (string.Equals(align, "bottom", StringComparison.OrdinalIgnoreCase))
                            {
                                offsetY = imageHeight - clipHeight;
                            }
                        }

                        if (image is Metafile)
                        {
                            // A metafile is rasterised at its size in 96-DPI pixels, keeping its
                            // physical size the same for the inch-based source window.
                            image = ConvertMetafileToBitmap(image,
                                (int)Math.Floor(image.Width * (96f / image.HorizontalResolution)),
                                (int)Math.Floor(image.Height * (96f / image.VerticalResolution)));
                        }

                        var sourceRectangle = new RectangleF(offsetX, offsetY, clipWidth, clipHeight);
                        // Three points give the upper-left, upper-right and lower-left corners of
                        // the destination, so the source window fills the clip without rotation or
                        // skew.
                        var destinationPoints = new[]
                            {
                                new PointF(clipRectangle.Left, clipRectangle.Top),
                                new PointF(clipRectangle.Right, clipRectangle.Top),
                                new PointF(clipRectangle.Left, clipRectangle.Bottom)
                            };
                        graphics.DrawImage(image, destinationPoints, sourceRectangle, GraphicsUnit.Inch, attributes);
                        break;
                    }
                }

                // Only a bitmap made from a metafile above is disposed here; the original picture
                // is owned by the designer's cache.
                if (!ReferenceEquals(image, originalImage))
                {
                    image.Dispose();
                }
            }

            /// <summary>
            /// Renders a metafile into a new bitmap of the given size by stretching it in a
            /// throwaway PictureBox over a white background; the caller owns and must dispose the
            /// returned bitmap.
            /// </summary>
            private static Bitmap ConvertMetafileToBitmap(System.Drawing.Image image, int width, int height)
            {
                using (var pictureBox = new System.Windows.Forms.PictureBox
                    {
                        Image = image,
                        Width = width,
                        Height = height,
                        BackColor = Color.White,
                        SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage
                    })
                {
                    var bitmap = new Bitmap(pictureBox.Width, pictureBox.Height);
                    pictureBox.DrawToBitmap(bitmap, new Rectangle(Point.Empty, pictureBox.Size));
                    return bitmap;
                }
            }

            /// <summary>
            /// Shrinks the clip by the item's computed padding, converted to display pixels, and
            /// also narrows the graphics clip to the result. A pair of paddings is applied only
            /// when it fits the item: for example, left and right padding of 10 each on an item 15
            /// wide exceeds the width, so the horizontal extent is left unpadded while the vertical
            /// can still be padded.
            /// </summary>
            private Rectangle ClipRectanglePadding(Graphics graphics, Rectangle clipRectangle)
            {
                int x = clipRectangle.X;
                int y = clipRectangle.Y;
                int width = clipRectangle.Width;
                int height = clipRectangle.Height;

                var padding = Designer.StyleDesigner.ComputedStyle.Padding;
                int top = _designer.ConversionService.ToDisplayWidth(Designer.Evaluator.EvaluateAsLength(padding.Top));
                int bottom = _designer.ConversionService.ToDisplayWidth(Designer.Evaluator.EvaluateAsLength(padding.Bottom));
                int left = _designer.ConversionService.ToDisplayWidth(Designer.Evaluator.EvaluateAsLength(padding.Left));
                int right = _designer.ConversionService.ToDisplayWidth(Designer.Evaluator.EvaluateAsLength(padding.Right));

                // Each direction is checked on its own, against the designer's height or width.
                bool verticalPaddingTooLarge = top + bottom > Designer.Height;
                if (left + right <= Designer.Width)
                {
                    x = clipRectangle.Left + left;
                    width = clipRectangle.Width - (left + right);
                }

                if (!verticalPaddingTooLarge)
                {
                    y = clipRectangle.Top + top;
                    height = clipRectangle.Height - (top + bottom);
                }

                var paddedRectangle = new Rectangle(x, y, width, height);
                // The clip is intersected rather than replaced, so the caller's save/restore is
                // what undoes it.
                graphics.SetClip(paddedRectangle, CombineMode.Intersect);
                return paddedRectangle;
            }
        }

        /// <summary>
        /// Style properties this designer exposes: border colour, style and width, padding and
        /// style name.
        /// </summary>
        private static readonly Styles[] StylesArray = new Styles[]
            {
                Styles.BorderColor,
                Styles.BorderStyle,
                Styles.BorderWidth,
                Styles.Padding,
                Styles.StyleName,
            };

        private ImageBodyGlyph _controlGlyph;
        /// <summary>
        /// Cached picture from the image locator; it is cleared and disposed by
        /// DeleteRenderingObjects and reloaded on the next read of Image.
        /// </summary>
        private System.Drawing.Image _image;
        /// <summary>
        /// Source and value the cached picture was loaded for; a change in either forces a reload.
        /// </summary>
        private KeyValuePair<ImageSource, ExpressionInfo> _imageCachedFor;

        /// <summary>
        /// Chooses which page CreateWizard opens; OnEditAction sets it to the action page only
        /// while the action UI is being shown.
        /// </summary>
        private SmartPanelPage _smartPanelTarget;
        private bool _isDisposed;
        private bool _showFieldSelector;
        private IDataSourceSchemaCacheService _dataSourceSchemaCacheService;
        private IDataObjectService _dataObjectService;

        /// <summary>
        /// Initializes a new instance of the <see cref="ImageDesigner"/> class.
        /// </summary>
        public ImageDesigner()
        {
            AddShadowProxies();
        }

        private SmartPanelPage SmartPanelTarget
        {
            get { return _smartPanelTarget; }
            set { _smartPanelTarget = value; }
        }

        /// <summary>
        /// Creates a wizard associated with the report item behavior.
        /// </summary>
        /// <returns>
        /// The wizard associated with the report item behavior or null if the report item behavior exposes no wizard.
        ///   </returns>
        public IWizardNavigator CreateWizard()
        {
            // Any request while the target is not the action page opens the home page wizard.
            return SmartPanelTarget == SmartPanelPage.ActionPage
                ? ImageWizard.CreateActionPageWizard(this)
                : ImageWizard.CreateHomePageWizard(this);
        }

        /// <summary>
        /// Initializes the image design-time element.
        /// </summary>
        /// <param name="component">An <see cref="Image"/> to link to this designer.</param>
        public override void Initialize(IComponent component)
        {
            base.Initialize(component);

            // The site's name doubles as the accessible name, so the component must be sited
            // before Initialize is called.
            AccessibleName = component.Site.Name;
            ActionLists.Add(new ImageActionList(this));
        }

        /// <summary>
        /// Initializes default values for the report item design-time element.
        /// </summary>
        public override void InitializeComponentDefaults()
        {
            // On reports of this kind, new images default to Fit instead of AutoSize, matching the
            // Sizing setter.
            if (Utils.IsFplReport(ReportItem))
            {
                ReportItem.Sizing = ImageSizing.Fit;
            }
        }

        /// <summary>
        /// A <see cref="Image"/> report item this designer is designing.
        /// </summary>
        public Image Component
        {
            get { return base.ReportItem as Image; }
        }

        internal Image ReportItem
        {
            get { return base.ReportItem as Image; }
        }

        /// <summary>
        /// Loads the picture for the current source and localized value through the image locator,
        /// reusing the cached one while the source and value match what it was loaded for. Returns
        /// null, and drops the cache reference, when no locator is available.
        /// </summary>
        internal System.Drawing.Image Image
        {
            get
            {
                if (ImageLocator == null)
                {
                    _image = null;
                    return _image;
                }

                var source = Source;
                // The localized value is read as raw text and cast to an expression, so comparison
                // and evaluation use the same localized value the property shows.
                var value = Utils.GetLocalizedValue<string>(
                    GetReport(), ReportItem.Name, "Value", (string)ReportItem.Value,
                    stringValue => stringValue);

                if (_image != null && _imageCachedFor.Key == source && _imageCachedFor.Value == (ExpressionInfo)value)
                {
                    return _image;
                }

                _imageCachedFor = new KeyValuePair<ImageSource, ExpressionInfo>(source, (ExpressionInfo)value);
                var mimeType = Utils.GetLocalizedValue<string>(
                    GetReport(), ReportItem.Name, "MIMEType", (string)ReportItem.MIMEType, stringValue => stringValue);
                // The MIME type is read fresh on each reload but is not part of the cache key.
                return _image = ImageLocator.GetImage(source, mimeType, Evaluator.Evaluate((ExpressionInfo)value));
            }
        }

        /// <summary>
        /// Adjusts the associated image item's size to its original size.
        /// </summary>
        public void AdjustForAutoSize()
        {
            if (Image == null)
            {
                return;
            }

            var padding = StyleDesigner.ComputedStyle.Padding;
            int l = ConversionService.ToDisplayWidth(Evaluator.EvaluateAsLength(padding.Top));
            int r = ConversionService.ToDisplayWidth(Evaluator.EvaluateAsLength(padding.Bottom));
            int t = ConversionService.ToDisplayWidth(Evaluator.EvaluateAsLength(padding.Left));
            int b = ConversionService.ToDisplayWidth(Evaluator.EvaluateAsLength(padding.Right));

            // The width adds the left and right padding (held in t and b); the height adds the top
            // and bottom padding (held in l and r).
            int width = t + b;
            int height = l + r;

            var actualSize = new Size(ConversionService.Scale(Image.Width) + width,
                ConversionService.Scale(Image.Height) + height);
            // Setting the size through the shadow property makes it flow through
            // OnComponentChanged like a user resize.
            SetShadowProperty("ComponentSize",
                new DesignSize(Length.FromTwips(actualSize.Width * 1440 / Image.HorizontalResolution, ComponentWidth.OriginalUnit),
                    Length.FromTwips(actualSize.Height * 1440 / Image.VerticalResolution, ComponentWidth.OriginalUnit)));
        }

        /// <summary>
        /// Initializes the report item based on the given report item design-time element.
        /// </summary>
        /// <param name="fromItem">A <see cref="Image"/> to copy properties from.</param>
        public override void CopyReportItemProperties(ReportItem fromItem)
        {
            var fromImage = fromItem as Image;
            if (ReportItem == null || fromImage == null)
            {
                return;
            }

            ReportItem.Sizing = fromImage.Sizing;
            ReportItem.Value = fromImage.Value;
            ReportItem.Source = fromImage.Source;
            ReportItem.MIMEType = fromImage.MIMEType;
        }

        /// <summary>
        /// An image that is used to paint the default glyph for a designer.
        /// </summary>
        public override Glyph ControlGlyph
        {
            // The glyph is created on first use and reused afterwards.
            get { return _controlGlyph ?? (_controlGlyph = new ImageBodyGlyph(BehaviorService, this)); }
        }

        /// <summary>
        /// Handles OnComponentChanged event of the associated image report item.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="ComponentChangedEventArgs"/> that contains the event data.</param>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e == null || e.Component != ReportItem)
            {
                base.OnComponentChanged(sender, e);
                return;
            }

            // A size change while sizing is AutoSize switches the item to Fit, so a manual resize
            // is kept instead of snapping back to the picture's size.
            if (e.Member != null && string.Compare(e.Member.Name, "ComponentSize", true, CultureInfo.InvariantCulture) == 0 &&
                (ReportItem.Sizing == ImageSizing.AutoSize))
            {
                ReportItem.Sizing = ImageSizing.Fit;
            }

            base.OnComponentChanged(sender, e);
        }

        /// <summary>
        /// Determines whether the specified shadow property is applicable in the current context.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns>True if the property is applicable; false otherwise.</returns>
        protected override bool IsApplicable(string propertyName)
        {
            // Data element name and output are hidden for images, on top of any rules in the base
            // designer.
            return propertyName != "DataElementName" &&
                   propertyName != "DataElementOutput" &&
                   base.IsApplicable(propertyName);
        }

        /// <summary>
        /// Deletes rendering objects used in the control's design-time behavior.
        /// </summary>
        protected internal override void DeleteRenderingObjects()
        {
            base.DeleteRenderingObjects();
            // The cached picture is disposed so the next read of Image loads a fresh one.
            if (_image == null)
            {
                return;
            }

            _image.Dispose();
            _image = null;
        }

		/// <summary>
		/// Handles the work of actually moving localizable values into a new dictionary key on rename.
		/// </summary>
		/// <param name="oldName">The old name of the object being moved.</param>
		/// <param name="newName">The new name of the object being moved.</param>
		protected internal override void OnRename(string oldName, string newName)
		{
			// The localized entries are keyed by item name, so they are moved to the new name for
			// each of Value, Source and MIMEType.
			Utils.MoveLocalizedValues(GetReport(), oldName, newName, new[] {"Value","Source","MIMEType"});
		}

		/// <summary>
		/// Gets a list of style property identifiers, supported by the designer.
		/// </summary>
		public override Styles[] StyleProperties
		{
			get { return StylesArray; }
		}

        private void AddShadowProxies()
        {
            // A throwaway image instance serves only to name the Action property through the
            // expression.
            var image = new Image();
            AddProperty(image, x => x.Action,
                new DescriptionAttribute(CommonResources.PropertyActionDescription),
                new DisplayNameAttribute(CommonResources.PropertyAction));
        }

        /// <summary>
        /// Returns null when the item is not sited or has no report definition; the localized-value
        /// helpers receive that null directly.
        /// </summary>
        internal Report GetReport()
        {
            if (ReportItem.Site == null)
	            return null;
	
			PageReport report = GetReportDefinition();
			if(report == null)
				return null;

			return report.Report;
		}

		[ShadowProperty(ResourceKey.PropertyMimeType, ResourceKey.PropertyMimeTypeDescription)]
		[Category("Data")]
        internal ExpressionInfo MIMEType
        {
            get
            {
                // Returns the localized value for the item's name if the report holds one,
                // otherwise the item's own MIME type.
                return Utils.GetLocalizedValue(GetReport(), ReportItem.Name, "MIMEType", ReportItem.MIMEType, 
					ExpressionInfo.FromString);
            }
            set
            {
                // When the value is not stored as a localized entry, it is written to the item
                // itself.
                if(!Utils.SetLocalizedValue(GetReport(), ReportItem.Name, "MIMEType", value))
                    ReportItem.MIMEType = value;
            }
        }

		[ShadowProperty(ResourceKey.PropertySource, ResourceKey.PropertySourceDescription)]
		[Category("Data")]
        [DefaultValue(ImageSource.External)]
        internal ImageSource Source
        {
            get
            {
                // Localized sources are kept as text and parsed back into the enum by name; text
                // that is not a member name makes Enum.Parse throw.
                return Utils.GetLocalizedValue(GetReport(), ReportItem.Name, "Source", ReportItem.Source,
                    stringValue => (ImageSource)Enum.Parse(typeof(ImageSource), stringValue));
            }
            set
            {
                if(!Utils.SetLocalizedValue(GetReport(), ReportItem.Name, "Source", value))
                    ReportItem.Source = value;             
            }
        }

		[ShadowProperty(ResourceKey.PropertySizing, ResourceKey.PropertySizingDescription), Category("Layout"),
		DefaultValue(ImageSizing.AutoSize)]
		internal ImageSizing Sizing
		{
			get { return ReportItem.Sizing; }
			// Choosing AutoSize either becomes Fit on reports of that kind or first resizes the
			// item to the picture; the resize happens before the sizing mode is stored.
			set
			{
				if (value == ImageSizing.AutoSize)
				{
					if (Utils.IsFplReport(ReportItem))
					{
						value = ImageSizing.Fit;
					}
					else
					{
						AdjustForAutoSize();
					}
				}

				ReportItem.Sizing = value;
			}
		}

		[ShadowProperty(ResourceKey.PropertyImageHorizontalAlign, ResourceKey.PropertyImageHorizontalAlignDescription)]
		[Category("Appearance")]
		internal ExpressionInfo HorizontalAlignment
		{
			get { return ReportItem.HorizontalAlignment; }
			set { ReportItem.HorizontalAlignment = value; }
		}

		[ShadowProperty(ResourceKey.PropertyImageVerticalAlign, ResourceKey.PropertyImageVerticalAlignDescription)]
		[Category("Appearance")]
		internal ExpressionInfo VerticalAlignment
		{
			get { return ReportItem.VerticalAlignment; }
			set { ReportItem.VerticalAlignment = value; }
		}

		[ShadowProperty(ResourceKey.PropertyImageValue, ResourceKey.PropertyImageValueDescription, true)]
		[Category("Data")]
		internal ExpressionInfo Value
		{
			get
			{
				return Utils.GetLocalizedValue(GetReport(), ReportItem.Name, "Value", ReportItem.Value, ExpressionInfo.FromString );
			}
			set
			{
				// The item's own value is written when no localized entry takes the value, and
				// also when the item still holds an empty expression, so it receives a base value.
				if(!Utils.SetLocalizedValue(GetReport(), ReportItem.Name, "Value", value))
					ReportItem.Value = value;
                else if (ReportItem.Value == ExpressionInfo.FromString(string.Empty))
                    ReportItem.Value = value;

				// With AutoSize, the item is resized for the new picture; sizing is then set back
				// to AutoSize because the resize triggers OnComponentChanged, which switches
				// sizing to Fit.
				if(Sizing == ImageSizing.AutoSize)
				{
					AdjustForAutoSize();
					ReportItem.Sizing = ImageSizing.AutoSize;
				}
			}
		}

        /// <summary>
        /// Handles the dispose method of the designer.
        /// </summary>
        /// <param name="disposing">True if the Dispose method has been called; false if the designer is being destroyed.</param>
        protected override void Dispose(bool disposing)
        {
            // Repeated calls return at once; the flag is set before the base call so base disposal
            // runs at most once.
            if (_isDisposed)
            {
                return;
            }

            try
            {
                _isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #region IFieldSelector Members

        bool IFieldSelectorDesigner.ShowFieldSelector
        {
            get { return _showFieldSelector; }
            set
            {
                // Setting the same value again does nothing and avoids a needless repaint.
                if (_showFieldSelector == value)
                {
                    return;
                }

                _showFieldSelector = value;
                // Only the item's own rectangle in the adorner window is invalidated, so the icon
                // appears or disappears on the next paint.
                BehaviorService.Invalidate(BehaviorService.ControlRectInAdornerWindow(this));
            }
        }

        bool IFieldSelectorDesigner.FieldSelectorEnabled
        {
            // The selector is offered only when the report has data, the item sits in the body
            // section and the item is not protected.
            get { return HasReportData && ParentSectionIsBody && !Utils.IsItemProtected(this); }
        }

        IDataSourceSchemaCacheService IFieldSelectorDesigner.DataSourceSchemaCacheService
        {
            get
            {
                if (_dataSourceSchemaCacheService == null)
                {
                    // The service is looked up once and then kept, even when the lookup returns
                    // null.
                    _dataSourceSchemaCacheService = GetService(typeof (IDataSourceSchemaCacheService)) as IDataSourceSchemaCacheService;
                }

                return _dataSourceSchemaCacheService;
            }
        }

        IDataObjectService IFieldSelectorDesigner.DataObjectService
        {
            get
            {
                if (_dataObjectService == null)
                {
                    _dataObjectService = GetService(typeof (IDataObjectService)) as IDataObjectService;
                }

                return _dataObjectService;
            }
        }

        PageReport IFieldSelectorDesigner.GetReportDefinition()
        {
            return GetReportDefinition();
        }

        /// <summary>
        /// Decides which schema fields can be dropped on the image: byte arrays are accepted
        /// outright, and so is any other type whose type code is Object or String; numeric, boolean
        /// and date types are refused.
        /// </summary>
        bool IFieldSelectorDesigner.IsFieldTypeAllowed(ISchemaField field)
        {
            var type = field.DataType;
            if (type.IsArray)
            {
                var et = type.GetElementType();
                if (et != null && Type.GetTypeCode(et) == TypeCode.Byte)
                {
                    return true;
                }
            }

            var typeCode = Type.GetTypeCode(type);
            switch (typeCode)
            {
                case TypeCode.Object:
                case TypeCode.String:
                    return true;
            }

            return false;
        }

        void IFieldSelectorDesigner.OnFieldSelectorSetValue(ISchemaField field, ExpressionInfo value)
        {
            // A null field or an array-typed field makes the source Database; any other field
            // makes it Embedded.
            var source = field == null || field.DataType.IsArray ? ImageSource.Database : ImageSource.Embedded;
            SetShadowProperty("Source", source);
            // The MIME type is always set to a bitmap type, whatever the field holds.
            SetShadowProperty("MIMEType", ExpressionInfo.FromString("image/bmp"));
            // Value is set last, after the source and MIME type it is read with.
            SetShadowProperty("Value", value);
        }

        #endregion

        #region Nested Types

        private enum SmartPanelPage
        {
            HomePage,
            ActionPage
        }

        /// <summary>
        /// Smart-panel action list: property items for the shadowed image properties under
        /// Appearance and Data, plus command items found on its own attributed methods.
        /// </summary>
        private sealed class ImageActionList : GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionList
        {
            private readonly Image image;
            private readonly ImageDesigner designer;

            public ImageActionList(ImageDesigner designer)
                : base(designer.Component)
            {
                this.designer = designer;
                image = designer.ReportItem;
                if (image == null)
                {
                    // The list requires the designer to be designing an image.
                    throw new ArgumentException("designer");
                }
            }

            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var items = new DesignerActionItemCollection();

                items.Add(new DesignerActionHeaderItem("Appearance"));
                items.Add(new DesignerActionHeaderItem("Data"));

                foreach (PropertyDescriptor property in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (ReportComponentDesigner.IsDesignerProperty(property, typeof(Image)))
                    {
                        items.Add(new DesignerActionPropertyItem(
                            property,
                            property.ComponentType == typeof(ImageDesigner) ? (IComponent)designer : designer.ReportItem));
                    }
                }

                // Adds command items for this list's UICommand-attributed methods, such as the two
                // handlers below.
                InferCommandItems(this, items);

                return items;
            }

            [UICommand("5efc7975-14bc-11cf-9b2b-00aa00573819", 397, "UpdateGridItemsPropertiesStatus")]
            // ReSharper disable once UnusedMember.Local
            private CommandStatus OnReportProperties(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
            {
                // The current command comes from the execution context; with none, the command is
                // reported as unsupported.
                var cmd = PeekExecutionContext() as CommandID;

                paramsOut = null;
                if (cmd == null)
                {
                    return CommandStatus.UnsupportedCommand;
                }

                // Command IDs 397 and 28 both open the smart panel on its home page.
                if (cmd.ID == 397 || cmd.ID == 28)
                {
                    designer.SmartPanelTarget = SmartPanelPage.HomePage;
                    if (Component != null && Component.Site != null)
                    {
                        var ui = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                        if (ui != null)
                        {
                            ui.ShowUI(Component);
                        }
                    }
                }

                return CommandStatus.NoError;
            }

            [UICommand("5A7F6AA2-6474-4897-AB24-DEAA14C3926F", 61472)]
            // ReSharper disable once UnusedMember.Local
            private CommandStatus OnEditAction(System.Collections.ICollection paramsIn, out System.Collections.ICollection paramsOut)
            {
                var cmd = PeekExecutionContext() as CommandID;

                paramsOut = null;
                if (cmd == null)
                {
                    return CommandStatus.UnsupportedCommand;
                }

                // Only command ID 61472 opens the action page.
                if (cmd.ID == 61472)
                {
                    designer.SmartPanelTarget = SmartPanelPage.ActionPage;
                    if (Component != null && Component.Site != null)
                    {
                        var ui = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                        if (ui != null)
                        {
                            ui.ShowUI(Component);
                        }

                        // The target is reset after the panel has been shown, so later wizard
                        // requests open the home page again.
                        designer.SmartPanelTarget = SmartPanelPage.HomePage;
                    }
                }

                return CommandStatus.NoError;
            }
        }

        #endregion
    }
}
