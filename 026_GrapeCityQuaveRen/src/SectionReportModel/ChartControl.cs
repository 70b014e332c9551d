/*
 * ChartControl hosts a SharpGraph chart, held in _theChart, as a section report control. It
 * persists the chart and its data source through XML (WriteXml/ReadXml) and a binary quick-save
 * stream, and draws it either live in the designer (Draw) or onto a report page as a metafile or
 * PNG (Render). Data comes in through DataSource. At design time the source is turned into an
 * IDbCommand and handed to the chart. At run time FillChart runs the query into a DataTable and
 * binds each series' points to it. Query placeholders marked "<%" become Parameters, which
 * UpdateParameterValues fills from report fields and substitutes into the command text before the
 * chart is refilled. Between BeginInit and EndInit, binding waits on the _initialized flag.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Xml;
using GrapeCity.QuaveRen.Chart;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Styling;
using GrapeCity.QuaveRen.Chart.Win;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.General;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// An QuaveRen Chart control.
	/// </summary>
	[ToolboxBitmap(typeof (Resources), "Resources.ChartControl.bmp")]
	[DefaultProperty("Name")]
	[ToolboxItem(false)]
	[DisplayNameFromResource("ChartDisplayName")]
	[DescriptionRes("Desc_ChartControl")]
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ReportChartDesigner, " +
		"GrapeCity.QuaveRen.Design.Win, " +
	          "Version=14.2.20743.0, " + 
	          "Culture=neutral, " +
	          "PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[GrapeCity.QuaveRen.Controls.Design.DefaultSize(3f,1.75f)]
	public sealed partial class ChartControl : ARControl, IControlInternal, IDisposable, ISupportInitialize
	{
		/// <summary>
		/// ExecuteAction casts these values straight to UICommand, so each number must equal the
		/// matching UICommand value.
		/// </summary>
		public enum UIAction
		{
			OpenXml = 2,
			SaveXml = 3,
			Customize = 6,
			Wizard = 7,
			Clear = 8
		}

		/// <summary>
		/// Sentinel meaning no designer argument was given, so ExecuteAction(action, null) still
		/// takes the designer overload and passes null through.
		/// </summary>
		static readonly object NoDesigner = new object();

		/// <summary>
		/// True outside a BeginInit/EndInit pair; while false, the DataSource setter stores a
		/// non-null value without binding it. QuickLoadDataSource also clears it for the duration
		/// of a load.
		/// </summary>
		bool _initialized = true;
		/// <summary>
		/// ParamQuery the current _parameters were parsed from; Parameters compares against it to
		/// decide whether to re-parse.
		/// </summary>
		string _cachedParamQuery;
		CultureInfo _cultureInfo;
		object _dataSource;
		bool _disposed;
		ImageTypes _imageType;
		ParameterCollection _parameters;
		SharpGraph _theChart;
		/// <summary>
		/// Error captured by SetChartDataSource at run time; Render rethrows it, so a bad data
		/// source fails the render rather than the assignment.
		/// </summary>
		Exception _lastThrownExceptionByInvalidDataSource;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public ChartControl()
		{
			// Site is still null here, so IsDesignMode is false and CreateChart makes a non-design
			// chart that listens for series changes.
			_theChart = CreateChart();
			_parameters = new ParameterCollection(this);
			// Render multiplies this size by the reference DPI, so it is measured in inches.
			m_size = new SizeF(1.5f, 1.5f);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public ParameterCollection Parameters
		{
			// The collection is rebuilt lazily. When DataSource implements IQueryParams and its
			// ParamQuery differs from the cached one, a new collection is parsed and the cache is
			// updated. Example: cached "a", source now "b" gives a fresh collection parsed from
			// "b", and "b" becomes the cache. With no IQueryParams source, paramQuery equals the
			// cache, so the existing collection is returned unchanged.
			get
			{
				IQueryParams dataSource = DataSource as IQueryParams;
				string paramQuery = dataSource == null ? _cachedParamQuery : dataSource.ParamQuery;
				if (paramQuery != _cachedParamQuery)
				{
					_parameters = new ParameterCollection(this);
					if (dataSource != null)
					{
						_parameters.Parse(paramQuery);
						_cachedParamQuery = paramQuery;
					}
				}
				return _parameters;
			}
		}

		/// <summary>
		/// Gets or sets the image type.
		/// </summary>
		/// <value>The image type.</value>
		[DefaultValue(ImageTypes.Metafile)]
		[DescriptionRes("Desc_ChartControl_ImageType")]
		public ImageTypes ImageType
		{
			get { return _imageType; }
			set
			{
				if (_imageType != value)
				{
					_imageType = value;}
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override string DataField
		{
			get { return base.DataField; }
			set { base.DataField = value; }
		}

		/// <summary>
		/// Gets or sets the culture information.
		/// </summary>
		/// <value>The culture info.</value>
		[Category("Data")]
		[Localizable(true)]
		[TypeConverter("GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors.CultureStringConverter, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, " + "Culture=neutral, " + "PublicKeyToken=cc4967777c49a3ff")]
		[DescriptionRes("CulturePropertyDescription")]
		[DefaultValue(null)]
		public CultureInfo Culture
		{
			get { return _cultureInfo; }
			set
			{
				// Assigning the same instance does nothing. A neutral culture throws
				// ArgumentException. Null clears the override, and GetCurrentCulture then falls
				// back to the report or thread culture.
				if (value != _cultureInfo)
				{
					if (value != null && value.IsNeutralCulture)
					{
						throw new ArgumentException(Resources.ERROR_INVALID_CULTURE);
					}
					else
					{
						_cultureInfo = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the data source.
		/// </summary>
		/// <value>The data source.</value>
		[DefaultValue(null)]
		[TypeConverter(typeof (SharpGraphCore.DataSourceConverter))]
		[DescriptionRes("Desc_ChartControl_DataSource")]
        [LocalizedCategory(nameof(Strings.Category_Chart))]
		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				// The raw value is always stored. Null clears the chart's source at once, even
				// during initialization. A non-null value is bound now only outside
				// BeginInit/EndInit; otherwise EndInit binds it.
				_dataSource = value;
				if (value == null)
				{
					_theChart.DataSource = null;
				}
				else
				{
					if (_initialized)
						SetChartDataSource();
				}
			}
		}

		[Browsable(false)]
		[DescriptionRes("Desc_ChartControl_DataSourceChanged")]
		public event EventHandler DataSourceChanged;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ExecuteAction(UIAction action)
		{
			this.ExecuteAction(action, NoDesigner);
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ExecuteAction(UIAction action, object designer)
		{
			UICommand cmd = (UICommand)action;
			// Only a reference match with the sentinel selects the designer-less overload; any
			// other value, including null, is passed on to the chart.
			if (designer == NoDesigner) 
			{
				_theChart.DoCommand(cmd);
			} 
			else 
			{
				_theChart.DoCommand(cmd, designer);
			}
			_theChart.Invalidate();
			DeviceModes deviceModes = _theChart.DeviceMode;
		}

		/// <summary>
		/// Appends a "DataSources" element under controlNode and writes the source into it if the
		/// source, after GetDataSource wraps raw commands, implements IXmlSerializable. A null
		/// source writes nothing, not even the element. Any other non-serializable source leaves
		/// the element empty.
		/// </summary>
		internal void WriteXMLDataSource(XmlElement controlNode)
		{
			if (_dataSource == null)
			{
				return;
			}
			XmlDocument document = controlNode.OwnerDocument;
			XmlElement element = document.CreateElement("DataSources");
			controlNode.AppendChild(element);
			IXmlSerializable dataSource = GetDataSource(_dataSource) as IXmlSerializable;
	
			if (dataSource != null)
			{
				dataSource.XmlWrite(document, element);
			}
		}

		protected override bool WriteXml(XmlElement controlNode)
		{
		    // Writes the Type attribute first, then the base control data, chart XML, data source,
		    // ImageType and optional culture. It returns false without writing chart data if the
		    // base write fails.
		    ARUtils.WriteStringAttr(controlNode, "Type", "AR.ChartControl");

			if (! base.WriteXml(controlNode))
				return false;
			_theChart.WriteXml(controlNode);
			WriteXMLDataSource(controlNode);
			ARUtils.WriteI4Attr(controlNode, "ImageType", (int)_imageType);
			if (_cultureInfo != null)
			{
				ARUtils.WriteStringAttr(controlNode, "culture", _cultureInfo.Name);
			}
			return true;
		}

		/// <summary>
		/// Component-changed is raised on both the failure and success paths. The data source is
		/// assigned through the DataSource property, so it is bound right away unless
		/// initialization is in progress.
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			XmlElement node = controlNode as XmlElement;
			_theChart.ReadXml(node);
			XmlNode dataSources = controlNode["DataSources"];
			if (dataSources != null && dataSources.ChildNodes.Count != 0)
			{
				// Only the first child of DataSources is deserialized; any further children are
				// ignored.
				DataSource = GrapeCity.QuaveRen.Data.ProviderSerializer.Deserialize(dataSources.ChildNodes[0]);
			}

			// 0 is the fallback passed by ref to ReadInt32 for the ImageType attribute.
			int imageType = 0;
			XmlNames.ReadInt32(controlNode, "ImageType", ref imageType);
			_imageType = (ImageTypes)imageType;

			string culture = null;
			// Cleared first, so a node without a culture attribute removes any culture set
			// earlier.
			_cultureInfo = null;
			XmlNames.ReadString(controlNode, "culture", ref culture);
			if (culture != null)
			{
				// Goes through CultureInfo.GetCultureInfo directly, not through the Culture setter
				// and its neutral-culture check.
				_cultureInfo = CultureInfo.GetCultureInfo(culture);
			}
			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Binary layout: base data, chart data, length-prefixed data-source XML, ImageType as int,
		/// and culture LCID (or -1 for none). QuickLoad must read in exactly this order.
		/// </summary>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);
			_theChart.QuickSave(binWriter);
			QuickSaveDataSource(binWriter);

			binWriter.Write((int)_imageType);
			binWriter.Write(_cultureInfo != null ? _cultureInfo.LCID : -1);
		}

		protected override void QuickLoad(BinaryReader binReader)
		{
			// A new chart is created before reading, so the loaded state does not mix with the
			// current chart's settings.
			_theChart = CreateChart();
			base.QuickLoad(binReader);
			_theChart.QuickLoad(binReader);
			QuickLoadDataSource(binReader);
			_imageType = (ImageTypes)binReader.ReadInt32();
			// check if a culture id is written
			int cultureId = binReader.ReadInt32();
			// -1 is the marker QuickSave writes when no culture is set.
			_cultureInfo = cultureId == -1 ? null : CultureInfo.GetCultureInfo(cultureId);
		}

		/// <summary>
		/// The document root is "DataSources", and WriteXMLDataSource nests a second "DataSources"
		/// element under it, so the layout is DataSources/DataSources/source. QuickLoadDataSource
		/// unwraps it through root.FirstChild. With a null source only the empty root is saved.
		/// </summary>
		void QuickSaveDataSource(BinaryWriter binWriter)
		{
			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("DataSources");
			document.AppendChild(root);
			WriteXMLDataSource(root);
			MemoryStream stream = new MemoryStream();
			document.Save(stream);
			// GetBuffer can return more bytes than were written, so only stream.Length bytes are
			// written after the length prefix.
			byte[] bytes = stream.GetBuffer();
			int length = (int)stream.Length;
			binWriter.Write(length);
			binWriter.Write(bytes, 0, length);
		}

		void QuickLoadDataSource(BinaryReader binReader)
		{
			// With the flag cleared, the DataSource setter only stores the deserialized value.
			// Loading therefore opens no connection and does not fill the chart. The previous flag
			// value is restored afterwards.
			bool tempInit = _initialized;
			_initialized = false;
			XmlDocument document = new XmlDocument();
			int length = binReader.ReadInt32();
			MemoryStream stream = new MemoryStream(binReader.ReadBytes(length));
			document.Load(stream);
			XmlElement root = document.FirstChild as XmlElement;
			// Needs the nested element with at least one child; otherwise DataSource keeps its
			// current value.
			if (root != null && root.FirstChild != null && root.FirstChild.ChildNodes.Count > 0)
			{
				DataSource = GrapeCity.QuaveRen.Data.ProviderSerializer.Deserialize(root.FirstChild.ChildNodes[0]);
			}
			_initialized = tempInit;
		}

		private bool IsDesignMode
		{
			get
			{
				// False whenever the control has no site.
				return ((IComponent)this).Site != null ? ((IComponent)this).Site.DesignMode : false;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{
			_theChart.IsDesignMode = IsDesignMode;

			Graphics g = cache.Graphics;

			RectangleF rect = new RectangleF(m_location, m_size);
			rect.Offset(offsetP);
			controlSite.ToDeviceF(rect);
			Rectangle rFull = controlSite.ToDevice(rect);

			GraphicsState initState = g.Save();
			Region prevClip = g.Clip.Clone();
			g.IntersectClip(rFull);
			if (_theChart.BackColor != Color.Empty && _theChart.BackColor != Color.Transparent)
			{
                using (SolidBrush brush = new SolidBrush(_theChart.BackColor))
				{
					g.FillRectangle(brush, rFull);
				}
			}
			// Passing g gives the bitmap the resolution of the target graphics.
			using (Bitmap bmp = new Bitmap(rFull.Width, rFull.Height, g))
			{
				using (Graphics gBmp = Graphics.FromImage(bmp))
				{
					// The bitmap starts at (0,0), so the rectangle is moved to the origin.
					// Example: rFull (120,40,300,200) becomes rTmp (0,0,300,200).
					RectangleF rTmp = rFull;
					rTmp.Offset(-rFull.X, -rFull.Y);
					DrawContent(gBmp, Rectangle.Round(rTmp), Rectangle.Round(rTmp));
					g.DrawImage(bmp, rFull);
				}
			}
			g.Clip = prevClip;
			g.Restore(initState);
			prevClip.Dispose();
		}

		[SuppressMessage("Microsoft.Design", "CA1033:InterfaceMethodsShouldBeCallableByChildTypes")]
		void IControlInternal.Render(GraphicsCache cache, Page page, PointF pageOffset, float startPos, float endPos)
		{
			// Rethrows the failure recorded by the last run-time data binding.
			if (_lastThrownExceptionByInvalidDataSource != null)
			{
				throw _lastThrownExceptionByInvalidDataSource;
			}
			_theChart.IsDesignMode = IsDesignMode;

			Graphics refGfx = SafeGraphics.CreateReferenceGraphics();
			
			// Inches times reference DPI gives pixels. Example: 3 x 1.75 at 96 DPI gives 288 x
			// 168.
			float w = m_size.Width * refGfx.DpiX;
			float h = m_size.Height * refGfx.DpiY;
			Image img = null;
			RectangleF pageR = RectangleF.Empty;
			pageR.Width = w;
			pageR.Height = h;
			Rectangle boundsRect = Rectangle.Round(pageR);

			page.ControlInfoBegin(ControlType.Chart, Name, pageR);
			
			if (_theChart.BackColor != Color.Empty && _theChart.BackColor != Color.Transparent)
			{
				page.BackColor = _theChart.BackColor;
				page.FillRect(Location.X + pageOffset.X,  Location.Y + pageOffset.Y, m_size.Width, m_size.Height);
			}

			// Without full trust the PNG path is forced, and the choice is stored in _imageType,
			// so it also affects later saves.
			if (!SafeGraphics.IsFullTrust)
			{
				_imageType = ImageTypes.PNG;
			}

			// Only Metafile and PNG produce an image here.
			switch (_imageType)
			{
				case ImageTypes.Metafile:
					img = RenderToMetafile(refGfx, boundsRect);
					break;
				case ImageTypes.PNG:
					img = new Bitmap((int)w, (int)h);
					DrawContentOnImage(img, boundsRect, boundsRect);
					break;
			}

			// The reference graphics is disposed only after the metafile, which was created from
			// its HDC, has been drawn.
			refGfx.Dispose();
			page.DrawImage(img, true, new RectangleF(pageOffset + new SizeF(m_location), m_size));
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		[System.Reflection.Obfuscation(Feature = "renaming", Exclude = true)]
		Metafile RenderToMetafile(Graphics refGfx, Rectangle boundsRect)
		{
			Metafile mFile;
			lock (SectionDocument.MetafileLockObject)
			{
				IntPtr hdc = refGfx.GetHdc();
				mFile = new Metafile(hdc, boundsRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				refGfx.ReleaseHdc(hdc);
				DrawContentOnImage(mFile, boundsRect, boundsRect);
			}  
			return mFile;
		}
		
		void DrawContentOnImage(Image image, Rectangle rectangle, Rectangle clipRect)
		{
			using (Graphics g = Graphics.FromImage(image))
			{
				DrawContent(g, rectangle, clipRect);
			}
		}

		/// <summary>
		/// Save, IntersectClip and Restore keep the clip change from leaking to the caller. The
		/// null check covers the case where Save itself throws.
		/// </summary>
		void DrawContent(Graphics graphics, Rectangle rectangle, Rectangle clipRect)
		{
			GraphicsState gs = null;
			try
			{
				gs = graphics.Save();
				graphics.IntersectClip(clipRect);
				_theChart.DrawContent(graphics, rectangle);
			}
			finally
			{
				if (gs != null)
					graphics.Restore(gs);
			}
		}

		/// <summary>
		/// The chart is never split across pages. CalcCut reports the cut position as 0.
		/// </summary>
		bool IControlInternal.CanCut(float pos)
		{
			return false;
		}

		bool IControlInternal.CalcCut(ref float pos)
		{
			pos = 0;
			return true;
		}

		bool IControlInternal.SupportsFlexSize()
		{
			return true;
		}

		public void Dispose()
		{
			Dispose(true);
		}

		void ISupportInitialize.BeginInit()
		{
			_initialized = false;
		}

		/// <summary>
		/// Binds the deferred data source once. Binding errors are swallowed at design time and
		/// rethrown otherwise.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			if (!_initialized)
			{
				_initialized = true;
				try
				{
					SetChartDataSource();
				}
				catch
				{
					if (!this.IsDesignMode)
					{
						throw;
					}
				}
			}
		}

		/// <summary>
		/// Dispose the chart control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// When the owning report is sited in a designer, the chart is destroyed through
			// IDesignerHost so the designer records its removal; otherwise it is disposed
			// directly. Later calls skip all cleanup because _disposed is set.
			if (!_disposed)
			{
				if (disposing)
				{
					if (_theChart != null)
					{
						IDesignerHost host = null;
						IComponent theReport = m_theReport as IComponent;
						if (theReport != null && theReport.Site != null)
						{
							host = theReport.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
						}

						if (host != null)
						{
							host.DestroyComponent(_theChart);
						}
						else
						{
							_theChart.Dispose();
						}
						_theChart = null;
					}

					_parameters.Dispose();
				}
				base.Dispose(disposing);
			}
			_disposed = true;
		}

		/// <summary>
		/// Checks whether SQL query contains parameters
		/// </summary>
		internal static bool CheckIfQueryHasParams(string sql)
		{
			// Placeholders are found only by the "<%" token; null or empty text returns false.
			return !string.IsNullOrEmpty(sql) && sql.Contains("<%");
		}

		/// <summary>
		/// Turns an IDataProvider into an unopened IDbCommand on a new connection. Credentials are
		/// added when asked for, and parameters are substituted. Any other source is returned
		/// unchanged; null returns null. When the control is sited, it also refreshes m_theReport
		/// from the designer host's root component.
		/// </summary>
		internal object GetCompatibleDatasource(object source, bool setCredentials = false)
		{
			if (source == null)
				return null;

			if (((IComponent)this).Site != null)
				m_theReport = ((IDesignerHost)((IComponent)this).Site.Container).RootComponent as SectionReport;

			if (source is IDataProvider)
			{
				var provider = (IDataProvider)source;
				var connection = provider.CreateConnection();
				connection.ConnectionString = provider.ConnectionString;
				// Credentials come from the report's TryGetCredentials, looked up by source and
				// this control's Name; the connection string stays unchanged if none are found.
				if (setCredentials)
				{
					var report = m_theReport as SectionReport;
					string userName, password;
					if (report != null && report.TryGetCredentials(source, Name, out userName, out password))
					{
						connection.ConnectionString = provider.SetCredentials(connection.ConnectionString, userName, password);
					}
				}
				var commandText = provider.CommandText;
				if (CheckIfQueryHasParams(commandText))
				{
					commandText = ParamQuery.Build((SectionReport) m_theReport, Parameters, commandText, false);
				}
				// Each call builds a new connection and command. GetDataTableFromCommand closes
				// the connection through CommandBehavior.CloseConnection.
				IDbCommand command = connection.CreateCommand();
				command.Connection = connection;
				command.CommandText = commandText;
				return command;
			}
			return source;
		}

		void SetChartDataSource()
		{
			// At design time conversion errors are swallowed and clear the chart's source. The
			// source is reassigned only when the instance changes, and an IDataProvider yields a
			// new command on every call. At run time the chart is filled, and any failure is kept
			// for Render to rethrow.
			if (this.IsDesignMode)
			{
				object ds = null;
				try
				{
					ds = GetCompatibleDatasource(_dataSource);
				}
				catch (Exception)
				{
				}
				if (ds == null)
				{
					_theChart.DataSource = null;
				}
				else
				{
					if (!object.ReferenceEquals(_theChart.DataSource, ds))
					{
						_theChart.DataSource = ds;
					}
				}
			}
			else
			{		
				try
				{
					FillChart();
					_lastThrownExceptionByInvalidDataSource = null;
				}
				catch (Exception ex)
				{
					_lastThrownExceptionByInvalidDataSource = ex;
				}
			}
		}

		/// <summary>
		/// Wraps a concrete command type in its data-source class, checked in the order OleDb,
		/// Odbc, SqlClient, XmlCommand. Any other command type, and any non-command, is returned as
		/// is.
		/// </summary>
		internal static object GetDataSource(object source)
		{
			if (source is IDbCommand)
			{
				IDbCommand command = source as OleDbCommand;
				{
					if (command != null)
					{
						return new OleDBDataSource((OleDbCommand) command);
					}
				}
				command = source as OdbcCommand;
				if (command != null)
				{
					return new OdbcDataSource((OdbcCommand)command);
				}
				command = source as SqlCommand;
				if (command != null)
				{
					return new SqlDBDataSource((SqlCommand)command);
				}
				command = source as XmlCommand;
				if (command != null)
				{
					return new XMLDataSource((XmlCommand)command);
				}
			}
			return source;
		}

		/// <summary>
		/// Copies report field values into parameters whose Key matches a field name; a null field
		/// value becomes "". Returns true whenever both parameters and fields exist, even if no key
		/// matched, and false when either is empty.
		/// </summary>
		internal bool IsChartDataSourceUpdated()
		{
			if (Parameters == null || Parameters.Count <= 0)
			{
				return false;
			}
			FieldCollection fields = ((SectionReport)m_theReport).Fields;
			if (fields != null && fields.Count != 0)
			{
				for (int i = 0; i < _parameters.Count; i++)
				{
					Parameter param = _parameters[i];
					int j = fields.IndexOf(param.Key);
					if (j != -1)
					{
						if (fields[j].Value != null)
						{
							param.Value = fields[j].Value.ToString();
						}
						else
						{
							param.Value = "";
						}
					}
				}
				return true;
			}
			return false;
		}

		/// <summary>
		/// Rewrites the command text with parameter values substituted. This happens only when
		/// GetDataSource yields an IDbCommand.
		/// </summary>
		void UpdateChartDataSource()
		{
			string query = null;
			object ds = GetDataSource(_dataSource);
			if (ds is IDbCommand)
			{
				IDbCommand dbcommand = (IDbCommand)ds;
				if (query == null)
				{
					query = dbcommand.CommandText;
				}
				if (query != null)
				{
					query = ParamQuery.Build((SectionReport)m_theReport, Parameters, query, false);
				}
				if (query != null)
				{
					dbcommand.CommandText = query;
				}
			}
		}

		internal void UpdateParameterValues()
		{
			// Order matters: QueryCreated flags are read before field values are copied. Then the
			// parameter query is set from the report's parameters, the command text is rewritten,
			// and the chart is filled once if either step applied.
			bool parametersUpdated = Parameters.Cast<Parameter>().Any(parameter => parameter.QueryCreated);

			bool chartCommandUpdated = IsChartDataSourceUpdated();

			if (parametersUpdated)
			{
				ParameterCollection refParameters = ((SectionReport)m_theReport).Parameters;
				Parameters.SetParameterQueryAsCustom(refParameters);
			}
			if (chartCommandUpdated)
			{
				UpdateChartDataSource();
			}
			if (parametersUpdated || chartCommandUpdated)
			{
				FillChart();
			}
		}

		SharpGraph CreateChart()
		{
			// The culture is supplied as a callback, so later changes to Culture or the report's
			// culture take effect without rebuilding the chart. The chart's SetDirty events are
			// forwarded through SetDirtyFired. Outside design mode, OnSeriesChange is removed
			// before it is added, so it is never subscribed twice.
			SharpGraph chart = new SharpGraph();
			chart.SetCultureProvider(GetCurrentCulture);
			chart.ParentHost = this;
#pragma warning disable CS0618 // Type or member is obsolete
            chart.Site = ((IComponent)this).Site;
#pragma warning restore CS0618 // Type or member is obsolete
			chart.IsDesignMode = IsDesignMode;
			chart.SetDirtyFired += OnChartSetDirtyFired;
			if (!chart.IsDesignMode)
			{
				if (chart.Series != null)
				{
					chart.Series.SeriesCollectionChangedHandler -= OnSeriesChange;
				}
				chart.Series.SeriesCollectionChangedHandler += OnSeriesChange;
			}
			return chart;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public EventHandler SetDirtyFired;

		internal void OnChartSetDirtyFired(object sender, EventArgs e)
		{
			if (SetDirtyFired != null)
			{
				SetDirtyFired(sender, e);
			}
		}

		[Browsable(false)]
		public void CreateDefaultChart()
		{
#pragma warning disable CS0618 // Type or member is obsolete
            // Site is copied before the New command so the command sees the current designer
            // context.
            _theChart.Site = ((IComponent)this).Site;
#pragma warning restore CS0618 // Type or member is obsolete
			_theChart.DoCommand(UICommand.New);
		}
		
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void CreateDefaultChart(object parameters)
		{
			_theChart.ParentHost = this;
			_theChart.DoCommand(UICommand.New, parameters);
		}

		[Obsolete("Does nothing")]
		[DescriptionRes("Desc_ChartControl_Restart")]
		public void Restart()
		{
		}

		/// <summary>
		/// Reads only chart layout from the file's root element; data source, image type and
		/// culture are not included. Save writes the matching format under a "SharpGraph" root.
		/// </summary>
		public void Load(string filename)
		{
			XmlDocument document = new XmlDocument();
			document.Load(filename);
			_theChart.ReadXml(document.DocumentElement);
		}

		public void Save(string filename)
		{
			XmlDocument document = new XmlDocument();
			XmlElement element = document.CreateElement("SharpGraph");
			document.AppendChild(element);
			_theChart.WriteXml(element);
			document.Save(filename);
		}

		/// <summary>
		/// Series with an X or Y member name have their points cleared and rebound, with X and Y
		/// both taken from the same data object. Other series are left untouched. A null result
		/// from GetDataReader leaves the chart as it is.
		/// </summary>
		private void FillChart()
		{
			object ds = GetDataReader(_dataSource);
			if (ds == null)
			{
				return;
			}
			foreach (Series series in _theChart.Series)
			{
				if (series != null && (!string.IsNullOrEmpty(series.ValueMembersY) || !string.IsNullOrEmpty(series.ValueMemberX)))
				{
					if (series.ValueMembersY != null || series.ValueMemberX != null)
					{
						series.Points.Clear();
						series.Points.DataBindXY(ds, series.ValueMemberX, ds, series.ValueMembersY);
					}
				}
			}
		}

		internal object GetDataReader(object ds)
		{
			// Credentials are requested for every source except XMLDataSource and CsvDataSource.
			// Any IDbCommand produced is executed, so each call runs the query again. A source
			// that yields no command is returned as is for binding.
			object compDs = GetCompatibleDatasource(ds, !(ds is XMLDataSource || ds is CsvDataSource));
			if (compDs is IDbCommand)
			{
				return GetDataTableFromCommand(compDs as IDbCommand);
			}

			compDs = GetDataSource(ds);
			if (compDs is IDbCommand)
			{
				return GetDataTableFromCommand(compDs as IDbCommand);
			}
			return compDs;
		}

		/// <summary>
		/// Opens the connection if needed; disposing the reader closes it. An exception while
		/// filling the table is swallowed and gives null, so callers treat a bad query as no data.
		/// Failures in Open or ExecuteReader still propagate.
		/// </summary>
		internal static DataTable GetDataTableFromCommand(IDbCommand command)
		{
			if (command.Connection.State != ConnectionState.Open)
			{
				command.Connection.Open();
			}
			using (var reader = command.ExecuteReader(CommandBehavior.CloseConnection))
			using (var adapter = new ChartDataAdapter())
			{
				var result = new DataTable {Locale = CultureInfo.InvariantCulture};
				try
				{
				    adapter.FillFromDataReader(result, reader);
				    return result;
				}
				catch (Exception)
				{ // suppress invalid query exceptions
				}
			}
			return null;
		}

		/// <summary>
		/// Rebinds one series when its ValueMemberX or ValueMembersY changes to a new non-null
		/// value; an empty Y value is ignored. The query runs before any of these checks.
		/// </summary>
		void OnSeriesChange(object sender, XYVAlueChangedEventArgs e)
		{
			object ds = GetDataReader(_dataSource);
			if (ds == null)
			{
				return;
			}
			Series series = sender as Series;
			if (series == null)
			{
				return;
			}
			if (e.OldValue == e.NewValue)
			{
				return;
			}

			if (e.NewValue == null)
			{
				return;
			}
			if (e.PropertyName == "ValueMemberX")
			{
				series.Points.Clear();
				series.Points.DataBindXY(ds, series.ValueMemberX, ds, series.ValueMembersY);
			}
			else
			{
				if (e.PropertyName == "ValueMembersY")
				{
					if (e.NewValue.Length == 0)
					{
						return;
					}
					series.Points.Clear();
					series.Points.DataBindXY(ds, series.ValueMemberX, ds, series.ValueMembersY);
				}
			}
		}

		CultureInfo GetCurrentCulture()
		{
			// Precedence: explicit Culture, then the report's current culture, then the thread's
			// current culture.
			if (_cultureInfo != null)
				return _cultureInfo;
			if (m_theReport is SectionReport)
				return ((SectionReport)m_theReport).GetCurrentCulture();
			return CultureInfo.CurrentCulture;
		}

		[Conditional("DEBUG")]
		[SuppressMessage("Microsoft.Design", "CA1811:AvoidUncalledPrivateCode")]
		private void Create_ChartTypeBar2D()
		{
			ChartControl chart = new ChartControl();
			chart.Size = new SizeF(3, 3);
			chart.Location = new PointF(1, 1);
			chart.AutoRefresh = false;
			chart.Series.Clear();
			chart.ChartAreas.Clear();
			chart.Legends.Clear();
			chart.Titles.Clear();
			Title title = new Title();
			title.Name = "header";
			title.Alignment = Alignment.Top;
			title.Text = "Chart title";
			title.Font = new FontInfo(Color.Black, new System.Drawing.Font("Arial", 12));
			title.Border.Line.Weight = 0;
			chart.Titles.Add(title);
			ChartArea area = new ChartArea(true);
			area.Name = "defaultArea";
			area.Backdrop = new BackdropItem(GradientType.Vertical, Color.White, Color.Blue);
			chart.ChartAreas.Add(area);
			AxisBase axis = chart.ChartAreas[0].Axes[2];
			axis.MinorTick.GridLine.Style = GrapeCity.QuaveRen.Chart.Graphics.LineStyle.Dot;
			axis.MinorTick.GridLine.Color = Color.DarkGray;
			Legend legend = new Legend();
			legend.Name = "defaultLegend";
			legend.Alignment = Alignment.Right;
			legend.Header.Text = "Legend";
			legend.Header.Visible = true;
			legend.Header.Border.Line.Weight = 0;
			chart.Legends.Add(legend);
			Series series = new Series();
			series.Type = ChartType.Bar2D;
			series.Points.DataBindY(new[] { new double[] { 1.0, 2.0, 3.0 } });
			chart.Series.Add(series);
			chart.AutoRefresh = true;
		}

		/// <summary>
		/// Sets data source's  credentials.
		/// </summary>
		/// <param name="userName"></param>
		/// <param name="password"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public void SaveDataSourceCredentials(string userName, string password)
		{
			// Passes the credentials straight to the wrapped chart.
			_theChart.SaveCredentials(userName, password);
		}

	}
}
