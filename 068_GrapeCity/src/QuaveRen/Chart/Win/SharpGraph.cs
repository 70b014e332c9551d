/*
 * Windows Forms control that wraps a chart engine object and forwards most chart properties, data
 * refresh, initialization and reference fixing to it, while itself handling painting, XML save and
 * load, menu commands and design-time mouse input. Each paint asks the engine to draw into the
 * client rectangle and stores the image map it returns, which hit testing and the mouse handlers
 * later search to find the chart item under a point. In design mode, mouse events go to the
 * handler of the area found in that map, or, while the mouse is captured, to the handler
 * remembered from the last move. The engine's dirty event triggers Invalidate, so engine-side
 * changes lead to a repaint.
 */
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Exchange;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Win.Globalization;
using GrapeCity.QuaveRen.Chart.Win.Support;
using GrapeCity.QuaveRen.Chart.Win.Internal;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;

namespace GrapeCity.QuaveRen.Chart.Win
{
	using Persistence = GrapeCity.QuaveRen.Chart.Exchange.Persistence;
	/// <summary>
	/// Hidden from the toolbox and tied to a chart designer. ISupportInitialize lets serialized
	/// property assignments be bracketed by BeginInit/EndInit, which this control hands straight to
	/// the engine.
	/// </summary>
	[ToolboxItem(false)]
	[Designer(typeof(ChartDesigner), typeof(IDesigner))]
	public sealed class SharpGraph : Control, ISupportInitialize, ISharpGraph, IDisposable
	{
		/// <summary>
		/// Engine passed to the constructor or created there. It is readonly, so every delegated
		/// property and method targets the same engine for the life of the control.
		/// </summary>
		private readonly SharpGraphCore _graph;
		/// <summary>
		/// Font returned by the overridden Font property in place of the ambient control font. It
		/// starts with a looked-up family name at 9 points.
		/// </summary>
		private Font _font = new Font(ResourceLookup.LookupValue(19263), 9f);

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public IChartDesigner CurrentDesigner
		{
			get => _designer;
			// A non-null designer switches the engine into design mode, which enables the mouse
			// routing below. Setting null switches it off.
			set
			{
				_designer = value;
				_graph.IsDesignMode = _designer != null;
			}
		}
		private IChartDesigner _designer;

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[GraphXmlNonSerializable]
		public System.Collections.Generic.IDictionary<object, string> RegisteredComponents => _graph.RegisteredComponents;

		/// <summary>
		/// Tooltip whose text is set through SetTooltipText.
		/// </summary>
		private ToolTip _toolTip;
		/// <summary>
		/// Image map returned by the most recent paint. It stays null until the first paint, and
		/// until then HitTest returns null and design-time mouse routing does nothing.
		/// </summary>
		private ImageMap _activeImageMap;
		/// <summary>
		/// One-shot hover timer. It is started when the pointer enters a new item and fires
		/// OnMouseHover on the remembered handler.
		/// </summary>
		private System.Windows.Forms.Timer _xtoolTipTimer = new System.Windows.Forms.Timer();
		/// <summary>
		/// Fallback source of designer services for GetDesignerHost when this control has no
		/// IDesignerHost of its own.
		/// </summary>
		public object ParentHost;
		/// <summary>
		/// When true, CurrentShowEditingMenu returns false without reading the registry, so the New
		/// command skips the wizard.
		/// </summary>
		private bool designerOverride;
		/// <summary>
		/// Handler and event args of the item under the pointer at the last design-time move. Both
		/// are set together and cleared together, and captured drags and the hover timer use them.
		/// </summary>
		private IMouseHandler _mouseHandler;
		private GraphMouseEventArgs _mouseHandlerArgs;

		internal bool DesignerOverride
		{
			get => designerOverride;
			set => designerOverride = value;
		}

		public System.Globalization.CultureInfo GetCultureInfo() => _graph.GetCultureInfo();

		/// <summary>
		/// Assigns a function that will be used to get the current culture for formatting labels and other texts
		/// </summary>
		/// <remarks>
		/// The function will be called every time when the control needs to apply culture settings.
		/// </remarks>
		[Browsable(false)]
		public void SetCultureProvider(Func<System.Globalization.CultureInfo> provider) =>
			_graph.SetCultureProvider(provider);

		#region Designing / Behavioural 
		/// <summary>
		/// Creates a new <see cref="SharpGraph"/> instance.
		/// </summary>
		public SharpGraph(SharpGraphCore graph = null)
		{
			// A null argument gives a fresh engine. The subscription routes engine dirty
			// notifications to Invalidate.
			_graph = graph ?? new SharpGraphCore();
			_graph.SetDirtyFired += OnSharpGraphCoreSetDirtyFired;
			
			// ResizeRedraw repaints the whole control on resize. UserPaint and
			// AllPaintingInWmPaint let OnPaint and OnPaintBackground do all drawing during
			// WM_PAINT.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// SupportsTransparentBackColor must be on before SetDefaultBackColor assigns
			// Color.Transparent, because Control rejects a transparent back color otherwise.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			UpdateStyles();

			// Goes through base because the overridden BackColor setter discards values.
			SetDefaultBackColor();
			// The timer starts off and is only enabled by HandleDesignerMouseMove.
			_xtoolTipTimer.Enabled = false;
			_xtoolTipTimer.Tick += OnxToolTipTimerTick;

			_toolTip = new ToolTip();
			_toolTip.Active = true;
			// With ShowAlways false, the tooltip appears only while the containing form is active.
			_toolTip.ShowAlways = false;
		}

		/// <summary>
		/// Gets or sets the data source directly.
		/// </summary>
		/// <value>The data source directly.</value>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public object DataSourceDirect
		{
			get => _graph.DataSourceDirect;
			set => _graph.DataSourceDirect = value;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="GrapeCity.QuaveRen.Chart.Win.SharpGraph"/> and
		/// optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True, if managed resources should be disposed.</param>
		protected override void Dispose(bool disposing)
		{
			// The engine is disposed before the base control releases its handle.
			_graph.Dispose(disposing);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Refreshes data from <see cref="DataSource"/> and notifies about changes.
		/// </summary>
		public void RefreshData()
		{
			_graph.RefreshData();
		}

		/// <summary>
		/// Sets the tooltip text.
		/// </summary>
		public void SetTooltipText(string text)
		{
			_toolTip.SetToolTip(this, text);
		}
		#endregion

		#region WYSIWYG rendering

		/// <summary>
		/// Draws the content of the graph on a specified surface.
		/// </summary>
		/// <param name="graphics">Target surface.</param>
		/// <param name="rectangle">Rectangle on the target surface where the graph should be drawn.</param>
		public void DrawContent(System.Drawing.Graphics graphics, Rectangle rectangle)
		{
			// Unlike OnPaint, this does not keep an image map, so drawing to another surface does
			// not change what HitTest or the mouse handlers see.
			_graph.DrawContent(graphics, rectangle);
		}

		/// <summary>
		/// Raises the <see cref="Control.Paint" /> event.
		/// </summary>
		/// <param name="pe">A <see cref="PaintEventArgs" /> that contains the event data.</param>
		protected override void OnPaint(PaintEventArgs pe)
		{
			// DoubleBuffer is kept equal to Backdrop.HasTransparency on every paint. A transparent
			// backdrop turns double buffering on and draws straight onto the paint graphics after
			// the base Paint event. An opaque backdrop turns it off and uses the engine's own
			// buffered draw, which gets the parent's back color, or Color.Empty when there is no
			// parent.
			if (GetStyle(ControlStyles.DoubleBuffer) != Backdrop.HasTransparency)
			{
				var style = ControlStyles.DoubleBuffer;
				var value = Backdrop.HasTransparency;
			    SetStyle(style, value);
			}
			if (Backdrop.HasTransparency)
			{
				// base.OnPaint raises the Paint event only in this branch, so Paint subscribers
				// run only when the backdrop is transparent.
				base.OnPaint(pe);
				// Replacing the map on every paint keeps hit testing in step with the last drawn
				// layout.
				_activeImageMap = _graph.SgDrawContent(pe.Graphics, ClientRectangle, DrawParts.All);
			}
			else
			{
				_activeImageMap = _graph.SgDrawContentWithBuffer(pe.Graphics, ClientRectangle, Parent != null ? Parent.BackColor : Color.Empty);
			}
		}

		private void SetDefaultBackColor()
		{
			base.BackColor = Color.Transparent;
		}

		/// <summary>
		/// The base background, which lets the parent show through, is painted only for a
		/// transparent backdrop. Otherwise background painting is skipped, and the opaque path in
		/// OnPaint gets the parent color through the engine's buffered draw.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs pe)
		{
			if (Backdrop.HasTransparency)
				base.OnPaintBackground(pe);
		}

		/// <summary>
		/// Raises the System.Windows.Forms.Control.Resize event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnResize(System.EventArgs e)
		{
			// This is set before base.OnResize, which invalidates because of ResizeRedraw, so the
			// next paint recomputes the layout.
			_graph.IsDirty = true; // needed for proper size recaluculation of elements with % or * dimension
			base.OnResize(e);
		}
		#endregion

		#region SharpGraph Properties

		/// <summary>
		/// Gets or sets the backdrop of chart background.
		/// </summary>
		/// <value>The backdrop of chart background.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_Backdrop")]
		[DefaultValue(typeof(BackdropItem), "(Default)")]
		[RefreshProperties(RefreshProperties.All)]
		public BackdropItem Backdrop
		{
			// OnPaint, OnPaintBackground and the BackColor override read HasTransparency from this
			// value, so changing it switches the painting path.
			get => _graph.Backdrop;
			set => _graph.Backdrop = value;
		}



		/// <summary>
		/// Gets or sets the border of chart background.
		/// </summary>
		/// <value>The border of chart background.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_Border")]
		[DefaultValue(typeof(Border), "(Default)")]
		[RefreshProperties(RefreshProperties.All)]
		public Border Border
		{
			get => _graph.Border;
			set => _graph.Border = value;
		}

		/// <summary>
		/// Gets the collection of all chart titles.
		/// </summary>
		/// <value>The chart titles.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_Titles")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public TitlesCollection Titles => _graph.Titles;

		/// <summary>
		/// Gets the collection of all chart series.
		/// </summary>
		/// <value>The chart series.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_Series")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public SeriesCollection Series => _graph.Series;

		/// <summary>
		/// Gets or sets the data source for the graph.
		/// </summary>
		/// <value>The data source.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_DataSource")]
		[DefaultValue(null)]
		[RefreshProperties(RefreshProperties.All)]
		[GraphXmlNonSerializable]
		[TypeConverter(typeof(SharpGraphCore.DataSourceConverter))]
		public object DataSource
		{
			// Stored on the engine. The designer shows it through the engine's converter, and it
			// is left out of graph XML.
			get => _graph.DataSource;
			set => _graph.DataSource = value;
		}

		/// <summary>
		/// Credentials are passed to the engine as they are. The control keeps no copy.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public void SaveCredentials(string username, string password) => _graph.SaveCredentials(username, password);

		/// <summary>
		/// Gets the collection of chart areas.
		/// </summary>
		/// <value>Chart areas.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_ChartAreas")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ChartAreasCollection ChartAreas => _graph.ChartAreas;

		/// <summary>
		/// Gets or sets chart areas layouting grid..
		/// </summary>
		/// <value>The chart areas layouting grid.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_GridLayout")]
		[DefaultValue(typeof(GridLayout), "1; 1")]
		public GridLayout GridLayout
		{
			get => _graph.GridLayout;
			set => _graph.GridLayout = value;
		}

		/// <summary>
		/// Gets the collection of all chart legends.
		/// </summary>
		/// <value>The chart legends.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_Legends")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LegendsCollection Legends => _graph.Legends;

		/// <summary>
		/// Gets or sets a value indicating whether the chart should autorefresh its data.
		/// </summary>
		/// <value>true if the chart will autorefresh data; false otherwise.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_AutoRefresh")]
		[DefaultValue(true)]
		[RefreshProperties(RefreshProperties.All)]
		public bool AutoRefresh
		{
			get => _graph.AutoRefresh;
			set => _graph.AutoRefresh = value;
		}

		/// <summary>
		/// Gets or sets interactive features of the UI.
		/// </summary>
		/// <value>A bitwise combination of the <see cref="UIOptions"/> values.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_UIOptions")]
		[DefaultValue(UIOptions.None)]
		[RefreshProperties(RefreshProperties.All)]
		public UIOptions UIOptions
		{
			get => _graph.UIOptions;
			set => _graph.UIOptions = value;
		}

		/// <summary>
		/// Gets or sets various interactive features of the UI.
		/// </summary>
		/// <value>A bitwise combination of the <see cref="DeviceModes"/> values.</value>
		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_DeviceMode")]
		[DefaultValue(DeviceModes.None)]
		[RefreshProperties(RefreshProperties.All)]
		public DeviceModes DeviceMode
		{
			get => _graph.DeviceMode;
			set => _graph.DeviceMode = value;
		}

		/// <summary>
		/// Gets or sets a custom border drawer
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[GraphXmlNonSerializable]
		public ICustomBorderDrawer ChartCustomBorderDrawer
		{
			get => _graph.ChartCustomBorderDrawer;
			set => _graph.ChartCustomBorderDrawer = value;
		}

		/// <summary>
		/// Gets or sets a custom border drawer
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[GraphXmlNonSerializable]
		public ICustomBorderDrawer AreaCustomBorderDrawer
		{
			get => _graph.AreaCustomBorderDrawer;
			set => _graph.AreaCustomBorderDrawer = value;
		}

		/// <summary>
		/// Gets or sets a color palette used for coloring series.
		/// </summary>

		[LocalizedCategory("Category_Chart")]
		[LocalizedDescription("Description_SharpGraph_ColorPalette")]
		[DefaultValue(typeof(ColorPalette), "Default")]
		[TypeConverter(typeof(ColorPaletteTypeConverter))]
		[RefreshProperties(RefreshProperties.All)]
		public ColorPalette ColorPalette
		{
			get => _graph.ColorPalette;
			set => _graph.ColorPalette = value;
		}

		/// <summary>
		/// The same engine flag that CurrentDesigner and SetDesignMode set. Every mouse override
		/// checks it before routing to chart items.
		/// </summary>
		[Browsable(false)]
		public bool IsDesignMode
		{
			get => _graph.IsDesignMode;
			set => _graph.IsDesignMode = value;
		}

		public void SetDesignMode(bool isDesignMode) => _graph.IsDesignMode = isDesignMode;
		#endregion

		#region Properties overridings
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color BackColor
		{
			// Reports Transparent whenever the backdrop is transparent, and otherwise the base
			// color. The setter ignores assignments, so the chart's color comes only from
			// Backdrop.
			get => Backdrop != null && Backdrop.HasTransparency ? Color.Transparent : base.BackColor;
			set { }
		}

		// Hide some properties.
		[Browsable(false), DefaultValue(null), EditorBrowsable(EditorBrowsableState.Never)]
		public new string AccessibleDescription { get => base.AccessibleDescription; set => base.AccessibleDescription = value; }
		[Browsable(false), DefaultValue(null), EditorBrowsable(EditorBrowsableState.Never)]
		public new string AccessibleName { get => base.AccessibleName; set => base.AccessibleName = value; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new AccessibleRole AccessibleRole { get => base.AccessibleRole; set => base.AccessibleRole = value; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Image BackgroundImage { get => base.BackgroundImage; set => base.BackgroundImage = value; }

		/// <summary>
		/// Hidden from the designer. The getter returns the private field.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Font Font
		{
			get => _font;
			// The value is only stored in the field. The base control font is not changed by this
			// setter.
			set => _font = value;
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override Color ForeColor { get => base.ForeColor; set => base.ForeColor = value; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override RightToLeft RightToLeft { get => base.RightToLeft; set => base.RightToLeft = value; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public override string Text { get => base.Text; set => base.Text = value; }
		/// <summary>
		/// Cursor stays visible in the chart category but is left out of graph XML.
		/// </summary>
		[GraphXmlNonSerializable, LocalizedCategory("Category_Chart")]
		public override Cursor Cursor { get => base.Cursor; set => base.Cursor = value; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new ImeMode ImeMode { get => base.ImeMode; set => base.ImeMode = value; }
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public new bool CausesValidation { get => base.CausesValidation; set => base.CausesValidation = value; }

		#endregion

		#region XML S/L methods

		/// <summary>Saves the specified Control in Xml format.</summary>
		public void WriteXml(XmlElement controlNode)
		{
			// Passes true as the third argument, the same value QuickSave and the SaveXml command
			// use.
			Persistence.ToXml(this, controlNode, true);
		}

		/// <summary>Fills a specified Control with the content defined in Xml format.</summary>
		public void ReadXml(XmlElement controlNode)
		{
			Persistence.FromXml(this, controlNode);
		}

		/// <summary>Saves a specified Control in an export-independent format in an provided output stream.</summary>
		public void QuickSave(BinaryWriter binWriter)
		{
			var doc = new XmlDocument();
			// The root element name comes from a resource lookup. Persistence writes the control
			// into that element once it is attached to the document.
			var node = doc.CreateElement(ResourceLookup.LookupValue(19237));
			// XML serialization
			doc.AppendChild(node);
			Persistence.ToXml(this, node, true);

			MemoryStream stream = new MemoryStream();
			doc.Save(stream);
			// GetBuffer can return an array longer than the data written, so only the first len
			// bytes are copied. For example, a 1200-byte document is written as the Int32 1200
			// followed by exactly 1200 bytes.
			int len = (int)stream.Length;
			var bytes = stream.GetBuffer();
			binWriter.Write(len);
			binWriter.Write(bytes, 0, len);
		}

		/// <summary>Loads an Control from the specified input stream.</summary>
		public void QuickLoad(BinaryReader binReader)
		{
			var doc = new XmlDocument();
			// binary deserialization
			int len = binReader.ReadInt32();
			int t = len;
			MemoryStream stream = new MemoryStream(binReader.ReadBytes(t));
			doc.Load(stream);
			// The root element written by QuickSave is expected as the document's first child.
			var root = doc.FirstChild as XmlElement;
			Persistence.FromXml(this, root);
		}
		#endregion

		#region Designer-specific helper methods
		/// <summary>
		/// Checks this control's own site first, then the site of ParentHost when it is an
		/// IComponent. Returns null if neither gives a designer host.
		/// </summary>
		internal IDesignerHost GetDesignerHost()
		{
			IDesignerHost host = GetService(typeof(IDesignerHost)) as IDesignerHost;
			if (host != null)
				return host;
			if (ParentHost is IComponent parent && parent.Site != null)
			{
				host = parent.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}
			return host;
		}

		#endregion

		#region Context Menu related

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void OnContextMenu(Point p)
		{
			// Nothing happens before the first paint. Otherwise the item under the point becomes
			// the target only if its handler is IMouseEnabled.
			if (_activeImageMap != null)
			{
				var area = _activeImageMap.FindArea(p.X, p.Y);
				var handler = new DesignerCommandHandler(this, null);
				if (area != null && area.Handler is IMouseEnabled mouseEnabled)
				{
					handler.Target = mouseEnabled;
				}
				else
				{
					handler.Target = null;
				}
			}
		}

		/// <summary>
		/// This method may be used to remove invalid field bindings after deserialization. This happens, for instance,
		/// if the bound reports query contains fields, which are not returned by the first query during report loading process.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void ClearInvalidBindings() => _graph.ClearInvalidBindings();
		#endregion

		/// <summary>
		/// Decides whether the New command opens the wizard. DesignerOverride forces false.
		/// Otherwise a per-user registry DWORD is read, and any nonzero value gives true, zero
		/// gives false. A missing key, a missing value (which defaults to 1), or any exception
		/// during the read leaves the result true.
		/// </summary>
		private bool CurrentShowEditingMenu()
		{
			var theDesignerOverride = DesignerOverride;
			if (theDesignerOverride) return false;
			var result = true;
			try
			{
				using (var key = Registry.CurrentUser.OpenSubKey(ResourceLookup.LookupValue(19152) + RegistryPaths.Version + ResourceLookup.LookupValue(19162)))
				{
					if (key != null)
					{
						result = (int)key.GetValue(ResourceLookup.LookupValue(19139), 1) != 0;
					}
				}
			}
			catch (Exception)
			{
			}
			return result;
		}

		#region Context Menu Integration

		/// <summary>
		/// For Clear, New, OpenXml, Designer and Wizard, an attached designer is told RaiseChanging
		/// first. The dirty flag makes the finally block call RaiseChanged even if the dialog is
		/// cancelled or the command throws. RefreshData and SaveXml send no change notifications.
		/// An unknown value throws InvalidEnumArgumentException with dirty still false.
		/// </summary>
		public void DoCommand(UICommand command, params object[] parameters)
		{
			bool dirty = false;
			try
			{
				switch (command)
				{
					case UICommand.RefreshData:
						RefreshData();
						break;

					case UICommand.Clear:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							dirty = true;
						}
						_graph.ResetContent();
						break;

					case UICommand.New:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							dirty = true;
						}
						// New loads the localized template XML, clears the current content,
						// applies the template, and opens the wizard only when
						// CurrentShowEditingMenu allows it.
						var doc = new XmlDocument();
						var str = new StringReader(ControlTemplates.LocalizedText);
						doc.Load(str);
						_graph.ResetContent();
						Persistence.FromXml(this, doc.DocumentElement);
						if (CurrentShowEditingMenu())
						{
							var handler = new DesignerCommandHandler(this, null);
							handler.ShowWizard(parameters);
						}

						break;

					case UICommand.OpenXml:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							dirty = true;
						}
						OpenFileDialog ofd = new OpenFileDialog();
						ofd.Filter = string.Format(strings.XmlFileFilter);

						// Cancelling keeps the current chart. On OK, the content is reset before
						// the file is read, and then TransferToCore(null) is called.
						if (ofd.ShowDialog() == DialogResult.OK)
						{
							_graph.ResetContent();
							Persistence.FromXml(this, ofd.FileName);
							_graph.TransferToCore(null);
						}
						break;

					case UICommand.SaveXml:
						SaveFileDialog sfd = new SaveFileDialog();
						sfd.Filter = string.Format(strings.XmlFileFilter);
						if (sfd.ShowDialog() == DialogResult.OK)
						{
							var writeType = true;
							writeType = true;
							Persistence.ToXml(this, sfd.FileName, writeType);
						}
						break;

					case UICommand.Designer:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							dirty = true;
						}
						var handler0 = new DesignerCommandHandler(this, null);
						handler0.ShowChartDesigner(parameters);
						break;

					case UICommand.Wizard:
						if (CurrentDesigner != null)
						{
							CurrentDesigner.RaiseChanging();
							dirty = true;
						}
						var handler1 = new DesignerCommandHandler(this, null);
						handler1.ShowWizard(parameters);
						break;
					default:
						throw new InvalidEnumArgumentException(ResourceLookup.LookupValue(19185), (int)command, typeof(UICommand));
				}
			}
			finally
			{
				if (dirty)
					CurrentDesigner.RaiseChanged();
			}
		}

		/// <summary>
		/// Returns null before the first paint, when no area lies at the point, or when the area's
		/// handler is not an Item. The index is the drawn item's index, or -1 when the area has no
		/// DrawParams.
		/// </summary>
		public HitTest HitTest(int x, int y)
		{
			if (_activeImageMap == null)
				return null;
			var area = _activeImageMap.FindArea(x, y);
			var item = area?.Handler as Item;
			var index = area?.DrawParams == null ? -1 : area.DrawParams.ItemIndex;
			return item == null ? null : new HitTest(item, index);
		}
		#endregion

		#region Mouse event handling

		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (_graph.IsDesignMode)
			{
				HandleDesignerMouseMove(e);
			}
			base.OnMouseMove(e);
		}

		/// <summary>
		/// While the mouse is captured and a handler is remembered, the move goes to that handler
		/// with its original shape area and index -1, so a drag keeps reaching the same item
		/// outside its area. Otherwise the area under the pointer gets OnMouseMove, and the
		/// remembered handler is updated. For example, moving from one item to another sends
		/// OnMouseLeave to the first with its last args, then OnMouseEnter to the second, and
		/// restarts the hover timer. Moving within the same item only refreshes the stored args.
		/// </summary>
		private void HandleDesignerMouseMove(MouseEventArgs e)
		{
			if (Capture)
			{
				if (_mouseHandler != null && _mouseHandlerArgs != null)
				{
					var p = new GraphMouseEventArgs(this, _mouseHandlerArgs.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1);
					_mouseHandler.OnMouseMove(p);
					return;
				}
			}

			if (_activeImageMap != null)
			{
				IMouseHandler itemhandler = null;
				var a = _activeImageMap.FindArea(e.X, e.Y);
				GraphMouseEventArgs pa = null;
				if (a != null)
				{
					var index1 = a.DrawParams == null ? -1 : a.DrawParams.ItemIndex;
					pa = new GraphMouseEventArgs(this, a, e.Location, e.Button == MouseButtons.Left, index1);
					itemhandler = a.Handler;
					itemhandler.OnMouseMove(pa);
				}
				var oldhandler = _mouseHandler;
				var oldpa = _mouseHandlerArgs;
				if (a != null)
				{
					_mouseHandler = itemhandler;
					_mouseHandlerArgs = pa;
				}
				else
				{
					_mouseHandler = null;
					_mouseHandlerArgs = null;
				}

				// Handlers are compared by reference. Moving onto empty space clears the
				// remembered handler and sends OnMouseLeave without starting the timer.
				if (itemhandler != oldhandler)
				{
					if (oldhandler != null)
						oldhandler.OnMouseLeave(oldpa);
					if (itemhandler != null)
					{
						itemhandler.OnMouseEnter(pa);
						// Setting Interval and Enabled restarts the 500 ms countdown from the
						// latest entry.
						_xtoolTipTimer.Interval = 500;
						_xtoolTipTimer.Enabled = true;
					}
				}
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			if (_graph.IsDesignMode)
			{
				HandleDesignerMouseDown(e);
			}
			base.OnMouseDown(e);
		}

		/// <summary>
		/// Follows the same capture-then-map lookup as mouse move. After OnMouseDown, the handler
		/// may also get a context menu. Clicking empty space does nothing.
		/// </summary>
		private void HandleDesignerMouseDown(MouseEventArgs e)
		{
			if (Capture)
			{
				if (_mouseHandler != null && _mouseHandlerArgs != null)
				{
					var p = new GraphMouseEventArgs(this, _mouseHandlerArgs.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1);
					_mouseHandler.OnMouseDown(p);
					ShowItemMenu(_mouseHandler, p);
					return;
				}
			}

			if (_activeImageMap != null)
			{
				var a = _activeImageMap.FindArea(e.X, e.Y);
				if (a == null)
					return;
				var ai = a.Handler;
				var index = a.DrawParams == null ? -1 : a.DrawParams.ItemIndex;
				var p = new GraphMouseEventArgs(this, a, e.Location, e.Button == MouseButtons.Left, index);
				ai.OnMouseDown(p);
				ShowItemMenu(ai, p);
			}
		}

		/// <summary>
		/// Only IMouseEnabled handlers get a menu, and never on a left-button press. The item's own
		/// ContextMenuStrip is preferred. Otherwise a default menu is built, and a null result
		/// shows nothing.
		/// </summary>
		private void ShowItemMenu(IMouseHandler itemhandler, GraphMouseEventArgs eventArgs)
		{
			if (itemhandler is IMouseEnabled m)
			{
				if (eventArgs.IsLeftMouseButton)
					return;
				var cms = m.ContextMenu as ContextMenuStrip ?? CreateMenu(this, m);
				if (cms != null)
					cms.Show(this, eventArgs.SourcePoint);
			}
		}

		static ContextMenuStrip CreateMenu(SharpGraph g, IMouseEnabled item)
		{
			// The default menu is built only when the ContextCustomize UI option is set or the control
			// is in design mode.
			if (((int)g.UIOptions & (int)GrapeCity.QuaveRen.Chart.UIOptions.ContextCustomize) == 0 && g.IsDesignMode == false)
			{
				return null;
			}

			// The default menu has a single entry that opens the editor for this item through a
			// command handler bound to it.
			ContextMenuStrip cms = new ContextMenuStrip();

			string itemName = GetItemName(item.GetType().Name);

			DesignerCommandHandler handler = new DesignerCommandHandler(g, item);
			cms.Items.Add(string.Format(strings.EditItemMenuFormat, itemName), null, handler.CreateEventHandler());

			return cms;
		}

		/// <summary>
		/// Prefers a localized name found under a key formatted from the type name. A missing or
		/// empty resource falls back to splitting the type name before each capital after the first
		/// character. For example, "ChartArea" becomes "Chart Area" and "XYChart" becomes "X Y
		/// Chart". At most one space is added per character, so the result stays within twice the
		/// name's length.
		/// </summary>
		static string GetItemName(string typeName)
		{
			string name = string.Format(strings.ItemNameKeyFormat, typeName);
			string val = strings.Resources.GetString(name);

			if (val != null)
			{
				if (val.Length > 0)
				{
					return val;
				}
			}

			StringBuilder result = new StringBuilder(typeName.Length, typeName.Length * 2);
			string s = typeName;
			for (int i = 0; i < s.Length; i++)
			{
				char ch = s[i];
				if (char.IsUpper(ch) && result.Length > 0)
					result.Append(' ');
				result.Append(ch);
			}

			return result.ToString();
		}

		/// <summary>
		/// The timer is disabled first, so hover fires once per entry. The hover call goes to
		/// whichever handler is remembered when the tick arrives, and nothing happens if the
		/// pointer has left all items.
		/// </summary>
		private void OnxToolTipTimerTick(object sender, EventArgs e)
		{
			_xtoolTipTimer.Enabled = false;

			if (_mouseHandler != null)
			{
				if (_mouseHandlerArgs != null)
				{
					_mouseHandler.OnMouseHover(_mouseHandlerArgs);
				}
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (_graph.IsDesignMode)
			{
				HandleDesignerMouseUp(e);
			}

			base.OnMouseUp(e);
		}

		/// <summary>
		/// Uses the same routing as mouse down but opens no menu.
		/// </summary>
		private void HandleDesignerMouseUp(MouseEventArgs e)
		{
			if (Capture)
			{
				if (_mouseHandler != null && _mouseHandlerArgs != null)
				{
					var p = new GraphMouseEventArgs(this, _mouseHandlerArgs.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1);
					_mouseHandler.OnMouseUp(p);
					return;
				}
			}
			if (_activeImageMap != null)
			{
				var a = _activeImageMap.FindArea(e.X, e.Y);
				if (a == null)
					return;
				var index1 = a.DrawParams == null ? -1 : a.DrawParams.ItemIndex;
				var ia = a.Handler;
				var p = new GraphMouseEventArgs(this, a, e.Location, e.Button == MouseButtons.Left, index1);
				ia.OnMouseUp(p);
			}
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (_graph.IsDesignMode)
			{
				HandleDesignerMouseWhell(e);
			}
			base.OnMouseWheel(e);
		}

		/// <summary>
		/// Uses the same routing as mouse up, calling OnMouseWheel instead.
		/// </summary>
		private void HandleDesignerMouseWhell(MouseEventArgs e)
		{
			if (Capture)
			{
				if (_mouseHandler != null && _mouseHandlerArgs != null)
				{
					var p = new GraphMouseEventArgs(this, _mouseHandlerArgs.ShapeArea, e.Location, e.Button == MouseButtons.Left, -1);
					_mouseHandler.OnMouseWheel(p);
					return;
				}
			}
			if (_activeImageMap != null)
			{
				var a = _activeImageMap.FindArea(e.X, e.Y);
				if (a == null)
					return;
				var index1 = a.DrawParams == null ? -1 : a.DrawParams.ItemIndex;
				var ia = a.Handler;
				var p = new GraphMouseEventArgs(this, a, e.Location, e.Button == MouseButtons.Left, index1);
				ia.OnMouseWheel(p);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			if (_graph.IsDesignMode)
			{
				HandleDesignerMouseLeave();
			}
			base.OnMouseLeave(e);
		}

		/// <summary>
		/// During a capture with a remembered handler, nothing is cleared, so a drag outside the
		/// control keeps its target. Otherwise the fields are cleared before OnMouseLeave runs, so
		/// the control no longer tracks that item during the call.
		/// </summary>
		private void HandleDesignerMouseLeave()
		{
			if (Capture && _mouseHandler != null && _mouseHandlerArgs != null)
				return;
			if (_mouseHandler != null)
			{
				var oldhandler = _mouseHandler;
				var oldarg = _mouseHandlerArgs;
				_mouseHandler = null;
				_mouseHandlerArgs = null;
				oldhandler.OnMouseLeave(oldarg);
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public event System.EventHandler SetDirtyFired;

		/// <summary>
		/// Raises this control's own SetDirtyFired only when newImage is true and there are
		/// subscribers. False does nothing. This event is separate from the engine event that
		/// drives Invalidate.
		/// </summary>
		public void SetDirty(bool newImage)
		{
			if (newImage && SetDirtyFired != null)
				SetDirtyFired(this, new System.EventArgs());
		}
		#endregion

		#region ISupportInitialize members
		/// <summary>
		/// Forwarded so the engine can defer work between BeginInit and EndInit.
		/// </summary>
		public void BeginInit() => _graph.BeginInit();
		public void EndInit() => _graph.EndInit();
		#endregion

		public void FixReferences() => _graph.FixReferences();
		public void TransferToCore(object engine) => _graph.TransferToCore(engine);

		#region ISharpGraph Members

		/// <summary>
		/// Explicit interface call that invalidates the whole control.
		/// </summary>
		void ISharpGraph.Invalidate()
		{
			Invalidate();
		}

		#endregion

		#region Event Handling

		/// <summary>
		/// Engine changes made before the handle exists, or after disposal, do not invalidate. A
		/// control created later picks them up at its first paint.
		/// </summary>
		void OnSharpGraphCoreSetDirtyFired(Object sender, EventArgs e)
		{
			if (IsHandleCreated && !IsDisposed)
				Invalidate();
		}
		#endregion

		#region Public Types

		/// <summary>
		/// Designer contract that DoCommand calls in RaiseChanging and RaiseChanged pairs around
		/// content-changing commands.
		/// </summary>
		public interface IChartDesigner : IDesigner, IDisposable
		{
			void RaiseChanging();
			void RaiseChanged();
		}
		#endregion
	}

}
