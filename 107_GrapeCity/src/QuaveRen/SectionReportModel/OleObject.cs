/*
 * A report control that embeds another application's object and drives it through a late-bound
 * handler object created by InteropAssembly. Method and property calls on that handler go through
 * reflection helpers that look members up by name and turn any failure into null. Content bytes
 * enter through Value, DataValue, ReadXml and QuickLoad, each of which creates the handler when
 * absent and calls SetData. They leave through GetData in Value, DataValue, WriteXml and
 * QuickSave. Creating the handler records the current thread and synchronization context, and
 * rendering runs through the WinForms service and OleRenderer only while a handler exists.
 */
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Internal;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Used to embed an object of another application as part of the document. 
	/// </summary>
	[Internal.ResourceDisplayName("OleObjectDisplayName")]
	[ToolboxItem(false)]
	[DefaultProperty("Name")]
	[QuaveRen.Controls.Design.DefaultSize(1f, 0.5f)]
	[Internal.DescriptionResource("Desc_OleObject")]
	public sealed class OleObject : ARControl, Internal.IControlInternal
	{
		/// <summary>
		/// Reflection helpers for a handler whose type is known only at run time. Each looks up a
		/// public member by name and returns null when the member is missing or anything throws, so
		/// a caller cannot tell a missing member from a null result.
		/// </summary>
		private class ComAccessor
		{
			/// <summary>
			/// A null obj, a name with no match, an overload set that makes the lookup ambiguous,
			/// or an exception from the invoked method all end in the catch and yield null.
			/// </summary>
			public static object CallMethod(object obj, string methodName, object[] parms)
			{
				object lHandler = null;
				try
				{
					MethodInfo oleMethod = obj.GetType().GetMethod(methodName);
					if (oleMethod != null)
						lHandler = oleMethod.Invoke(obj, parms);
				}
				catch (Exception)
				{
				}
				return lHandler;
			}

			/// <summary>
			/// A null obj throws inside the try and comes back as null. Edit relies on this when no
			/// parent window is given.
			/// </summary>
			public static object GetProperty(object obj, string propertyName)
			{
				object propValue = null;
				try
				{
					PropertyInfo pInfo = obj.GetType().GetProperty(propertyName);
					if(pInfo != null)
						propValue = pInfo.GetValue(obj, null);
				}
				catch(Exception)
				{
				}
				return propValue;
			}
		}

		private string _hyperLink = string.Empty;
		/// <summary>
		/// Becomes true after SetData is called through the accessor, or when CreateNewObject
		/// returns true. CanEdit reports this value.
		/// </summary>
		private bool _isObjectValid;
		private SizeModes _sizeMode;
		private Color _backColor = Color.Transparent;
		private string _class = string.Empty;
        /// <summary>
        /// Null until CreateOleHandler runs or OleHandler is assigned. Clear and Dispose reset it
        /// to null.
        /// </summary>
        private object _oleHandler;
        /// <summary>
        /// Captured together with _oleThread when a handler is created, so callers can post work
        /// back to the creating thread through OleContext.
        /// </summary>
        private System.Threading.SynchronizationContext _oleContext;
        private System.Threading.Thread _oleThread;

		private PictureAlignment m_pictAlign;
		/// <summary>
		/// Initializes the <see cref="OleObject" /> class.
		/// </summary>
		public OleObject()
		{
			// Matches the DefaultSize attribute on the class.
			m_size = new SizeF(1f, 0.5f);
			_isObjectValid = false;
		}

		/// <summary>
		/// Gets or sets the mode of controlling the report item size when it is not fit 
		/// the needed region.
		/// </summary>
		[DefaultValue(typeof(SizeModes), "Clip")]
		[Category("Layout")]
		public SizeModes SizeMode
		{
			get { return _sizeMode; }
			set { _sizeMode = value; }
		}

		/// <summary>
		/// Gets or sets the hyper-link of the object.
		/// </summary>
		[Internal.DescriptionResource("Desc_OleObject_HyperLink")]
		[DefaultValue("")]
		[Category("Data")]
		[Localizable(true)]
		public string HyperLink
		{
			get { return _hyperLink; }
			set
			{
				// Null is stored as empty, so WriteXml and QuickSave can read Length without a
				// null check.
				if (value == null)
					_hyperLink = string.Empty;
				else
					_hyperLink = value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the OLE 2 object class.
		/// </summary>
		[Internal.DescriptionResource("Desc_OleObject_Class")]
		[DefaultValue("")]
		[Category("Data")]
		public string Class
		{
			get { return _class; }
			set
			{
				// No null normalization happens here. Clear sets the field to null, which is why
				// CanEdit checks for null before checking the length.
				_class = value;
			}
		}

		/// <summary>
		/// Gets or sets a binary value for the OLE 2 object.
		/// </summary>
		[Internal.DescriptionResource("Desc_OleObject_Value")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[Category("Data")]
		public object Value
		{
			get
			{
                // With no handler there is no data, so null is returned without creating one.
                if (_oleHandler == null) return null;
				object val = null;
				try
				{
                    val = OleObject.ComAccessor.CallMethod(_oleHandler, "GetData", new object[0]);
				}
				catch (Exception)
				{
				}

				return val;
			}
			set
			{
				// Assigning null disposes the handler and resets Class through Clear; it does not
				// store empty data.
				if (value == null)
				{
					Clear();
					return;
				}

				// The handler is created lazily. If creation yields nothing, the call below finds
				// no object to invoke on and returns null.
				if (_oleHandler == null)
                    CreateOleHandler();

				try
				{
					// SetData receives IntPtr.Zero as its first argument and the data as its
					// second.
					OleObject.ComAccessor.CallMethod(_oleHandler, "SetData", new object[] { IntPtr.Zero, value });
					_isObjectValid = true;
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Gets or sets a binary value for the OLE 2 object. For internal using only.
		/// </summary>
		[Browsable(false)]
		public Stream DataValue
		{
			get
			{
				if (_oleHandler == null) return null;

				object val;
				try
				{
                    val = OleObject.ComAccessor.CallMethod(_oleHandler, "GetData", new object[0]);
					if (val == null) return null;
					// The returned array is wrapped in a new MemoryStream. A result that is not a
					// byte array makes the constructor throw, and the catch turns that into a null
					// return.
					return new MemoryStream(val as byte[], 0, (val as byte[]).Length);
				}
				catch (Exception)
				{
					val = null;
				}

				return val as Stream;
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

                // The whole stream is copied into an array of value.Length bytes, so the stream
                // must be seekable and report its length. For example, a 10-byte stream positioned
                // at 4 is first rewound, and all 10 bytes are read.
                System.Array tmparr = Array.CreateInstance(typeof(Byte), value.Length);
				byte[] buf = new byte[value.Length];
				// The stream is read from its start and then rewound to 0.
				value.Seek(0, SeekOrigin.Begin);
				int total = 0;
				// Read may return fewer bytes than asked, so the loop continues until the buffer
				// is full. If the stream ends early, the remaining bytes stay zero.
				while (total < buf.Length)
				{
					int read = value.Read(buf, total, buf.Length - total);
					if (read <= 0)
						break;
					total += read;
				}
				// Rewinding afterwards leaves the caller's stream back at its start.
				value.Seek(0, SeekOrigin.Begin);
				buf.CopyTo(tmparr, 0);

				try
				{
                    OleObject.ComAccessor.CallMethod(_oleHandler, "SetData", new object[] { IntPtr.Zero, tmparr });
					_isObjectValid = true;
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Disposes and drops the handler and sets Class to null rather than empty. CanEdit then
		/// returns false until a new class name is assigned.
		/// </summary>
		private void Clear()
		{
			if (_oleHandler != null)
			{
				if(_oleHandler is IDisposable)
					(_oleHandler as IDisposable).Dispose();

				_oleHandler = null;
			}
			_class = null;
		}

		/// <summary>
		/// Gets or sets the background color of the OLE 2 object.
		/// </summary>
		[Internal.DescriptionResource("Desc_OleObject_BackColor")]
		[DefaultValue(typeof(Color), "Transparent")]
		[Category("Appearance")]
		public Color BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// A bound data value goes through the Value setter, so a null bound value clears the
		/// object.
		/// </summary>
		void Internal.IControlInternal.SetDefaultBoundValue(object val)
		{
			this.Value = val;
		}

		/// <summary>
		/// Write the control to the ActiveReport xml file.
		/// </summary>
		/// <param name="controlNode">An XmlElement representing a node within the Active Report structure.</param>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ControlAttributeWriter.WriteStringAttr(controlNode, "Type", "AR.OleObject"); // mandatory property, used in ReadXml
			// If the base write fails, the node keeps only the Type attribute and false is
			// returned.
			if (!base.WriteXml(controlNode)) return false;

            ControlAttributeWriter.WriteStringAttr(controlNode, "Class", _class);

			// BackStyle 0 means no fill. BackStyle 1 is followed by the colour as an RGB integer,
			// which ReadXml honours only when BackStyle is 1.
			if (_backColor == Color.Transparent || _backColor == Color.Empty)
				ControlAttributeWriter.WriteI4Attr(controlNode, "BackStyle", 0);
			else
			{
				ControlAttributeWriter.WriteI4Attr(controlNode, "BackStyle", 1);
				ControlAttributeWriter.WriteI4Attr(controlNode, "BackColor", ControlAttributeWriter.ColorToRGBInt(_backColor));
			}

			// Only non-default values are written. ReadXml restores Clip and TopLeft when these
			// attributes are absent.
			if (_sizeMode != SizeModes.Clip)
				ControlAttributeWriter.WriteI4Attr(controlNode, "SizeMode", (int)_sizeMode);

			if (m_pictAlign != PictureAlignment.TopLeft)
				ControlAttributeWriter.WriteI4Attr(controlNode, "PictureAlignment", (int)m_pictAlign);

			if (_hyperLink != null && _hyperLink.Length > 0)
				ControlAttributeWriter.WriteStringAttr(controlNode, "HyperLink", _hyperLink);

			// Value calls GetData on the handler. Only a byte-array result is encoded into the
			// node's inner text.
			if (Value is byte[] val) controlNode.InnerText = ControlAttributeWriter.BinaryEncoding.Encode(val);

			return true;
		}

		/// <summary>
		/// Read the control to the ActiveReport xml file.
		/// </summary>
		/// <param name="controlNode">An XmlElement representing a node within the Active Report structure.</param>
		protected override bool ReadXml(XmlNode controlNode)
		{
			if (!base.ReadXml(controlNode))
			{
				// The change notification is raised even when the base read fails.
				RaiseOnComponentChanged();
				return false;
			}

			// Class is reset to empty so that a missing attribute leaves "". A non-empty class
			// builds a fresh embedded object, replacing any existing handler before the data below
			// is applied.
			_class = "";
			AttributeReader.ReadString(controlNode, "Class", ref _class);
			if (_class.Length > 0)
				this.CreateEmbedded();
			_backColor = Color.Transparent;
			int ival = 0;
			// The colour applies only if BackStyle is present and equals 1. For example, BackColor
			// 255 with BackStyle 0, or with no BackStyle attribute, ends as Transparent.
			if (AttributeReader.ReadInt32(controlNode, "BackColor", ref ival))
			{
				_backColor = ControlAttributeWriter.RGBIntToColor(ival);
			}
			if (AttributeReader.ReadInt32(controlNode, "BackStyle", ref ival))
			{
				if (ival != 1)
					_backColor = Color.Transparent;
			}
			else
				_backColor = Color.Transparent;

			_sizeMode = SizeModes.Clip;
			if (AttributeReader.ReadInt32(controlNode, "SizeMode", ref ival))
				_sizeMode = (SizeModes)ival;

			m_pictAlign = PictureAlignment.TopLeft;
			if (AttributeReader.ReadInt32(controlNode, "PictureAlignment", ref ival))
				m_pictAlign = (PictureAlignment)ival;

			_hyperLink = "";
			AttributeReader.ReadString(controlNode, "HyperLink", ref _hyperLink);

			// InnerText joins all descendant text, so an element with no text content skips data
			// loading.
			var dataNode = controlNode.InnerText;
            if (dataNode != null && dataNode.Length > 0)
            {
                XmlNode typeAttr = controlNode.Attributes.GetNamedItem("Type");
                if (typeAttr != null)
                {
                    try
                    {
                        // A Type of "ar.ole" in any letter case marks a length-prefixed block: an
                        // Int32 count followed by that many bytes. Any other Type, such as
                        // "AR.OleObject" written by WriteXml (lowercased to "ar.oleobject"), is
                        // decoded straight to bytes. A decoding failure is swallowed and leaves
                        // Value unchanged.
                        if ("ar.ole" == typeAttr.Value.ToLower(CultureInfo.InvariantCulture))
                        {
                            using (MemoryStream strmData = ControlAttributeWriter.BinaryEncoding.ConvertToStream(dataNode, 0))
                            {
                                using (BinaryReader binReader = new BinaryReader(strmData))
                                {
                                    int valuelen = binReader.ReadInt32();
                                    // A zero or negative count leaves Value untouched.
                                    if (valuelen > 0)
                                    {
                                        Value = binReader.ReadBytes(valuelen);
                                    }
                                    binReader.Close();
                                }
                                strmData.Close();
                            }
                        }
                        else
                        {
                            Value = ControlAttributeWriter.BinaryEncoding.ConvertToBytes(dataNode);
                        }
                    }
                    catch (Exception) { }
                }
            }

			// Raised once, after every field has been restored.
			RaiseOnComponentChanged();

			return true;
		}

        /// <summary>
        /// Create the embedded object with _oleHandler.
        /// </summary>
        public void CreateEmbedded()
        {
            // The existing handler is always replaced, and its data is discarded, before the new
            // handler is asked to create an object of _class.
            CreateOleHandler();
            object newObject = null;
            try
            {
                newObject = OleObject.ComAccessor.CallMethod(_oleHandler, "CreateNewObject", new object[] { IntPtr.Zero, _class });
            }
            catch (Exception)
            {
            }
            // Only a boolean result updates validity. A null result from a missing handler or a
            // failed call leaves the previous value in place.
            if (newObject is bool)
                _isObjectValid = (bool)newObject;
        }

        /// <summary>
        /// Gets whether the OleObject can be editable.
        /// </summary>
        [Internal.DescriptionResource("Desc_OleObject_CanEdit")]
        [Browsable(false)]
        public bool CanEdit
        {
            get
            {
                // Reading this property can create the handler: with a non-empty class and no
                // handler, it calls CreateEmbedded.
                if (_class == null)
                    return false;
                if (_class.Length == 0)
                    return false;
                if (_oleHandler == null)
                    CreateEmbedded();
                if (_oleHandler == null)
                    return false;
                return _isObjectValid;
            }
        }

        /// <summary>
        /// Invokes the edit operation and provides parentWindow as the parent of the editing window.
        /// </summary>
        /// <param name="parentWindow">The parent form of editing window.</param>
        [Internal.DescriptionResource("Desc_OleObject_Edit")]
        public void Edit(Object parentWindow)
        {
            if (_oleHandler == null)
                CreateEmbedded();
            if (_oleHandler != null)
            {
                try
                {
                    // The parent's Handle property is read by reflection. A null parentWindow, or
                    // one without that property, passes null to EditObject.
                    object handle = OleObject.ComAccessor.GetProperty(parentWindow, "Handle");
                    OleObject.ComAccessor.CallMethod(_oleHandler, "EditObject", new object[] { handle });
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Any previous handler is disposed first, so repeated calls never leave two live handlers
        /// on this control.
        /// </summary>
        private void CreateOleHandler()
        {
            if (_oleHandler != null)
            {
                if (_oleHandler is IDisposable)
                    (_oleHandler as IDisposable).Dispose();
                _oleHandler = null;
            }
            _oleHandler = InteropAssembly.Instance.GreateOleHandler();
            // When the factory returns null, the thread and context recorded by an earlier
            // creation are kept.
            if (_oleHandler == null) return;
            // Falls back to a plain SynchronizationContext when the creating thread has none.
            _oleContext = System.Threading.SynchronizationContext.Current ?? new System.Threading.SynchronizationContext();
            _oleThread = System.Threading.Thread.CurrentThread;
        }

		/// <summary>
		/// Gets the size of the embedded object's content.
		/// </summary>
		[Internal.DescriptionResource("Desc_OleObject_ContentSize")]
		[Category("Layout")]
		[Browsable(false)]
		public SizeF ContentSize
		{
			get
			{
				// Without a handler, the control's own size is reported.
				if (_oleHandler == null)
					return m_size;
				object width = null, height = null;
				try
				{
					width = OleObject.ComAccessor.GetProperty(_oleHandler, "ContentWidth");
					height = OleObject.ComAccessor.GetProperty(_oleHandler, "ContentHeight");
				}
				catch (Exception)
				{
				}
				// Both properties must be boxed floats. For example, a ContentWidth returned as a
				// double 2.0 fails the check, and m_size is returned.
				if ((width == null) || (height == null) || !(width is float) || !(height is float))
					return m_size;
				return new SizeF((float)width, (float)height);
			}
		}

		/// <summary>
		/// Gets or sets a value indicating how the picture is aligned within the control's bounding box.
		/// </summary>
		[DefaultValue(typeof(PictureAlignment), "TopLeft")]
		[Internal.DescriptionResource("Desc_OleObject_PictureAlignment")]
		[Category("Appearance")]
		public PictureAlignment PictureAlignment
		{
			get { return m_pictAlign; }
			set { m_pictAlign = value; }
		}

		/// <summary>
		/// Gets the control type.
		/// </summary>
		/// <returns>
		/// The type of control.
		/// </returns>
		protected override GrapeCity.QuaveRen.Document.Section.ControlType ControlType
		{
			get { return GrapeCity.QuaveRen.Document.Section.ControlType.RpxOle; }
		}


		/// <summary>
		/// Gets the bounds of the control for the renderer
		/// </summary>
		protected override RectangleF GetControlBounds(PointF pageOffset, float startPos, float endPos)
		{
			// The vertical position is shifted by startPos, and the height is the slice endPos -
			// startPos. For example, location (1,2), offset (0.5,0.5), startPos 0.25 and endPos 1
			// give (1.5, 2.75, width, 0.75).
			return new RectangleF(
			  m_location.X + pageOffset.X,
				m_location.Y + pageOffset.Y + startPos,
				m_size.Width,
				endPos - startPos);
		}

        void IControlInternal.Render(GrapeCity.QuaveRen.Document.Section.DrawCanvas page, PointF pageOffset, 
            float startPos, float endPos)
		{
            if (_oleHandler == null)
                return;
            // RenderImpl is passed as a delegate, so the WinForms service decides how it runs. If
            // that service is null, nothing is drawn.
            SectionReport.WinFormsService?.RenderOleObject(this, () => RenderImpl(page, pageOffset, startPos, endPos));
        }

        private void RenderImpl(GrapeCity.QuaveRen.Document.Section.DrawCanvas page, PointF pageOffset, float startPos, float endPos)
        {
			// Without an OleRenderer nothing is drawn. startPos and endPos are passed only to the
			// renderer.
			if (SectionReport.OleRenderer == null) return;
			var image = SectionReport.OleRenderer.Render(this, pageOffset, startPos, endPos, ControlAttributeWriter.IsFullTrust);
			// The background is filled before the image so the image is drawn on top. Both use the
			// full m_size at location plus offset.
			if (_backColor != Color.Empty && _backColor != Color.Transparent)
			{
				page.BackColor = _backColor;
				page.FillRect(this.Location.X + pageOffset.X, this.Location.Y + pageOffset.Y, m_size.Width, m_size.Height);
			}
			page.DrawImage(image, pageOffset.X + m_location.X, pageOffset.Y + m_location.Y, m_size.Width, m_size.Height, _hyperLink, "", "");
		}

        /// <summary>
		/// Releases all resources.
		/// </summary>
		protected override void Dispose( bool bdisposing )
		{
			if( _oleHandler != null )
			{
                System.ComponentModel.Design.IDesignerHost dh = null; 
                // The designer host comes from the report's site when the report is a sited
                // component.
                if (m_theReport is IComponent)
				{
                    ISite site = (m_theReport as IComponent).Site;
					if (site != null)
					{
						dh = site.GetService(typeof(IDesignerHost)) as IDesignerHost;
					}
				}

				// Under a designer host, a handler that is a component is destroyed through the
				// host. Otherwise it is disposed if possible and dropped.
				if (dh != null)
				{
                    if (_oleHandler as IComponent != null)
                    {
                        dh.DestroyComponent(_oleHandler as IComponent);
                    }
				}
				else
				{
                    if ( _oleHandler is IDisposable)
					{
						((IDisposable)(_oleHandler)).Dispose();
					}
					_oleHandler = null;
				}
			}		

			base.Dispose (bdisposing);
		}

		/// <summary>
		/// Save the object to a file.
		/// </summary>
		/// <param name="binWriter">A BinaryWriter instance tied to the serialized file.</param>
		protected override void QuickSave(BinaryWriter binWriter)
		{
			// The base fields come first, then a flag word, then each flagged field in a fixed
			// order that QuickLoad reads back the same way. For example, hyperlink "x" with
			// Center, Clip, a transparent colour and no handler gives flags 2, followed by the
			// string "x".
			base.QuickSave(binWriter);
			// write control data;
			uint flags = 0;
			if (_backColor != Color.Transparent)
				flags |= (uint)QuickSaveFlags.BACKCOLOR;
			if (_hyperLink.Length > 0)
				flags |= (uint)QuickSaveFlags.HYPERLINK;
			// Center is the default for this binary format, and QuickLoad restores Center when the
			// flag is absent. The XML format uses TopLeft instead.
			if (m_pictAlign != GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center)
				flags |= (uint)QuickSaveFlags.PICTALIGN;
			if (_sizeMode != SizeModes.Clip)
				flags |= (uint)QuickSaveFlags.SIZEMODE;

			// The DATA flag depends on whether a handler exists, not on whether it holds data. A
			// non-array Value is written as length 0.
			if (_oleHandler != null)
				flags |= (uint)QuickSaveFlags.DATA;

			binWriter.Write(flags);

			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0)
				binWriter.Write(_backColor.ToArgb());
			if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0)
				binWriter.Write(_hyperLink);
			if ((flags & (uint)QuickSaveFlags.PICTALIGN) != 0)
				binWriter.Write((int)m_pictAlign);
			if ((flags & (uint)QuickSaveFlags.SIZEMODE) != 0)
				binWriter.Write((int)_sizeMode);

			if ((flags & (uint)QuickSaveFlags.DATA) != 0)
			{
				int valuelen = 0;
				byte[] buf = null;
				if (Value != null)
				{
					buf = Value as byte[];
					if (buf != null)
						valuelen = buf.Length;
				}
				binWriter.Write(valuelen);
				if (valuelen > 0)
					binWriter.Write(buf, 0, valuelen);
			}
		}

		/// <summary>
		/// Load the object from a file.
		/// </summary>
		/// <param name="binReader">A BinaryReader instance tied to the serialized file.</param>
		protected override void QuickLoad(BinaryReader binReader)
		{
			base.QuickLoad(binReader);
			// read control data;
			var flags = binReader.ReadUInt32();
			if ((flags & (uint)QuickSaveFlags.BACKCOLOR) != 0)
				_backColor = ReadColor(binReader);
			else
				_backColor = Color.Transparent;
			if ((flags & (uint)QuickSaveFlags.HYPERLINK) != 0)
				_hyperLink = binReader.ReadString();
			else
				_hyperLink = "";
			if ((flags & (uint)QuickSaveFlags.PICTALIGN) != 0)
				m_pictAlign = (PictureAlignment)binReader.ReadInt32();
			else
				m_pictAlign = GrapeCity.QuaveRen.SectionReportModel.PictureAlignment.Center;
			if ((flags & (uint)QuickSaveFlags.SIZEMODE) != 0)
				_sizeMode = (SizeModes)binReader.ReadInt32();
			else
				_sizeMode = SizeModes.Clip;

			if ((flags & (uint)QuickSaveFlags.DATA) != 0)
			{
				var valuelen = binReader.ReadInt32();
				// A stored length of 0 assigns null, which clears the handler and sets Class to
				// null.
				if (valuelen == 0)
					Value = null;
				else
				{
					var buf = binReader.ReadBytes(valuelen);
					Value = buf;
				}
			}
		}

        /// <summary>
        /// Gets or sets the handler for this Ole object.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object OleHandler
        {
            get { return _oleHandler; }
            set { _oleHandler = value; }
        }

        /// <summary>
        /// Gets the current OLE operation thread.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Threading.Thread OleThread { get{ return _oleThread; } }

        /// <summary>
        /// Gets the current SynchronizationContext for adding task to OleObject's OleThread.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public System.Threading.SynchronizationContext OleContext { get { return _oleContext; } }

        /// <summary>
        /// One bit per optional QuickSave field, listed in the order the fields are written.
        /// </summary>
        private enum QuickSaveFlags : uint
        {
            BACKCOLOR = (1u << 0),
            HYPERLINK = (1u << 1),
            PICTALIGN = (1u << 2),
            SIZEMODE = (1u << 3),
            DATA = (1u << 4),
        }
    }
}
