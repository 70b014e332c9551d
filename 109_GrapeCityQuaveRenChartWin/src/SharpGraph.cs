/*
 * Hosts a chart in a Windows Forms control. Most chart properties, data calls and persistence
 * calls are forwarded to the SharpGraphCore held in gi, while the control itself handles painting,
 * hit testing, design-time mouse routing and menu commands. OnPaint draws through a canvas made by
 * the optional factory, or a GDI canvas, and keeps the returned ImageMap in gm. HitTest,
 * OnContextMenu and the mouse overrides find shapes only through that map, so nothing can be hit
 * before the first paint. When the core raises SetDirtyFired the control invalidates itself, which
 * leads back to OnPaint. In design mode, mouse events go to the handler of the shape under the
 * cursor, or to the remembered handler while the mouse is captured, and a 500 ms timer turns a
 * rest over one handler into a single hover call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.ComponentModel.Design;
using System.Xml;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Win.Internal;
using GrapeCity.QuaveRen.Chart.Win.Descriptors;
using GrapeCity.QuaveRen.Chart.Exchange;
using Microsoft.Win32;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Chart.Win
{
	/// <summary>
	/// Implements ISupportInitialize by passing BeginInit and EndInit straight to the core, so
	/// batched initialization is handled there.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(ChartDesigner), typeof(IDesigner))]
	public sealed class SharpGraph : Control, ISupportInitialize, ISharpGraph
	{
		#region Fields

		/// <summary>
		/// The core that owns chart state; it is set once in the constructor and never replaced, so
		/// every forwarding member below reads and writes the same object.
		/// </summary>
		private readonly SharpGraphCore gi;
		/// <summary>
		/// Optional factory that wraps a Graphics in a Canvas; when it is null or returns null,
		/// DrawContent and OnPaint fall back to CanvasGdi.
		/// </summary>
		private Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> gj;

		#endregion Fields
        #region Properties

        public System.Globalization.CultureInfo GetCultureInfo()
        {
            return gi.GetCultureInfo();
        }

        [Browsable(false)]
        public void SetCultureProvider(Func<System.Globalization.CultureInfo> provider)
        {
            gi.SetCultureProvider(provider);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetCanvasFactory(Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> canvasFactory)
        {
            // Takes effect at the next DrawContent or OnPaint call, since both read the field each
            // time; passing null brings back the GDI canvas.
            gj = canvasFactory;
        }

        internal Func<System.Drawing.Graphics, GrapeCity.QuaveRen.Chart.Graphics.Canvas> CanvasFactory
        {
            get { return gj; }
        }

        #endregion Properties
        #region Constructors

        public SharpGraph(SharpGraphCore graph = null)
        {
            // A caller-supplied core lets the control share existing chart state; otherwise a
            // fresh core is made.
            gi = graph ?? new SharpGraphCore();
            gi.SetDirtyFired += OnGraphDirtyFired;
            // ResizeRedraw repaints the whole client area on resize, and UserPaint with
            // AllPaintingInWmPaint routes all drawing through OnPaint and OnPaintBackground.
            SetStyle(ControlStyles.ResizeRedraw, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            // SupportsTransparentBackColor must be set before base.BackColor is assigned
            // Transparent below, because WinForms rejects a transparent back color on a control
            // without this style.
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            UpdateStyles();
            // Written through base because this class's BackColor setter ignores every value.
            base.BackColor = Color.Transparent;
            // The hover timer stays off until OnMouseMove sees the cursor reach a new handler.
            gr.Enabled = false;
            gr.Tick += OnHoverTimerTick;
            // One tooltip per control, and SetTooltipText replaces its text; with ShowAlways false
            // it shows only while the owning form is active.
            gl = new ToolTip();
            gl.Active = true;
            gl.ShowAlways = false;
        }

        #endregion Constructors
        #region Methods

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object DataSourceDirect
        {
            get { return gi.DataSourceDirect; }
            set { gi.DataSourceDirect = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [GraphXmlNonSerializable]
        public IDictionary<object, string> RegisteredComponents
        {
            get { return gi.RegisteredComponents; }
        }

        protected override void Dispose(bool disposing)
        {
            // The core receives the same disposing flag before the base control releases its own
            // resources.
            gi.Dispose(disposing);
            base.Dispose(disposing);
        }

        public void RefreshData()
        {
            gi.RefreshData();
        }

        public void SetTooltipText(string text)
        {
            gl.SetToolTip(this, text);
        }

        /// <summary>
        /// Draws the chart into any Graphics, such as a bitmap or printer page. It does not update
        /// gm, so hit testing keeps using the map from the last OnPaint.
        /// </summary>
        public void DrawContent(System.Drawing.Graphics graphics, Rectangle rectangle)
        {
            var canvasFactory = gj;
            Canvas canvas = canvasFactory?.Invoke(graphics);
            if (canvas == null)
                canvas = new GrapeCity.QuaveRen.Chart.Graphics.Devices.CanvasGdi(graphics);

            // The canvas is disposed after drawing only if it implements IDisposable; the Graphics
            // stays with the caller.
            gi.DrawContent(canvas, rectangle);
            (canvas as IDisposable)?.Dispose();
        }

        protected override void OnPaint(PaintEventArgs pe)
        {
            // DoubleBuffer is kept equal to the backdrop's transparency, and SetStyle runs only
            // when they differ. For example, when the backdrop changes from opaque to transparent,
            // before is false and after is true, so the style is turned on at this paint.
            bool before = GetStyle(ControlStyles.DoubleBuffer);
            bool after = ((GrapeCity.QuaveRen.Chart.Graphics.Backdrop)Backdrop).HasTransparency;
            if (before != after)
                SetStyle(ControlStyles.DoubleBuffer, after);
            // base.OnPaint raises the Paint event, so Paint subscribers are notified only when the
            // backdrop has transparency.
            if (after)
                base.OnPaint(pe);

            var canvasFactory = gj;
            Canvas canvas = canvasFactory?.Invoke(pe.Graphics);
            if (canvas == null)
                canvas = new GrapeCity.QuaveRen.Chart.Graphics.Devices.CanvasGdi(pe.Graphics);
            // The ImageMap returned here is the only source for HitTest and the mouse handlers. It
            // is replaced at every paint, so shapes are found where they were last drawn.
            gm = gi.SgDrawContent(canvas, ClientRectangle, DrawParts.WholeImage);
            (canvas as IDisposable)?.Dispose();
        }

        protected override void OnPaintBackground(PaintEventArgs pe)
        {
            // With an opaque backdrop no background is painted, and OnPaint's chart drawing is the
            // only thing drawn into the client area.
            if (((GrapeCity.QuaveRen.Chart.Graphics.Backdrop)Backdrop).HasTransparency)
            {
                base.OnPaintBackground(pe);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            // Marks the core dirty before the base raises Resize, so handlers of that event see
            // the chart already flagged for redraw.
            gi.IsDirty = true;
            base.OnResize(e);
        }

        #endregion Methods
        #region Properties

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_Backdrop")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(BackdropItem), "(Default)")]
        public BackdropItem Backdrop
        {
            get { return gi.Backdrop; }
            set { gi.Backdrop = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_Border")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(Border), "(Default)")]
        public Border Border
        {
            get { return gi.Border; }
            set { gi.Border = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_Titles")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TitlesCollection Titles
        {
            get { return gi.Titles; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_Series")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SeriesCollection Series
        {
            get { return gi.Series; }
        }
        
        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_DataSource")]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(null)]
        [TypeConverter(typeof(SharpGraphCore.DataSourceConverter))]
        [GraphXmlNonSerializable]
        public object DataSource
        {
            get { return gi.DataSource; }
            set { gi.DataSource = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SaveCredentials(string username, string password)
        {
            // Passed through to the core unchanged; the control keeps no copy.
            gi.SaveCredentials(username, password);
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_ChartAreas")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartAreasCollection ChartAreas
        {
            get { return gi.ChartAreas; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_GridLayout")]
        [DefaultValue(typeof(GridLayout), "1; 1")]
        public GridLayout GridLayout
        {
            get { return gi.GridLayout; }
            set { gi.GridLayout = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_Legends")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public LegendsCollection Legends
        {
            get { return gi.Legends; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_AutoRefresh")]
        [DefaultValue(true)]
        [RefreshProperties(RefreshProperties.All)]
        public bool AutoRefresh
        {
            get { return gi.AutoRefresh; }
            set { gi.AutoRefresh = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_UIOptions")]
        [DefaultValue(default(UIOptions))]
        [RefreshProperties(RefreshProperties.All)]
        public UIOptions UIOptions
        {
            get { return gi.UIOptions; }
            set { gi.UIOptions = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_DeviceMode")]
        [DefaultValue(default(DeviceModes))]
        [RefreshProperties(RefreshProperties.All)]
        public DeviceModes DeviceMode
        {
            get { return gi.DeviceMode; }
            set { gi.DeviceMode = value; }
        }

        [DefaultValue(null)]
        [Browsable(false)]
        [GraphXmlNonSerializable]
        public ICustomBorderDrawer ChartCustomBorderDrawer
        {
            get { return gi.ChartCustomBorderDrawer; }
            set { gi.ChartCustomBorderDrawer = value; }
        }

        [DefaultValue(null)]
        [Browsable(false)]
        [GraphXmlNonSerializable]
        public ICustomBorderDrawer AreaCustomBorderDrawer
        {
            get { return gi.AreaCustomBorderDrawer; }
            set { gi.AreaCustomBorderDrawer = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [LocalizedDescription("Description_SharpGraph_ColorPalette")]
        [DefaultValue(typeof(ColorPalette), "Default")]
        [TypeConverter(typeof(ColorPaletteTypeConverter))]
        [RefreshProperties(RefreshProperties.All)]
        public ColorPalette ColorPalette
        {
            get { return gi.ColorPalette; }
            set { gi.ColorPalette = value; }
        }

        [Browsable(false)]
        public bool IsDesignMode
        {
            get { return gi.IsDesignMode; }
            set { gi.IsDesignMode = value; }
        }

        public void SetDesignMode(bool isDesignMode)
        {
            // Same effect as setting IsDesignMode; the CurrentDesigner setter later overwrites
            // this flag.
            gi.IsDesignMode = isDesignMode;
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public IChartDesigner CurrentDesigner
        {
            get { return gk; }
            set
            {
                gk = value;
                // Design mode follows the designer: assigning any designer turns it on and null
                // turns it off, which switches all shape-level mouse routing below on or off.
                gi.IsDesignMode = gk != null;
            }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color BackColor
        {
            get
            {
                // Reports Transparent whenever the backdrop has transparency, and otherwise the
                // base value, which the constructor set to Transparent. The empty setter discards
                // every value, so the backdrop alone decides.
                if (Backdrop != null)
                {
                    if (((GrapeCity.QuaveRen.Chart.Graphics.Backdrop)Backdrop).HasTransparency)
                        return Color.Transparent;
                }
                return base.BackColor;
            }
            set { }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new string AccessibleDescription
        {
            get { return base.AccessibleDescription; }
            set { base.AccessibleDescription = value; }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new string AccessibleName
        {
            get { return base.AccessibleName; }
            set { base.AccessibleName = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new AccessibleRole AccessibleRole
        {
            get { return base.AccessibleRole; }
            set { base.AccessibleRole = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            set { base.BackgroundImage = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Font Font
        {
            // Kept in gn rather than in the base control, so assigning Font does not change
            // base.Font.
            get { return gn; }
            set { gn = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override Color ForeColor
        {
            get { return base.ForeColor; }
            set { base.ForeColor = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override RightToLeft RightToLeft
        {
            get { return base.RightToLeft; }
            set { base.RightToLeft = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; }
        }

        [LocalizedCategory("Category_Chart")]
        [GraphXmlNonSerializable]
        public override Cursor Cursor
        {
            get { return base.Cursor; }
            set { base.Cursor = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new ImeMode ImeMode
        {
            get { return base.ImeMode; }
            set { base.ImeMode = value; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new bool CausesValidation
        {
            get { return base.CausesValidation; }
            set { base.CausesValidation = value; }
        }
        #endregion Properties

        #region ISharpGraph Members

        public void WriteXml(XmlElement controlNode)
        {
            // Writes the chart into the given element; the third argument is the one the Save
            // command names storeConnection.
            Persistence.ToXml(this, controlNode, true);
        }

        public void ReadXml(XmlElement controlNode)
        {
            Persistence.FromXml(this, controlNode);
        }

        #endregion

        public void QuickSave(BinaryWriter binWriter)
        {
            // Serializes the chart to an XML document with a Chart root, then writes it as a
            // 4-byte length followed by that many bytes; QuickLoad reads exactly this layout.
            XmlDocument doc = new XmlDocument();
            XmlElement chartElement = doc.CreateElement("Chart");
            doc.AppendChild(chartElement);
            Persistence.ToXml(this, chartElement, true);

            MemoryStream stream = new MemoryStream();
            doc.Save(stream);
            int tmpStreamLen = (int)stream.Length;
            // GetBuffer returns the stream's whole internal array, which can be longer than the
            // data, so only the first tmpStreamLen bytes are written. For example, 1,500 bytes of
            // XML in a 2,048-byte buffer gives a prefix of 1500 followed by 1,500 bytes.
            byte[] tmpStreamArray = stream.GetBuffer();

            binWriter.Write(tmpStreamLen);
            binWriter.Write(tmpStreamArray, 0, tmpStreamLen);

        }
        public void QuickLoad(BinaryReader binReader)
        {
            XmlDocument tmpChartDoc = new XmlDocument();
            // Reads the length prefix and then that many bytes, leaving the reader just after this
            // chart so other data can follow in the same stream.
            int len = binReader.ReadInt32();
            MemoryStream tmpMemStream = new MemoryStream(binReader.ReadBytes(len));
            tmpChartDoc.Load(tmpMemStream);
            // The first child of the loaded document is taken as the chart element.
            XmlElement tmpChartNode = tmpChartDoc.FirstChild as XmlElement;

            Persistence.FromXml(this, tmpChartNode);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void OnContextMenu(Point p)
        {
            ImageMap imageMap = gm;
            // Nothing happens before the first paint, when there is no image map.
            if (imageMap == null)
                return;
            ShapeArea area = gm.FindArea((float) p.X, (float) p.Y);
            var launcher = new DesignerLauncher(this, null);
            // The handler of the shape under the point becomes the launcher's target if it is
            // mouse-enabled; a miss leaves the target null.
            launcher.MouseTarget = area?.Handler as IMouseEnabled;
        }

        #region Hover Processing
        /// <summary>
        /// Tooltip created in the constructor and driven by SetTooltipText.
        /// </summary>
        ToolTip gl;
        /// <summary>
        /// Map of drawn shapes from the last OnPaint; null before the first paint.
        /// </summary>
        ImageMap gm;
        /// <summary>
        /// Default 9-point regular font returned by Font until replaced.
        /// </summary>
        Font gn = DefaultFontFactory.GetDefaultWinFormsFont(9f, FontStyle.Regular);
        /// <summary>
        /// Backing field for RegistryChecked.
        /// </summary>
        bool go;

        /// <summary>
        /// Consulted by GetDesignerHost when this control has no designer host of its own; it is
        /// used only when it is an IComponent with a Site.
        /// </summary>
        public object ParentHost;

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ClearInvalidBindings()
        {
            gi.ClearInvalidBindings();
        }

        internal bool RegistryChecked
        {
            // When true, ShowDesignerHints returns false without reading the registry.
            get { return go; }
            set { go = value; }
        }

        internal System.ComponentModel.Design.IDesignerHost GetDesignerHost()
        {
            // Try this object
            System.ComponentModel.Design.IDesignerHost host =
                GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
            // Try parent
            if (host == null)
            {
                // Falls back to the site of ParentHost; returns null when neither source yields a
                // host.
                System.ComponentModel.IComponent component = this.ParentHost as System.ComponentModel.IComponent;
                if (component != null && component.Site != null)
                    host = component.Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost)) as System.ComponentModel.Design.IDesignerHost;
            }
            return host;
        }
        #endregion

        #region User interface support
        private bool ShowDesignerHints()
        {
            if (RegistryChecked)
                return false;
            // Defaults to true. A missing key, a missing value (read as 1), or any failure while
            // reading, including a value that is not an int, leaves hints on; only a stored 0
            // turns them off.
            var showHints = true;
            try
            {
                using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ResourceKeys.atk(21450) + ProductInfo.QuaveRenKey + @"\Chart"))
                    if (key != null)
                        showHints = ((int)key.GetValue(ResourceKeys.atk(21426), 1)) != 0;
            }
            catch (Exception)
            {
            }
            return showHints;
        }

        public void DoCommand(UICommand command, params object[] parameters)
        {
            // Set only after RaiseChanging, so the finally block raises RaiseChanged once for each
            // RaiseChanging, even when the command throws or the user cancels a dialog.
            bool needChanged = false;
            try
            {
                switch (command)
                {
                    // Refresh and Save raise no designer change notifications.
                    case UICommand.Refresh:
                        RefreshData();
                        break;
                    case UICommand.Clear:
                        if (CurrentDesigner != null)
                        {
                            CurrentDesigner.RaiseChanging();
                            needChanged = true;
                        }
                        gi.ResetContent();
                        break;
                    case UICommand.Load_Default:
                        if (CurrentDesigner != null)
                        {
                            CurrentDesigner.RaiseChanging();
                            needChanged = true;
                        }
                        // Reads the built-in template text, clears the current content, then
                        // applies the template; the wizard opens afterwards only when
                        // ShowDesignerHints allows it.
                        var xd = new XmlDocument();
                        var ts = new System.IO.StringReader(ControlTemplates.TemplateText);
                        xd.Load(ts);
                        gi.ResetContent();
                        Persistence.FromXml(this, xd.DocumentElement);
                        if (ShowDesignerHints())
                        {
                            var launcher = new DesignerLauncher(this, null);
                            launcher.ShowWizard(parameters);
                        }
                        break;
                    case UICommand.Load:
                        if (CurrentDesigner != null)
                        {
                            CurrentDesigner.RaiseChanging();
                            needChanged = true;
                        }
                        var dlgo = new OpenFileDialog();
                        dlgo.Filter = string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.ChartTemplateFileTypes);
                        if (dlgo.ShowDialog() == DialogResult.OK)
                        {
                            // Content is cleared only after the user confirms a file, so
                            // cancelling leaves the chart as it was, though the change
                            // notifications are still raised.
                            gi.ResetContent();
                            Persistence.FromXml(this, dlgo.FileName);
                            // Called with null after a file load; the template path above does not
                            // make this call.
                            gi.TransferToCore(null);
                        }
                        break;
                    case UICommand.Save:
                        var dlgs = new SaveFileDialog();
                        dlgs.Filter = string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.ChartTemplateFileTypes);

                        if (dlgs.ShowDialog() == DialogResult.OK)
                        {
                            bool storeConnection = true;
                            storeConnection = true;
                            Persistence.ToXml(this, dlgs.FileName, storeConnection);
                        }
                        break;
                    case UICommand.Options:
                        if (CurrentDesigner != null)
                        {
                            CurrentDesigner.RaiseChanging();
                            needChanged = true;
                        }
                        var smenu = new DesignerLauncher(this, null);
                        smenu.ShowChartDesigner(parameters);
                        break;
                    case UICommand.DataManipulation:
                        if (CurrentDesigner != null)
                        {
                            CurrentDesigner.RaiseChanging();
                            needChanged = true;
                        }
                        var sm = new DesignerLauncher(this, null);
                        sm.ShowWizard(parameters);
                        break;
                    default:
                        // An undefined command value throws before any change is announced, so the
                        // finally block raises nothing.
                        throw new InvalidEnumArgumentException("command", (int)command, typeof(UICommand));
                }
            }
            finally
            {
                if (needChanged)
                {
                    CurrentDesigner.RaiseChanged();
                }
            }
        }

        public GrapeCity.QuaveRen.Chart.Win.HitTest HitTest(int x, int y)
        {
            // Stays null when nothing has been painted, no shape lies at the point, or the shape's
            // handler is not an Item; the index is -1 when the shape has no draw parameters.
            GrapeCity.QuaveRen.Chart.Win.HitTest result = null;
            if (gm != null)
            {
                ShapeArea area = gm.FindArea(x, y);
                if (area != null)
                {
                    int index = -1;
                    Item item = area.Handler as Item;
                    if (area.DrawParams != null)
                        index = area.DrawParams.ItemIndex;
                    if (item != null)
                        result = new HitTest(item, index);
                }
            }
            return result;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            // Shape-level routing happens only in design mode; otherwise only the base mouse
            // events fire.
            if (gi.IsDesignMode)
            {
                // While the mouse is captured, moves go to the remembered handler with the
                // remembered shape area and item index -1, even after the cursor has left that
                // shape.
                if (Capture && gp != null && gq != null)
                {
                    gp.OnMouseMove(new GraphMouseEventArgs(this, gq.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1));
                }
                else if (gm != null)
                {
                    IMouseHandler ih = null;
                    ShapeArea area = gm.FindArea(e.X, e.Y);
                    GraphMouseEventArgs gme = null;
                    if (area != null)
                    {
                        int iidx = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
                        gme = new GraphMouseEventArgs(this, area, e.Location, e.Button == MouseButtons.Left, iidx);
                        ih = area.Handler;
                        ih.OnMouseMove(gme);
                    }
                    // The remembered handler and arguments are replaced on every move, so the
                    // hover later reports the latest position; a miss clears both.
                    IMouseHandler oldhand = gp;
                    GraphMouseEventArgs oldgma = gq;
                    if (area != null)
                    {
                        gp = ih;
                        gq = gme;
                    }
                    else
                    {
                        gp = null;
                        gq = null;
                    }
                    // Enter and leave fire only when the handler changes. Moving within one shape,
                    // or between shapes that share a handler, fires neither and does not restart
                    // the timer.
                    if (ih != oldhand)
                    {
                        if (oldhand != null)
                            oldhand.OnMouseLeave(oldgma);
                        if (ih != null)
                        {
                            ih.OnMouseEnter(gme);
                            // Restarts the 500 ms hover countdown; OnHoverTimerTick makes a single
                            // hover call and stops the timer.
                            gr.Interval = 500;
                            gr.Enabled = true;
                        }
                    }
                }
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (gi.IsDesignMode)
            {
                // Captured presses go to the remembered handler, and a press with a button other
                // than the left one may also open a context menu there.
                if (Capture && gp != null && gq != null)
                {
                    var gma = new GraphMouseEventArgs(this, gq.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1);
                    gp.OnMouseDown(gma);
                    ContextMenuOnDemand(gp, gma);
                }
                else if (gm != null)
                {
                    ShapeArea area = gm.FindArea(e.X, e.Y);
                    if (area != null)
                    {
                        IMouseHandler ih = area.Handler;
                        int iidx = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
                        var gma = new GraphMouseEventArgs(this, area, e.Location, e.Button == MouseButtons.Left, iidx);
                        ih.OnMouseDown(gma);
                        ContextMenuOnDemand(ih, gma);
                    }
                }
            }
            base.OnMouseDown(e);
        }

        private void ContextMenuOnDemand(IMouseHandler ih, GraphMouseEventArgs e)
        {
            // Only mouse-enabled handlers get menus, and only for a press that is not the left
            // button. The handler's own ContextMenuStrip is preferred, otherwise one is built, and
            // a null result shows nothing.
            var ime = ih as IMouseEnabled;
            if (ime == null)
                return;
            if (e.IsLeftMouseButton)
                return;
            ContextMenuStrip csm = (ime.ContextMenu as ContextMenuStrip) ?? CreateContextMenu(this, ime);
            if (csm != null)
                csm.Show(this, e.SourcePoint);
        }

        private static ContextMenuStrip CreateContextMenu(SharpGraph chart, IMouseEnabled imh)
        {
            // Bit 1 of UIOptions allows the generated menu outside design mode; with that bit
            // clear and design mode off, no menu is built.
            if ((((int)chart.UIOptions) & 1) == 0 && !chart.IsDesignMode)
                return null;
            ContextMenuStrip csm = new ContextMenuStrip();
            // The menu's single item names the handler's type; for example, a type named ChartArea
            // with no resource string appears as Chart Area.
            string sopt = GetOptionsText(imh.GetType().Name);
            DesignerLauncher smenu = new DesignerLauncher(chart, imh);
            csm.Items.Add(string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.ControlProperties, sopt), null, smenu.CreateClickHandler());
            return csm;
        }

        // GetOptionsText need this
        private static string GetResourceLookup(string item)
        {
            return string.Format(GrapeCity.QuaveRen.Chart.Win.Globalization.strings.DesignElementTextKeyTemplate, item);
        }

        /// <summary>
        /// Used for context menus only
        /// </summary>
        private static string GetOptionsText(string item)
        {
            string s;
            // A resource string keyed by the type name wins; the spaced-out name is only a
            // fallback.
            s = GrapeCity.QuaveRen.Chart.Win.Globalization.strings.ResourceManager.GetString(GetResourceLookup(item));
            if (s != null && s.Length > 0)
                return s;
            // Maximum capacity is twice the name length, which fits the worst case of a space
            // before every letter but the first.
            var sb = new System.Text.StringBuilder(item.Length, item.Length * 2);
            string s1 = item;
            for (int i = 0; i < s1.Length; i++)
            {
                char ch = s1[i];
                // A space goes before each uppercase letter except the first character, so
                // LegendItem becomes Legend Item and XY becomes X Y.
                if (char.IsUpper(ch) && sb.Length > 0)
                    sb.Append(' ');
                sb.Append(ch);
            }
            return sb.ToString();
        }

        private void OnHoverTimerTick(object sender, EventArgs e)
        {
            var timer = gr;
            // The timer is stopped first so each hover fires once; it starts again only when
            // OnMouseMove sees a new handler.
            timer.Enabled = false;
            if (gp != null && gq != null)
                gp.OnMouseHover(gq);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (gi.IsDesignMode)
            {
                if (Capture && gp != null && gq != null)
                {
                    // Captured releases go to the remembered handler with item index -1; otherwise
                    // the shape under the cursor receives the release.
                    gp.OnMouseUp(new GraphMouseEventArgs(this, gq.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1));
                }
                else if (gm != null)
                {
                    ShapeArea area = gm.FindArea(e.X, e.Y);
                    if (area != null)
                    {
                        int iidx = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
                        IMouseHandler ih = area.Handler;
                        GraphMouseEventArgs gma = new GraphMouseEventArgs(this, area, e.Location, e.Button == MouseButtons.Left, iidx);
                        ih.OnMouseUp(gma);
                    }
                }
            }
            base.OnMouseUp(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (gi.IsDesignMode)
            {
                if (Capture && gp != null && gq != null)
                {
                    // Wheel events follow the same order as the other mouse overrides: the
                    // captured handler first, then a hit test.
                    gp.OnMouseWheel(new GraphMouseEventArgs(this, gq.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1));
                }
                else if (gm != null)
                {
                    ShapeArea area = gm.FindArea(e.X, e.Y);
                    if (area != null)
                    {
                        int idx = area.DrawParams != null ? area.DrawParams.ItemIndex : -1;
                        IMouseHandler ih = area.Handler;
                        GraphMouseEventArgs gma = new GraphMouseEventArgs(this, area, e.Location, e.Button == MouseButtons.Left, idx);
                        ih.OnMouseWheel(gma);
                    }
                }
            }
            base.OnMouseWheel(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (gi.IsDesignMode)
            {
                // During capture the remembered handler is kept so later captured events still
                // reach it. Otherwise both fields are cleared before the call, so the state is
                // already reset even if the handler throws.
                bool captured = Capture && gp != null && gq != null;
                if (!captured && gp != null)
                {
                    IMouseHandler mhandler = gp;
                    GraphMouseEventArgs geva = gq;
                    gp = null;
                    gq = null;
                    mhandler.OnMouseLeave(geva);
                }
            }
            base.OnMouseLeave(e);
        }
        #endregion
        #region IBaseCollection Members

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public event System.EventHandler SetDirtyFired;

        /// <summary>
        /// Raises this control's own SetDirtyFired only for true; false is ignored. The event is
        /// separate from the core's event that drives repainting.
        /// </summary>
        public void SetDirty(bool value)
        {
            if (value && SetDirtyFired != null)
                SetDirtyFired(this, new System.EventArgs());
        }

        #endregion

        #region ISupportInitialize Members

        /// <summary>
        /// Must be paired with EndInit; both pass straight to the core.
        /// </summary>
        public void BeginInit()
        {
            gi.BeginInit();
        }

        public void EndInit()
        {
            gi.EndInit();
        }

        #endregion

        public void FixReferences()
        {
            gi.FixReferences();
        }

        public void TransferToCore(object engine)
        {
            gi.TransferToCore(engine);
        }

        void ISharpGraph.Invalidate()
        {
            // The interface call goes to Control.Invalidate, which marks the whole client area for
            // repaint.
            Invalidate();
        }

        private void OnGraphDirtyFired(object sender, EventArgs e)
        {
            // Invalidation is skipped when there is no window handle or the control is disposed.
            if (IsHandleCreated && !IsDisposed)
                Invalidate();
        }

        /// <summary>
        /// DoCommand uses this contract to bracket edits: RaiseChanging before content changes and
        /// RaiseChanged in a finally block afterwards.
        /// </summary>
        public interface IChartDesigner : IDesigner, IDisposable
        {
            void RaiseChanging();
            void RaiseChanged();
        }

        /// <summary>
        /// Backing field for CurrentDesigner; a non-null value means design mode.
        /// </summary>
        private IChartDesigner gk;

        #region Hover mouse support

        /// <summary>
        /// Handler of the shape last under the cursor, or null. OnMouseMove sets it, and capture
        /// routing, hover and leave use it.
        /// </summary>
        private IMouseHandler gp;
        /// <summary>
        /// Arguments from the last move over that handler; its ShapeArea is reused for captured
        /// events.
        /// </summary>
        private GraphMouseEventArgs gq;
        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI thread alongside the mouse handlers.
        /// </summary>
        private Timer gr = new Timer();
        #endregion

    }
}
