/*
 * Wraps an arbitrary embedded object so it can sit in a section report as a control. The object is
 * created through SectionReport.WinFormsService at the wrapper's size, and later size changes are
 * pushed to it. Rendering either hands off to the object's own Render when its type derives from
 * ARControl, or paints the object into a metafile or PNG and draws that image onto the page,
 * clipped to the slice being printed. XML stores the type and assembly names. When they cannot be
 * resolved on load, the names are kept so they are written back unchanged. Binary
 * QuickSave/QuickLoad passes only an instance ID and recovers the object from an in-memory map.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Design.Services;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// The QuaveRen custom embedded control
	/// enables you to embed your own controls into Ddr reports during rendering.
	/// </summary>
	[DescriptionRes("Desc_CustomControl")]
	[DisplayNameFromResource("CustomControlDisplayName")]
	public sealed class CustomControl : ARControl, IPersistControl, Controls.IControlInternal, ISupportInitialize
	{
		#region Fields

		/// <summary>
		/// Maps an instance ID to the embedded object that was current when QuickSave ran;
		/// QuickLoad reads it back and Dispose disposes every object it holds.
		/// </summary>
		private readonly Hashtable _identityMap = new Hashtable();
		/// <summary>
		/// When true, sizing and rendering go straight to the embedded ARControl instead of through
		/// reflection and an intermediate image.
		/// </summary>
		private bool _isDerivedFromARControl;
		private bool _initialized = true;

		//for identity
		private int _instanceCounter;
		/// <summary>
		/// ID written by QuickSave and restored by QuickLoad; NewIdentity sets it from
		/// _instanceCounter, so the first identity gets 1, the next 2, and so on.
		/// </summary>
		private int _currentInstanceID;
		private ImageTypes _imageType;
		private bool _disposed;

		//embedded control
		private Type _type;
		/// <summary>
		/// Assembly and type names kept when the type could not be loaded; WriteXml prefers them
		/// over _type, so an unresolved control round-trips unchanged.
		/// </summary>
		private string _fullName;
		private string _controlType;
		private object _control;

		#endregion

		#region Class Implementation

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomControl"/> class with the specified type of the embedded control.
		/// </summary>
		/// <param name="type">Type class of the embedded control</param>
		public CustomControl(Type type) : this()
		{
			// The chained parameterless constructor has already run, so the default size is in
			// place when CreateControl reads Size.
			_type = type;
			if (_type == null)
			{
				return;
			}
			_control = CreateControl(_type);
			_isDerivedFromARControl = _type.IsSubclassOf(typeof(ARControl));
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomControl"/> class.
		/// </summary>
		public CustomControl()
		{
			// Default size is 2 wide by 1.5 high, which Render turns into a 192 by 144 pixel
			// image.
			m_size = new SizeF(2f, 1.5f);
		}
		#endregion

		#region Properties

		/// <summary>
		/// Highlights the <see cref="Type">Type</see> of the embedded control.
		/// </summary>
		public Type Type
		{
			get
			{
				return _type;
			}
			set
			{
				// Assigning null only clears the type; the existing control and the ARControl flag
				// are left as they were.
				_type = value;
				if (_type == null)
				{
					return;
				}
				_control = CreateControl(_type);
				_isDerivedFromARControl = _type.IsSubclassOf(typeof(ARControl));
			}
		}

		/// <summary>
		/// Gets or sets the name of the embedded control's type.
		/// </summary>
		/// <value>The name of the embedded control's type.</value>
		[Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)]
		public string TypeName
		{
			get
			{
				return _controlType;
			}
			set
			{
				if (_controlType != value)
				{
					_controlType = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether to serialize the <see cref="TypeName">TypeName</see> property.
		/// </summary>
		/// <returns>True if the type name should be serialized; otherwise, false.</returns>
		[Browsable(false),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTypeName()
		{
			// Only an unresolved type with a kept name is serialized; when _type is known,
			// WriteXml derives the names from it instead.
			if ((_type == null) && (_controlType != null))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets or sets the full name of the embedded control's assembly.
		/// </summary>
		/// <value>The name of the embedded control's assembly.</value>
		[Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)]
		public string TypeAssemblyName
		{
			get
			{
				return _fullName;
			}
			set
			{
				if (_fullName != value)
				{
					_fullName = value;
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether to serialize the <see cref="TypeAssemblyName">TypeAssemblyName</see> property.
		/// </summary>
		/// <returns>True if the assembly name should be serialized; otherwise, false.</returns>
		[Browsable(false),
		 EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTypeAssemblyName()
		{
			if (_type == null && _fullName != null)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// This property returns the reference to the embedded control.
		/// </summary>
		[Browsable(false)]
		[DescriptionRes("Desc_CustomControl_Control")]
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Control { get { return _control; } }

		/// <summary>
		/// ImageType used to describe how custom controls are converted to image on editor's surface.
		/// </summary>
		[DefaultValue(typeof(ImageTypes), "Metafile")]
		public ImageTypes ImageType { get { return _imageType; } set { if (_imageType != value) { _imageType = value; } } }

		#endregion

		#region IControlInternal implementation

		/// <summary>
		/// The first call keeps the control made at construction; every later call builds a fresh
		/// one, so each identity has its own object instance.
		/// </summary>
		void Controls.IControlInternal.NewIdentity(int cookie)
		{
			if (_instanceCounter != 0)
			{
				_control = null;
				_isDerivedFromARControl = false;

				if (_type != null)
				{
					_control = CreateControl(_type);
					_isDerivedFromARControl = _type.IsSubclassOf(typeof(ARControl));
				}
			}
			_instanceCounter++;
			_currentInstanceID = _instanceCounter;
		}

		#endregion

		#region Internal Implementation

		/// <summary>
		/// Yields null when no WinForms service is registered or creation throws; callers treat a
		/// null control as nothing to size or draw.
		/// </summary>
		private object CreateControl(Type type)
		{
			try
			{
				return SectionReport.WinFormsService?.CreateControl(type, Size);
			}
			catch (Exception)
			{
				return null;
			}
		}

		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();

			if (_control == null)
			{
				return;
			}

			// An ARControl takes the size as is; other objects get a reflected Size property in
			// pixels.
			if (_isDerivedFromARControl)
			{
				((ARControl)_control).Size = Size;
				return;
			}

			// Scaled by 96 and truncated, so 2.5 by 1.3 becomes 240 by 124.
			SetProperty(_control, "Size", new Size((int)(Size.Width * 96f), (int)(Size.Height * 96f)));
		}

		/// <summary>
		/// Sets a property value for obj
		/// </summary>
		/// <param name="obj">An object whose property we need to change</param>
		/// <param name="propertyName">A property name</param>
		/// <param name="val">New property value</param>
		public static void SetProperty(object obj, string propertyName, object val)
		{
			// Any failure, including a missing property or a null obj, is swallowed, leaving the
			// object unchanged.
			try
			{
				PropertyInfo pi = obj.GetType().GetProperty(propertyName);
				if (pi != null)
				{
					pi.SetValue(obj, val);
				}
			}
			catch (Exception)
			{
			}
		}

		private static void ParseAssemblyName(string asmName, out string name, out string version, out string publickey)
		{
			version = "";
			publickey = "";
			int intcomma = asmName.IndexOf(",");
			if (intcomma == -1)
			{
				name = asmName;
				return;
			}
			else
			{
				name = asmName.Substring(0, intcomma);
			}

			string sub = asmName.Substring(intcomma + 1);
			intcomma = sub.IndexOf("Version");
			if (intcomma != -1)
			{
				version = sub.Substring(intcomma + 7);
				intcomma = version.IndexOf("=");
				version = version.Substring(intcomma + 1);
				intcomma = version.IndexOf(",");
				if (intcomma == -1)
				{
					version = version.Trim();
				}
				else
				{
					version = version.Substring(0, intcomma).Trim();

					intcomma = sub.IndexOf("PublicKeyToken");

					if (intcomma != -1)
					{
						publickey = sub.Substring(intcomma + 14);
						intcomma = publickey.IndexOf("=");
						publickey = publickey.Substring(intcomma + 1);
						intcomma = publickey.IndexOf(",");
						if (intcomma != -1)
						{
							publickey = publickey.Substring(0, intcomma);
						}
						publickey = publickey.Trim().ToUpper(CultureInfo.InvariantCulture);
					}
				}
			}
		}

		private Image CreateControlImage(object control, Graphics g, ImageTypes imageType, Rectangle drawRect)
		{
			// The metafile path needs a GDI device context, so without full trust, off Windows, or
			// in cross-platform mode PNG is forced.
			if (!ARUtils.IsFullTrust || !ARUtils.IsWindows || CompatibilityMode == Document.CompatibilityModes.CrossPlatform)
				imageType = ImageTypes.PNG;
			Image image = null;
			// An image type other than these two leaves the result null.
			switch (imageType)
			{
				case ImageTypes.Metafile:
					image = RenderToMetafile(control, g, drawRect);
					break;
				case ImageTypes.PNG:
					image = new Bitmap(drawRect.Size.Width, drawRect.Size.Height);
					DrawControlOnImage(control, image, drawRect);
					break;
			}
			return image;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private Image RenderToMetafile(object control, Graphics g, Rectangle drawRect)
		{
			Image image;
			// Metafile creation is serialized on a shared lock; the HDC only seeds the metafile's
			// reference context and is released before the Graphics is used again.
			lock (Core.Document.DocumentBase<Document.Section.Page>.MetafileLockObject)
			{
				IntPtr ptr = g.GetHdc();
				image = new Metafile(ptr, drawRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				g.ReleaseHdc(ptr);
				DrawControlOnImage(control, image, drawRect);
			}
			return image;
		}

		#endregion

		protected override ControlType ControlType => ControlType.Custom;

		#region FX support

		/// <summary>
		/// Draws this control's slice between startPos and endPos, measured from the control's top,
		/// at its location shifted by pageOffset.
		/// </summary>
		void Controls.IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			if (_control == null)
			{
				return;
			}
			Size sz = new Size((int)(Size.Width * 96f), (int)(Size.Height * 96f));
			Rectangle drawRect = new Rectangle(0, 0, sz.Width, sz.Height);

			// An embedded ARControl renders itself with the same slice arguments, and no image is
			// produced.
			if (_isDerivedFromARControl)
			{
				((Controls.IControlInternal)_control).Render(page, pageOffset, startPos, endPos);
				return;
			}

			// The 1×1 bitmap only supplies a Graphics to act as the metafile's reference device.
			using (var tempBitmap = new Bitmap(1, 1))
				using (Graphics g = Graphics.FromImage(tempBitmap))
				{
					Image img = CreateControlImage(_control, g, _imageType, drawRect);
					RectangleF destRect = new RectangleF(m_location.X, m_location.Y, Size.Width, Size.Height);
					destRect.Offset(pageOffset);
					bool restoreClip = false;
					// Continuing slice: the clip starts startPos below the control's top and is
					// endPos - startPos high, then Y is moved back so the image keeps its place.
					// With startPos 0.5 and endPos 1.5, only the band from 0.5 to 1.5 inside the
					// image shows.
					if (startPos > 0)
					{
						page.SaveClip();
						destRect.Offset(0, startPos);
						page.IntersectClip(destRect.X, destRect.Y, destRect.Width, endPos - startPos);
						destRect.Y -= startPos;
						restoreClip = true;
					}
					else if (endPos < Size.Height)
					{
						page.SaveClip();
						page.IntersectClip(destRect.X, destRect.Y, destRect.Width, endPos - startPos);
						restoreClip = true;
					}

					page.DrawImage(img, true, destRect);
					if (restoreClip)
					{
						page.RestoreClip();
					}
				}
		}

		/// <summary>
		/// This method draws the control on the image using methods provided by control itself. 
		/// </summary>
		/// <param name="control">Instance of the control.</param>
		/// <param name="image">Image to draw control on.</param>
		/// <param name="rect">Size to draw control in pixels.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void DrawControlOnImage(object control, Image image, Rectangle rect)
		{
			try
			{
				MethodInfo mi;
				Type t = control.GetType();
				string nm = t.ToString();
				// Three chart type names are painted through their own Paint(Graphics, Rectangle,
				// PaintStyles) method, found by reflection; every other object goes to the
				// WinForms service.
				if (nm == "SoftwareFX.ChartFX.Chart" || nm == "SoftwareFX.ChartFX.Lite.Chart" || nm == "ChartFX.WinForms.Chart")
				{
					Graphics g = Graphics.FromImage(image);
					mi = t.GetMethod("Paint", new Type[] {typeof(Graphics), typeof(Rectangle), t.Assembly.GetType("ChartFX.WinForms.PaintStyles")});
					if (mi != null)
					{
						Type param = mi.GetParameters()[2].ParameterType;
						string renderType = "Normal";
						// Only the last of the three names is painted in "Metafile" style; the
						// others use "Normal".
						if (nm.CompareTo("ChartFX.WinForms.Chart") == 0)
						{
							renderType = "Metafile";
						}
						object obparam = System.Enum.Parse(param, renderType, true);
						mi.Invoke(control,
								  new object[] {g, rect, obparam});
					}
					g.Dispose();
				}
				else
				{
					SectionReport.WinFormsService?.RenderControlOnImage(control, image, rect);
				}
			}
			catch (Exception)
			{
			}
		}
		#endregion

		#region Serialization

		/// <summary>
		/// Used to write XML layout for <see cref="CustomControl"/>.
		/// </summary>
		/// <param name="controlNode">Control XmlElement</param>
		/// <returns>True if writing succeeded, else false</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The wrapper's type tag is written before the base attributes.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.CustomControl");

			if (!base.WriteXml(controlNode)) return false;

			// Kept names win over names derived from _type, mirroring the ShouldSerialize methods.
			if (_controlType != null)
			{
				ARUtils.WriteStringAttr(controlNode, "ControlType", _controlType);
			}
			else if (_type != null)
			{
				ARUtils.WriteStringAttr(controlNode, "ControlType", _type.FullName);
			}

			if (_fullName != null)
			{
				ARUtils.WriteStringAttr(controlNode, "Assembly", _fullName);
			}
			else if (_type != null)
			{
				ARUtils.WriteStringAttr(controlNode, "Assembly", _type.Assembly.FullName);
			}

			// ImageType is always written, including its default value.
			ARUtils.WriteI4Attr(controlNode, "ImageType", (int)_imageType);
			return true;
		}

		/// <summary>
		/// Deserializes component settings from XmlNode.
		/// </summary>
		/// <param name="controlNode">The control node.</param>
		/// <returns><see langword="true"/> if reading succeed; otherwise, <see langword="false"/>.</returns>
		bool IPersistControl.ReadXml(XmlNode controlNode)
		{
			// When sited in a designer, the whole read is bracketed by component changing/changed
			// notifications.
			IComponentChangeService cs = null;
			if (Site != null)
			{
				cs = Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}

			if (cs != null)
			{
				cs.OnComponentChanging(this, null);
			}

			if (!ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			string controlType = null;

			XmlNames.ReadString(controlNode, "ControlType", ref controlType);
			// Missing ControlType or Assembly attributes make the read fail, after the change
			// notification.
			if (controlType == null)
			{
				if (cs != null)
				{
					cs.OnComponentChanged(this, null, null, null);
				}
				return false;
			}

			string controlAssembly = null;
			XmlNames.ReadString(controlNode, "Assembly", ref controlAssembly);
			if (controlAssembly == null)
			{
				if (cs != null)
				{
					cs.OnComponentChanged(this, null, null, null);
				}
				return false;
			}

			object control = null;
			try
			{
				// Three load strategies are tried in turn: full name, the current AppDomain, then
				// partial name. Each failure is printed to the console.
				control = Assembly.Load(controlAssembly).CreateInstance(controlType);
			}
			catch (Exception ex)
			{
				Console.Write(ex.ToString());
				try
				{
					control = AppDomain.CurrentDomain.Load(controlAssembly).CreateInstance(controlType);
				}
				catch (Exception ex1)
				{
					Console.Write(ex1.ToString());
					try
					{
						control = Assembly.LoadWithPartialName(controlAssembly).CreateInstance(controlType);
					}
					catch (Exception ex2)
					{
						Console.Write(ex2.ToString());
					}
				}
			}

			// An unloadable type still counts as success: the names are kept so the layout
			// survives, and no control is created.
			if (control == null)
			{
				_fullName = controlAssembly;
				_controlType = controlType;

				if (cs != null)
				{
					cs.OnComponentChanged(this, null, null, null);
				}
				return true;
			}
			else
			{
				_fullName = null;
				_controlType = null;
			}

			// The loaded instance only supplies the type; the embedded control itself comes from
			// CreateControl.
			_type = control.GetType();

			if (_type != null)
			{
				_control = CreateControl(_type);
			}

			int idata = 0;
			// ImageType is read only when the type resolved; a missing attribute leaves 0.
			XmlNames.ReadInt32(controlNode, "ImageType", ref idata);
			_imageType = (ImageTypes)idata;

			if (cs != null)
			{
				cs.OnComponentChanged(this, null, null, null);
			}

			return true;
		}
		#endregion

		#region QuickSave/QuickLoad

		void Controls.IControlInternal.QuickSave(BinaryWriter writer)
		{
			// Only the ID goes into the stream; the object stays in _identityMap, so QuickLoad
			// must run in the same process on the same wrapper.
			writer.Write(_currentInstanceID);
			// The first save of an ID records its object; later saves of the same ID keep that
			// first object.
			if (!_identityMap.Contains(_currentInstanceID))
			{
				_identityMap[_currentInstanceID] = _control;
			}
			writer.Write((int)_imageType);
		}

		void Controls.IControlInternal.QuickLoad(BinaryReader reader)
		{
			_currentInstanceID = reader.ReadInt32();
			// An ID not in the map yields null, so nothing is rendered.
			_control = _identityMap[_currentInstanceID];
			_imageType = (ImageTypes)reader.ReadInt32();
		}

		#endregion

		#region ISupportInitialize implementation

		/// <inheritdoc />
		public void BeginInit()
		{
			_initialized = false;
		}

		/// <inheritdoc />
		public void EndInit()
		{
			// Resolves a type whose names were set during initialization, using the same three
			// load attempts as ReadXml.
			_initialized = true;
			if (_type == null && _fullName != null && _controlType != null)
			{
				object control;

				string name, version, publickey;

				ParseAssemblyName(_fullName, out name, out version, out publickey);
				try
				{
					System.Reflection.Assembly.GetExecutingAssembly();
					control = System.Reflection.Assembly.Load(_fullName).CreateInstance(_controlType);
				}
				catch (Exception)
				{
					try
					{
						control = AppDomain.CurrentDomain.Load(_fullName).CreateInstance(_controlType);
					}
					catch (Exception)
					{
						try
						{
							control = System.Reflection.Assembly.LoadWithPartialName(_fullName).CreateInstance(_controlType);
						}
						catch (Exception)
						{
							control = null;
						}
					}
				}
				if (control != null)
				{
					_type = control.GetType();
					_control = CreateControl(_type);
				}
			}
		}

		#endregion

		#region Disposing

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// Gathers every mapped object plus the current one, so each instance created
					// across identities is disposed.
					var controls = new ArrayList(_identityMap.Values) {_control};
					Array.ForEach(controls.ToArray(), DestroyControl);
					controls.Clear();
					_identityMap.Clear();
					_control = null;
				}
				base.Dispose(disposing);
				// The flag makes further Dispose calls do nothing.
				_disposed = true;
			}
		}

		private static void DestroyControl(object control)
		{
			// Null entries and objects that do not implement IDisposable are skipped.
			if (control == null)
			{
				return;
			}

			var disposable = control as IDisposable;
			disposable?.Dispose();
		}

		#endregion
	}
}
