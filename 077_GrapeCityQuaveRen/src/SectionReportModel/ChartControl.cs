using System;
using System.Data;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using GrapeCity.QuaveRen.Data;
using System.IO;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Chart;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.General;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Controls.Design;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.SectionReportModel
{
    /// <summary>
    /// Represents the chart control.
    /// </summary>
    [DefaultProperty("Name")]
    [ToolboxBitmap(typeof(Resources), "Resources.ChartControl.bmp")]
    [ToolboxItem(false)]
    [Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportChartDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.ComponentModel.Design.IDesigner))]
    [DisplayNameFromResource("ChartDisplayName")]
    [DefaultSize(3, 1.75f), DescriptionRes("Desc_ChartControl")]
    public sealed class ChartControl : ARControl, IControlInternal, IDisposable, ISupportInitialize
    {
        private bool _initialized = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ChartControl"/> class.
        /// </summary>
        public ChartControl()
        {
            _theChart = CreateChart();
            _parameters = new ParameterCollection(this);
            m_size = new SizeF(1.5f, 1.5f);
        }

        #region Properties

        /// <summary>
        /// Gets the parameters of the chart.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public ParameterCollection Parameters
        {
            get
            {
                // The parameter list is rebuilt only when the data source's parameter query text
                // differs from the cached one. A data source without IQueryParams reuses the
                // cached query, so the existing collection is returned.
                IQueryParams param = DataSource as IQueryParams;
                string paramQuery = param == null ? _cachedParamQuery : param.ParamQuery;
                if (paramQuery != _cachedParamQuery)
                {
                    _parameters = new ParameterCollection(this);
                    // When the data source has no parameter query the collection is still replaced
                    // with an empty one, but the cache is not updated.
                    if (param != null)
                    {
                        _parameters.Parse(paramQuery);
                        _cachedParamQuery = paramQuery;
                    }
                }
                return _parameters;
            }
        }

        /// <summary>
        /// Gets or sets a <see cref="ImageTypes"/> value indicating how the chart will be serialized into the report instance (Pdf, HTML, etc.).
        /// </summary>
        [DefaultValue(typeof(ImageTypes), "Metafile")]
        [DescriptionRes("Desc_ChartControl_ImageType")]
        public ImageTypes ImageType
        {
            get { return _imageType; }
            set { if (_imageType != value) { _imageType = value; } }
        }

        /// <summary>
        /// Gets or sets where the control looks for the value. Use it to set a calculated field.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string DataField
        {
            get { return base.DataField; }
            set { base.DataField = value; }
        }

        /// <summary>
        /// Gets or sets the culture-related formatting information. The very 
        /// format will depend on the grouping used to format field values.
        /// See <see cref="T:System.Globalization.CultureInfo"/> to learn more.
        /// </summary>
        [Localizable(true), DescriptionRes("CulturePropertyDescription")]
        [DefaultValue(null)]
        [Category("Data")]
        [TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff")]
        public CultureInfo Culture
        {
            get { return _cultureInfo; }
            set
            {
                if (value != _cultureInfo)
                {
                    if (value != null && value.IsNeutralCulture)
                        throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);

                    _cultureInfo = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="T:System.Windows.Forms.DataGridView"/>,
        /// <see cref="T:System.Windows.Forms.BindingSource"/>,
        /// <see cref="T:System.Data.DataSet"/>, <see cref="T:System.Data.DataTable"/>,
        /// collection, or any other object or control that implements the
        /// <see cref="T:System.Collections.IList"/> interface from which the chart
        /// extracts data.
        /// </summary>
        [TypeConverter(typeof(SharpGraph.DataSourceConverter))]
        [LocalizedCategory("Category_Chart")]
        [DescriptionRes("Desc_ChartControl_DataSource")]
        [DefaultValue(null)]
        public object DataSource
        {
            get { return _dataSource; }
            set
            {
                // While ISupportInitialize is in progress (_initialized false) the value is only
                // stored; EndInit binds it. Null is always pushed through at once.
                _dataSource = value;
                if (value == null)
                    _theChart.DataSource = null;
                else if (_initialized)
                    SetChartDataSource();
            }
        }

        /// <summary>
        /// Event happens when a new data source is connected or an existing data 
        /// source changes. 
        /// </summary>
        [DescriptionRes("Desc_ChartControl_DataSourceChanged")]
        [Browsable(false)]
        public event EventHandler DataSourceChanged;
        #endregion

        #region Methods
        /// <summary>
        /// Executes an action specified by <paramref name="action"/> parameter.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ExecuteAction(UIAction action)
        {
            ExecuteAction(action, NoDesigner);
        }

        /// <summary>
        /// Executes an action specified by <paramref name="action"/> and <paramref name="designer"/> parameters.
        /// </summary>
        /// <param name="action">The action to execute.</param>
        /// <param name="designer">The designer of the chart.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void ExecuteAction(UIAction action, Object designer)
        {
            UICommand cmd = (UICommand)action;
            // NoDesigner is a private sentinel that separates the one-argument overload from a
            // caller that passes a real designer object, including null.
            if (designer == NoDesigner)
                _theChart.DoCommand(cmd);
            else
                _theChart.DoCommand(cmd, designer);

            _theChart.Invalidate();
        }

        private void WriteXMLDataSource(XmlElement controlNode)
        {
            // With no data source no DataSources element is written; the readers treat a missing
            // or empty element as no data source.
            if (_dataSource == null)
                return;

            XmlDocument xmlDocument = controlNode.OwnerDocument;
            XmlElement dataSourceNode = xmlDocument.CreateElement("DataSources");
            controlNode.AppendChild(dataSourceNode);
            // Only sources that GetDataSource turns into something implementing IXmlSerializable
            // write content; others leave the DataSources element empty.
            IXmlSerializable xmlWriter = GetDataSource(_dataSource) as IXmlSerializable;
            if (xmlWriter != null)
                xmlWriter.XmlWrite(xmlDocument, dataSourceNode);
        }
        /// <summary>
        /// This routine writes the XML, used by the designer to store the state of the object
        /// </summary>
        /// <param name="controlNode">Xml structure with the control data.</param>
        /// <returns></returns>
        protected override bool WriteXml(XmlElement controlNode)
        {
            // The type attribute is written before the base data so it is always present, even
            // when the base write fails and false is returned.
            ARUtils.WriteStringAttr(controlNode, "Type", "AR.ChartControl");
            if (!base.WriteXml(controlNode))
                return false;

            _theChart.WriteXml(controlNode);
            WriteXMLDataSource(controlNode);
            ARUtils.WriteI4Attr(controlNode, "ImageType", (int)_imageType);
            if (_cultureInfo != null)
                ARUtils.WriteStringAttr(controlNode, "culture", _cultureInfo.Name);
            return true;
        }
        /// <summary>
        /// Reads chart props from xml node.
        /// </summary>
        /// <param name="controlNode">Xml structure with the control data.</param>
        /// <returns></returns>
        protected override bool ReadXml(XmlNode controlNode)
        {
            // The component-changed notification is raised on both the failure and success paths
            // so designers refresh either way.
            if (base.ReadXml(controlNode) == false)
            {
                RaiseOnComponentChanged();
                return false;
            }

            XmlElement controlElement = controlNode as XmlElement;
            _theChart.ReadXml(controlElement);

            XmlNode dataSourcesNode = controlNode["DataSources"];
            // Only the first child of DataSources is read as the data source.
            if ((dataSourcesNode != null) && (dataSourcesNode.ChildNodes.Count != 0))
                DataSource = ProviderSerializer.Deserialize(dataSourcesNode.ChildNodes[0]);

            // A missing ImageType attribute leaves 0, which is cast to the enum as is.
            int iImageType = 0;
            XmlNames.ReadInt32(controlNode, "ImageType", ref iImageType);
            _imageType = (ImageTypes)iImageType;
            string cultureName = null;
            _cultureInfo = null;
            XmlNames.ReadString(controlNode, "culture", ref cultureName);
            if (cultureName != null)
                _cultureInfo = CultureInfo.GetCultureInfo(cultureName);

            RaiseOnComponentChanged();
            return true;
        }

        /// <summary>
        /// QuickSave used for data transfer between the thread and the designer.
        /// </summary>
        /// <param name="binWriter">An instance of <see cref="T:System.IO.BinaryWriter"/> used to write.</param>
        protected override void QuickSave(BinaryWriter binWriter)
        {
            // The order of writes here must match QuickLoad field by field: base, chart, data
            // source, image type, culture LCID.
            base.QuickSave(binWriter);
            _theChart.QuickSave(binWriter);
            QuickSaveDataSource(binWriter);
            binWriter.Write((Int32)_imageType);
            // -1 stands for no culture; QuickLoad maps it back to null.
            binWriter.Write(_cultureInfo != null ? _cultureInfo.LCID : -1);
        }

        /// <summary>
        /// QuickLoad used for data transfer between the thread and the designer.
        /// </summary>
        /// <param name="binReader">An instance of the <see cref="T:System.IO.BinaryReader"/> used to read.</param>
        protected override void QuickLoad(BinaryReader binReader)
        {
            // A fresh chart is created before loading so the stream fills a clean instance rather
            // than the existing one.
            _theChart = CreateChart();
            base.QuickLoad(binReader);
            _theChart.QuickLoad(binReader);
            QuickLoadDataSource(binReader);
            _imageType = (ImageTypes)binReader.ReadInt32();
            int lcid = binReader.ReadInt32();
            _cultureInfo = lcid == -1 ? null : CultureInfo.GetCultureInfo(lcid);
        }

        private void QuickSaveDataSource(BinaryWriter binWriter)
        {
            // transfer the data source
            XmlDocument xml = new XmlDocument();
            XmlElement dataSourcesNode = xml.CreateElement("DataSources");
            xml.AppendChild(dataSourcesNode);

            WriteXMLDataSource(dataSourcesNode);

            MemoryStream dataSourcesStream = new MemoryStream();
            xml.Save(dataSourcesStream);

            // GetBuffer can be longer than the data, so only Length bytes are written after a
            // length prefix.
            byte[] buffer = dataSourcesStream.GetBuffer();
            int length = (int)dataSourcesStream.Length;
            binWriter.Write(length);
            binWriter.Write(buffer, 0, length);
        }

        private void QuickLoadDataSource(BinaryReader binReader)
        {
            // Initialization is turned off while the data source is set so the setter only stores
            // it and does not fill the chart from inside the load.
            bool oldInitialized = _initialized;
            _initialized = false;
            //  fill the data source in one place
            XmlDocument dsXml = new XmlDocument();

            int bufferLength = binReader.ReadInt32();
            byte[] buffer = binReader.ReadBytes(bufferLength);

            MemoryStream dsStream = new MemoryStream(buffer);
            dsXml.Load(dsStream);

            XmlElement nodeXmlElement = dsXml.FirstChild as XmlElement;
            // The stream holds DataSources wrapping a second DataSources written by
            // WriteXMLDataSource, so the provider node is the first child of the inner element.
            if (nodeXmlElement != null && nodeXmlElement.FirstChild != null && nodeXmlElement.FirstChild.ChildNodes.Count > 0)
                DataSource = ProviderSerializer.Deserialize(nodeXmlElement.FirstChild.ChildNodes[0]);

            _initialized = oldInitialized;
        }

        bool IsDesignMode
        {
            get
            {
                return Site != null && Site.DesignMode;
            }
        }

        void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
        {
            _theChart.IsDesignMode = IsDesignMode;

            Graphics graphics = cache.Graphics;

            RectangleF displayRect = new RectangleF(m_location, m_size);
            displayRect.Offset(offsetP);
            controlSite.ToDeviceF(displayRect);

            Rectangle clipRect = controlSite.ToDevice(displayRect);

            GraphicsState state = graphics.Save();

            // The clip is cloned before being narrowed so it can be put back after drawing;
            // Restore alone follows, and the clone is disposed last.
            System.Drawing.Region region = (System.Drawing.Region)graphics.Clip.Clone();
            graphics.IntersectClip(clipRect);

            if (_theChart.BackColor != Color.Empty && _theChart.BackColor != Color.Transparent)
            {
                using (Brush brush = new SolidBrush(_theChart.BackColor))
                {
                    graphics.FillRectangle(brush, clipRect);
                }
            }

            // The chart draws into an offscreen bitmap sized to the clip rectangle at its origin,
            // and the bitmap is then copied onto the surface, so the chart code always sees a
            // rectangle starting at 0,0.
            using (Bitmap image = new Bitmap(clipRect.Width, clipRect.Height, graphics))
            using (Graphics imageGraphics = Graphics.FromImage(image))
            {
                RectangleF rectF = clipRect;
                rectF.Offset(-clipRect.X, -clipRect.Y);
                Rectangle imageRect = Rectangle.Round(rectF);
                DrawContent(imageGraphics, imageRect, imageRect);
                graphics.DrawImage(image, clipRect);
            }

            //quite the clip region
            graphics.Clip = region;
            graphics.Restore(state);
            region.Dispose();
        }

        void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
        {
            // An exception caught while filling the chart outside design mode is kept and rethrown
            // here, so a bad data source surfaces when the page is rendered instead of when it was
            // assigned.
            if (_lastThrownExceptionByInvalidDataSource != null)
                throw _lastThrownExceptionByInvalidDataSource;

            _theChart.IsDesignMode = IsDesignMode;

            Graphics screenRenderGraphics = SafeGraphics.CreateReferenceGraphics();

            // We must resize the graphics to a fixed size an render into that
            // Text.MeasureString produces different results when "screen" dpix,dpiy are different
            float w = m_size.Width * screenRenderGraphics.DpiX;
            float h = m_size.Height * screenRenderGraphics.DpiY;

            // account for rounding errors when creating a bitmap of that size.
            Image contentImage = null;
            RectangleF boundsF = RectangleF.Empty;
            boundsF.Width = w;
            boundsF.Height = h;
            // The rounded rectangle is the metafile frame and the drawing bounds; the PNG path
            // truncates w and h instead, so the bitmap can be one pixel smaller than boundsRect.
            Rectangle boundsRect = Rectangle.Round(boundsF);

            page.ControlInfoBegin(ControlType.Chart, Name, boundsF);

            if (_theChart.BackColor != Color.Empty && _theChart.BackColor != Color.Transparent)
            {
                page.BackColor = _theChart.BackColor;
                page.FillRect(Location.X + pageOffset.X, Location.Y + pageOffset.Y, m_size.Width, m_size.Height);
            }

            if (SafeGraphics.IsFullTrust == false)
                _imageType = ImageTypes.PNG;

            switch (_imageType)
            {
                case ImageTypes.Metafile:
                    contentImage = RenderToMetafile(screenRenderGraphics, boundsRect);
                    break;
                case ImageTypes.PNG:
                    contentImage = new Bitmap((int)w, (int)h);
                    DrawContentOnImage(contentImage, boundsRect, boundsRect);
                    break;
            }

            screenRenderGraphics.Dispose();
            RectangleF imageBounds = new RectangleF(pageOffset + new SizeF(m_location), m_size);
            page.DrawImage(contentImage, true, imageBounds);
        }

        [System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private Image RenderToMetafile(Graphics refGfx, Rectangle boundsRect)
        {
            Image image;
            // Metafile creation and drawing are serialized through a lock shared with the section
            // document, so concurrent renders never build metafiles at the same time.
            lock (GrapeCity.QuaveRen.Document.SectionDocument.MetafileLockObject)
            {
                // The HDC is held only long enough to create the metafile frame and is released
                // before any GDI+ drawing goes into the metafile.
                IntPtr hdc = refGfx.GetHdc();
                image = new System.Drawing.Imaging.Metafile(hdc, boundsRect, System.Drawing.Imaging.MetafileFrameUnit.Pixel, System.Drawing.Imaging.EmfType.EmfPlusDual);
                refGfx.ReleaseHdc(hdc);

                DrawContentOnImage(image, boundsRect, boundsRect);
            }
            return image;
        }

        private void DrawContentOnImage(Image image, Rectangle rectangle, Rectangle clipRect)
        {
            using (Graphics graphics = Graphics.FromImage(image))
            {
                DrawContent(graphics, rectangle, clipRect);
            }
        }

        private void DrawContent(Graphics graphics, Rectangle rectangle, Rectangle clipRect)
        {
            GraphicsState state = null;
            try
            {
                state = graphics.Save();
                graphics.IntersectClip(clipRect);

                _theChart.DrawContent(graphics, rectangle);
            }
            finally
            {
                if (state != null)
                    graphics.Restore(state);
            }
        }

        bool IControlInternal.CanCut(float pos) { return false; }

        /// <summary>
        /// The chart is never split across pages: CanCut is false and a cut position of 0 is
        /// reported.
        /// </summary>
        bool IControlInternal.CalcCut(ref float pos)
        {
            pos = 0.0f;
            return true;
        }
        bool IControlInternal.SupportsFlexSize()
        {
            return true;
        }

        ///<summary>Removes the references of the receiver object.</summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        #region ISupportInitialize Members
        void ISupportInitialize.BeginInit()
        {
            _initialized = false;
        }

        void ISupportInitialize.EndInit()
        {
            // EndInit binds the stored data source once; in design mode a bind failure is
            // swallowed so the designer still loads, at run time it is rethrown.
            if (!_initialized)
            {
                _initialized = true;
                try
                {
                    SetChartDataSource();
                }
                #pragma warning disable 168
                catch (Exception e) { if (!IsDesignMode)throw; }
                #pragma warning restore 168
            }
        }

        #endregion

        /// <summary>
        /// Dispose the instance.
        /// </summary>
        /// <param name="disposing">Whether its disposing managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (_disposed)
                return;
            if (disposing)
            {
                if (_theChart != null)
                {
                    IDesignerHost host = null;
                    IComponent comp = m_theReport as IComponent;
                    if (comp != null && comp.Site != null)
                        host = comp.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;

                    // Under a designer host the inner chart is a designer component and must be
                    // destroyed through the host; otherwise it is disposed directly.
                    if (host != null)
                        host.DestroyComponent(_theChart);
                    else
                        _theChart.Dispose();

                    _theChart = null;
                }
                _parameters.Dispose();
            }
            base.Dispose(disposing);
            _disposed = true;
        }

        internal static bool CheckIfQueryHasParams(string sql)
        {
            // A query counts as parameterized only when it contains the "<%" marker.
            return !string.IsNullOrEmpty(sql) && sql.Contains("<%");
        }
        internal object GetCompatibleDatasource(object source, bool setCredentials = false)
        {
            if (source == null)
            {
                return null;
            }
            // In the designer the owning report is refreshed from the container's root component
            // before the query is built.
            if (Site != null)
            {
                m_theReport = ((IDesignerHost)Site.Container).RootComponent as SectionReport;
            }

            if (source is IDataProvider)
            {
                IDataProvider provider = (IDataProvider)source;
                IDbConnection connection = provider.CreateConnection();
                connection.ConnectionString = provider.ConnectionString;

                // Stored credentials, when the report has some for this control, replace those in
                // the connection string.
                if (setCredentials)
                {
                    var report = m_theReport as SectionReport;
                    string userName, password;
                    if (report != null && report.TryGetCredentials(source, Name, out userName, out password))
                    {
                        connection.ConnectionString = provider.SetCredentials(connection.ConnectionString, userName, password);
                    }
                }

                string text = provider.CommandText;
                // Parameter substitution runs only for queries with the marker, and needs
                // m_theReport to be a SectionReport.
                if (CheckIfQueryHasParams(text))
                {
                    text = ParamQuery.Build((SectionReport)m_theReport, Parameters, text, false);
                }
                IDbCommand command = connection.CreateCommand();
                command.Connection = connection;
                command.CommandText = text;
                // The command is returned with its connection not yet open;
                // GetDataTableFromCommand opens it.
                return command;
            }

            return source;
        }
        private void SetChartDataSource()
        {
            // In design mode the chart gets the unexecuted command or object and failures leave it
            // unbound; at run time the data is loaded now and any error is stored for Render.
            if (IsDesignMode)
            {
                Object compatibleDataSource = null;
                try
                {
                    compatibleDataSource = GetCompatibleDatasource(_dataSource);
                }
                #pragma warning disable 168
                catch (Exception nodata) { }
                #pragma warning restore 168

                if (compatibleDataSource == null)
                    _theChart.DataSource = null;
                else if (_theChart.DataSource != compatibleDataSource)
                    _theChart.DataSource = compatibleDataSource;
            }
            else
            {
                try
                {
                    FillChart();
                    this._lastThrownExceptionByInvalidDataSource = null;
                }
                catch (Exception e)
                {
                    this._lastThrownExceptionByInvalidDataSource = e;
                }
            }
        }

        internal static Object GetDataSource(object source)
        {
            if (source is IDbCommand)
            {
                // The command is matched against known provider types in order; an unmatched
                // IDbCommand is returned as it came in.
                IDbCommand dbCommand = source as System.Data.OleDb.OleDbCommand;

                if (dbCommand != null)
                {
                    return new OleDBDataSource(dbCommand);
                }
                else
                {
                    dbCommand = source as System.Data.Odbc.OdbcCommand;
                    if (dbCommand != null)
                    {
                        return new OdbcDataSource(dbCommand);
                    }
                    else
                    {
                        dbCommand = source as System.Data.SqlClient.SqlCommand;
                        if (dbCommand != null)
                        {
                            return new SqlDBDataSource(dbCommand);
                        }
                        else
                        {
                            dbCommand = source as XmlCommand;
                            if (dbCommand != null)
                            {
                                return new XMLDataSource((XmlCommand)dbCommand);
                            }
                        }
                    }
                }
            }

            return source;
        }

        bool IsChartDataSourceUpdated()
        {
            // Returns true when there are parameters and report fields, after copying each field
            // value whose name matches a parameter key; a null field value becomes an empty
            // string.
            if (Parameters == null || Parameters.Count <= 0)
                return false;

            var fields = ((SectionReport)m_theReport).Fields;
            if (fields == null || fields.Count == 0)
                return false;

            for (int i = 0; i < _parameters.Count; ++i)
            {
                var parameter = _parameters[i];
                int index = fields.IndexOf(parameter.Key);
                if (index != -1)
                {
                    if (fields[index].Value != null)
                        parameter.Value = fields[index].Value.ToString();
                    else
                        parameter.Value = "";
                }
            }
            return true;
        }

        void UpdateChartDataSource()
        {
            string sql = null;

            object dataSource = GetDataSource(_dataSource);

            if (dataSource is IDbCommand)
            {
                var dbCommand = (IDbCommand)dataSource;

                // sql is always null at this point, so the command text is always taken from the
                // command.
                if (sql == null)
                    sql = dbCommand.CommandText;

                if (sql != null)
                    sql = ParamQuery.Build((SectionReport)m_theReport, Parameters, sql, false);

                if (sql != null)
                    dbCommand.CommandText = sql;
            }
        }

        internal void UpdateParameterValues()
        {
            // Both checks run before any branch because IsChartDataSourceUpdated also copies field
            // values into the parameters.
            bool customQueryParametersChanged = Parameters.Cast<Parameter>().Any(parameter => parameter.QueryCreated);
            bool chartParametersChanged = IsChartDataSourceUpdated();

            if (customQueryParametersChanged)
            {
                ParameterCollection parameters = ((SectionReport)m_theReport).Parameters;
                Parameters.SetParameterQueryAsCustom(parameters);
            }

            if (chartParametersChanged)
            {
                UpdateChartDataSource();
            }

            // The chart is refilled at most once, even when both kinds of parameter changed.
            if (customQueryParametersChanged || chartParametersChanged)
            {
                FillChart();
            }
        }

        private SharpGraph CreateChart()
        {
            SharpGraph chart = new SharpGraph();
            chart.SetCultureProvider(GetCurrentCulture);
            chart.ParentHost = this;
            chart.Site = Site;
            chart.IsDesignMode = IsDesignMode;
            chart.SetDirtyFired += OnChartSetDirtyFired;
            // Series change handlers are attached only outside design mode. The handler is removed
            // first so it is never added twice.
            if (!chart.IsDesignMode)
            {
                if (chart.Series != null)
                    chart.Series.SeriesCollectionChangedHandler -= OnSeriesChange;
                chart.Series.SeriesCollectionChangedHandler += OnSeriesChange;
            }
            return chart;
        }

        /// <summary>
        /// Raised when chart raise SetDirty events and provides additional
        /// placeholder for any subscribers.
        /// </summary>
        /// <param name="sender">The object that raised the event.</param>
        /// <param name="e"><see cref="EventArgs"/>Additional information. Always null.</param>
        internal void OnChartSetDirtyFired(object sender, EventArgs e)
        {
            if (SetDirtyFired != null)
            {
                SetDirtyFired(sender, e);
            }
        }

        /// <summary>
        /// This routine is called in design mode whenever a new chart is created.
        /// </summary>
        [Browsable(false)]
        public void CreateDefaultChart()
        {
            _theChart.Site = Site;
            _theChart.DoCommand(UICommand.New);
        }

        /// <summary>
        /// This routine is called in design mode whenever a new chart is created.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void CreateDefaultChart(object parameters)
        {
            _theChart.ParentHost = this;
            _theChart.DoCommand(UICommand.New, parameters);
        }

        /// <summary>
        /// Forces the chart to update its rendering of the chart.
        /// This method exists for compatibility only and will do nothing.
        /// </summary>
        [DescriptionRes("Desc_ChartControl_Restart")]
        [Obsolete("Does nothing")]
        public void Restart() { return; }

        /// <summary>
        /// Loads an XML file that describes a <see cref="ChartControl"/> state.
        /// See <see cref="Save(string)"/>.
        /// </summary>
        /// <param name="filename">
        /// File name of XML file to load.
        /// </param>
        public void Load(string filename)
        {
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            xml.Load(filename);
            XmlElement chartNode = xml.DocumentElement;
            _theChart.ReadXml(chartNode);
        }

        /// <summary>
        /// Saves all chart properties into an XML file, which can be loaded
        /// by calling <see cref="Load(string)"/>.
        /// </summary>
        /// <param name="filename">File name to save the state into</param>
        public void Save(string filename)
        {
            XmlDocument xml = new XmlDocument();
            XmlElement chartNode = xml.CreateElement("SharpGraph");
            xml.AppendChild(chartNode);
            _theChart.WriteXml(chartNode);
            xml.Save(filename);
        }
        #region Local Routines
        /// <summary>
        /// (Re)Fills the series data in the chart with the specified datasource.
        /// </summary>
        private void FillChart()
        {
            object ds = GetDataReader(_dataSource);
            if (ds == null)
            {
                return;
            }

            foreach (Series s in _theChart.Series)
            {
                if (s == null)
                    continue;
                // Series with no X and no Y members are skipped and keep their existing points;
                // bound series are cleared before rebinding.
                if (string.IsNullOrEmpty(s.ValueMembersY) && string.IsNullOrEmpty(s.ValueMemberX))
                    continue;
                if (s.ValueMembersY == null && s.ValueMemberX == null)
                    continue;

                s.Points.Clear();
                s.Points.DataBindXY(ds, s.ValueMemberX, ds, s.ValueMembersY);

            }
        }

        internal object GetDataReader(object ds)
        {
            // Credentials are applied only to database providers; XML and CSV sources keep their
            // own.
            object src = GetCompatibleDatasource(ds, !(ds is XMLDataSource || ds is CsvDataSource)); //Do not overwrite credentials for xml/csv datasources
            if (src is IDbCommand)
                return GetDataTableFromCommand((IDbCommand)src);

            // If the compatible source is not a command, a command wrapper from GetDataSource is
            // tried before the source is used as is.
            src = GetDataSource(ds);
            if (src is IDbCommand)
                return GetDataTableFromCommand((IDbCommand)src);

            return src;
        }

        internal static DataTable GetDataTableFromCommand(IDbCommand command)
        {
            if (command.Connection.State != ConnectionState.Open)
                command.Connection.Open();

            // CloseConnection closes the connection when the reader is disposed. A failed fill is
            // swallowed and null is returned, which FillChart treats as no data.
            using (IDataReader dr = command.ExecuteReader(CommandBehavior.CloseConnection))
            {
                using (ChartDataAdapter adapter = new ChartDataAdapter())
                {
                    DataTable dummyTable = new DataTable();
                    // The table uses the invariant culture so values read do not depend on the
                    // thread culture.
                    dummyTable.Locale = System.Globalization.CultureInfo.InvariantCulture;
                    try
                    {
                        adapter.FillFromDataReader(dummyTable, dr);
                        return dummyTable;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Responds to events raised by the Series when the X MemberX and Y MemberY values are set.
        /// Rebinds the points of the series to the data source.
        /// </summary>
        /// <param name="sender">The object that raised the event;similar to Series</param>
        /// <param name="e">Information about the property;value</param>
        private void OnSeriesChange(object sender, XYVAlueChangedEventArgs e)
        {
            object ds = GetDataReader(_dataSource);
            if (ds == null)
                return;

            Series s = sender as Series;
            if (s == null)
                return;

            // Rebinding happens only for a real change to a non-null value; an empty Y member list
            // is ignored.
            if (e.OldValue == e.NewValue)
                return;

            if (e.NewValue == null)
                return;

            if (e.PropertyName == "ValueMemberX")
            {
                s.Points.Clear();
                s.Points.DataBindXY(ds, s.ValueMemberX, ds, s.ValueMembersY);
            }

            if (e.PropertyName == "ValueMembersY")
            {
                if (e.NewValue.Length == 0)
                    return;

                s.Points.Clear();
                s.Points.DataBindXY(ds, s.ValueMemberX, ds, s.ValueMembersY);
            }
        }

        private CultureInfo GetCurrentCulture()
        {
            // Culture is chosen in order: the control's own, then the report's, then the thread's
            // current culture.
            if (_cultureInfo != null)
                return _cultureInfo;

            if (m_theReport is SectionReport)
                return ((SectionReport)m_theReport).GetCurrentCulture();
            
            return CultureInfo.CurrentCulture;
        }


        [System.Diagnostics.Conditional("DEBUG")]
        private void Create_ChartTypeBar2D()
        {
            ChartControl chart = new ChartControl();
            chart.Size = new SizeF(3.0F, 3.0F);
            chart.Location = new PointF(1.0F, 1.0F);
            chart.AutoRefresh = false;
            chart.Series.Clear();
            chart.ChartAreas.Clear();
            chart.Legends.Clear();
            chart.Titles.Clear();

            //Start by adding a header/label for the chart by adding a title.
            Title header = new Title();
            header.Name = "header";
            header.Alignment = Alignment.Top;
            header.Text = "Chart title";
            header.Font = new FontInfo(Color.Black, new Font("Arial", 12));
            header.Border.Line.Weight = 0;
            chart.Titles.Add(header);

            ChartArea chartArea1 = new ChartArea(true);
            chartArea1.Name = "defaultArea";
            chartArea1.Backdrop = new BackdropItem(GrapeCity.QuaveRen.Chart.Graphics.GradientType.Vertical, Color.White, Color.Blue);
            chart.ChartAreas.Add(chartArea1);

            AxisBase xBase = chart.ChartAreas[0].Axes[2];
            xBase.MinorTick.GridLine.Style = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Dot;
            xBase.MinorTick.GridLine.Color = Color.DarkGray;

            Legend legend = new Legend();
            legend.Name = "defaultLegend";
            legend.Alignment = Alignment.Right;
            legend.Header.Text = "Legend";
            legend.Header.Visible = true;
            legend.Header.Border.Line.Weight = 0;
            chart.Legends.Add(legend);

            Series s1 = new Series();
            s1.Type = ChartType.Bar2D;
            s1.Points.DataBindY(new double[][] { new double[] { 1, 2, 3 } });
            chart.Series.Add(s1);
            chart.AutoRefresh = true;
        }
        #endregion

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public void SaveDataSourceCredentials(string userName, string password)
        {
            _theChart.SaveCredentials(userName, password);
        }

        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_BlackAndWhiteMode")]
        [Category("Appearance")]
        public bool BlackAndWhiteMode
        {
            get { return _theChart.DeviceMode == DeviceModes.BlackWhite; }
            set
            {
                _theChart.DeviceMode = (value == false) ? DeviceModes.Default : DeviceModes.BlackWhite;
            }
        }

        #region Hidden Properties
        /// <summary>
        /// Gets or sets the background color. Haven't got to second order to handle the colors.
        /// </summary>
        /// <value>Background color of the chart.</value>
        [Category("Appearance")]
        [Description("Chart background color")]
        [Browsable(false), RefreshProperties(RefreshProperties.All)]
        internal new Color BackColor
        {
            get { return _theChart.BackColor; }
            set { _theChart.BackColor = value; }
        }

        /// <summary>
        /// Gets or sets the background image. Hasn't got to second, order images.
        /// </summary>
        /// <value>The background image.</value>
        [DefaultValue(typeof(Image), "(Default)")]
        [Category("Appearance")]
        [Description("Chart background image")]
        [Browsable(false), RefreshProperties(RefreshProperties.All)]
        internal new Image BackgroundImage
        {
            get { return _theChart.BackgroundImage; }
            set { _theChart.BackgroundImage = value; }
        }

        /// <summary>
        /// Gets or sets the font. Hasn't got to second, order fonts.
        /// </summary>
        /// <value>The font.</value>
        [Category("Appearance")]
        [Description("Chart font")]
        [Browsable(false), RefreshProperties(RefreshProperties.All)]
        internal new Font Font
        {
            get { return _theChart.Font; }
            set { _theChart.Font = value; }
        }

        /// <summary>
        /// Gets or sets the fore color. Hasn't got to second order colors.
        /// </summary>
        /// <value>The fore color.</value>
        [Category("Appearance")]
        [Description("Chart foreground color")]
        [Browsable(false), RefreshProperties(RefreshProperties.All)]
        internal new Color ForeColor
        {
            get { return _theChart.ForeColor; }
            set { _theChart.ForeColor = value; }
        }

        /// <summary>
        /// Gets or sets the right to left. Inherited, hidden, rightToLeft.
        /// </summary>
        /// <value>The right to left.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [RefreshProperties(RefreshProperties.All)]
        [Category("Appearance")]
        [DescriptionRes("Desc_ChartControl_RightToLeft")]
        public new RightToLeft RightToLeft
        {
            get { return _theChart.RightToLeft; }
            set { _theChart.RightToLeft = value; }
        }

        /// <summary>
        /// Gets or sets the text. Fourth order, text, ah the value of it. 
        /// </summary>
        /// <value>The text.</value>
        [Category("Appearance")]
        [Description("Chart text")]
        [Browsable(false), RefreshProperties(RefreshProperties.All)]
        internal new string Text
        {
            get { return _theChart.Text; }
            set { _theChart.Text = value; }
        }

        /// <summary>
        /// Gets or sets the ime mode. This value has a second order meaning only
        /// if the parent control is an Chart object.
        /// </summary>
        /// <value>The ime mode.</value>
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [DescriptionRes("Desc_ChartControl_ImeMode")]
        [Category("Appearance")]
        public new ImeMode ImeMode
        {
            get { return _theChart.ImeMode; }
            set { _theChart.ImeMode = value; }
        }

        #endregion

        /// <summary>
        /// Gets or sets the backdrop of the diagram area.
        /// By default, Backdrop is Transparent.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_Backdrop")]
        [DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop), "(Default)")]
        [TypeConverter(typeof(GrapeCity.QuaveRen.Chart.Graphics.Backdrop.Converter))]
        [LocalizedCategory("Category_Chart")]
        [Editor(typeof(GrapeCity.QuaveRen.Chart.Styling.StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
        {
            get { return _theChart.Backdrop; }
            // The backdrop is copied into the existing object rather than replaced, so references
            // the chart holds stay valid.
            set { _theChart.Backdrop.CopyFrom(value); }
        }

        /// <summary>
        /// Gets or sets the specified backdrop. Using strings allows
        /// the backdrop to be directly serialized to XML. It will just save a string
        /// like "0;Blue;0;AliceBlue;0;".
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string BackdropOptions
        {
            get
            {
                return _theChart.Backdrop.ToXmlString();
            }
            set
            {
                _theChart.Backdrop.CopyFrom(new BackdropItem(value));
            }
        }

        /// <summary>
        /// Gets or sets the border config.
        /// </summary>
        /// <value>Border terms describe the actual outside order used. This can be almost
        /// anything; The borders used are from the normal border model, though. If there
        /// is a gridLayout being used, this won't be respected.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [DefaultValue(typeof(GrapeCity.QuaveRen.Chart.Border), "(Default)")]
        [TypeConverter(typeof(GrapeCity.QuaveRen.Chart.Border.Converter))]
        [LocalizedCategory("Category_Chart")]
        [Editor(typeof(GrapeCity.QuaveRen.Chart.Styling.StyleEditor), typeof(System.Drawing.Design.UITypeEditor))]
        [DescriptionRes("Desc_ChartControl_ChartBorder")]
        public GrapeCity.QuaveRen.Chart.Border ChartBorder
        {
            get { return _theChart.Border; }

            set
            {
                // Only line colour, style, weight and shadow settings are copied into the existing
                // border; other border settings are kept.
                _theChart.Border.Line.Color = value.Line.Color;
                _theChart.Border.Line.Style = value.Line.Style;
                _theChart.Border.Line.Weight = value.Line.Weight;
                _theChart.Border.ShadowColor = value.ShadowColor;
                _theChart.Border.ShadowWeight = value.ShadowWeight;
            }
        }

        /// <summary>
        /// Gets or sets the chart borders.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public string ChartBorderOptions
        {
            get
            {
                return _theChart.Border.ToXmlString();
            }
            set
            {
                // Unlike ChartBorder, this setter replaces the border object with one parsed from
                // the string.
                _theChart.Border = new GrapeCity.QuaveRen.Chart.Border(value);
            }
        }

        /// <summary>
        /// Gets or sets the laying out of the chart areas in the diagram area.
        /// </summary>
        /// <value>By default, GridLayout is 1x1.</value>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_GridLayout")]
        [DefaultValue(typeof(GridLayout), "1; 1")]
        [TypeConverter(typeof(GridLayout.Converter))]
        [LocalizedCategory("Category_Chart")]
        public GridLayout GridLayout
        {
            get
            {
                return _theChart.GridLayout;
            }
            set
            {
                _theChart.GridLayout = value;
            }
        }

        /// <summary>
        /// Gets or sets the specified Grid layout. Using strings
        /// allow the GridLayout object to be directly serialized to and from XML. It then saves strings like "1;2",
        /// instead of allowing the object to be serialized to the data the grid stores. (Which is really a pixel
        /// representation...).
        /// </summary>
        /// <returns>
        /// A semicolon-delimited string of the column and row spans.
        /// </returns>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string GridLayoutOptions
        {
            get
            {
                return _theChart.GridLayout.ToXmlString();
            }
            set
            {
                _theChart.GridLayout = new GridLayout(value);
            }
        }

        /// <summary>
        /// Gets the legends collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_Legends")]
        [LocalizedCategory("Category_Chart")]
        [TypeConverter(typeof(LegendsCollection))]
        public LegendsCollection Legends
        {
            get
            {
                return _theChart.Legends;
            }
        }

        /// <summary>
        /// Gets the ChartAreas collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_ChartAreas")]
        [LocalizedCategory("Category_Chart")]
        [TypeConverter(typeof(ChartAreasCollection))]
        public ChartAreasCollection ChartAreas
        {
            get
            {
                return _theChart.ChartAreas;
            }
        }

        /// <summary>
        /// Gets the Series collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DescriptionRes("Desc_ChartControl_Series")]
        [LocalizedCategory("Category_Chart")]
        [TypeConverter(typeof(SeriesCollection))]
        public SeriesCollection Series
        {
            get
            {
                return _theChart.Series;
            }
        }

        /// <summary>
        /// Gets the Titles collection.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_Titles")]
        [LocalizedCategory("Category_Chart")]
        [TypeConverter(typeof(TitlesCollection))]
        public TitlesCollection Titles
        {
            get
            {
                return _theChart.Titles;
            }
        }

        /// <summary>
        /// Gets or sets AutoRefresh. If true, the chart is automatically repainted any
        /// time a property's changed. Otherwise it waits until the developer calls
        /// restart. We found this useful when persisting the values to memory.
        /// </summary>
        [DefaultValue("false")]
        [DescriptionRes("Desc_ChartControl_AutoRefresh")]
        [LocalizedCategory("Category_Chart")]
        [RefreshProperties(RefreshProperties.All)]
        public bool AutoRefresh
        {
            get
            {
                return _theChart.AutoRefresh;
            }
            set
            {
                _theChart.AutoRefresh = value;
            }
        }
        /// <summary>
        /// Gets or sets the color palette.
        /// </summary>
        /// <value>An enumeration of the palette options.</value>
        [TypeConverter(typeof(ColorPaletteTypeConverter))]
        [DefaultValue(typeof(ColorPalette), "Default")]
        [LocalizedCategory("Category_Chart")]
        [DescriptionRes("Desc_ChartControl_ColorPalette")]
        [RefreshProperties(RefreshProperties.All)]
        public ColorPalette ColorPalette
        {
            get
            {
                return _theChart.ColorPalette;
            }
            set
            {
                _theChart.ColorPalette = value;
            }
        }

        /// <summary>
        /// UIOptions gets + sets allowed UI options.
        /// </summary>
        [DefaultValue(typeof(UIOptions), "None")]
        [LocalizedCategory("Category_Chart")]
        [TypeConverter(typeof(UIOptions))]
        [RefreshProperties(RefreshProperties.All)]
        [DescriptionRes("Desc_ChartControl_UIOptions")]
        public UIOptions UIOptions
        {
            get
            { return _theChart.UIOptions; }
            set
            { _theChart.UIOptions = value; }
        }

        /// <summary>
        /// Gets or sets the cursor that is displayed when the mouse pointer is over the control.
        /// </summary>
        /// <value>None</value>
        [Browsable(false)]
        [DefaultValue(typeof(Cursor), "Default")]
        [LocalizedCategory("Category_Chart")]
        [Description("The cursor that appears when mouse passes over the control.")]
        [TypeConverter(typeof(System.Windows.Forms.Cursor))]
        [RefreshProperties(RefreshProperties.All)]
        internal new Cursor Cursor
        {
            get
            {
                return _theChart.Cursor;
            }
            set
            {
                _theChart.Cursor = value;
            }
        }

        // Data Members
        private static readonly object NoDesigner = new object();
        private string _cachedParamQuery;
        private CultureInfo _cultureInfo;

        private object _dataSource;
        private bool _disposed = false;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public EventHandler SetDirtyFired;

        /// <summary>	
        /// Gets the UIAction class containing the options viable at design time.
        /// </summary>
        public enum UIAction:int
        {
            /// <summary>UIAction.Open: Opens a file and loads it into the chart.</summary>
            OpenXml = 2,

            /// <summary>UIAction.Save: Saves the chart to an XML file specified by the user.</summary>
            SaveXml = 3,

            /// <summary>UIAction.Customize: Opens the Chart Editor dialog from design time.</summary>
            Customize = 6,

            /// <summary>UIAction.Wizard: Opens the wizard to create a new chart from data.</summary>
            Wizard = 7,

            /// <summary>Clear: Resets the chart to its default.</summary>
            Clear = 8

        } // end of enum

        private ImageTypes _imageType;
        private ParameterCollection _parameters;
        private SharpGraph _theChart;

        Exception _lastThrownExceptionByInvalidDataSource = null;
    }
} // end of namespace GrapeCity.QuaveRen.SectionReportModel
