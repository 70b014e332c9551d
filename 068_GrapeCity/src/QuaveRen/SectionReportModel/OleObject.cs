using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Xml;
using System.IO;
using System.Reflection;
using System.ComponentModel.Design;
using System.Drawing.Imaging;
using System.Diagnostics.CodeAnalysis;
using GrapeCity.QuaveRen.Controls;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Design;
using GrapeCity.QuaveRen.Document.Section;
using System.Threading;


namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// A control which is used to display OLE Containers on a report.
	/// </summary>
	[ToolboxBitmap(typeof(Resources), "Resources.OleObject.bmp")]
	[DescriptionRes("Desc_OleObject"), ToolboxItem(false), DefaultProperty("Name")]
	[DisplayNameFromResource("OleObjectDisplayName")]	
	[DefaultSize(1f, 0.5f)]
	public sealed class OleObject : ARControl, IControlInternal
	{
		/// <summary>
		/// Flags that mark which values are present in the quick save data.
		/// </summary>
		[Flags]
		private enum QuickSaveFlags : uint
		{
			/// <summary>
			/// Configured on a control by the BackColor property.
			/// </summary>
			BACKCOLOR = 1,

			/// <summary>
			/// Configured on a control by the HyperLink property.
			/// </summary>
			HYPERLINK = 2,

			/// <summary>
			/// Configured on a picture by the PictureAlignment property.
			/// </summary>
			PICTALIGN = 4,

			/// <summary>
			/// Configured on a control by the SizeMode property.
			/// </summary>
			SIZEMODE = 8,

			/// <summary>
			/// Configured on a picture by the Data property.
			/// </summary>
			DATA = 16,

		}

		// flags to hold various object properties
		// internal structure for quick save: flags (4), then optionally hyperlink,
		// then optionally backcolor, then optionally alignment, then optionally sizemode,
		// then optional data

		string _hyperLink = string.Empty;
		/// <summary>
		/// Back color is written only when it is neither Transparent nor Empty. An unset color and
		/// a transparent one both mean no background fill.
		/// </summary>
		Color _backColor = Color.Transparent;
		string _class = string.Empty;
		bool _isObjectValid;
		SizeModes _sizeMode;
		object _oleHandler;
		SynchronizationContext _oleContext;
		Thread _oleThread;
		PictureAlignment m_pictAlign;

		/// <summary>
		/// Every call into the OLE handler goes through reflection by member name. This lets the
		/// handler type come from a separately loaded interop assembly without a compile-time
		/// reference.
		/// </summary>
		private class LUtils
		{
			/// <summary>
			/// Call a member method on an object
			/// </summary>
			/// <param name="obj">Object whose method needs to be called</param>
			/// <param name="methodName">Name of the method</param>
			/// <param name="parms">Parameters of the method</param>
			/// <returns>Any object returned by the method, or null if no object</returns>
			public static object CallMethod(object obj, string methodName, object[] parms)
			{
				// A missing method or any exception from the call yields null. Callers cannot tell
				// a failed call from a method that returned null.
				object result = null;
				try
				{
					MethodInfo mi = obj.GetType().GetMethod(methodName);
					if (mi != null)
						result = mi.Invoke(obj, parms);
				}
				catch (Exception)
				{
					// NOP
				}
				return result;
			}

			/// <summary>
			/// Get the value of an object property
			/// </summary>
			/// <param name="obj">Object whose method needs to be called</param>
			/// <param name="propertyName">Name of the property</param>
			/// <returns>Any object returned by the method, or null if no object</returns>
			public static object GetProperty(object obj, string propertyName)
			{
				// As with CallMethod, a missing property or a throwing getter is reported as null
				// rather than as an exception.
				object result = null;
				try
				{
					PropertyInfo mi = obj.GetType().GetProperty(propertyName);
					if (mi != null)
						result = mi.GetValue(obj, null);
				}
				catch (Exception)
				{
					// NOP
				}
				return result;
			}
		}

		#region Ole Object methods
		/// <summary>
		/// Constructs an <see cref="OleObject"/> instance.
		/// </summary>
		public OleObject()
			: base()
		{
			// This matches the DefaultSize attribute (1 x 0.5) on the class.
			m_size = new SizeF(1f, 0.5f);
			_isObjectValid = false;
		}

		/// <summary>
		/// Determines the scale a bitmap should be drawn at. 
		/// (The default is top left).
		/// </summary>
		[
			DefaultValue(SizeModes.Clip),
			Category("Layout")
		]
		public SizeModes SizeMode
		{
			get { return _sizeMode; }
			set { _sizeMode = value; }
		}

		/// <summary>
		/// Indicates if the object is a hyperlink. The value can be
		/// a URL to browse when the hyperlink is activated, an
		/// "#ARName" value indicating an internal document link to a section 
		/// named "ARName" or ".ext" value indicating that the image itself is a hyperlink.
		/// The link can also be to a bookmark within a section, in which case
		/// the syntax is "#ARName!BookMark". If no name is given for the section, 
		/// then the section with the same name as the HyperLink is assumed.
		/// </summary>
		[
			DefaultValue(""),
			Category("Data"),
			DescriptionRes("Desc_OleObject_HyperLink"),
			Localizable(true)
		]
		public string HyperLink
		{
			get { return _hyperLink; }
			set
			{
				if (value == null)
				{
					_hyperLink = string.Empty;
					return;
				}
				_hyperLink = value;
			}
		}

		/// <summary>
		/// Gets or sets the application class used to create an
		/// embedded OLE object. You must set <see cref="Class"/>
		/// to a valid application class name before calling
		/// <see cref="OleObject.CreateEmbedded" />.
		/// </summary>
		[
			Category("Data"),
			DefaultValue(""),
			DescriptionRes("Desc_OleObject_Class")
		]
		public string Class
		{
			get { return _class; }
			set { _class = value; }
		}

		/// <summary>
		/// Gets or sets the Dib section of an OLE object for a bound report.
		/// </summary>
		[
			Category("Data"),
			Browsable(false),
			DescriptionRes("Desc_OleObject_Value"),
			DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public object Value
		{
			get
			{
				if (_oleHandler == null)
					return null;
				try
				{
					// The handler's GetData result is passed through unchanged. WriteXml and
					// QuickSave only persist it when it is a byte[].
					return LUtils.CallMethod(_oleHandler, "GetData", new object[0]);
				}
				catch (Exception)
				{
					return null;
				}
			}
			set
			{
				// Assigning null removes the embedded object. Clear disposes the handler and sets
				// Class to null, not to empty.
				if (value == null)
				{
					Clear();
					return;
				}
				if (_oleHandler == null)
					CreateOleHandler();
				try
				{
					// The first SetData argument is IntPtr.Zero, the same as in CreateNewObject
					// and CreateFromFile.
					LUtils.CallMethod(_oleHandler, "SetData", new object[] { IntPtr.Zero, value });
					// The object is marked valid only when the call returns without throwing.
					// Because CallMethod swallows exceptions, this line runs even if SetData
					// failed.
					_isObjectValid = true;
				}
				catch (Exception)
				{
					// NOP
				}
			}
		}

		/// <summary>
		/// Gets or sets the Dib section of an OLE object for a bound report that
		/// is a Blob of data.
		/// </summary>
		[Browsable(false)]
		public Stream DataValue
		{
			get
			{
				if (_oleHandler == null)
					return null;
				object ret;
				try
				{
					ret = LUtils.CallMethod(_oleHandler, "GetData", new object[0]);
					if (ret == null)
						return null;

					// If GetData returns something other than byte[], the cast throws. The catch
					// then returns null instead of a stream.
					return new MemoryStream(ret as byte[], 0, ((byte[])ret).Length);
				}
				catch (Exception)
				{
					ret = null;
				}
				return ret as Stream;
			}
			set
			{
				if (value == null)
				{
					Clear();
					return;
				}
				if (_oleHandler == null)
					CreateOleHandler();
				// The stream is read from its start. The position is then moved back to 0, so the
				// caller finds it rewound.
				var buff = new byte[value.Length];
				value.Seek(0, SeekOrigin.Begin);
				int total = 0;
				while (total < buff.Length)
				{
					int read = value.Read(buff, total, buff.Length - total);
					if (read <= 0)
						break;
					total += read;
				}
				value.Seek(0, SeekOrigin.Begin);
				// The bytes are copied into an Array created with Array.CreateInstance. This is
				// the value passed as SetData's second argument.
				Array vby = Array.CreateInstance(typeof(byte), value.Length);
				buff.CopyTo(vby, 0);
				try
				{
					LUtils.CallMethod(_oleHandler, "SetData", new object[] { IntPtr.Zero, vby });
					_isObjectValid = true;
				}
				catch (Exception)
				{
					// NOP
				}
			}
		}

		private void Clear()
		{
			if (_oleHandler != null && _oleHandler is IDisposable)
				((IDisposable)_oleHandler).Dispose();
			_oleHandler = null;
			// After Clear, _class is null, not empty. CanEdit checks for null, but code that reads
			// _class.Length must do the same.
			_class = null;
		}

		/// <summary>
		/// Gets or sets the background color to use in the OLE object.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(typeof(Color), "Transparent"),
		DescriptionRes("Desc_OleObject_BackColor")
		]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		void IControlInternal.SetDefaultBoundValue(object val)
		{
			Value = val;
		}

		/// <summary>
		/// This allows serialization of information derived from this class to XML.
		/// </summary>
		/// <param name="controlNode">The control node to which we add attributes
		/// using ARUtils.WriteXXXAttr() functions.</param>
		/// <returns>false => something failed, skip this Control</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.OleObject");
			if (!base.WriteXml(controlNode))
				return false;

			ARUtils.WriteStringAttr(controlNode, "Class", _class);
			// BackStyle 0 means transparent. BackColor is written only together with BackStyle 1,
			// and ReadXml relies on this pairing.
			if (_backColor == Color.Transparent || _backColor == Color.Empty)
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 0);
			else
			{
				ARUtils.WriteI4Attr(controlNode, "BackStyle", 1);
				ARUtils.WriteI4Attr(controlNode, "BackColor", ARUtils.ColorToRGBInt(_backColor));
			}
			// Clip is not written, and ReadXml defaults a missing SizeMode to Clip.
			if (_sizeMode != SizeModes.Clip)
				ARUtils.WriteI4Attr(controlNode, "SizeMode", (int)_sizeMode);
			if (m_pictAlign != PictureAlignment.TopLeft)
				ARUtils.WriteI4Attr(controlNode, "PictureAlignment", (int)m_pictAlign);
			if (_hyperLink != null && _hyperLink.Length > 0)
				ARUtils.WriteStringAttr(controlNode, "HyperLink", _hyperLink);

			// Content is stored as raw hex in the element text, with no length prefix. This is the
			// non-"ar.ole" branch that ReadXml handles.
			if (Value is byte[] bytes)
				controlNode.InnerText = ARUtils.HexReader.Encode(bytes);

			return true;
		}

		/// <summary>
		/// This retrieves serialization of information derived from this class from XML.
		/// </summary>
		/// <param name="controlNode">The control node from which we read attributes
		/// using XmlNames.XXX.Read() functions.</param>
		/// <returns>false => something failed, skip this Control.</returns>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// The change notification is raised even when the base read fails, so the designer
				// still refreshes.
				RaiseOnComponentChanged();
				return false;
			}

			// CreateEmbedded runs before the data is read, so the handler exists when Value is
			// assigned below.
			_class = "";
			XmlNames.ReadString(controlNode, "Class", ref _class);
			if (_class.Length > 0)
				CreateEmbedded();

			_backColor = Color.Transparent;
			int tempInt = 0;
			if (XmlNames.ReadInt32(controlNode, "BackColor", ref tempInt))
				_backColor = ARUtils.RGBIntToColor(tempInt);
			// The stored color is used only when BackStyle is exactly 1. A missing BackStyle, or
			// any other value, gives Transparent.
			if (XmlNames.ReadInt32(controlNode, "BackStyle", ref tempInt))
			{
				if (tempInt != 1)
					_backColor = Color.Transparent;
			}
			else
				_backColor = Color.Transparent;
			_sizeMode = SizeModes.Clip;
			if (XmlNames.ReadInt32(controlNode, "SizeMode", ref tempInt))
				_sizeMode = (SizeModes)tempInt;
			m_pictAlign = PictureAlignment.TopLeft;
			if (XmlNames.ReadInt32(controlNode, "PictureAlignment", ref tempInt))
				m_pictAlign = (PictureAlignment)tempInt;
			_hyperLink = "";
			XmlNames.ReadString(controlNode, "HyperLink", ref _hyperLink);

			// now read the rest of the image
			string hexData = controlNode.InnerText;
			if (hexData != null && hexData.Length > 0)
			{
				XmlNode typeNode = controlNode.Attributes.GetNamedItem("Type");
				if (typeNode != null)
				{
					try
					{
						// The type "ar.ole" uses a 4-byte length prefix followed by that many
						// bytes. A length of 0 or less leaves Value unset. Any other type is plain
						// hex.
						if ("ar.ole" == typeNode.Value.ToLower(System.Globalization.CultureInfo.InvariantCulture))
						{
							using (MemoryStream memStrm = ARUtils.HexReader.ConvertToStream(hexData, 0))
							{
								using (BinaryReader binReader = new BinaryReader(memStrm))
								{
									// the data is stored as a length-prefixed block of bytes
									int length = binReader.ReadInt32();
									if (length > 0)
										Value = binReader.ReadBytes(length);
									binReader.Close();
								}
								memStrm.Close();
							}
						}
						else
							Value = ARUtils.HexReader.ConvertToBytes(hexData);
					}
					catch (Exception)
					{
						// NOP
					}
				}
			}

			RaiseOnComponentChanged();
			return true;
		}

		/// <summary>
		/// Creates an OLE object that can be embedded in a document. 
		/// </summary>
		public void CreateEmbedded()
		{
			CreateOleHandler();
			object isVal = null;
			try
			{
				// CreateNewObject returns a bool for success. Any other result, including the null
				// from a failed call, leaves _isObjectValid unchanged.
				isVal = LUtils.CallMethod(_oleHandler, "CreateNewObject", new object[] { IntPtr.Zero, _class });
			}
			catch (Exception)
			{
				// NOP
			}
			if (isVal is bool)
				_isObjectValid = (bool)isVal;
		}

		/// <summary>
		/// Creates an OLE that was instantiated from a file.
		/// </summary>
		/// <param name="fileName">The name of the file to initialize the OLE object from.</param>
		/// <example>
		/// <code lang="VB">
		/// amOLEObject1.CreateFrom("c:\picture.bmp");
		/// </code>
		/// </example>
		[DescriptionRes("Desc_OleObject_CreateFrom")]
		public void CreateFrom(string fileName)
		{
			CreateOleHandler();
			object isVal = null;

			try
			{
				isVal = LUtils.CallMethod(_oleHandler, "CreateFromFile", new object[] { IntPtr.Zero, fileName });
			}
			catch (Exception)
			{
				// NOP
			}
			if (isVal is bool)
				_isObjectValid = (bool)isVal;

			try
			{
				// After a file load, the handler reports the class it resolved. This becomes
				// Class, so later saves and edits use it.
				isVal = LUtils.GetProperty(_oleHandler, "ProgIDResult");
			}
			catch (Exception)
			{
				// NOP
			}
			if (isVal is string)
				_class = (string)isVal;
			// Throws only after the Class update. A failed load can therefore still change Class.
			if (!_isObjectValid)
				throw new ArgumentException(Resources.OleObjectException1, Resources.OleObjectException2);
		}

		/// <summary>
		/// Determines if an OLE object can be edited.
		/// </summary>
		[DescriptionRes("Desc_OleObject_CanEdit"), Browsable(false)]
		public bool CanEdit
		{
			get
			{
				if (_class == null || _class.Length == 0)
					return false;
				// Reading this property has a side effect: it can create the embedded object.
				if (_oleHandler == null)
					CreateEmbedded();
				// if still not there...
				if (_oleHandler == null)
					return false;

				return _isObjectValid;
			}
		}

		/// <summary>
		/// Activates a control to invoke in-place editing of an OLE object. 
		/// </summary>
		/// <param name="parentWindow">The window to which the object is 
		/// embedded.</param>
		/// <example>
		/// <code lang="VB">
		/// ' Activate the OLE object.
		/// amOleEmbedded.Edit(rptDoughtnuts._Instance);
		/// </code>
		/// </example>
		[DescriptionRes("Desc_OleObject_Edit")]
		public void Edit(object parentWindow)
		{
			if (_oleHandler == null)
				CreateEmbedded();

			if (_oleHandler != null)
			{
				try
				{
					// parentWindow is expected to expose a Handle property. If it does not, null
					// is passed to EditObject.
					object oHandle = LUtils.GetProperty(parentWindow, "Handle");
					LUtils.CallMethod(_oleHandler, "EditObject", new object[] { oHandle });
				}
				catch (Exception)
				{
					// NOP
				}
			}
		}

		// according to MS documentation on interop initialization, we must only
		// initialize interop objects inside an STA thread. So we can initialize
		// an applications context, store the thread it was created under, and all
		// post that operation (such as rendering), should happen under the same thread.
		private void CreateOleHandler()
		{
			// Any previous handler is disposed first, so each control owns at most one live
			// handler.
			if (_oleHandler != null && _oleHandler is IDisposable)
			{
				((IDisposable)_oleHandler).Dispose();
				_oleHandler = null;
			}

			_oleHandler = InteropAssembly.Instance.GreateOleHandler();
			if (_oleHandler == null)
				return;

			// The creating thread and context are kept so that later rendering can be marshalled
			// back to them (see OleThread and OleContext).
			_oleContext = SynchronizationContext.Current ?? new SynchronizationContext();
			_oleThread = Thread.CurrentThread;
		}

		/// <summary>
		/// The size of the native content, as opposed to the size of the control.
		/// </summary>
		[DescriptionRes("Desc_OleObject_ContentSize"), Category("Layout")]
		[Browsable(false)]
		public SizeF ContentSize
		{
			get
			{
				// Falls back to the control size when there is no handler, or when the handler
				// does not report both dimensions as float.
				if (_oleHandler == null)
					return m_size;

				object width = null;
				object height = null;
				try
				{
					width = LUtils.GetProperty(_oleHandler, "ContentWidth");
					height = LUtils.GetProperty(_oleHandler, "ContentHeight");
				}
				catch (Exception)
				{
					// NOP
				}
				if (width == null || height == null
					|| !(width is float) || !(height is float))
					return m_size;
				return new SizeF((float)width, (float)height);
			}
		}

		/// <summary>
		/// Gets or sets alignment of picture.
		/// </summary>
		[
		Category("Appearance"),
		DefaultValue(typeof(PictureAlignment), "TopLeft"),
		DescriptionRes("Desc_OleObject_PictureAlignment")
		]
		public PictureAlignment PictureAlignment
		{
			get { return m_pictAlign; }
			set { m_pictAlign = value; }
		}

		/// <summary>
		/// This method is internal to this assembly.
		/// </summary>
		/// <param name="graphics">graphics to draw into.</param>
		/// <param name="rectangle">rectangle of image to draw into.</param>
		/// <param name="clipRect">clip rectangle in which we can draw.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawContent(Graphics graphics, Rectangle rectangle, Rectangle clipRect)
		{
			if (_oleHandler != null)
			{
				bool saveClip = false;
				Region svRegion = null;
				// A temporary clip is set only when clipRect cuts into the target rectangle. The
				// previous clip is restored after the native draw.
				if (clipRect.Left > rectangle.Left || clipRect.Top > rectangle.Top ||
					clipRect.Right < rectangle.Right || clipRect.Bottom < rectangle.Bottom)
				{
					saveClip = true;
					svRegion = graphics.Clip.Clone();
					graphics.IntersectClip(clipRect);
				}
				// The HDC must be released before the Graphics clip is restored. While the HDC is
				// held, the Graphics object cannot be used.
				IntPtr dcHndl = graphics.GetHdc();
				try
				{
					LUtils.CallMethod(_oleHandler, "Draw", new object[] {dcHndl, rectangle.Left,
					rectangle.Top, rectangle.Width, rectangle.Height,
					clipRect.Left,clipRect.Top, clipRect.Width, clipRect.Height});
				}
				catch (Exception)
				{
					// NOP
				}

				graphics.ReleaseHdc(dcHndl);
				if (saveClip)
				{
					graphics.Clip = svRegion;
					svRegion.Dispose();
				}
			}
			else
			{
				// With no handler, a red message is drawn only when the interop assembly failed to
				// load. A control with no content and a loaded assembly draws nothing.
				if (!InteropAssembly.Instance.Initialized)
				{
					// IntPtr.Size tells which interop assembly (x64 or x86) the process would
					// need.
					string errorString = IntPtr.Size == 8 ? Resources.InteropNotLoaded_x64 : Resources.InteropNotLoaded_x86;
					graphics.DrawString(errorString,
						SystemFonts.MenuFont, Brushes.Red, rectangle);
				}
			}
		}

		protected override Document.Section.ControlType ControlType
		{
			get { return Document.Section.ControlType.OleObject; }
		}

		protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
		{
			RectangleF retRect = RectangleF.Empty;
			retRect.X = m_location.X + pageOffset.X;
			retRect.Y = m_location.Y + pageOffset.Y + startPos;
			retRect.Width = m_size.Width;
			retRect.Height = endPos - startPos;
			return retRect;
		}

		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			if (_oleHandler == null)
				return;

			Action renderAction = delegate
			{
				// The metafile lock serialises rendering with other users of page metafiles.
				lock (Core.Document.DocumentBase<Page>.MetafileLockObject)
					RenderImpl(page, pageOffset, startPos, endPos);
			};

			// Rendering is delegated so the WinForms service can run it on the OLE thread. With no
			// service, nothing is drawn.
			if (SectionReport.WinFormsService != null)
				SectionReport.WinFormsService.RenderOleObject(this, renderAction);
			
		}

		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope")]
		[SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "0", Justification = "<Generated>")]
		private void RenderImpl(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			// clipRect is computed but not used by the drawing below.
			RectangleF clipRect = RectangleF.Empty;
			clipRect.X = m_location.X + pageOffset.X;
			clipRect.Y = m_location.Y + pageOffset.Y + startPos;
			clipRect.Width = m_size.Width;
			clipRect.Height = endPos - startPos;

			Metafile mf;
			float scaleX, scaleY;
			float metaWidth, metaHeight;
			// calculate the size of the metafile as the maximum possible, in resolution of output device
			// calculate it at a DPI of the calling object, so it will output at the same rate
			using (Bitmap btmp = new Bitmap(1, 1))
			{
				// A 1x1 bitmap supplies a screen-compatible DC and DPI. For a 1 x 0.5 control at
				// 96 DPI, the metafile is 96 x 48 pixels.
				using (Graphics g = Graphics.FromImage(btmp))
				{
					scaleX = g.DpiX;
					scaleY = g.DpiY;
					metaWidth = m_size.Width * scaleX;
					metaHeight = m_size.Height * scaleY;
					mf = new Metafile(g.GetHdc(), new RectangleF(0, 0, metaWidth, metaHeight), MetafileFrameUnit.Pixel);
					g.ReleaseHdc();
				}
			}

			if (_backColor != Color.Empty && _backColor != Color.Transparent)
			{
				page.BackColor = _backColor;
				// The fill covers the full control size at the control location, ignoring
				// startPos.
				page.FillRect(Location.X + pageOffset.X, Location.Y + pageOffset.Y, m_size.Width, m_size.Height);
			}

			using (Graphics mfgr = Graphics.FromImage(mf))
			{
				Rectangle mfBounds = new Rectangle(0, 0, (int)metaWidth, (int)metaHeight);
				Rectangle mfClip = mfBounds;

				// this part of the code handles modes of image depiction:
				// 1. zoom = we make rect smaller on either on top and bottom or right and left
				// 2. clip = we make output rect bigger, so it outputs in actual size, and
				//    we then clip it to clip rect
				switch (_sizeMode)
				{
					case SizeModes.Zoom:
						{
							SizeF contentSize = ContentSize;
							float widthRatio = contentSize.Width / m_size.Width;
							float heightRatio = contentSize.Height / m_size.Height;
							// Zoom example: a 1 x 0.5 control with 2 x 2 content gives ratios of 2
							// and 4. Width is then (0.5/2)*2*96 = 48, centred at X = (96-48)/2 =
							// 24.
							if (widthRatio < heightRatio)
							{
								// pristine image is narrower than (our) default image
								// so we make our default image narrower proportionately
								// we change the offset by changing width proportionately
								float width;
								// Guards against dividing by zero for empty content. The result is
								// a zero-width draw.
								if (contentSize.Height > 1E-10f)
									width = (m_size.Height / contentSize.Height) * contentSize.Width * scaleX;
								else
									width = 0f;
								mfBounds.X = (int)(mfBounds.Left + (mfBounds.Width - width) / 2);
								mfBounds.Width = (int)width;
							}
							else
							{
								// pristine image is taller than (our) default image
								// so we make our default image shorter proportionately
								// we change the offset by changing height proportionately
								float height;
								if (contentSize.Width > 1E-10f)
									height = (m_size.Width / contentSize.Width) * contentSize.Height * scaleY;
								else
									height = 0f;
								mfBounds.Y = (int)(mfBounds.Top + (mfBounds.Height - height) / 2);
								mfBounds.Height = (int)height;
							}
							break;
						}
					case SizeModes.Clip:
						{
							Rectangle actualBounds = mfBounds;
							SizeF contentSize = ContentSize;
							// Clip draws the content at its natural size. For example, 2 x 1
							// content at 96 DPI gives 192 x 96, and mfClip trims it to the control
							// size.
							Size clippedSize = new Size((int)(contentSize.Width * scaleX), 
								(int)(contentSize.Height * scaleY));
							actualBounds.Width = clippedSize.Width;
							actualBounds.Height = clippedSize.Height;
							switch (m_pictAlign)
							{
								case PictureAlignment.TopLeft:
									// no offset needed
									break;
								// Offsets can be negative when the content is larger than the
								// control. The overflow is then cut on the left or top.
								case PictureAlignment.TopRight:
									actualBounds.Offset(mfBounds.Width - clippedSize.Width, 0);
									break;
								case PictureAlignment.Center:
									actualBounds.Offset((mfBounds.Width - clippedSize.Width) / 2,
										(mfBounds.Height - clippedSize.Height) / 2);
									break;
								case PictureAlignment.BottomLeft:
									actualBounds.Offset(0, mfBounds.Height - clippedSize.Height);
									break;
								case PictureAlignment.BottomRight:
									actualBounds.Offset(mfBounds.Width - clippedSize.Width,
										mfBounds.Height - clippedSize.Height);
									break;
							}
							mfBounds = actualBounds;
						}
						break;
				}

				// The content is drawn through the clip path of DrawContent using mfClip, which is
				// the full metafile area.
				DrawContent(mfgr, mfBounds, mfClip);
				// The Graphics must be disposed before the metafile is drawn, so the recording is
				// finished. The using block disposes it a second time.
				mfgr.Dispose();
				if (!string.IsNullOrEmpty(_hyperLink))
					page.DrawImage(mf, pageOffset.X + m_location.X, pageOffset.Y + m_location.Y,
						m_size.Width, m_size.Height, _hyperLink);
				else
					page.DrawImage(mf, pageOffset.X + m_location.X, pageOffset.Y + m_location.Y,
						m_size.Width, m_size.Height);
			}
		}

		#endregion

		#region Object methods

		protected sealed override void Dispose(bool bdisposing)
		{
			// we should dispose our content as well IF we are not
			// sited
			if (_oleHandler != null)
			{
				
				// are we sited?
				IDesignerHost dHost = null;
				IComponent site = m_theReport as IComponent;
				if (site != null && site.Site != null)
					dHost = site.Site.GetService(typeof(IDesignerHost)) as IDesignerHost;
				// When sited in a designer, the host owns the handler and destroys it as a
				// component. The field is not cleared in that case.
				if (dHost != null)
				{
					if (_oleHandler is IComponent)
						dHost.DestroyComponent(_oleHandler as IComponent);
				}
				else
				{
					if (_oleHandler is IDisposable)
						((IDisposable)_oleHandler).Dispose();
					_oleHandler = null;
				}
			}
			base.Dispose(bdisposing);
		}

		protected override void QuickSave(BinaryWriter binWriter)
		{
			base.QuickSave(binWriter);

			// internal structure for quick save: flags (4), then optionally hyperlink,
			// then optionally backcolor, then optionally alignment, then optionally sizemode,
			// then optional data
			uint flags = 0;
			if (_backColor != Color.Transparent)
				flags |= (uint)QuickSaveFlags.BACKCOLOR;
			if (_hyperLink.Length > 0)
				flags |= (uint)QuickSaveFlags.HYPERLINK;
			// The PICTALIGN flag is skipped for Center, and QuickLoad defaults to Center, so the
			// two stay symmetric.
			if (m_pictAlign != PictureAlignment.Center)
				flags |= (uint)QuickSaveFlags.PICTALIGN;
			// The SIZEMODE flag is skipped for Clip, and QuickLoad defaults to Clip, so the
			// two stay symmetric.
			if (_sizeMode != SizeModes.Clip)
				flags |= (uint)QuickSaveFlags.SIZEMODE;
			if (_oleHandler != null)
				flags |= (uint)QuickSaveFlags.DATA;

			// The write order (flags, color, link, align, mode, data) must match the read order in
			// QuickLoad exactly.
			binWriter.Write(flags);
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) > 0)
				binWriter.Write(_backColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.HYPERLINK) > 0)
				binWriter.Write(_hyperLink);
			if ((flags & (uint)QuickSaveFlags.PICTALIGN) > 0)
				binWriter.Write((int)m_pictAlign);
			if ((flags & (uint)QuickSaveFlags.SIZEMODE) > 0)
				binWriter.Write((int)_sizeMode);
			if ((flags & (uint)QuickSaveFlags.DATA) > 0)
			{
				int n = 0;
				byte[] bytes = null;
				if (Value != null)
				{
					// it should be a byte[] in all cases, but who can tell?
					bytes = Value as byte[];
					if (bytes != null)
						n = bytes.Length;
				}
				// The DATA block is always length-prefixed. A length of 0 means no bytes, and on
				// load it clears the value.
				binWriter.Write(n);
				if (n > 0)
					binWriter.Write(bytes, 0, n);
			}
		}

		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);

			// internal structure for quick save: flags (4), then optionally hyperlink,
			// then optionally backcolor, then optionally alignment, then optionally sizemode,
			uint flags = binReader.ReadUInt32();
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) > 0)
				_backColor = ReadColor(binReader);
			else
				_backColor = Color.Transparent;
			if ((flags & (uint)QuickSaveFlags.HYPERLINK) > 0)
				_hyperLink = binReader.ReadString();
			else
				_hyperLink = "";
			if ((flags & (uint)QuickSaveFlags.PICTALIGN) > 0)
				m_pictAlign = (PictureAlignment)binReader.ReadInt32();
			else
				m_pictAlign = PictureAlignment.Center;
			if ((flags & (uint)QuickSaveFlags.SIZEMODE) > 0)
				_sizeMode = (SizeModes)binReader.ReadInt32();
			else
				_sizeMode = SizeModes.Clip;
			if ((flags & (uint)QuickSaveFlags.DATA) > 0)
			{
				int n = binReader.ReadInt32();
				if (n == 0)
				{
					Value = null;
					return;
				}
				var bytes = binReader.ReadBytes(n);
				Value = bytes;
			}
		}

		#endregion

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public object OleHandler
		{
			get { return _oleHandler; }
			set { _oleHandler = value; }
		}

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public Thread OleThread
		{
			get { return _oleThread; }
		}

		[
		Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)
		]
		public SynchronizationContext OleContext
		{
			get { return _oleContext; }
		}
	}
}
