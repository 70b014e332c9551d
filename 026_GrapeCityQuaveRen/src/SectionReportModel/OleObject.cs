/*
 * Hosts an embedded OLE object in a section report by holding a handler object from
 * InteropAssembly and driving it only through reflection (LUtils), calling members by name such as
 * CreateNewObject, CreateFromFile, SetData, GetData, Draw and EditObject. The object's bytes come
 * in through Value/DataValue, ReadXml or QuickLoad, and go out through WriteXml and QuickSave. The
 * designer path (Draw) and the page path (Render) both build a metafile, choose a target rectangle
 * from SizeMode and PictureAlignment, and hand an HDC to DrawContent, which forwards it to the
 * handler's Draw. CreateOleHandler records the creating thread and its SynchronizationContext, and
 * Render uses them to run on that thread. When that thread cannot be used, rendering runs on a
 * temporary STA thread, with _oleHandler swapped for a copy loaded from the same bytes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;
using System.Diagnostics;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Represents an OLE object.
	/// </summary>
	[	ToolboxBitmap(typeof(Resources), "Resources.OleObject.bmp"), 
		ToolboxItem(false),
		DisplayNameFromResourceAttribute("OleObjectDisplayName"),
		DescriptionRes("Desc_OleObject")]
	[DefaultProperty("Name"), DefaultSize(1, 0.5f)]
	public sealed class OleObject : ARControl, IControlInternal
	{
		#region private class
		/// <summary>
		/// Late-bound helpers that let the control call the handler without a compile-time
		/// reference to its type. Every failure is swallowed, so callers see only a null result.
		/// </summary>
		class LUtils
		{
			/// <summary>
			/// Processes the call to the method.
			/// </summary>
			/// <param name="obj">The object.</param>
			/// <param name="methodName">The name of the method.</param>
			/// <param name="parms">The parameters passed to the method.</param>
			/// <returns>Returns the result of the call, or null if the method is not found or the call fails.</returns>
			public static object CallMethod(object obj, string methodName, object[] parms)
			{
				object retVal = null;
				try
				{
					// GetMethod finds a public method by name. An overloaded name throws
					// AmbiguousMatchException and a null obj throws NullReferenceException; both
					// are caught here. A missing method, an exception thrown by the invoked method
					// and a method that really returns null all give the same null result.
					System.Reflection.MethodInfo mInfo = obj.GetType().GetMethod(methodName);
					{
						if (mInfo != null)
						{
							retVal = mInfo.Invoke(obj, parms);
						}
					}
				}
				catch (Exception) { }

				return retVal;
			}

			/// <summary>
			/// Same pattern for public properties: null means a missing property, a getter that
			/// threw, a null obj or a genuine null value.
			/// </summary>
			public static object GetProperty(object obj, string propertyName)
			{
				object retVar = null;
				try
				{
					System.Reflection.PropertyInfo pInfo = obj.GetType().GetProperty(propertyName);
					if (pInfo != null)
					{
						retVar = pInfo.GetValue(obj, null);
					}
				}
				catch (Exception) { }
				return retVar;
			}
		}
		#endregion
		#region Flags TpQuickSaveFlags
		/// <summary>
		/// Bits of the uint header written by QuickSave. Each set bit means its value follows in
		/// the stream, in this declaration order, and QuickLoad must read them back in that same
		/// order.
		/// </summary>
		enum QuickSaveFlags : uint
		{
			/// <summary>The BackColor is included in the output.</summary>
			BACKCOLOR = 0x0001,
			/// <summary>The HyperLink is included in the output.</summary>
			HYPERLINK = 0x0002,
			/// <summary>The picture alignment is included in the output.</summary>
			PICTALIGN = 0x0004,
			/// <summary>Is included in the output SizeMode</summary>
			SIZEMODE = 0x0008,
			/// <summary>The ole data is included in the output.</summary>
			DATA = 0x0010,
		}
		#endregion

		#region private variable
		/// <summary>
		/// The variable is used to store the value of the HyperLink property.
		/// </summary>
		private string _hyperLink = string.Empty;
		/// <summary>
		/// The variable is used to store the value of the BackColor property.
		/// </summary>
		private Color _backColor = Color.Transparent;
		/// <summary>
		/// The variable is used to store the value of the OleClass property.
		/// </summary>
		private string _class = string.Empty;
		/// <summary>
		/// Whether the OLE object is valid.
		/// </summary>
		private bool _isObjectValid = false;
		/// <summary>
		/// Whether the image is cached.
		/// </summary>
		private bool _imageCached = false;
		/// <summary>
		/// The variable is used to store the value of the SizeMode property.
		/// </summary>
		private SizeModes _sizeMode;
		/// <summary>
		/// Ole handler.
		/// </summary>
		private object _oleHandler = null;
		/// <summary>
		/// The object for Ole.
		/// </summary>
		private System.Threading.SynchronizationContext _oleContext;
		/// <summary>
		/// The thread for Ole.
		/// </summary>
		private System.Threading.Thread _oleThread;
		/// <summary>
		/// Variable stores the values of AlignOLE
		/// </summary>
		private PictureAlignment m_pictAlign;
		#endregion
		#region properties
		#region public SizeMode
		/// <summary>
		/// Gets or sets the SizeMode property.
		/// </summary>
		[DefaultValue(typeof(SizeModes), "Clip"),
		 Category("Layout"),
		]
		public SizeModes SizeMode
		{
			get { return _sizeMode; }
			set { _sizeMode = value; }
		}
		#endregion
		#region public HyperLink
		/// <summary>
		/// Gets or sets an optional link that opens when the report is viewed in a Web Viewer.
		/// </summary>
		[DefaultValue(""),
		 Category("Data"),
		 DescriptionRes("Desc_OleObject_HyperLink"),
		 Localizable(true)]
		public string HyperLink
		{
			get
			{
				return _hyperLink;
			}
			set
			{
				// Null becomes empty, so code that reads _hyperLink.Length (QuickSave) gets no
				// null from this setter.
				if (value == null)
				{
					_hyperLink = string.Empty;
					return;
				}
				_hyperLink = value;
			}
		}
		#endregion
		#region public OleClass
		/// <summary>
		/// Gets or sets the object's OleClass in string form.
		/// </summary>
		[DescriptionRes("Desc_OleObject_Class"),
		 DefaultValue(""),
         Category("Data"),
		]
		public string Class
		{
			get { return _class; }
			set
			{
				// Only the class name is stored here; no object is created until CreateEmbedded,
				// CanEdit or Edit runs.
				_class = value;
			}
		}
		#endregion
		#region public Value
		/// <summary>
		/// Gets or sets an object associated with the OLE server.
		/// </summary>
		[Category("Data"),
         DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
         DescriptionRes("Desc_OleObject_Value"),
         Browsable(false),
        ]
		public object Value
		{
			get
			{
				// Without a handler there is no data. WriteXml and QuickSave use the result only
				// when it is a byte[].
				if (_oleHandler == null) return null;
				object ret = null;
				try
				{
					ret = LUtils.CallMethod(_oleHandler, "GetData", new object[] {});
				}
				catch (Exception) { }
				return ret;
			}
			set
			{
				// Assigning null does not store empty data; Clear disposes the handler and sets
				// Class to null.
				if (value == null) { Clear(); return; }
				if (_oleHandler == null) { CreateOleHandler(); }
				try
				{
					LUtils.CallMethod(_oleHandler, "SetData", new object[] { IntPtr.Zero, value });
					// CallMethod reports no failure, so the flag is set whenever this point is
					// reached.
					_isObjectValid = true;
				}
				catch (Exception) { }
			}
		}
        /// <summary>
        /// Gets or sets an object associated with the OLE server.
        /// </summary>
        [
         Browsable(false),
        ]
        public System.IO.Stream DataValue
        {
            get
            {
                // Each read wraps the handler's bytes in a new MemoryStream positioned at 0. A
                // result that is not a byte[] makes the cast throw; the catch then yields null.
                if (_oleHandler == null) return null;
                object val=null;
                try
                {
                    val = LUtils.CallMethod(_oleHandler, "GetData", new object[] { });
                    if(val==null) return null;
                    return new MemoryStream((byte[])val,0,((byte[])val).Length);
                }
                catch (Exception) { val = null; }
                return val as Stream;
            }
            set
            {
                // Null clears the handler, as with Value. Otherwise the whole stream is copied
                // into bytes and handed to SetData.
                if (value == null) { Clear(); return; }
                if (_oleHandler == null) { CreateOleHandler(); }
                // The whole stream is read from its start and then rewound to 0. This assumes the
                // stream is seekable.
                byte[] bytes = new byte[value.Length];
                value.Seek(0, SeekOrigin.Begin);
                int total = 0;
                // Read may return fewer bytes than asked, so the loop repeats until the buffer is
                // full or the stream ends. Example: Length 10, reads of 6 and then 0 leave the
                // last 4 bytes zero.
                while (total < bytes.Length)
                {
                    int read = value.Read(bytes, total, bytes.Length - total);
                    if (read <= 0)
                        break;
                    total += read;
                }
                // The stream is left at position 0, so the caller's stream can be read again from
                // its start.
                value.Seek(0, SeekOrigin.Begin);
                
                Array arr = Array.CreateInstance(typeof(byte), value.Length);
                bytes.CopyTo(arr, 0);
                
                try
                {
                    LUtils.CallMethod(_oleHandler, "SetData", new object[] { IntPtr.Zero, arr });
                    _isObjectValid = true;
                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Release ole handler
        /// </summary>
        private void Clear()
        {
            // Clear sets _class to null rather than empty; CanEdit checks for both.
            if (_oleHandler != null && _oleHandler is IDisposable)
                ((IDisposable)_oleHandler).Dispose();
            _oleHandler = null;
            _class = null;
        }
		#endregion
		#region public BackColor
		/// <summary>
		/// Gets or sets the background color.
		/// </summary>
		[DescriptionRes("Desc_OleObject_BackColor"), DefaultValue(typeof(Color), "Transparent")]
		[Category("Appearance")]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}
		#endregion
		#endregion properties
		#region constructors and dstructors
		/// <summary>
		///		Constructor
		/// </summary>
		public OleObject()
		{
			// Matches the DefaultSize(1, 0.5f) attribute.
			m_size = new SizeF(1,0.5f);
			_imageCached = false;
			_isObjectValid = false;
		}
		#endregion constructors and dstructors

		#region public methods
		#region protected WriteXml
		/// <summary>
		/// Method for serialize data to XML file.
		/// </summary>
		/// <param name="controlNode">XmlElement in which data will be stored.</param>
		/// <returns>Returns <b>true</b> if all is done successfully</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// ReadXml treats Type "ar.ole" as a length-prefixed payload and any other Type as raw
			// hex bytes. Data written under this Type is therefore read back on the raw-bytes
			// path.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.OleObject");
			if (!base.WriteXml(controlNode))
				return false;

            ARUtils.WriteStringAttr(controlNode, "Class", _class);

			// BackStyle 0 marks a transparent background and no BackColor is written. BackStyle 1
			// is followed by the RGB value, and ReadXml keeps the color only when BackStyle is 1.
			if (_backColor == Color.Transparent || _backColor == Color.Empty)
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 0);
			}
			else
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(_backColor));
			}

			// Defaults (Clip, TopLeft, empty link) are omitted. ReadXml restores exactly these
			// defaults when the attributes are absent.
			if (_sizeMode != SizeModes.Clip)
				ARUtils.WriteI4Attr(controlNode, "SizeMode", (int)_sizeMode);

			if (m_pictAlign != PictureAlignment.TopLeft)
				ARUtils.WriteI4Attr(controlNode, "PictureAlignment", (int)m_pictAlign);

			if (_hyperLink != null && _hyperLink.Length > 0)
				ARUtils.WriteStringAttr(controlNode, "HyperLink", _hyperLink);
		
			// Only byte[] data is hex-encoded into the node text. Null or any other type leaves
			// the text untouched.
			byte[]val = Value as byte[];
			if (val != null)
				controlNode.InnerText = ARUtils.HexReader.Encode(val);
			return true;
		}
		#endregion

        #region protected ReadXml override

		/// <summary>
		/// Restores the control from the XML written by WriteXml. The change notification is raised
		/// on both the failure and success paths.
		/// </summary>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			// Class is read before the data, so a non-empty class creates the embedded object
			// first and the data read below is loaded into that handler.
			_class = "";
			XmlNames.ReadString(controlNode, "Class", ref _class);
			if (_class.Length > 0)
				CreateEmbedded();

			// backcolor
			_backColor = Color.Transparent;
			int val = 0;
			// BackColor is read first and then BackStyle decides. A missing BackStyle or any value
			// other than 1 forces Transparent; for example, BackColor 255 with BackStyle 0 gives
			// Transparent.
			if (XmlNames.ReadInt32(controlNode, "BackColor", ref val))
			{
				_backColor = ARUtils.RGBIntToColor(val);
			}
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref val))
			{
				if (val != 1) // background is transparent unless BackStyle is 1
					_backColor = Color.Transparent;
			}
			else
				_backColor = Color.Transparent;

			// size-mode
			this._sizeMode = SizeModes.Clip;
			if (XmlNames.ReadInt32(controlNode, "SizeMode", ref val))
			{
				// The stored int is cast without a range check.
				this._sizeMode = (SizeModes)val;
			}
			m_pictAlign = PictureAlignment.TopLeft;
			if (XmlNames.ReadInt32(controlNode, "PictureAlignment", ref val))
			{
				m_pictAlign = (PictureAlignment)val;
			}

			// hyperlink
			_hyperLink = "";
			XmlNames.ReadString(controlNode, "HyperLink", ref _hyperLink);
		
			// data
			string strVal =	controlNode.InnerText;
			// Data is read only when the node has text and a Type attribute.
			if (strVal != null && strVal.Length > 0)
			{
				XmlNode line = controlNode.Attributes.GetNamedItem("Type");
				if (line != null)
				{
					try
					{
						// Compared case-insensitively under the invariant culture. For "ar.ole"
						// the hex decodes to a 32-bit length followed by that many bytes; a length
						// of 0 or less leaves Value unchanged.
						if ("ar.ole" == line.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture))
						{
							using (MemoryStream ms = ARUtils.HexReader.ConvertToStream(strVal, 0))
							{
								using (BinaryReader br = new BinaryReader(ms))
								{
									int len = br.ReadInt32();
                                    if (len > 0)
                                        Value = br.ReadBytes(len);
									br.Close();
								}
								ms.Close();
							}
						}
						else
							Value = ARUtils.HexReader.ConvertToBytes(strVal);
					}
					catch (Exception) { }
				}
			}

			RaiseOnComponentChanged();
			return true;
		}
        #endregion

		#region public CreateEmbedded
		/// <summary>
		///		Creates a new Ole object of the class assigned to OleClass field.
		/// </summary>
		public void CreateEmbedded()
		{
			// Any existing handler is disposed and replaced, so the previous data is lost. The
			// validity flag changes only when the handler returns a bool; with a null handler,
			// CallMethod returns null and the flag keeps its old value.
			CreateOleHandler();
			object retVal = null;
			try
			{
				retVal = LUtils.CallMethod(_oleHandler, "CreateNewObject", new object[] { IntPtr.Zero, _class });
			}
			catch (Exception) { }
			if (retVal is bool)
			{
				_isObjectValid = (bool)retVal;
			}
			// Cleared so that DrawContent draws the new object.
			_imageCached = false;
		}
		#endregion
		#region public CreateFrom
		/// <summary>
		///		Creates a new Ole object from file.
		/// </summary>
		[DescriptionRes("Desc_OleObject_CreateFrom")]		
		public void CreateFrom(string fileName)
		{
			CreateOleHandler();
			object retVal = null;
			try
			{
				// The handler loads the file. It then reports the class it found through
				// ProgIDResult, which replaces Class when that value is a string.
				retVal = LUtils.CallMethod(_oleHandler, "CreateFromFile", new object[] { IntPtr.Zero, fileName });
			}
			catch (Exception) { }
			if (retVal is bool) { _isObjectValid = (bool)retVal; }

			try
			{
				retVal = LUtils.GetProperty(_oleHandler, "ProgIDResult");
			}
			catch (Exception) { }
			if (retVal is string) { _class = (string)retVal; }
			
			_imageCached = false;

			// The flag keeps its earlier value if CreateFromFile returned no bool, so the
			// exception depends on that earlier value too.
			if(_isObjectValid == false)
				throw new ArgumentException(Resources.OleObjectException1, Resources.OleObjectException2);			
		}
		#endregion
		#region public CanEdit
		/// <summary>
		///		Whether the object could be edited or not.
		/// </summary>
		[DescriptionRes("Desc_OleObject_CanEdit"), Browsable(false)]
		public bool CanEdit
		{
			get
			{
				// With no class nothing is created and the result is false. Otherwise a missing
				// handler is created lazily before the validity flag is returned.
				if (_class == null || _class.Length == 0) return false;
				if (_oleHandler == null) { CreateEmbedded(); }
				if (_oleHandler == null) return false;

				return this._isObjectValid;
			}
		}
		#endregion
		#region public Edit
		/// <summary>
		///		Calls the object editor
		/// </summary>
		[DescriptionRes("Desc_OleObject_Edit")]
		public void Edit(System.Windows.Forms.IWin32Window parentWindow)
		{
			// With no handler, an embedded object is created first, even when Class is empty.
			if (_oleHandler == null) { CreateEmbedded(); }
			if (_oleHandler != null)
			{
				try
				{
					LUtils.CallMethod(_oleHandler, "EditObject", new object[] { parentWindow.Handle });
				}
				catch (Exception) { }
			}
		}
		#endregion

		/// <summary>
		/// Creates Ole handler.
		/// </summary>
		private void CreateOleHandler()
		{
			// Clear previously OLE handler
			if (_oleHandler != null && _oleHandler is IDisposable)
			{
				((IDisposable)_oleHandler).Dispose();
				_oleHandler = null;
			}
			// Create OLE handler
			_oleHandler = InteropAssembly.Instance.GreateOleHandler();
			if (_oleHandler == null) return;
			
            // Records the creating thread and its SynchronizationContext for
            // RunInHandlerOriginThread. When no context is installed, a plain
            // SynchronizationContext is used, whose Send runs the callback on the calling thread.
            _oleContext = System.Threading.SynchronizationContext.Current ?? new System.Threading.SynchronizationContext();
			_oleThread = System.Threading.Thread.CurrentThread;
		}

		#region public ContentSize
		/// <summary>
		///		Gets the original size of the OLE object.
		/// </summary>
		[Category("Layout"),
		 Browsable(false),
		 DescriptionRes("Desc_OleObject_ContentSize")]
		public SizeF ContentSize
		{
			get
			{
				// Falls back to the control's own size when there is no handler or either
				// dimension is not a float. Zoom and Clip then treat the content as exactly as
				// large as the control. The values are compared with m_size and scaled by DPI like
				// it, so they are taken to be in the same units.
				if (_oleHandler == null) return this.m_size;

				object retVal = null;
				object retVal2 = null;
				try
				{
					retVal = LUtils.GetProperty(_oleHandler, "ContentWidth");
					retVal2 = LUtils.GetProperty(_oleHandler, "ContentHeight");
				}
				catch (Exception) { }
				if (retVal == null || retVal2 == null || !(retVal is float) || !(retVal2 is float))
					return this.m_size;

				return new SizeF((float)retVal, (float)retVal2);
			}
		}
		#endregion
		#region public PictureAlignment

		/// <summary>
		/// Gets or sets the picture alignment.
		/// </summary>
		[DescriptionRes("Desc_OleObject_PictureAlignment"),
		 DefaultValue(typeof(PictureAlignment), "TopLeft"),
		 Category("Appearance")]
		public PictureAlignment PictureAlignment
		{
			get { return m_pictAlign; }
			set { m_pictAlign = value; }
		}

		#endregion PictureAlignment
		#endregion methods

		#region internal methods

		void IControlInternal.SetDefaultBoundValue(object val)
		{			
			// A bound value goes through the Value setter, so null clears the handler.
			this.Value = val;			
		}
		/// <summary>
		/// Designer drawing: the control rectangle is converted to device pixels, and the graphics
		/// state and clip are saved before the clip is narrowed to the control.
		/// </summary>
		void IControlInternal.Draw(GrapeCity.QuaveRen.Controls.Design.IARControlSite controlSite, GraphicsCache cache, PointF offsetP)
		{			
			RectangleF rectM = new RectangleF(m_location, m_size);
			rectM.Offset(offsetP);

			System.Drawing.Rectangle rect = controlSite.ToDevice(rectM);
			
			Graphics g = cache.Graphics;
			System.Drawing.Drawing2D.GraphicsState gs = g.Save();
			Region oldClip = g.Clip.Clone();
			g.IntersectClip(rect);
			
			// The metafile frame runs from the origin to the control's far corner, so device
			// coordinates of rect can be used unchanged inside it. The finished image is then
			// drawn back at (0,0).
			RectangleF metaRect = new RectangleF(0, 0, rect.Location.X + rect.Width, rect.Y + rect.Height);
			// The HDC is needed only as the metafile's reference device and is released right
			// away.
			IntPtr h = g.GetHdc();
			Metafile img = new Metafile(h, metaRect ,MetafileFrameUnit.Pixel);
			g.ReleaseHdc(h);
			
			Graphics ig = Graphics.FromImage(img);

			//Draw Background
			if (_backColor != Color.Empty && _backColor != Color.Transparent)
			{
				Brush b = new SolidBrush(_backColor);
				ig.FillRectangle(b, rect);
				b.Dispose();
			}

			switch (this._sizeMode)
			{
				// Stretch hands the full control rectangle to the handler, so the content fills
				// it.
				case SizeModes.Stretch:
					DrawContent(ig, rect, rect);
					break;
				case SizeModes.Zoom:
					SizeF content = ContentSize; 
					// The axis with the smaller content-to-control ratio decides the fit. Example:
					// control 2x1 and content 1x1 give ratios 0.5 < 1, so the height is kept and
					// dropedHeight = 1/1*1 = 1 unit of width, centered horizontally.
					float xContentScale = content.Width / m_size.Width;
					float yContentScale = content.Height / m_size.Height;
                    Rectangle rect1;
					// Near-zero content sizes give a zero extent instead of dividing by zero.
					float e = 0.0000000001f;
					if (xContentScale < yContentScale)
					{
						float dropedHeight;
						if (content.Height > e)
							dropedHeight = m_size.Height / content.Height * content.Width;
						else
							dropedHeight = 0;

						// Fit height
						SizeF cont_size = controlSite.ToDeviceF(new SizeF(dropedHeight, 0));
						rect1 = rect;
						rect1.X = (int)(rect.Left + (rect.Width - cont_size.Width) / 2);
						rect1.Width = (int)cont_size.Width;
					}
					else
					{
						// Fit width
						float dropedWidth;
						// Example: control 2x1 and content 4x1 give ratios 2 > 1, so dropedWidth =
						// 2/4*1 = 0.5 units of height, centered vertically in the full width.
						if (content.Width > e)
							dropedWidth = m_size.Width / content.Width * content.Height;
						else
							dropedWidth = 0;

						SizeF cont_size = controlSite.ToDeviceF(new SizeF(0, dropedWidth));
						rect1 = rect;
						rect1.Y = (int)(rect.Top + (rect.Height - cont_size.Height) / 2);
						rect1.Height = (int)cont_size.Height;
					}
					// The full control rectangle is passed as the clip bounds.
					DrawContent(ig, rect1, rect);
					break;
				case SizeModes.Clip:
					// Clip keeps the content at its natural size, converted to device pixels, and
					// aligns it inside the control. Larger content gives negative offsets, and
					// DrawContent then clips to rect.
					Rectangle rect2 = rect;
					SizeF cnt_size = controlSite.ToDeviceF(ContentSize);
					rect2.Width = (int)cnt_size.Width;
					rect2.Height = (int)cnt_size.Height;
    				switch( m_pictAlign )
					{
						case PictureAlignment.TopRight:
							rect2.Offset((int)(rect.Width - cnt_size.Width), 0);
							break;
						case PictureAlignment.Center:
							// Example: control width 100 and content 60 give an offset of 20 on
							// each side.
							rect2.Offset((int)(rect.Width - cnt_size.Width)/2, (int)(rect.Height - cnt_size.Height)/2);
							break;
						case PictureAlignment.BottomLeft:
							rect2.Offset(0, (int)(rect.Height - cnt_size.Height));
							break;
						case PictureAlignment.BottomRight:
							rect2.Offset((int)(rect.Width - cnt_size.Width), (int)(rect.Height - cnt_size.Height));
							break;
						// TopLeft and any other value leave the content at the control's top-left
						// corner.
						default:
							break;
					}
					DrawContent(ig, rect2, rect);
					break;
			}
			ig.Dispose();
			// The frame already uses device coordinates, so the image is drawn at the origin.
			// After that the saved clip and state are restored.
			g.DrawImage(img, new PointF(0,0));
			g.Clip = oldClip;
			g.Restore(gs);
			oldClip.Dispose();
			
			return;
		}
		
		/// <summary>
		/// Passes the HDC to the handler's Draw with the content and clip rectangles in pixels.
		/// When the content extends past clipRect on any side, the clip is narrowed for the call
		/// and restored afterwards. Nothing is drawn when _imageCached is true.
		/// </summary>
		void DrawContent(Graphics graphics, Rectangle rectangle, Rectangle clipRect)
		{
			if (!this._imageCached)
			{
				if (_oleHandler != null)	// _oleHandler - instance of OleHandler class
				{
					bool Type = false;
					Region Clip = null;
					if (clipRect.Left > rectangle.Left || clipRect.Top > rectangle.Top ||
						clipRect.Right < rectangle.Right || clipRect.Bottom < rectangle.Bottom)
					{
						// Type only records that the clip was changed and must be restored.
						Type = true;
						Clip = graphics.Clip.Clone();
						graphics.IntersectClip(clipRect);
					}
					IntPtr hdc = graphics.GetHdc();
					try
					{
						LUtils.CallMethod(_oleHandler, "Draw",
							new object[] {	hdc, 
											 rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height,
											 clipRect.Left, clipRect.Top, clipRect.Width, clipRect.Height
										 });
					}
					catch (Exception) { }
					// The HDC must be released before the Graphics object is used again, including
					// the clip restore below.
					graphics.ReleaseHdc(hdc);
					if (Type)
					{
						graphics.Clip = Clip;
						Clip.Dispose();
					}
				}
				else
				{
					// Without a handler, a red message is drawn only when the interop assembly
					// failed to initialize. A pointer size of 8 selects the 64-bit message.
					Font font = System.Windows.Forms.SystemInformation.MenuFont;
					if (font != null)
					{
						if (!InteropAssembly.Instance.Initialized)
						{
							string message = IntPtr.Size == 8 ? Resources.InteropNotLoaded_x64 : Resources.InteropNotLoaded_x86;
							graphics.DrawString(message, font, Brushes.Red, rectangle);
						}
					}
				}
			}
		}
		#endregion internal methods

		#region public methods render

		void IControlInternal.Render(GraphicsCache cache, Document.Section.Page page, PointF pageOffset,
			float startPos, float endPos)
		{
			// With no handler, nothing is emitted for the page, not even the control info.
			if (_oleHandler == null)
				return;
			// make sure the code is executed within thread that has created ole object instance
			RunInHandlerOriginThread(() => RenderImpl(page, pageOffset, startPos, endPos));
		}

		/// <summary>
		/// Draws the control into a metafile at reference DPI and places it on the page. Rendering
		/// runs on the handler's thread via RunInHandlerOriginThread.
		/// </summary>
		private void RenderImpl(Document.Section.Page page, PointF pageOffset, float startPos, float endPos)
	    {
            // pageRect covers only the slice from startPos to endPos and is reported through
            // ControlInfoBegin.
            RectangleF pageRect = RectangleF.Empty;
            pageRect.X = m_location.X + pageOffset.X;
            pageRect.Y = m_location.Y + pageOffset.Y + startPos;
            pageRect.Width = m_size.Width;
            pageRect.Height = endPos - startPos;
            page.ControlInfoBegin(Document.Section.ControlType.OleObject, Name, pageRect);
			
            //Create Metafile
			Metafile metaFile;
			float dpix, dpiy, len_x, len_y;
			using (Graphics g = SafeGraphics.CreateReferenceGraphics())
			{
				dpix = g.DpiX;
				dpiy = g.DpiY;
				// The metafile is sized in pixels as the control size times DPI. Example: 1 x 0.5
				// at 96 dpi gives 96 x 48.
				len_x = m_size.Width * dpix;
				len_y = m_size.Height * dpiy;
                metaFile = new Metafile(g.GetHdc()
					, new System.Drawing.RectangleF(0, 0, len_x, len_y)
					, System.Drawing.Imaging.MetafileFrameUnit.Pixel);
                g.ReleaseHdc();
			}

            // The background goes onto the page, not the metafile, and covers the whole control.
            if (_backColor != Color.Empty && _backColor != Color.Transparent)
            {
                page.BackColor = _backColor;
                page.FillRect(Location.X + pageOffset.X, Location.Y + pageOffset.Y, m_size.Width, m_size.Height);
            }

			Graphics graphics = Graphics.FromImage(metaFile);
			Rectangle rectangle = new Rectangle(0, 0, (int)len_x, (int)len_y);
			// clipRect stays the full metafile area. rectangle is then resized for Zoom and Clip,
			// and Stretch keeps it whole.
			Rectangle clipRect = rectangle;
			switch (_sizeMode)
			{
				case SizeModes.Zoom:
					SizeF content = ContentSize;
					float xContentScale = content.Width / m_size.Width;
					float yContentScale = content.Height / m_size.Height;
					float e = 0.0000000001f;
					if (xContentScale < yContentScale)
					{
						float dropedHeight;
						if (content.Height > e)
							dropedHeight = m_size.Height / content.Height * content.Width * dpix;
						else
							dropedHeight = 0;

						// Fit height
						rectangle.X = (int)(rectangle.Left + (rectangle.Width - dropedHeight) / 2);
						rectangle.Width = (int)dropedHeight;
					}
					else
					{
						float dropedWidth;
						if (content.Width > e)
							dropedWidth = m_size.Width / content.Width * content.Height * dpiy;
						else
							dropedWidth = 0;

						rectangle.Y = (int)(rectangle.Top + (rectangle.Height - dropedWidth) / 2);
						rectangle.Height = (int)dropedWidth;
					}
					break;
				case SizeModes.Clip:
					SizeF cont_size = ContentSize;
					// Content size in pixels, aligned the same way as in Draw.
					Size s1 = new Size((int)(cont_size.Width * dpix), (int)(cont_size.Height * dpiy));
					Rectangle rect1 = rectangle;
					rect1.Width = s1.Width;
					rect1.Height = s1.Height;
					switch (m_pictAlign)
					{
						case PictureAlignment.TopRight:
							rect1.Offset((rectangle.Width - s1.Width), 0);
							break;
						case PictureAlignment.Center:
							rect1.Offset((rectangle.Width - s1.Width) / 2, (rectangle.Height - s1.Height) / 2);
							break;
						case PictureAlignment.BottomLeft:
							rect1.Offset(0, (rectangle.Height - s1.Height));
							break;
						case PictureAlignment.BottomRight:
							rect1.Offset((rectangle.Width - s1.Width), (rectangle.Height - s1.Height));
							break;
						default :
							break;
					}
					rectangle = rect1;
					break;
			}
			DrawContent(graphics, rectangle, clipRect);
			graphics.Dispose();

			// The image always spans the full control size at its location. The hyperlink overload
			// is used only for a non-empty link.
			if (!string.IsNullOrEmpty(_hyperLink))
				page.DrawImage(metaFile, pageOffset.X + Location.X, pageOffset.Y + Location.Y, m_size.Width, m_size.Height, _hyperLink);
			else
			    page.DrawImage(metaFile, pageOffset.X + Location.X, pageOffset.Y + Location.Y, m_size.Width, m_size.Height);
		}

		#endregion render

		#region protected methods

		/// <summary>
		/// Releases all resources used by this OleObject object.
		/// </summary>
		/// <param name="bdisposing"></param>
		protected override void Dispose(bool bdisposing)
		{
			// Inside a designer whose host is reached through the report's site, a handler that is
			// an IComponent is destroyed through the host, and the field is not cleared on that
			// path. Otherwise the handler is disposed and the field is set to null.
			if (_oleHandler != null)
			{
				IDesignerHost host = null;
				IComponent cmp = this.m_theReport as IComponent;
				if (cmp != null && cmp.Site != null)
				{
					host = cmp.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				}
				if (host != null) //Dispose through IDesignerHost for proper site cleanup.
				{
					if (_oleHandler is IComponent)
						host.DestroyComponent((IComponent)_oleHandler);
				}
				else //Dispose in manual mode
				{
					if (_oleHandler is IDisposable)
						((IDisposable)_oleHandler).Dispose();
					_oleHandler = null;
				}
			}
			// base component disposing
			base.Dispose(bdisposing);
		}
		#endregion

		#region INodeQuickSaved Members

		/// <summary>
		/// Method for serialize the control in binary format.
		/// </summary>
		/// <param name="binWriter">System.IO.BinaryWriter in wich data is stored.</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			// Base data comes first, then the flags header, then each flagged value in flag order.
			base.QuickSave(binWriter);

			uint flags = 0;
			if (_backColor != Color.Transparent) flags |= (uint)QuickSaveFlags.BACKCOLOR;
			if (_hyperLink.Length > 0) flags |= (uint)QuickSaveFlags.HYPERLINK;
			// The binary default for alignment is Center, which QuickLoad restores when the bit is
			// clear. The XML form instead omits TopLeft.
			if (m_pictAlign != PictureAlignment.Center) flags |= (uint)QuickSaveFlags.PICTALIGN;
			if (_sizeMode != SizeModes.Clip) flags |= (uint)QuickSaveFlags.SIZEMODE;
			// The data bit is set whenever a handler exists. A handler returning no byte[] is
			// written as length 0.
			if (_oleHandler != null) flags |= (uint)QuickSaveFlags.DATA;

			binWriter.Write(flags);

			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0) binWriter.Write(_backColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0) binWriter.Write(_hyperLink);
			if ((flags & (uint)QuickSaveFlags.PICTALIGN) != 0) binWriter.Write((int)this.m_pictAlign);
			if ((flags & (uint)QuickSaveFlags.SIZEMODE) != 0) binWriter.Write((int)this._sizeMode);
			if ((flags & (uint)QuickSaveFlags.DATA) != 0)
			{
				int DataLength = 0;
				byte[] bytes = null;
				if (Value != null)
				{
					bytes = Value as byte[];
					if (bytes != null)
					{
						DataLength = bytes.Length;
					}
				}
				// Length prefix, then the raw bytes.
				binWriter.Write(DataLength);
				if (DataLength > 0)
				{
					binWriter.Write(bytes, 0, DataLength);
				}
			}
		}

		/// <summary>
		/// Method for deserialize the control from binary format.
		/// </summary>
		/// <param name="binReader">System.IO.BinaryReader from wich data is loaded.</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			// Each absent field is reset to its binary default, so loading into a reused instance
			// leaves no stale values. Class is not part of this form, so the handler is created by
			// the Value setter without CreateEmbedded.
			uint flags = binReader.ReadUInt32();
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR)!= 0) this._backColor = ReadColor(binReader);
			else _backColor = Color.Transparent;
			if ((flags & (uint)QuickSaveFlags.HYPERLINK)!= 0) this._hyperLink = binReader.ReadString();
			else _hyperLink = "";
			if ((flags & (uint)QuickSaveFlags.PICTALIGN)!= 0) this.m_pictAlign = (PictureAlignment)binReader.ReadInt32();
			else m_pictAlign = PictureAlignment.Center;
			if ((flags & (uint)QuickSaveFlags.SIZEMODE)!= 0) this._sizeMode = (SizeModes)binReader.ReadInt32();
			else _sizeMode = SizeModes.Clip;
			if ((flags & (uint)QuickSaveFlags.DATA) != 0)
			{
				int DataLength = binReader.ReadInt32();
				// Length 0 sets Value to null, which disposes any handler and sets Class to null.
				if (DataLength == 0)
				{
					Value = null;
					return;
				}
				byte[] bytes = binReader.ReadBytes(DataLength);
				Value = bytes;
			}
		}
		#endregion
		/// <summary>
		/// Sets thread the specified action executes in for the Ole Handler
		/// </summary>
		/// <param name="action">The specified action</param>
		private void RunInHandlerOriginThread(Action action)
		{
			// The current handler is saved and restored in finally, because the fallback path puts
			// a thread-local copy into _oleHandler while the action runs.
			if (_oleHandler == null) return;
			object oldHandler = _oleHandler;
			try
			{
				var error = (System.Exception)null;
                // try to run within context of origin thread
                if (_oleThread.ThreadState == System.Threading.ThreadState.Running ||
                    // this is the case of editor
                    _oleThread.ThreadState == System.Threading.ThreadState.Background)
                {
                    // try to run within message loop of original thread                    
                    System.Threading.ManualResetEvent doneEvent;
                    bool hasMessageLoop = false;
                    try
                    {
                        doneEvent = new System.Threading.ManualResetEvent(false);
                        // Send runs the callback through the origin context, and the action runs
                        // only if that thread has a message loop. Exceptions from the action are
                        // swallowed. The event wait is capped at 5 seconds.
                        _oleContext.Send((b) =>
                        {
                            try
                            {
                                hasMessageLoop = System.Windows.Forms.Application.MessageLoop;
                                if (hasMessageLoop)
                                    action();
                            }
                            catch (Exception)
                            {
                            }
                            finally
                            {
                                doneEvent.Set();
                            }
                        }, null);
                        doneEvent.WaitOne(5000, false);
                    }
                    catch (System.Exception)
                    {
                        // A failure of Send itself falls through to the fallback path.
                        hasMessageLoop = false;
                    }

                    if (error != null)
                        throw error;
                    if (hasMessageLoop)
                        return;
                }
                // can't use original thread - create a new one and use copy of Ole Handler
                var oleDataStream = DataValue;
                var thread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    try
                    {
                        var form = Controls.HiddenForm.Create();
                        IAsyncResult autoClose = null, run=null;
                        // Each step is queued with BeginInvoke after the previous one runs in the
                        // form's message loop: create the copy handler and load the data, run the
                        // action, then exit the loop once earlier messages are processed.
                        var init = form.BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
                        {
                            // init thread copy of ole handler
                            _oleHandler = InteropAssembly.Instance.GreateOleHandler();
                            if (_oleHandler == null) return;
                            // must set ole handler data inside thread since it is STA
                            if (oleDataStream != null)
                                DataValue = oleDataStream;
                            run = form.BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
                            {
                                action();
                                autoClose = form.BeginInvoke((System.Windows.Forms.MethodInvoker)(() =>
                                {
                                    // close application after all other messages were processed
                                    System.Windows.Forms.Application.ExitThread();
                                })); 
                            }));
                        }));

                        // Application.Run returns after ExitThread. The EndInvoke calls then wait
                        // for the queued steps.
                        System.Windows.Forms.Application.Run(form);
                        form.EndInvoke(init); // init must be finished
                        if (run != null) form.EndInvoke(run);

						if (autoClose != null)
							form.EndInvoke(autoClose);
                        // cleanup ole handler
                        if (_oleHandler is IDisposable)
                            ((IDisposable)_oleHandler).Dispose();
                        // The copy is disposed and the original handler is put back before the
                        // thread ends.
                        _oleHandler = oldHandler;
                    }
                    catch (System.Exception) { }
                }));
				// The thread is created as STA, since the handler's data is set and used inside
				// it.
				thread.SetApartmentState(System.Threading.ApartmentState.STA);
				thread.Start();
				// wait for thread completion until timeout elapsed
				thread.Join(5000);
				thread.Abort();
				if (error != null && !(error is System.Threading.ThreadAbortException))
					throw error;
			}
			finally
			{
				// The original handler is back in place on every path out.
				_oleHandler = oldHandler;
			}
		}
	}
}
