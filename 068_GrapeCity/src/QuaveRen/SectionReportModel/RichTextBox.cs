/*
 * Holds a report control's rich content in one of two working forms: RTF text, kept in _rtf and
 * loaded into an EvviRio RichText engine, or HTML, kept in _html and laid out as a containing
 * block in _htmlItem. Plain text is escaped and wrapped into HTML by Load. The Text, RTF, Html,
 * Load and Clear paths reset the other forms, so one form drives rendering, and while a design
 * target is attached most members forward to it instead. During a run, Init snapshots RTF that
 * contains fields and UpdateFieldsValues refills them per record. FlexSize and CalcCut then size
 * and split the control, and Render or DrawContent draw it. QuickSave and QuickLoad keep
 * per-identity copies in _rtfMap and _htmlMap, and on non-Windows hosts or in CrossPlatform mode
 * the RTF engine is skipped so that only HTML content draws.
 */
using System;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.IO;
using System.Xml;
using System.Text;
using System.Security;
using System.ComponentModel.Design;
using System.Runtime.CompilerServices;

using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Data;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents a rich text box control.
	/// </summary>
	[
	DefaultSize(DefaultWidth, DefaultHeight),
	DefaultProperty("Name"),
	DescriptionRes("Desc_RichTextBox"),
	ToolboxItem(false),
	ToolboxBitmap(typeof(Resources), "Resources.RichTextBox.bmp"),
	Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportRichEditDesigner, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner)),

	DisplayNameFromResource("RichTextBoxDisplayName"),
	]
	public sealed class RichTextBox : ARControl, GrapeCity.QuaveRen.Controls.IControlInternal
    {
        #region Constants...

        /// <summary>
        /// Default control size of 3 by 1.5, in the inch units that the layout code multiplies by
        /// TwipsPerInch.
        /// </summary>
        private const float DefaultWidth = 3f;
        private const float DefaultHeight = 1.5f;
        private const float DefaultBulletIndent = 0.5f;
        /// <summary>
        /// The HTML layout boxes work in twips, so an inch value is multiplied by this before
        /// reaching them: a 3-inch width becomes 4320 twips.
        /// </summary>
        private const float TwipsPerInch = 1440;

        #endregion Constants...

        #region Fields...
        /// <summary>
        /// When true, LoadHtmlData feeds HTML into the EvviRio engine and leaves _htmlItem null, so
        /// the content is then drawn, measured and cut by the RTF path instead of the HTML layout.
        /// </summary>
        internal bool ConvertHtmlToRtf = false;

        /// <summary>
        /// Defaults to true in code, but ReadXml resets it to false before reading and WriteXml
        /// writes the attribute only when true, so a missing attribute in XML means false.
        /// </summary>
        private bool _autoReplaceFields = true;
		/// <summary>
		/// Set through DesignTarget; while non-null, content, color, font and selection members
		/// read from and write to this editor rather than the local fields.
		/// </summary>
		private GrapeCity.QuaveRen.Controls.Design.IRichEditDesignTarget _designTarget;
        /// <summary>
        /// Transparent means no background fill in Render and DrawContent, and WriteXml encodes it
        /// as BackStyle 0.
        /// </summary>
        private Color _backColor = Color.Transparent;
        private bool _isMultiLine = true;
        /// <summary>
        /// field <c>CanGrow</c> returns RTB could grow.
        /// </summary>
        private bool _canGrow = true;
        /// <summary>
        /// field <c>CanShrink</c> returns RTB could shrink.
        /// </summary>
        private bool _canShrink = false;
        /// <summary>
        /// field <c>_font</c> returns default font.
        /// </summary>
        private Font _font;
        /// <summary>
        /// field <c>BulletIndent</c> returns bullet indent of one level.
        /// </summary>
        private float _bulletIndent = DefaultBulletIndent;
        private Color _foreColor = Color.Black;
        /// <summary>
        /// Zero is the default and is not serialized; the MaxLength setter clamps negative values
        /// to zero.
        /// </summary>
        private int _maxLength = 0;
        /// <summary>
        /// Selection used by the legacy Selection* members; the setters clamp start and length
        /// against the engine's text length.
        /// </summary>
        private int _selectionLength = 0;
        private int _selectionStart = 0;
        /// <summary>
        /// RTF with field placeholders captured by Init; UpdateFieldsValues reloads from it for
        /// each record, so replacement always starts from the placeholders and not from text filled
        /// by the previous record.
        /// </summary>
        private string _rtfValueAtReportStart = null;
        /// <summary>
        /// Raw RTF string; the RTF getter returns it before asking the engine, and it is the input
        /// handed to the metafile and bitmap rendering service.
        /// </summary>
        private string _rtf = string.Empty;
        /// <summary>
        /// Created in the constructor only on Windows and null elsewhere, which is why members
        /// check IsWindows and CrossPlatform before touching it.
        /// </summary>
        private DataDynamics.EvviRio.RichText _evvirio = null;
        /// <summary>
        /// Laid-out HTML content; when non-null it takes precedence over RTF in DrawContent,
        /// Render, FlexSize and CalcCut.
        /// </summary>
        private GrapeCity.QuaveRen.FormattedText.Layout.Boxes.IContainingBlock _htmlItem;
        /// <summary>
        /// Created lazily from DrawingFactory and reused by layout and drawing; Dispose releases
        /// it.
        /// </summary>
        private GrapeCity.QuaveRen.Drawing.ITextMetricsProvider _metricsProvider;
        /// <summary>
        /// HTML source; kept alongside _htmlItem so the layout can be rebuilt by Init or QuickLoad
        /// and saved by WriteXml.
        /// </summary>
        private string _html = null;
        
        /// <summary>
        /// Identity under which QuickSave stores content; NewIdentity assigns it and QuickLoad
        /// replaces it with the value read from the stream.
        /// </summary>
        private int _currentIdentity = 0;
        /// <summary>
        /// Identity held before the last QuickLoad; QuickSave compares it with the current one to
        /// decide whether a stored entry must be replaced.
        /// </summary>
        private int _previousIdentity = 0;
        /// <summary>
        /// Each NewIdentity call takes the next value of this counter, so successive identities run
        /// 1, 2, 3 and so on.
        /// </summary>
        private int _identityCounter = 0;

        /// <summary>
        /// Per-identity EvviRio objects saved by QuickSave and swapped back in by QuickLoad;
        /// Dispose disposes every entry.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<int, DataDynamics.EvviRio.RichText> _rtfMap = new System.Collections.Generic.Dictionary<int, DataDynamics.EvviRio.RichText>();
        /// <summary>
        /// Per-identity HTML sources, playing the same role as _rtfMap for HTML content.
        /// </summary>
        private readonly System.Collections.Generic.IDictionary<int, string> _htmlMap = new System.Collections.Generic.Dictionary<int, string>();

        #endregion Fields...

        #region Constructors...

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextBox"></see> class.
        /// </summary>
        public RichTextBox() {
            // Uses the same default size as the DefaultSize attribute shown to the designer.
            m_size = new SizeF(DefaultWidth, DefaultHeight);
            _font = new Font("Arial", 10);
            // The engine exists only on Windows; on other hosts every RTF-based member returns
            // early, so _evvirio stays null.
            if (ARUtils.IsWindows)
            {
                _evvirio = new DataDynamics.EvviRio.RichText();
                _evvirio.EnableFields = true;
                // Registers the starting engine under identity 0, so a QuickSave under that
                // identity finds it already stored and does not clone it.
                _rtfMap[_currentIdentity] = _evvirio;
            }
        }

        #endregion Constructors...   

        /// <summary>
        /// Gives the legacy selection members and other internal code direct access to the engine;
        /// it is null on non-Windows hosts.
        /// </summary>
        internal DataDynamics.EvviRio.RichText EvviRio
        {
            get { return _evvirio; }
        }

        #region Public properties for QuaveRen 3 compatibility...
        /// <summary>
        /// RTF draws and measures with the EvviRio engine; any other value asks
        /// SectionReport.RichTextService for a metafile or bitmap, and those paths throw
        /// InvalidOperationException when no service is registered.
        /// </summary>
        [DefaultValue(RichTextRenderingType.RTF),
         Category("Behavior"),
         DescriptionRes("Desc_RichTextBox_RtfRenderingType")]
        public RichTextRenderingType RtfRenderingType { get; set; }

        [DefaultValue(true),
         Category("Behavior"),
         DescriptionRes("Desc_RichTextBox_AutoReplaceFields"),
        ]
        public bool AutoReplaceFields
        {
            get { return _autoReplaceFields; }
            set { _autoReplaceFields = value; }
        }

        [Browsable(false), Category("Data"), DescriptionRes("Desc_RichTextBox_Text"), Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Text
        {
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.Text;
                }
				
                // Without the engine, plain text cannot be extracted from the stored content, so
                // the getter returns an empty string.
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return string.Empty;
                return _evvirio.Text;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.Text = value;
                    return;
                }
                // Every stored form is cleared before the platform check, so on hosts without the
                // engine the assignment still empties the control.
                _rtf = string.Empty;
                _html = null;
                _htmlItem = null;
				
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                // CRLF pairs are normalized to LF before the engine sees them, so "a\r\nb" is
                // stored as "a\nb"; null passes through as null.
                _evvirio.Text = value?.Replace("\r\n", "\n");
                // Caches the RTF the engine produced, so the RTF getter, WriteXml and the
                // rendering service see the new text.
                _rtf = _evvirio.RTF;
            }
        }

        [Browsable(false), Category("Data"), DescriptionRes("Desc_RichTextBox_RTF"), Localizable(true)]
        public string RTF
		{
			get
			{
				if (_designTarget != null)
				{
					return _designTarget.RTF;
				}
								
				// The cached string wins; the engine is asked only when _rtf is null or empty.
				if (!string.IsNullOrEmpty(_rtf))
				{
					return _rtf;
				}
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return string.Empty;
				return _evvirio.RTF;
			}
			set
			{
				if (_designTarget != null)
				{
					_designTarget.RTF = value;
					return;
				}

				// Stored before the platform check, so the RTF survives to WriteXml even where it
				// cannot be rendered.
				_rtf = value;
                _html = null;
                _htmlItem = null;
				
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                // The engine is cleared and reconfigured before the RTF is assigned: the width
                // drives layout, enabled fields let placeholders be recognized, and the resource
                // locator supplies external resources.
                _evvirio.Clear();
                _evvirio.RTBWidth = Size.Width;
                _evvirio.EnableFields = true;
                _evvirio.ResourceLocator = ResourceLocator;
                _evvirio.RTF = value;
                
			}
		}

        [
        Browsable(false),
        Category("Data"),
        Localizable(true)
        ]
        public string Html
        {
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.Html;
                }
                
                // Returns null when the content came from RTF or Text, since those setters reset
                // _html.
                return _html;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.Html = value;
                    return;
                }

                // LoadHtmlData clears the RTF form and builds the HTML layout.
                LoadHtmlData(value);
            }
        }

        /// <summary>
        /// Returns true if the height of the RTB should automatically 
        /// expand to incorporate the text contained in the report at runtime
        /// </summary>
        /// 
        [DefaultValue(true),
         Category("Behavior"),
         DescriptionRes("Desc_RichTextBox_CanGrow"),
        ]
        public bool CanGrow
        {
            get
            {
                return _canGrow;
            }
            set
            {
                _canGrow = value;
            }
        }
        /// <summary>
        ///Returns true if the height of the RTB should automatically 
        /// shrink to incorporate the text contained in the report at runtime.
        /// </summary>
        [DefaultValue(false),
         Category("Behavior"),
         DescriptionRes("Desc_RichTextBox_CanShrink"),
        ]
        public bool CanShrink
		{
			get
			{
				return _canShrink;
			}
			set
			{
				_canShrink = value;
			}
		}

        #endregion Public properties for QuaveRen 3 compatibility...

        /// <summary>
        /// Prepares the control before a run. It first rebuilds an HTML layout that is missing, for
        /// example when no metrics provider existed when the HTML was loaded.
        /// </summary>
        internal void Init()
        {
            if (!string.IsNullOrEmpty(_html) && _htmlItem == null)
                LoadHtmlData(_html);

            // HTML content and service-rendered RTF have no engine fields to snapshot.
            if (_htmlItem != null || RtfRenderingType != RichTextRenderingType.RTF)
                return;
			
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return;
            // Reloads the engine from _rtf when the engine holds no RTF of its own yet, so the
            // field count and snapshot below see the stored content.
            if (!string.IsNullOrEmpty(_rtf) && string.IsNullOrEmpty(_evvirio.RTF))
            {
                _evvirio.Clear();
                _evvirio.RTBWidth = Size.Width;
                _evvirio.EnableFields = true;
                _evvirio.ResourceLocator = ResourceLocator;
                _evvirio.RTF = _rtf;
            }

            // A snapshot is taken only for unbound controls whose text contains fields, and the
            // first snapshot is kept across repeated Init calls. A bound control gets its content
            // from data, so any snapshot is dropped.
            if (string.IsNullOrEmpty(DataField) && _evvirio.GetFieldsCount() > 0)
            {
                if (string.IsNullOrEmpty(_rtfValueAtReportStart))
                {
                    _rtfValueAtReportStart = _evvirio.RTF;
                }
            }
            else
            {
                _rtfValueAtReportStart = null;
            }
        }

        /// <summary>
        /// Each call starts a new identity; the cookie is not used. QuickSave then stores the
        /// content under this identity.
        /// </summary>
        void GrapeCity.QuaveRen.Controls.IControlInternal.NewIdentity(int cookie)
        {
            _identityCounter++;
            _currentIdentity = _identityCounter;
            OnlyForTests_StateChanged?.Invoke("NewIdentity: " + _currentIdentity);
        }

        /// <summary>
        /// Reports state transitions as strings such as "NewIdentity: 3" or "QuickSave: 3" for test
        /// code.
        /// </summary>
        internal event Action<string> OnlyForTests_StateChanged;

		/// <summary>
		/// Fills field placeholders with values from fCol for the current record, for
		/// engine-rendered RTF only.
		/// </summary>
		internal void UpdateFieldsValues(FieldCollection fCol)
        {
            if (_htmlItem != null || RtfRenderingType != RichTextRenderingType.RTF)
                return;
			
			if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return;
            if (AutoReplaceFields)
            {
                // A fresh engine is loaded from the snapshot before each replacement; without it,
                // the second record would find the placeholders already replaced by the first
                // record's values.
                if (_rtfValueAtReportStart != null)
                {
                    _evvirio = new DataDynamics.EvviRio.RichText();
                    _evvirio.RTBWidth = Size.Width;
                    _evvirio.EnableFields = true;
                    _evvirio.ResourceLocator = ResourceLocator;
                    _evvirio.RTF = _rtfValueAtReportStart;
                }
                _evvirio.UpdateRtfFields(fCol);
            }
        }

        #region Rendering...

        /// <summary>
        /// Draws content only (without borders) to device context
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void DrawContent(System.Drawing.Graphics g, System.Drawing.Rectangle devRect, System.Drawing.PointF location)
        {
            // We need fill background.
            if (_backColor != System.Drawing.Color.Transparent &&
                _backColor != System.Drawing.Color.Transparent &&
                _backColor != System.Drawing.Color.Empty)
            {
                // Fills the device rectangle before any content is drawn, so text appears on top
                // of the background.
                g.FillRectangle(new System.Drawing.SolidBrush(_backColor), devRect);
            }

            System.Drawing.Drawing2D.GraphicsState state;

            // The HTML branch draws the laid-out content through a drawing canvas created over the
            // Graphics object.
            if (_htmlItem != null)
            {
                EnsureMeasured();
                // Saves the graphics state so the clip set below is undone in finally, even when
                // drawing throws.
                var st = g.Save();
                try
                {
                    g.IntersectClip(devRect);
                    var m = g.Transform;
                    var elements = m.Elements;
                    // Converts the transform's pixel offset back to inches (offset divided by dpi
                    // times scale), adds the location and converts to twips: OffsetX 96 at DpiX 96
                    // and scale 1, with location.X 0.5, gives (1 + 0.5) * 1440 = 2160.
                    _htmlItem.Location = new PointF((m.OffsetX / (g.DpiX * elements[0]) + location.X) * TwipsPerInch, (m.OffsetY / (g.DpiY * elements[3]) + location.Y) * TwipsPerInch);
                    // Created on first use and reused; if DrawingFactory is null no provider
                    // exists and nothing is drawn.
                    if (_metricsProvider == null)
                        _metricsProvider = DrawingFactory?.CreateMetricsProvider();

                    if (_metricsProvider != null)
                    {
                        var dc = DrawingFactory?.CreateDrawingCanvas(g, GraphicsUnit.Inch);
                        // Draws through a render context with built-in hyperlinks; the canvas is
                        // disposed afterwards when it is disposable.
                        _htmlItem.Draw(
                            new Drawing.GraphicsRenderContext(
                                new Rendering.Export.TargetDevice(PageReportModel.TargetDeviceKind.All, Rendering.Export.InteractivityType.BuiltinHyperlinks, null),
                                dc,
                                _metricsProvider,
                                Rendering.Tools.RenderersFactory.Instance,
                                null, null, true, true, true));
                        (dc as IDisposable)?.Dispose();
                    }
                }
                finally
                {
                    g.Restore(st);
                }
            }
            else
            {
                // The RTF branch needs the engine or the rendering service, so other hosts draw
                // nothing beyond the background.
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                state = g.Save();
                try
                {
                    g.IntersectClip(devRect);
                    // Service rendering asks for a metafile sized to the device rectangle's width
                    // in inches and draws it at the rectangle's top-left corner.
                    if (RtfRenderingType != RichTextRenderingType.RTF)
                    {
                        if (SectionReport.RichTextService == null)
                        {
                            throw new InvalidOperationException("GrapeCity.QuaveRen.Win.dll is not available.");
                        }
                        using (var metafile = SectionReport.RichTextService.RenderMetafile(_rtf, devRect.Width / g.DpiX))
                        {
                            g.DrawImage(metafile, devRect.Location);
                        }
                    }
                    else
                    {
                        // Multiline is stored on the control, so it is copied to the engine before
                        // every render.
                        _evvirio.Multiline = Multiline;
                        _evvirio.Render(g, location, m_size.Width, 0, m_size.Height);
                    }
                }
                finally
                {
                    g.Restore(state);
                }
            }
        }


        /// <summary>
        /// Cuts the pixel band from start to end out of a metafile. The source is drawn into a new
        /// dual-format EMF of height end - start, shifted up by start: with start 100 and end 400
        /// the result is 300 pixels high and source row 100 lands at row 0. A 1x1 bitmap's device
        /// context serves as the reference the Metafile constructor needs, and it is released as
        /// soon as the metafile exists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private Image SplitMetafile(Image metafile, int start, int end)
        {
            using (var bitmap = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bitmap))
            {
                var hdc = g.GetHdc();
                var splittedMetafile = new System.Drawing.Imaging.Metafile(hdc, new RectangleF(0, 0, metafile.Width, end - start), System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
                g.ReleaseHdc(hdc);
                using (var meta = Graphics.FromImage(splittedMetafile))
                {
                    meta.DrawImage(metafile, new Rectangle(0, -start, metafile.Width, metafile.Height));
                }
                return splittedMetafile;
            }
        }

        #endregion Rendering...

        /// <summary>
        /// Reports the rich text control type to the section document model.
        /// </summary>
        protected override GrapeCity.QuaveRen.Document.Section.ControlType ControlType
        {
            get { return GrapeCity.QuaveRen.Document.Section.ControlType.RichText; }
        }

        #region Calculate size and position...
        /// <summary>
        /// Returns the page rectangle occupied by the slice of the control between startPos and
        /// endPos.
        /// </summary>
        protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
        {
            RectangleF metaFileRect = RectangleF.Empty;

            // Only on Windows in Spec1_7 mode, with RTF content drawn by the engine, do the base
            // class bounds apply.
            if (ARUtils.IsWindows && CompatibilityMode == Document.CompatibilityModes.Spec1_7 && string.IsNullOrEmpty(_html) && RtfRenderingType == RichTextRenderingType.RTF)
                return base.GetControlBounds(pageOffset, startPos, endPos);

            // Otherwise the slice keeps the control's width and starts startPos below its top:
            // location Y 1, page offset Y 0.5, startPos 2 and endPos 3 give Y 3.5 and height 1.
            metaFileRect.X = m_location.X + pageOffset.X;
            metaFileRect.Y = m_location.Y + pageOffset.Y + startPos;
            metaFileRect.Width = m_size.Width;
            metaFileRect.Height = endPos - startPos;
            return metaFileRect;
        }

        #endregion Calculate size and position...

        /// <summary>
        /// Draws the slice of the control between startPos and endPos onto a page canvas, through
        /// the HTML layout, the rendering service or the engine.
        /// </summary>
        void GrapeCity.QuaveRen.Controls.IControlInternal.Render(Document.Section.DrawCanvas page, PointF pageOffset, float startPos, float endPos)
        {
            // The slice's top on the page is the page offset plus the control location plus
            // startPos; for example (0.5, 1) + (1, 2) + (0, 0.25) gives (1.5, 3.25).
            PointF realLocation = pageOffset + new SizeF(Location) + new SizeF(0, startPos);

            // Skips the fill for transparent or empty colors and for zero-height slices.
            if (BackColor != Color.Transparent &&
                BackColor != Color.Empty &&
                endPos != startPos)
            {
                page.BackColor = BackColor;
                page.FillRect(realLocation.X, realLocation.Y, m_size.Width, endPos - startPos);
            }

            // Setup indent.
            realLocation += new SizeF(PADDING * xMultiplier, PADDING * yMultiplier);

            // The HTML branch draws through an adapter over the page canvas, clipped to the padded
            // slice.
            if (_htmlItem != null)
            {
                EnsureMeasured();
                page.SaveClip();
                // Clips to the slice's content box: control width and slice height, each less
                // padding on both sides.
                page.IntersectClip(realLocation.X, realLocation.Y, m_size.Width - PADDING * 2 * xMultiplier, endPos - startPos - PADDING * 2 * yMultiplier);
                // The content is placed at the unsplit origin (startPos removed again), so the
                // clip that starts startPos lower exposes only the text from startPos on.
                _htmlItem.Location = new PointF(realLocation.X * TwipsPerInch, (realLocation.Y - startPos) * TwipsPerInch);
                if (_metricsProvider == null)
                    _metricsProvider = DrawingFactory?.CreateMetricsProvider();
                if (_metricsProvider != null)
                {
                    _htmlItem.Draw(
                        new Drawing.GraphicsRenderContext(
                            new Rendering.Export.TargetDevice(PageReportModel.TargetDeviceKind.All, Rendering.Export.InteractivityType.BuiltinHyperlinks, null),
                            new Document.Section.Adapter.RdfCanvasAdapter(page, DrawingFactory),
                            _metricsProvider,
                            Rendering.Tools.RenderersFactory.Instance,
                            null, null, true, true, true));
                }
                // Restores the clip saved above, so later controls are not clipped to this slice.
                page.RestoreClip();
            }
            else
            {
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;

                // Reset text properties to default values.
                page.CharacterSpacing = 0F;
                // Text settings on the page canvas persist between drawing calls, so they are
                // reset to defaults before RTF output.
                page.LineSpacing = 0F;
                page.TextAngle = 0;
                page.TextRenderHint = TextRenderHint.None;
                page.VerticalTextAlignment = VerticalTextAlignment.Top;
                page.VerticalText = false;
                page.RightToLeft = false;
                page.TextAlignment = TextAlignment.Left;
                page.WrapMode = WrapMode.WordWrap;

                if (RtfRenderingType != RichTextRenderingType.RTF)
                {
                    if (SectionReport.RichTextService == null)
                    {
                        throw new InvalidOperationException("GrapeCity.QuaveRen.Win.dll is not available.");
                    }
                    // A metafile is produced only when RtfRenderingType is Metafile; every other
                    // non-RTF value uses PNG.
                    var imgType = RtfRenderingType == RichTextRenderingType.Metafile ? ImageTypes.Metafile : ImageTypes.PNG;
                    // Partial trust, non-Windows hosts and CrossPlatform mode force PNG output.
                    if (!ARUtils.IsFullTrust || !ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                        imgType = ImageTypes.PNG; // image type is PNG in sandboxes.
                    Image image = null;
                    switch (imgType)
                    {
                        case ImageTypes.Metafile:
                            // Metafile.
                            lock (GrapeCity.QuaveRen.Core.Document.DocumentBase<GrapeCity.QuaveRen.Document.Section.Page>.MetafileLockObject)
                            {
                                // Metafile rendering runs under a lock on a document-wide object
                                // shared with other metafile users, with the width reduced by the
                                // padding on both sides.
                                var metaFile = SectionReport.RichTextService.RenderMetafile(_rtf, m_size.Width - PADDING * 2 * xMultiplier);
                                // Splits when the slice starts below the top or the image is
                                // taller than the slice in pixels, allowing one pixel of slack: a
                                // slice from 0 to 2 at 96 dpi allows 193 pixels, so a 300-pixel
                                // metafile is cut from 0 to 192.
                                if (startPos > 0 || metaFile.Height > (endPos - startPos) * DeviceInfo.DpiY + 1)
                                {
                                    // The band uses absolute pixel rows startPos*dpi to
                                    // endPos*dpi; the unsplit metafile is disposed once the band
                                    // has been copied.
                                    image = SplitMetafile(metaFile, (int)(startPos * DeviceInfo.DpiY), (int)(endPos * DeviceInfo.DpiY));
                                    metaFile.Dispose();
                                }
                                else
                                {
                                    image = metaFile;
                                }
                            }
                            break;
                        case ImageTypes.PNG:
                            // Bitmap.
                            Image meta = SectionReport.RichTextService.RenderBitmap(_rtf, m_size.Width - PADDING * 2 * xMultiplier);
                            // Uses the same split test as the metafile path, applied to the
                            // bitmap.
                            if (startPos > 0 || meta.Height > (endPos - startPos) * DeviceInfo.DpiY + 1)
                            {
                                // Creates a bitmap of slice height and draws the full image
                                // shifted up by startPos: startPos 1 and endPos 2.5 at 96 dpi give
                                // a 144-pixel bitmap drawn from y -96.
                                image = new Bitmap(meta.Width, (int)((endPos - startPos) * DeviceInfo.DpiY));
                                using (Graphics g = Graphics.FromImage(image))
                                {
                                    g.DrawImage(meta, new Point(0, (int)(-startPos * DeviceInfo.DpiY)));
                                }

                                meta.Dispose();
                            }
                            else
                            {
                                image = meta;
                            }

                            break;
                    }
                    // Converts the image's pixel size back to inches with the device dpi, so the
                    // image fills the slice at its rendered scale.
                    page.DrawImage(image, realLocation.X, realLocation.Y, image.Width / DeviceInfo.DpiX, image.Height / DeviceInfo.DpiY);
                }
                else
                {
                    // The engine renders only the slice, given the padded location and content
                    // width.
                    _evvirio.Multiline = Multiline;
                    _evvirio.RenderToPage(page, realLocation, m_size.Width - PADDING * 2 * xMultiplier, startPos, endPos);
                }
            }
        }

        /// <summary>
        /// Returns the HTML content size in twips, as FlexSize expects when it divides by
        /// TwipsPerInch. A layout whose HasSortedChildren is true returns its current size;
        /// otherwise it is reset and measured against the padded control size in twips.
        /// </summary>
        private SizeF EnsureMeasured()
        {
            if (_htmlItem.HasSortedChildren)
                return _htmlItem.Size;

            _htmlItem.Reset();
            return _htmlItem.Measure(new SizeF((m_size.Width - PADDING * 2 * xMultiplier) * TwipsPerInch, (m_size.Height - PADDING * 2 * yMultiplier) * TwipsPerInch));
        }

        /// <summary>
        /// A size change invalidates the HTML layout, so the next EnsureMeasured measures against
        /// the new width.
        /// </summary>
        internal override void InternalSizeChanged()
        {
            if (_htmlItem == null)
                return;
            _htmlItem.Reset();
        }

        /// <summary>
        /// Tells the layout engine that FlexSize may change this control's height.
        /// </summary>
        bool GrapeCity.QuaveRen.Controls.IControlInternal.SupportsFlexSize()
        {
            return true;
        }

        /// <summary>
        /// Compares the content height with the inner height (Size.Height less padding on both
        /// sides) and, when allowed, sets size.Height to the content height plus that padding. It
        /// returns true only when it changed the height: with Height 1.5, paddings totalling 0.1
        /// and content 2.0, CanGrow yields 2.1.
        /// </summary>
        bool GrapeCity.QuaveRen.Controls.IControlInternal.FlexSize(ref SizeF size)
        {
            // With both CanGrow and CanShrink off, the height never changes.
            if (!_canGrow && !_canShrink)
                return false;

            float newHeight;
            if (_htmlItem != null)
                newHeight = EnsureMeasured().Height / TwipsPerInch;
            else
            {
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return false;
                if (RtfRenderingType != RichTextRenderingType.RTF)
                {
                    if (SectionReport.RichTextService == null)
                    {
                        throw new InvalidOperationException("GrapeCity.QuaveRen.Win.dll is not available.");
                    }
                    // Service-rendered RTF is measured by the service at the padded width.
                    newHeight = SectionReport.RichTextService.MeasureRtf(_rtf, Size.Width - PADDING * 2f * xMultiplier);
                }
                else
                {
                    _evvirio.Multiline = Multiline;
                    // The engine formats the text at the padded width, with Multiline copied first
                    // because it affects line breaking.
                    newHeight = _evvirio.GetFormattedHeight(Size.Width - PADDING * 2f * xMultiplier);
                }
            }

            // Equal heights fall through both branches and return false.
            if (newHeight < (Size.Height - PADDING * 2f * yMultiplier))
            {
                if (_canShrink)
                {
                    size.Height = newHeight + PADDING * 2f * yMultiplier;
                    return true;
                }
            }
            else if (newHeight > (Size.Height - PADDING * 2f * yMultiplier))
            {
                if (_canGrow)
                {
                    size.Height = newHeight + PADDING * 2f * yMultiplier;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves pos to the engine's cut position for engine-rendered RTF. HTML and
        /// service-rendered content accept the position unchanged.
        /// </summary>
        bool GrapeCity.QuaveRen.Controls.IControlInternal.CalcCut(ref float pos)
        {
            if (_htmlItem != null || RtfRenderingType != RichTextRenderingType.RTF)
                return true;

            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return true;

            // The engine works in content coordinates, so the top padding is subtracted before the
            // call and added back afterwards.
            pos = _evvirio.CalcCut(Size.Width - PADDING * 2f * xMultiplier, pos - PADDING * yMultiplier);
            pos += PADDING * yMultiplier; // height with padding
            return true;
        }

        /// <summary>
        /// Any position is accepted as a cut point.
        /// </summary>
        bool GrapeCity.QuaveRen.Controls.IControlInternal.CanCut(float pos)
        {
            return true;
        }

        /// <summary>
        /// Routes a bound value by its leading text. Null or DBNull clears the control; a string
        /// starting with "&lt;html&gt;" (after leading whitespace, any case) becomes Html; any
        /// value whose text starts with "{" becomes RTF; anything else is plain Text.
        /// </summary>
        void GrapeCity.QuaveRen.Controls.IControlInternal.SetDefaultBoundValue(object val)
        {
            if (val == null || val is System.DBNull)
            {
                // Clearing RTF and then setting an empty Text resets every stored form.
                RTF = null;
                Text = string.Empty;
                return;
            }

            // Only the exact prefix "<html>" is recognized: "<HTML><body>" goes to Html, while
            // "<html lang='en'>" falls through to plain text.
            if (val is string str && str.TrimStart().StartsWith("<html>", StringComparison.InvariantCultureIgnoreCase))
            {
                Html = str;
                return;
            }

            string rtf = val.ToString();
            // For example "  {\rtf1 ...}" is loaded as RTF and "Total: 5" as plain text.
            if (rtf.TrimStart().StartsWith("{"))
            {
                RTF = rtf;
            }
            else
            {
                Text = rtf;
            }

        }

        /// <summary>
        /// Releases the HTML layout, the metrics provider and, on Windows, every engine stored in
        /// _rtfMap after the base class disposal.
        /// </summary>
        protected override void Dispose(bool bdisposing)
        {
            base.Dispose(bdisposing);
            _rtf = string.Empty;
            _html = null;
            _htmlItem = null;
            _htmlMap.Clear();
            (_metricsProvider as IDisposable)?.Dispose();
            _metricsProvider = null;
            // Engines exist only on Windows, so the map is empty elsewhere.
            if (!ARUtils.IsWindows)
                return;
            foreach (var rtfItem in _rtfMap.Values)
                rtfItem.Dispose();
            _rtfMap.Clear();
        }

        /// <summary>
        /// Loads the text into the control, given the specified RichTextType.
        /// </summary>
        /// <param name="stream">string of text to be read into RichTextBox item</param>
        /// <param name="type">Type of text being included</param>
        public void Load(Stream stream, RichTextType type)
		{
			// In design mode the editor loads the stream itself and local state is not touched.
			if (_designTarget != null)
			{
				_designTarget.LoadFile(stream, type);
				return;
			}

			// Without the engine, an RTF stream is read as plain text, so its markup is
			// HTML-encoded and shown literally.
			if (type == RichTextType.Rtf && (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform))
				type = RichTextType.Text;


            switch (type)
            {
                case RichTextType.Rtf:
                    // Reads the whole stream as UTF-8 into _rtf, then rewinds it so the engine can
                    // read it again; the stream must therefore be seekable. The reader is not
                    // disposed, because that would close the stream before LoadFile reads it.
                    _rtf = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                    _htmlItem = null;
                    _html = null;
                    // A new engine is created for every RTF load.
                    _evvirio = new DataDynamics.EvviRio.RichText();
                    _evvirio.RTBWidth = Size.Width;
                    _evvirio.EnableFields = true;
                    _evvirio.ResourceLocator = ResourceLocator;
                    stream.Position = 0;
                    _evvirio.LoadFile(stream);
                    break;
                case RichTextType.Text:
                    // Plain text is escaped before it is inserted into the HTML body, so any markup
                    // characters in it are shown as text.
                    string txt = @"<html><body>" + System.Net.WebUtility.HtmlEncode(new StreamReader(stream, Encoding.UTF8).ReadToEnd()) + "</body></html>";
                    // The escaped text is wrapped in a minimal HTML document and shown through the
                    // HTML layout.
                    LoadHtmlData(txt);
                    break;

                case RichTextType.Html:
                    // The stream is read as UTF-8 and passed on unchanged as HTML.
                    string html = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                    LoadHtmlData(html);
                    break;
            }
        }

        /// <summary>
        /// Chooses the locator used for images and other resources. While the report is missing or
        /// still initializing, the component site's service is used; afterwards the report's
        /// locator is used, with the site as fallback. The result is null when neither supplies
        /// one.
        /// </summary>
        private ResourceLocator ResourceLocator
        {
            get {
                var report = (m_theReport as SectionReport);
                if (report == null || report.Initializing)
                    return ((System.ComponentModel.IComponent)this).Site?.GetService( typeof( ResourceLocator ) ) as ResourceLocator;

                ResourceLocator loc = report.ResourceLocator;
                if(loc == null)
                    loc = ( (System.ComponentModel.IComponent)this).Site?.GetService( typeof( ResourceLocator ) ) as ResourceLocator;

                return loc;
            }
        }


        [DescriptionRes("Desc_RichTextBox_Clear")]
        public void Clear()
        {
            // In design mode only the editor is cleared.
            if (_designTarget != null)
            {
                _designTarget.Clear();
                return;
            }
			
			// Every stored form is cleared before the platform check, so the control is empty even
			// where the engine is absent.
			_rtf = string.Empty;
            _html = null;
            _htmlItem = null;

            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return;
            _evvirio.Clear();
        }

        /// <summary>
        /// Serializes the control as XML. Only attributes that differ from ReadXml's defaults are
        /// written, the RTF goes as hex text in a Data CDATA section, and any HTML also goes as
        /// base64 in an Html element.
        /// </summary>
        protected override bool WriteXml(XmlElement controlNode)
        {
            // The type tag is written before the base class attributes.
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.RTF");

            if (!base.WriteXml(controlNode))
            {
                return false;
            }

            // Multiline and CanGrow default to true when read, so only false is written.
            if (!_isMultiLine)
            {
                ARUtils.WriteBoolAttr(controlNode, "Multiline", _isMultiLine);
            }

            if (!_canGrow)
            {
                ARUtils.WriteBoolAttr(controlNode, "CanGrow", _canGrow);
            }

            // CanShrink and AutoReplaceFields default to false when read, so only true is written.
            if (_canShrink)
            {
                ARUtils.WriteBoolAttr(controlNode, "CanShrink", _canShrink);
            }

            if (_autoReplaceFields)
            {
                ARUtils.WriteBoolAttr(controlNode, "AutoReplaceFields", _autoReplaceFields);
            }

            if (_maxLength != 0)
            {
                ARUtils.WriteI4Attr(controlNode, "MaxLength", _maxLength);
            }

            // BackStyle 0 marks a transparent background; 1 is followed by BackColor as an RGB
            // integer, which ReadXml turns back into a color.
            if (_backColor == Color.Transparent)
            {
                ARUtils.WriteI4Attr(controlNode, "BackStyle", 0);
            }
            else
            {
                ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
                ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(_backColor));
            }

            // The rendering type is written by name and only when it differs from RTF.
            if (RtfRenderingType != RichTextRenderingType.RTF)
            {
                ARUtils.WriteStringAttr(controlNode, "RtfRenderingType", RtfRenderingType.ToString());
            }
           
            // HTML-only content is converted to RTF, so Data always carries RTF. The conversion is
            // cached in _rtf, which means the RTF getter returns it afterwards.
            string rtf = _rtf;
            if (string.IsNullOrEmpty(rtf) && !string.IsNullOrEmpty(_html))
            {
                _rtf = rtf = HtmlToRtf(_html);
            }
            // Empty content is saved as a fixed minimal RTF document.
            if (string.IsNullOrEmpty(rtf))
            {
                // save empty rich text in default rtf format
                rtf = @"{\rtf1\ansi\ansicpg1252\deff0\deflang1033{\fonttbl{\f0\fnil\fcharset0 Arial;}}{\*\generator Msftedit 5.41.21.2510;}\viewkind4\uc1\pard\sa200\sl276\slmult1\lang9\f0\fs22 \par}";
            }

            // The RTF is turned into hex text; LoadRtfData reverses this with HexReader.
            char[] charHexText = ARUtils.HexReader.EncodeASCII(rtf);

            // Looks like 16 0000 are the header for the data when placed into design time reports.
            StringBuilder sbRTF = new StringBuilder();
            // Sixteen zero characters prefix the data; ReadXml requires at least these 16
            // characters and LoadRtfData skips exactly them.
            sbRTF.Append("0000000000000000");
            sbRTF.Append(charHexText);

            XmlCDataSection cData = controlNode.OwnerDocument.CreateCDataSection(sbRTF.ToString());
            XmlNode data = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Data", "");
            data.AppendChild(cData);
            controlNode.AppendChild(data);

            // HTML is stored as base64 of its UTF-8 bytes, so markup cannot clash with the XML.
            // ReadXml prefers it over Data when both are present.
            if (!string.IsNullOrEmpty(_html))
            {
                var htmlNode = controlNode.OwnerDocument.CreateNode(XmlNodeType.Element, "Html", "");
                htmlNode.InnerText = Convert.ToBase64String(Encoding.UTF8.GetBytes(_html));
                controlNode.AppendChild(htmlNode);
            }

            return true;
        }

        /// <summary>
        /// Restores the control from XML written by WriteXml, notifying component change listeners
        /// on both success and failure.
        /// </summary>
        protected override bool ReadXml(XmlNode controlNode)
        {
            if (!base.ReadXml(controlNode))
            {
                RaiseOnComponentChanged();
                return false;
            }

            // Each attribute is reset to its default before reading, so one missing from the XML
            // does not keep an earlier value.
            _isMultiLine = true;
            XmlNames.ReadBool(controlNode, "Multiline", ref _isMultiLine);

            _canGrow = true;
            XmlNames.ReadBool(controlNode, "CanGrow", ref _canGrow);

            _canShrink = false;
            XmlNames.ReadBool(controlNode, "CanShrink", ref _canShrink);


            // False matches WriteXml, which writes this attribute only when true.
            _autoReplaceFields = false;
            XmlNames.ReadBool(controlNode, "AutoReplaceFields", ref _autoReplaceFields);

            _maxLength = 0;
            XmlNames.ReadInt32(controlNode, "MaxLength", ref _maxLength);

            // A missing BackStyle or 0 means transparent. With 1, the color defaults to white
            // unless a BackColor attribute is present; iBackstyle is reused to hold that color
            // value.
            int iBackstyle = 0;
            _backColor = Color.Transparent;
            if (XmlNames.ReadInt32(controlNode, "BackStyle", ref iBackstyle))
            {
                if (iBackstyle == 1)
                {
                    // default value for color editor
                    _backColor = Color.White;
                    if (XmlNames.ReadInt32(controlNode, "BackColor", ref iBackstyle))
                    {
                        _backColor = ARUtils.RGBIntToColor(iBackstyle);
                    }
                }
            }

            // Parsed case-insensitively; a missing or unknown name leaves RTF.
            RtfRenderingType = RichTextRenderingType.RTF;
            string renderingType = RichTextRenderingType.RTF.ToString();
            if (XmlNames.ReadString(controlNode, "RtfRenderingType", ref renderingType))
            {
                if (Enum.TryParse(renderingType, true, out RichTextRenderingType renderingTypeValue))
                {
                    RtfRenderingType = renderingTypeValue;
                }
            }

            string hexRTFData = null;
            string html = null;
            // Scans child elements by name; if Data or Html repeats, the last one wins.
            foreach (XmlNode xnChild in controlNode.ChildNodes)
            {
                if (xnChild.Name == "Data")
                {
                    hexRTFData = xnChild.InnerText; //hex text
                }
                if (xnChild.Name == "Html")
                {
                    html = xnChild.InnerText; //base64 text
                }
            }

            // HTML takes priority, and hex RTF is loaded only when it is at least as long as the
            // 16-character prefix.
            if (!string.IsNullOrEmpty(html))
            {
                var bytes = Convert.FromBase64String(html);
                var source = Encoding.UTF8.GetString(bytes);
                LoadHtmlData(source);
            }
            else if (!string.IsNullOrEmpty(hexRTFData) && hexRTFData.Length >= 16)
            {
                LoadRtfData(hexRTFData);
            }

            RaiseOnComponentChanged();
            return true;
        }

        /// <summary>
        /// Converts HTML to RTF for saving. The rendering service is tried first at the padded
        /// width, then a temporary engine at the full control width. Exceptions are written to the
        /// console and the next step is tried, and the result is empty on non-Windows hosts or when
        /// both attempts fail.
        /// </summary>
        private string HtmlToRtf(string html)
        {
            if (!ARUtils.IsWindows)
                return string.Empty;

            if (SectionReport.RichTextService != null)
            {
                try {
                    var rtf = SectionReport.RichTextService.HtmlToRtf(html, Size.Width - PADDING * 2f * xMultiplier);
                    if (!string.IsNullOrEmpty(rtf))
                        return rtf;
                } catch (Exception e) {
                    System.Console.WriteLine(e);
                }
            }

            // Fallback conversion
            try
            {
                using (DataDynamics.EvviRio.RichText rtb = new DataDynamics.EvviRio.RichText())
                {
                    rtb.RTBWidth = Size.Width;
                    rtb.EnableFields = true;
                    rtb.ResourceLocator = ResourceLocator;
                    rtb.Html = html;
                    return rtb.RTF;
                }
            }
            catch (Exception e)
            {
                System.Console.WriteLine(e);
            }
            return string.Empty;
        }

        /// <summary>
        /// Makes HTML the active form: RTF and the old layout are dropped, and a null or empty
        /// string leaves the control empty.
        /// </summary>
        private void LoadHtmlData(string html)
        {
            _rtf = string.Empty;
            _html = html;
            _htmlItem = null;
            if (string.IsNullOrEmpty(html))
                return;
            // In conversion mode only the engine receives the HTML, and the RTF path then draws
            // it.
            if (ConvertHtmlToRtf)
            {
                _evvirio = new DataDynamics.EvviRio.RichText();
                _evvirio.RTBWidth = Size.Width;
                _evvirio.EnableFields = true;
                _evvirio.ResourceLocator = ResourceLocator;
                _evvirio.Html = html;
            }
            else
            {
                try
                {
                    // A layout is built only when a metrics provider can be created; its size
                    // callback reports the control size in twips. Any layout exception is
                    // swallowed, leaving _htmlItem null.
                    if (_metricsProvider == null)
                        _metricsProvider = DrawingFactory?.CreateMetricsProvider();
                    if (_metricsProvider != null)
                    {
                        _htmlItem = FormattedText.Layout.Boxes.ContainingBlockFactory.Create(_html, ResourceLocator, _metricsProvider, new RtbImageLocator(ResourceLocator), () => new SizeF(Width * TwipsPerInch, Height * TwipsPerInch));
                    }
                }
                catch (Exception) { /*catch any FormattedText's exceptions */ }

                // Off Windows or in CrossPlatform mode the layout is the only representation.
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                try
                {
                    // A fresh engine is created either way, but receives the HTML only when the
                    // layout could not be built, so the RTF path can still draw it.
                    _evvirio = new DataDynamics.EvviRio.RichText();
                    _evvirio.RTBWidth = Size.Width;
                    _evvirio.EnableFields = true;
                    if (_htmlItem == null)
                        _evvirio.Html = html;
                }
                catch (Exception) { /*catch any gcdox exceptions. gcdox is not used in cross-platform mode*/ }
            }
        }

        /// <summary>
        /// Decodes the hex text written by WriteXml into _rtf and, where available, loads it into
        /// the engine.
        /// </summary>
        private void LoadRtfData(string hexData)
        {
            // The first 16 characters are the zero prefix and are skipped by ConvertToStream's
            // offset.
            if (hexData != null && hexData.Length >= 16) // skip first 16 zero chars
            {
                // Create memory stream from hex text.
                var ms = ARUtils.HexReader.ConvertToStream(hexData, 16);
                // Read all data from stream in RTF char array.
                char[] charText = new char[ms.Length];
                // Each decoded byte becomes one char of the same code, and NUL bytes become
                // spaces: bytes 7B 00 41 turn into "{ A".
                byte[] temp = new byte[ms.Length];
                ms.Read(temp, 0, (int)ms.Length);
                for (int i = 0; i < ms.Length; i++)
                {
                    char sym = (char)temp[i];
                    if (sym == '\0')
                    {
                        sym = ' '; //space
                    }
                    charText[i] = sym;
                }

                // Create RTF text from char array.
                _rtf = new string(charText);
                
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                // Load data to RTB from RTF text.
                _evvirio.Clear();
                // The engine is loaded only on Windows outside CrossPlatform mode; elsewhere just
                // the string is kept.
                _evvirio.RTF = _rtf;

            }
        }

        /// <summary>
        /// Writes the flags, MaxLength, color ARGB and current identity in the exact order
        /// QuickLoad reads them. The content itself is not written to the stream; it is kept in
        /// _htmlMap or _rtfMap under the current identity.
        /// </summary>
        protected override void QuickSave(BinaryWriter binWriter)
        {
            base.QuickSave(binWriter);

            binWriter.Write(_isMultiLine);
            binWriter.Write(_canGrow);
            binWriter.Write(_canShrink);
            binWriter.Write(_autoReplaceFields);
            binWriter.Write(_maxLength);
            binWriter.Write(_backColor.ToArgb());

            binWriter.Write(_currentIdentity);
            // HTML is stored when the identity has no entry yet or differs from the one restored
            // by the last QuickLoad.
            if (_htmlItem != null)
            {
                if (!_htmlMap.ContainsKey(_currentIdentity) || _currentIdentity != _previousIdentity)
                {
                    _htmlMap[_currentIdentity] = _html;
                }
                return;
            }
            if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                return;
            if (RtfRenderingType != RichTextRenderingType.RTF)
                return;
            // The first save under an identity stores a clone of the engine. Later saves replace
            // that entry, disposing the old one, only when the identity changed since the last
            // QuickLoad and the stored object is not the current engine.
            if (!_rtfMap.ContainsKey(_currentIdentity))
            {
                _rtfMap[_currentIdentity] = (DataDynamics.EvviRio.RichText)_evvirio.Clone();
            }
            else if (_currentIdentity != _previousIdentity && _rtfMap[_currentIdentity] != _evvirio)
            {
                _rtfMap[_currentIdentity].Dispose();
                _rtfMap[_currentIdentity] = (DataDynamics.EvviRio.RichText)_evvirio.Clone();
            }
            OnlyForTests_StateChanged?.Invoke("QuickSave: " + _currentIdentity);
        }

        /// <summary>
        /// Test hook for the protected QuickSave.
        /// </summary>
        internal void OnlyForTests_QuickSave(System.IO.BinaryWriter binWriter)
        {
            this.QuickSave(binWriter);
        }

        /// <summary>
        /// Reads the values written by QuickSave in the same order, then restores the content saved
        /// under the identity just read.
        /// </summary>
        protected override void QuickLoad(BinaryReader binReader)
        {
            DataDynamics.EvviRio.RichText oldEvviRio = _evvirio;
            OnlyForTests_StateChanged?.Invoke("QuickLoad1: " + _currentIdentity);
            base.QuickLoad(binReader);
            _isMultiLine = binReader.ReadBoolean();
            _canGrow = binReader.ReadBoolean();
            _canShrink = binReader.ReadBoolean();
            _autoReplaceFields = binReader.ReadBoolean();
            _maxLength = binReader.ReadInt32();
            _backColor = Color.FromArgb(binReader.ReadInt32());
            // A color built by FromArgb does not compare equal to the named Color.Transparent even
            // with the same ARGB value, so it is restored to the named color; the Transparent
            // checks in Render, DrawContent and WriteXml rely on this.
            if (_backColor.ToArgb() == Color.Transparent.ToArgb())
            {
                // after loading this color is not equal to Color.Transparent, but backColor has to be transparent as it was
                _backColor = Color.Transparent;
            }
            // Keeps the old identity for QuickSave's comparison.
            _previousIdentity = _currentIdentity;
            _currentIdentity = binReader.ReadInt32();
            if (_htmlItem != null)
            {
                string html;
                // The HTML layout is rebuilt only when the stored source differs from the current
                // one and a metrics provider exists.
                if (_htmlMap.TryGetValue(_currentIdentity, out html) && _html != html)
                {
                    _html = html;
                    if (_metricsProvider != null)
                        _htmlItem = FormattedText.Layout.Boxes.ContainingBlockFactory.Create(html, ResourceLocator, _metricsProvider, new RtbImageLocator(ResourceLocator), () => new SizeF(Width * TwipsPerInch, Height * TwipsPerInch));
                }
                return;
            }
            if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                return;
            if (RtfRenderingType != RichTextRenderingType.RTF)
                return;
            DataDynamics.EvviRio.RichText newEvviRio;
            // Switches to the engine saved for this identity; with no saved entry, the current
            // engine stays.
            if (_rtfMap.TryGetValue(_currentIdentity, out newEvviRio))
            {
                _evvirio = newEvviRio;
            }
            OnlyForTests_StateChanged?.Invoke("QuickLoad2: " + _currentIdentity);
            if (oldEvviRio != _evvirio)
            {
                OnlyForTests_StateChanged?.Invoke("QuickLoad3: evvirio was updated");
            }
        }

        /// <summary>
        /// Test hook for the protected QuickLoad.
        /// </summary>
        internal void OnlyForTests_QuickLoad(System.IO.BinaryReader binReader)
        {
            this.QuickLoad(binReader);
        }

        #region Properties that are only-for-good-morning...

        [
        DescriptionRes("Desc_RichTextBox_BackColor"),
        DefaultValue(typeof(Color), "Transparent"),
        Category("Appearance"),
        TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
        Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditorWithTransparent, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor))
        ]
        public Color BackColor
        {
            // Unlike the other forwarding setters, this one updates both the design target and the
            // local field.
            get { return _backColor; }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.BackColor = value;
                }
                _backColor = value;
            }
        }

        [
        TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.ColorHTMLTypeConverter,GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff"),
        Editor("GrapeCity.QuaveRen.Design.DdrDesigner.Editors.ColorEditor.ColorTypeEditor, GrapeCity.QuaveRen.Design.Win, Version=15.0.3.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(UITypeEditor)),
        DescriptionRes("Desc_RichTextBox_ForeColor"),
        DefaultValue(typeof(Color), "Black"),
        Category("Appearance"),
        Browsable(false)
        ]
        public Color ForeColor
        {
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.ForeColor;
                }

                return _foreColor;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.ForeColor = value;
                    return;
                }
                _foreColor = value;
            }
        }

        [
        DescriptionRes("Desc_RichTextBox_Font"),
        Category("Appearance"),
        Browsable(false)
        ]
        public Font Font
        {
            // While a design target is attached, Font maps to the editor's selection font.
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionFont;
                }

                return _font;
            }
            set 
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionFont = value;
                    return;
                }
                _font = value;
            }
        }

        [
        DescriptionRes("Desc_RichTextBox_BulletIndent"),
        DefaultValue(DefaultBulletIndent),
        Browsable(false),
        Category("Behavior"),
        ]
        public float BulletIndent
        {
            get { return _bulletIndent; }
            set { _bulletIndent = value; }
        }


        [
        DefaultValue(0),
        Browsable(false),
        Category("Data"),
        DescriptionRes("Desc_RichTextBox_MaxLength"),
        ]
        public int MaxLength
        {
            // Negative values are clamped, so -5 is stored as 0.
            get { return _maxLength; }
            set { 
                _maxLength = value;
                if(_maxLength < 0)
                    _maxLength = 0;
            }
        }

        #endregion

        [
        Description("Internal use only"),
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
        ]
        public object DesignTarget
        {
            // Write-only; a value that does not implement the design-target interface becomes null
            // and detaches the editor.
            set { _designTarget = value as GrapeCity.QuaveRen.Controls.Design.IRichEditDesignTarget; }
        }

        /// <summary>
        /// Picks the content type from the file extension, case-insensitively after trimming
        /// trailing whitespace: "notes.TXT " gives Text, "page.htm" gives Html, and null, empty or
        /// any other name gives Rtf.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public static RichTextType DetectType(string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
                return RichTextType.Rtf;

            string fileNameUpper = fileName.TrimEnd();
            if (fileNameUpper.EndsWith(".html", StringComparison.InvariantCultureIgnoreCase) ||
                fileNameUpper.EndsWith(".htm", StringComparison.InvariantCultureIgnoreCase) )
                return RichTextType.Html;
            if (fileNameUpper.EndsWith(".txt", StringComparison.InvariantCultureIgnoreCase) )
                return RichTextType.Text;
            return RichTextType.Rtf;
        }

        #region Fake props...

        [
        Browsable(false),
        DefaultValue(TextAlignment.Left),
        Category("Behavior"),
        DescriptionRes("Desc_RichTextBox_SelectionAlignment"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]
        public Document.Section.TextAlignment SelectionAlignment
        {
            // Without a design target the getter always reports Left.
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionAlignment;
                }

                return Document.Section.TextAlignment.Left;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionAlignment = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                // An empty selection leaves the alignment unchanged.
                if (SelectionLength <= 0)
                    return;

                byte alignment;

                // Maps the alignment to the byte code passed to SetJustify: Left 0, Center 1,
                // Right 2, Justify 3.
                switch (value)
                {
                    case Document.Section.TextAlignment.Right:
                        alignment = 2;
                        break;
                    case Document.Section.TextAlignment.Center:
                        alignment = 1;
                        break;
                    case Document.Section.TextAlignment.Justify:
                        alignment = 3;
                        break;
                    default:
                        // Document.Section.TextAlignment.Left
                        alignment = 0;
                        break;
                }

                EvviRio.SetJustify(SelectionStart, SelectionLength, alignment);
            }
        }

        [
        Browsable(false),
        DefaultValue(true),
        Category("Behavior"),
        DescriptionRes("Desc_RichTextBox_Multiline"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public bool Multiline
        {
            // Stored on the control and copied to the engine before each render and measurement.
            get { return _isMultiLine;}
            set { _isMultiLine = value;}
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionBullet"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public bool SelectionBullet
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionBullet;
                }

                return false;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionBullet = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;

                // Bullets act on the paragraph that contains the selection start.
                int lineStart = EvviRio.GetParagraphStartPosition(SelectionStart);
                if (value)
                {
                    // insert bullet
                    if (EvviRio.GetTextLength() == 0 || EvviRio.GetText(lineStart, 1)[0] != (char)183)
                    {
                        EvviRio.ExternalInsertChar(lineStart, '·');
                        EvviRio.ExternalInsertChar(lineStart + 1, '\t');
                        EvviRio.SetFontName(lineStart, 2, "Symbol");
                    }
                    else
                    {
                        EvviRio.SetFontName(lineStart, 1, "Symbol");
                    }
                }
                else
                {
                    // An empty text has no bullet to remove.
                    if (EvviRio.GetTextLength() < 1)
                        return;

                    // remove bullet
                    if (EvviRio.GetText(lineStart, 1)[0] == (char)183 && EvviRio.GetFontName(lineStart, 1) == "Symbol")
                    {
                        if (EvviRio.GetTextLength() >= 2 && EvviRio.GetText(lineStart + 1, 1)[0] == '\t')
                        {
                            EvviRio.ExternalDeleteChars(lineStart, 2);
                        }
                        else
                        {
                            EvviRio.ExternalDeleteChars(lineStart, 1);
                        }
                    }
                }
            }
        }

        [
        Browsable(false),
        Category("Behavior"),
        DescriptionRes("Desc_RichTextBox_SelectionCharOffset"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public float SelectionCharOffset
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionCharOffset;
                }

                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return 0f;
                // The engine returns null when there is no single value, which is reported as 0.
                object val = EvviRio.GetCharOffset(SelectionStart, SelectionLength);
                if (val == null)
                    return 0f;
                return (float)val;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionCharOffset = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetCharOffset(SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionColor"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public Color SelectionColor
        {
            get 
            {
                if (_designTarget != null)
                {
                    // In design mode this returns the editor's ForeColor, not a selection-specific
                    // color.
                    return _designTarget.ForeColor;
                }
				
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return Color.Empty;
                // The engine may return a Color or an ARGB integer. An integer with zero alpha is
                // reported as Transparent, so 0x00FF0000 reads as Transparent.
                object val = EvviRio.GetTextColor(SelectionStart, SelectionLength);
                if (val == null)
                    return Color.Empty;
                if (val is Color)
                    return (Color)val;
                var c = Color.FromArgb((int)val);
                return c.A != 0 ? c : Color.Transparent;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.ForeColor = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetTextColor(SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionBackColor"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public Color SelectionBackColor
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionBackColor;
                }
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return Color.Transparent;
                object val = EvviRio.GetTextBackColor(SelectionStart, SelectionLength);
                // Null becomes Color.Empty, whose alpha is zero, so it is reported as Transparent
                // like any other zero-alpha color.
                var color = val == null ? Color.Empty : val is Color ? (Color)val : Color.FromArgb((int)val);
                
                return color.A != 0 ? color : Color.Transparent;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionBackColor = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetTextBackColor(SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        EditorBrowsable(EditorBrowsableState.Never),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("Do not use!"),
        Category("Behavior"),
        DescriptionRes("Desc_RichTextBox_SelectionProtected")
        ]           
        public bool SelectionProtected
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionProtected;
                }
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return false;
                object val = EvviRio.GetProtected(SelectionStart, SelectionLength);
                // Null, meaning no single value, reads as false.
                return val != null && (bool)val;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionProtected = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetProtected(SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionFont"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public Font SelectionFont
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionFont;
                }
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return Font;
                // Falls back to the control's Font when the engine returns no font for the
                // selection.
                object val = EvviRio.GetFont(SelectionStart, SelectionLength);
                if (val != null)
                    return val as System.Drawing.Font;
                return Font;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionFont = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetFont(SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        Category("Behavior"),
        DescriptionRes("Desc_RichTextBox_SelectionStart"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public int SelectionStart
        {
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionStart;
                }
                
                return _selectionStart;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionStart = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;

                // Clamps start to the text length and then shortens the length to fit: with 10
                // characters, start 12 and length 3 become start 10 and length 0.
                _selectionStart = value;
                if (_selectionStart > EvviRio.GetTextLength())
                {
                    _selectionStart = EvviRio.GetTextLength();
                }
                if (_selectionStart + _selectionLength > EvviRio.GetTextLength())
                {
                    _selectionLength = EvviRio.GetTextLength() - _selectionStart;
                }
            }
        }

        [
        Browsable(false),
        Category("Data"),
        DescriptionRes("Desc_RichTextBox_SelectionLength"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public int SelectionLength
        {
            get
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionLength;
                }
                
                return _selectionLength;
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionLength = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;

                // Length is trimmed so the selection ends at the text end: start 4 and length 10
                // on 10 characters give length 6.
                _selectionLength = value;
                int textLength = EvviRio.GetTextLength();
                if (_selectionStart + _selectionLength > textLength)
                {
                    _selectionLength = textLength - _selectionStart;
                }
            }
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionIndent"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public float SelectionIndent
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionIndent;
                }

                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return 0f;
                // Reads the left indent of the paragraph at the selection start.
                return (float)EvviRio.GetIndent(DataDynamics.EvviRio.RichText.IndentType.Left, SelectionStart);
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionIndent = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetIndent(DataDynamics.EvviRio.RichText.IndentType.Left, SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionRightIndent"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public float SelectionRightIndent
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionRightIndent;
                }
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return 0f;
                return (float)EvviRio.GetIndent(DataDynamics.EvviRio.RichText.IndentType.Right, SelectionStart);
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionRightIndent = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetIndent(DataDynamics.EvviRio.RichText.IndentType.Right, SelectionStart, SelectionLength, value);
            }
        }

        [
        Browsable(false),
        Category("Appearance"),
        DescriptionRes("Desc_RichTextBox_SelectionHangingIndent"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public float SelectionHangingIndent
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectionHangingIndent;
                }
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return 0f;
                // Hanging indent is stored negated: setting 0.25 passes -0.25 to the engine, and
                // the getter negates it back to 0.25.
                return -(float)EvviRio.GetIndent(DataDynamics.EvviRio.RichText.IndentType.Hanging, SelectionStart);
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectionHangingIndent = value;
                    return;
                }
                if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
					return;
                EvviRio.SetIndent(DataDynamics.EvviRio.RichText.IndentType.Hanging, SelectionStart, SelectionLength, -value);
            }
        }

        [
        Browsable(false),
        Category("Data"),
        DescriptionRes("Desc_RichTextBox_SelectedText"),
        Localizable(true),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Obsolete("This property works only with legacy RTF implementation and can be removed in future."),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public string SelectedText
        {
            get 
            {
                if (_designTarget != null)
                {
                    return _designTarget.SelectedText;
                }
                
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return string.Empty;
                // Reads through the stored selection fields, which the Selection setters keep
                // clamped to the text.
                return EvviRio.GetText(_selectionStart, _selectionLength);
            }
            set
            {
                if (_designTarget != null)
                {
                    _designTarget.SelectedText = value;
                    return;
                }
                if (!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
                    return;
                if (value != null)
                {
                    // Replaces the selection: the position moves to its start, the selected
                    // characters are deleted and the new string is inserted there. Null leaves the
                    // text unchanged.
                    EvviRio.SetPosition(_selectionStart);
                    if (_selectionLength > 0)
                    {
                        EvviRio.ExternalDeleteChars(_selectionStart, _selectionLength);
                    }
                    EvviRio.ExternalInsertString(value);
                }
            }
        }

        [
        DescriptionRes("Desc_RichTextBox_LoadFile"),
        Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)"),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public void LoadFile(string fileName)
        {
            // The file stream is closed once Load returns, and the type comes from the extension.
            using(Stream fs = File.OpenRead(fileName))
				Load(fs, DetectType(fileName));
        }

        [
        DescriptionRes("Desc_RichTextBox_LoadFile"),
        Obsolete("This method has been deprecated. Please use Load(Stream stream, RichTextType type)"),
        EditorBrowsable(EditorBrowsableState.Never)
        ]           
        public void LoadFile(Stream stream)
        {
            // The stream is always treated as RTF.
            Load(stream, RichTextType.Rtf);
        }

        [
        DescriptionRes("Desc_RichTextBox_InsertField"),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method works only with legacy RTF implementation and can be removed in future.")
        ]           
        public void InsertField(string fieldName)
        {
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return;
            // Null, empty or whitespace-only names insert nothing.
            if ((fieldName == null) || (fieldName.Trim().Length == 0))
            {
                return;
            }

            // Length is zeroed first so SelectedText inserts instead of replacing: "Total" is
            // inserted as "[!Total]" at the selection start, and the selection length then becomes
            // 5.
            SelectionLength = 0;
            SelectedText = String.Format("[!{0}]", fieldName);
            SelectionLength = fieldName.Length;
            // The engine scans for the placeholder after the insertion.
            EvviRio.PrepareFields();
        }

        [
        DescriptionRes("Desc_RichTextBox_ReplaceField"),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method works only with legacy RTF implementation and can be removed in future.")
        ]           
        public void ReplaceField(string fieldName, string replaceText)
        {
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return;
            // A null replacement is passed as an empty string.
            EvviRio.ReplaceField(fieldName, replaceText != null ? replaceText : "");
        }

        /// <summary>
        /// Finds text within the content of the RTB.
        /// </summary>
        /// <param name="characterSet">An array of valid delimeters that determine the bounds of the search text within the RTB text</param>
        /// <returns>Index of character, -1 if not found</returns>
        [
        DescriptionRes("Desc_RichTextBox_Find"),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method works only with legacy RTF implementation and can be removed in future.")
        ]           
        public int Find(char[] characterSet)
        {
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return -1;
            // Returns -1 off Windows or in CrossPlatform mode; otherwise the engine decides the
            // match.
            return EvviRio.Find(characterSet);
        }

        /// <summary>
        /// Finds first occurrence of a string in text within the RTB.
        /// </summary>
        /// <param name="str">String to find</param>
        /// <returns>Index of character, -1 if not found</returns>
        [
        DescriptionRes("Desc_RichTextBox_Find"),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method works only with legacy RTF implementation and can be removed in future.")
        ]           
        public int Find(string str)
        {
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return -1;
            // Searches from index 0.
            return EvviRio.Find(str, 0);
        }

        /// <summary>
        /// Searches for a string within the RTB with the specified search options.
        /// </summary>
        /// <param name="str">String to find</param>
        /// <param name="start">The text index to begin search</param>
        /// <returns>Index of character, -1 if not found</returns>
        [
        DescriptionRes("Desc_RichTextBox_Find"),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method works only with legacy RTF implementation and can be removed in future.")
        ]           
        public int Find(string str, int start)
        {
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return -1;
            return EvviRio.Find(str, start);
        }

        /// <summary>
        /// Searches for a string within the RTB at a starting search position with specified search options.
        /// </summary>
        /// <param name="str">String to find</param>
        /// <param name="start">The text index to begin search</param>
        /// <param name="findOptions">Search options</param>
        [
        DescriptionRes("Desc_RichTextBox_Find"),
        EditorBrowsable(EditorBrowsableState.Never),
        Obsolete("This method works only with legacy RTF implementation and can be removed in future.")
        ]           
#pragma warning disable 809
        public int Find(string str, int start, FindOptions findOptions)
        {
            if(!ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				return -1;
            // Options are passed by numeric value, so the members of FindOptions must match the
            // engine's values.
            return EvviRio.Find(str, start, (DataDynamics.EvviRio.RichText.FindOptions)((int)findOptions));
        }
#pragma warning restore 809


        /// <summary>
        /// Controls parameters for FindText method. Use bitwise or for using several.
        /// </summary>
        /// <remarks>Possible options: 
        /// <list>
        /// <item>None - All options are ignored</item>
        /// <item>MatchCase - Search is case-sensitive</item>
        /// <item>Reverse - Reverse order search</item>
        /// <item>WholeWord - Do not find string as part of other string</item>
        /// </list>
        /// </remarks>
        [Obsolete("This enum works only with legacy RTF implementation and can be removed in future.")]
        public enum FindOptions
        {
            /// <summary>
            /// Values are cast numerically to the engine's options in Find.
            /// </summary>
            None = 0,
            MatchCase = 1,
            Reverse = 2,
            WholeWord = 3
        }

        [Obsolete("Do not use it!")]
        public enum RichTextStreamType
        {
            PlainText = 0,
            UnicodePlainText = 1,
            RichText = 2
        }
        #endregion

        /// <summary>
        /// Supplies image bytes to the HTML layout. Only embedded images whose Value is a string
        /// are resolved through the resource locator; every other request gets an empty ImageInfo.
        /// </summary>
        private sealed class RtbImageLocator : GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService
        {
            private readonly ResourceLocator _resourceLocator;

            public RtbImageLocator(ResourceLocator resourceLocator)
            {
                // May be null, in which case every image request returns an empty result.
                _resourceLocator = resourceLocator;
            }

            GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService.GetImageData(GrapeCity.QuaveRen.Extensibility.Layout.ILayoutArea area, bool useCache)
            {
                // Layout areas get no image data.
                return new GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo();
            }

            GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService.GetImageData(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IImage image, bool useCache)
            {
                if (_resourceLocator == null || image == null)
                    return new GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo();

                if (image.Source == PageReportModel.ImageSource.Embedded)
                {
                    var src = image.Value as string;
                    if (src != null)
                    {
                        GrapeCity.QuaveRen.ResourceInfo resInfo = new GrapeCity.QuaveRen.ResourceInfo(src);
                        // The string value is the resource name looked up through the locator.
                        var res = _resourceLocator.GetResource(resInfo);
                        if (res.Value != null)
                        {
                            // The resource stream is read into a buffer of its full length, so the
                            // MIME type is detected from the bytes and the returned MemoryStream
                            // holds its own data.
                            var buff = new byte[res.Value.Length];
                            res.Value.Read(buff, 0, buff.Length);
                            return new GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo(new MemoryStream(buff), GrapeCity.QuaveRen.Rendering.Image.ImageHelper.GetMimeType(buff));

                        }
                    }
                }

                return new GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo();
            }

            GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo GrapeCity.QuaveRen.Extensibility.Rendering.IImageLocatorService.GetImageData(GrapeCity.QuaveRen.Extensibility.Rendering.Components.IStyle style, bool useCache)
            {
                // Style-based images are not resolved and get an empty result.
                return new GrapeCity.QuaveRen.Extensibility.Rendering.ImageInfo();
            }
        }
    }
}
