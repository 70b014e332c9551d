/*
 * Hosts an arbitrary object, usually a Windows Forms control, inside a section report and turns
 * its appearance into report output. The hosted type is set directly, or restored from type and
 * assembly names by ReadXml or EndInit, which try several assembly-loading routes and keep the
 * names when none succeeds. CreateControl instantiates the type; for Forms controls it also
 * reparents the instance onto a hidden parking window and sizes it in pixels from the report's
 * inch size. Render and Draw either pass the call to a hosted ARControl or paint the control into
 * a metafile or bitmap through WM_PRINT, recursing into visible children. QuickSave and QuickLoad
 * share an identity map keyed by instance ID, and Dispose destroys every object in that map.
 */
using System;
using System.Collections;
using System.IO;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Drawing.Imaging;
using System.Globalization;
using Microsoft.Win32;
using GrapeCity.QuaveRen.Controls;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;
using GrapeCity.QuaveRen.Controls.Design;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using GrapeCity.QuaveRen.Drawing.Gdi;
using GrapeCity.QuaveRen.Document;
using GrapeCity.QuaveRen.Document.Section;
using Image = System.Drawing.Image;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// This Control can have its Control Type changed.
	/// </summary>
	[DisplayNameFromResource("CustomControlDisplayName")]
	[DescriptionRes("Desc_CustomControl")]
	public sealed class CustomControl : ARControl, IPersistControl, IControlInternal, ISupportInitialize
	{
		/// <summary>
		/// Draw options.
		/// </summary>
		[Flags]
		internal enum DrawingOptions
		{
			/// <summary>
			/// Bit flags ORed into the lParam of WM_PRINT in RenderControlInternal, so each value
			/// is a distinct power of two.
			/// </summary>
			PRF_CHECKVISIBLE = 0x00000001,
			PRF_NONCLIENT = 0x00000002,
			PRF_CLIENT = 0x00000004,
			PRF_ERASEBKGND = 0x00000008,
			PRF_CHILDREN = 0x00000010,
			PRF_OWNED = 0x00000020
		}

		/// <summary>
		/// Sends WM_PRINT synchronously, so the control paints into the supplied device context
		/// before the call returns.
		/// </summary>
		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		#region Private Members

		/// <summary>
		/// Set by CreateControl. When true, sizing, Render and Draw treat the hosted object as an
		/// ARControl instead of painting it as a Forms control.
		/// </summary>
		private bool _isDerivedFromARControl;
		/// <summary>
		/// Counts NewIdentity calls. The first call keeps the existing hosted object and later
		/// calls create a fresh one.
		/// </summary>
		private int _instanceCounter;
		/// <summary>
		/// ID of the current identity; QuickSave writes it and QuickLoad uses it as the key into
		/// _identityMap.
		/// </summary>
		private int _currentInstanceID;
		private ImageTypes _imageType;

		private bool _disposed;
		/// <summary>
		/// Maps instance IDs to hosted objects so QuickLoad can restore the object that belonged to
		/// a saved state; Dispose destroys every value.
		/// </summary>
		private readonly Hashtable _identityMap = new Hashtable();

		/// <summary>
		/// Cleared by BeginInit and set again by EndInit.
		/// </summary>
		private bool _initialized = true;

		private Type _type;
		/// <summary>
		/// Assembly and type names kept while the type is unresolved, so WriteXml still writes them
		/// and EndInit can retry them.
		/// </summary>
		private string _fullName;
		private string _controlType;
		private object _control;
		/// <summary>
		/// Lazily created form used as the parent of hosted Forms controls. It is tagged with
		/// _uniqueIdentifier so DestroyControl can tell it from any other parent.
		/// </summary>
		private Control _parkingWindow;
		/// <summary>
		/// Static tag, shared by every instance, that marks parking windows created by this class.
		/// </summary>
		private static readonly Guid _uniqueIdentifier = Guid.NewGuid();

		#endregion
		#region Constructors
		/// <summary>
		/// This constructor is used by <see cref="SectionReport"/> XML serialization, <see cref="Type"/> is set after properties are 
		/// deserialized.  Do not delete.
		/// </summary>
		public CustomControl()
		{
			// Default size in inches: 2 by 1.5. Elsewhere this size is multiplied by DPI to get
			// pixels.
			m_size = new SizeF(2.0f, 1.5f);
		}

		/// <summary>
		/// This constructor is used when placing custom controls from the Toolbox.
		/// </summary>
		/// <param name="type"></param>
		public CustomControl(Type type) : this()
		{
			// A null type leaves no hosted object. Otherwise the object is created at once, which
			// also parents it to the parking window.
			_type = type;
			if (_type == null)
				return;
			_control = CreateControl(_type);
		}
		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the type of the custom control.
		/// </summary>
		public Type Type
		{
			get { return _type; }
			set
			{
				// Setting null keeps the previously created hosted object; only a non-null type
				// replaces it.
				_type = value;
				if (_type == null)
					return;
				_control = CreateControl(_type);
			}
		}

		/// <summary>
		/// Gets or sets type name of the custom control.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string TypeName
		{
			// Meaningful only while the type is unresolved. ReadXml sets it when loading fails and
			// clears it when loading succeeds.
			get { return _controlType; }
			set
			{
				if (_controlType != value)
				{
					_controlType = value;
				}
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTypeName()
		{
			// Persisted only when a type name exists but the Type itself could not be resolved; a
			// resolved Type makes the name redundant.
			if (_type == null && _controlType != null)
				return true;
			return false;
		}

		/// <summary>
		/// Gets or sets assembly full name.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string TypeAssemblyName
		{
			get { return _fullName; }
			set
			{
				if (_fullName != value)
				{
					_fullName = value;
				}
			}
		}

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShouldSerializeTypeAssemblyName()
		{
			// Same rule as ShouldSerializeTypeName, applied to the assembly name.
			if (_type == null && _fullName != null)
				return true;
			return false;
		}

		/// <summary>
		/// Gets the object which is represented as control.
		/// </summary>
		[Category("Data")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		[DescriptionRes("Desc_CustomControl_Control")]
		public Control Control
		{
			// Null when the hosted object is not a Forms control, for example an ARControl-derived
			// object.
			get { return _control as Control; }
		}

		/// <summary>
		/// Gets or sets image type.
		/// </summary>
		[DefaultValue(typeof(ImageTypes), "Metafile")]
		public ImageTypes ImageType
		{
			get { return _imageType; }
			set
			{
				if (_imageType != value)
				{
					_imageType = value;
				}
			}
		}

		private Control ParkingWindow
		{
			get
			{
				// Created on first use; later calls return the same form.
				if (_parkingWindow == null)
				{
					_parkingWindow = HiddenForm.Create();
					_parkingWindow.Tag = _uniqueIdentifier;
				}
				return _parkingWindow;
			}
		}

		private delegate void SetParentDelegate(Control parent, Control child);

		private static void DestroyControl(object control)
		{
			if (control == null)
				return;
			
			// The parent is disposed only when its tag matches this class's identifier, so
			// containers created elsewhere are left alone. The control is then detached, and
			// disposed if it implements IDisposable.
			if (control is Control && (control as Control).Parent != null)
			{
				var parent = (control as Control).Parent;
				// Dispose the parent only if it is the parking window created here
				if (_uniqueIdentifier.Equals(parent.Tag))
					parent.Dispose();
			}
			if (control is Control)
				(control as Control).Parent = null;
			if (control is IDisposable)
				(control as IDisposable).Dispose();
		}

		#endregion

		#region Protected Methods

		void IControlInternal.NewIdentity(Int32 cookie)
		{
			// The first identity reuses the object made by the constructor or the Type setter;
			// each later identity gets its own new instance. Example: the first call sets the
			// counter and ID to 1 without creating anything, and the second call creates an object
			// and sets the ID to 2.
			if (_instanceCounter != 0)
			{
				_control = null;
				if (_type != null)
					_control = CreateControl(_type);
			}
			_instanceCounter++;
			_currentInstanceID = _instanceCounter;
		}

		private object CreateControl(Type type)
		{
			// Recomputed on every creation, so it describes the most recently created type.
			_isDerivedFromARControl = type.IsSubclassOf(typeof(ARControl));
			// Needs a public parameterless constructor. The result is stored in _control as well
			// as returned.
			_control = Activator.CreateInstance(type);

			if (_control is Control)
			{
				var control = (Control)_control;
				// Both steps run through Invoke on the parking window, so parenting and layout
				// happen on the thread that owns that window's handle.
				ParkingWindow.Invoke(new SetParentDelegate((parent, child) => { child.Parent = parent; }), new object[] { ParkingWindow, control });
				ParkingWindow.Invoke(new MethodInvoker(() =>
				{
					// Pixel size is inches times DPI, truncated. For example, 2 by 1.5 inches at
					// 96 DPI gives 192 by 144.
					control.Visible = true; control.Location = new Point(0, 0); control.Size = new Size((int)(Size.Width * SectionReport.Globals.DotsPerInchX), (int)(Size.Height * SectionReport.Globals.DotsPerInchY));
				}));
			}
			
			return _control;
		}

		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();

			if (_control == null)
				return;
			// Keeps the hosted object in step with the report size: Forms controls get pixels,
			// ARControls get the same inch size, and other objects are left alone.
			if (_control is Control)
				((Control)_control).Size = new Size((int)(Size.Width * SectionReport.Globals.DotsPerInchX), (int)(Size.Height * SectionReport.Globals.DotsPerInchY));
			else if (_isDerivedFromARControl)
				((ARControl)_control).Size = Size;
		}

		static void ParseAssemblyName(string asmName, out string name, out string version, out string publickey)
		{
			version = "";
			publickey = "";

			int i = asmName.IndexOf(",");
			if (i == -1)
			{
				name = asmName;
				return;
			}

			name = asmName.Substring(0, i);

			string rest = asmName.Substring(i + 1);
			i = rest.IndexOf("Version");
			if (i != -1)
			{
				version = rest.Substring(i + 7);
				i = version.IndexOf("=");
				version = version.Substring(i + 1);
				i = version.IndexOf(",");
				if (i == -1)
				{
					version = version.Trim();
					return;
				}
				else
				{
					version = version.Substring(0, i).Trim();
					i = rest.IndexOf("PublicKeyToken");

					if (i != -1)
					{
						publickey = rest.Substring(i + 14);
						i = publickey.IndexOf("=");
						publickey = publickey.Substring(i + 1);
						i = publickey.IndexOf(",");
						if (i != -1)
						{
							publickey = publickey.Substring(0, i);
						}

						publickey = publickey.Trim().ToUpper(CultureInfo.InvariantCulture);
					}
				}
			}
		}

		private static Image CreateControlImage(Object control, Graphics g, ImageTypes imageType, Rectangle drawRect)
		{
			Image img = null;

			// Outside full trust every request becomes PNG, so a Metafile is produced only under
			// full trust.
			if (!SafeGraphics.IsFullTrust)
				imageType = ImageTypes.PNG;

			// A value other than these two cases leaves img null.
			switch (imageType)
			{
				case ImageTypes.Metafile:
					img = RenderToMetafile(control, g, drawRect);
					break;
				case ImageTypes.PNG:
					// The bitmap matches drawRect, which is the control's pixel size.
					img = new Bitmap(drawRect.Size.Width, drawRect.Size.Height);
					DrawControlOnImage(control, img, drawRect);
					break;
			}

			return img;
		}

		[System.Reflection.Obfuscation(Exclude = true, Feature = "renaming"), MethodImpl(MethodImplOptions.NoInlining)]
		private static Image RenderToMetafile(Object control, Graphics g, Rectangle drawRect)
		{
			Image img;

			// Metafile creation and drawing are serialized on a lock object shared through
			// SectionDocument.
			lock (SectionDocument.MetafileLockObject)
			{
				// The reference graphics only supplies the metafile's reference device. Its HDC is
				// released right after construction, before any drawing on the image starts.
				IntPtr hdc = g.GetHdc();
				img = new Metafile(hdc, drawRect, MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
				g.ReleaseHdc(hdc);

				DrawControlOnImage(control, img, drawRect);
			}

			return img;
		}

		///<inheritdoc/>
		void IControlInternal.Render(GraphicsCache cache, Page page, System.Drawing.PointF pageOffset, float startPos, float endPos)
		{
			if (_control == null)
				return;

			// Pixel rectangle at the origin, computed the same way as in CreateControl.
			Size controlSize = new Size((int)(Size.Width * SectionReport.Globals.DotsPerInchX), (int)(Size.Height * SectionReport.Globals.DotsPerInchY));
			Rectangle drawRect = new Rectangle(0, 0, controlSize.Width, controlSize.Height);
			page.ControlInfoBegin(ControlType.Custom, Name, (RectangleF)drawRect);

			// ARControl-derived objects render themselves with the same arguments and skip image
			// creation.
			if (_isDerivedFromARControl)
			{
				((IControlInternal)_control).Render(cache, page, pageOffset, startPos, endPos);
				return;
			}

			using (var referenceGraphics = SafeGraphics.CreateReferenceGraphics())
			{
				Image image = CreateControlImage(_control, referenceGraphics, _imageType, drawRect);

				// Placement is in inches: the control's location plus the page offset, at full
				// control size.
				var imageRect = new RectangleF(m_location.X, m_location.Y, Size.Width, Size.Height);
				imageRect.Offset(pageOffset);

				bool isClipped = false;
				// startPos and endPos bound the vertical band of the control to show. When
				// startPos > 0, the clip begins startPos below the control's top and is endPos -
				// startPos tall, while the image stays in place. Example: at Y 0 with startPos 1
				// and endPos 2, the clip spans 1 to 2 and the image is drawn from 0.
				if (startPos > 0)
				{
					page.SaveClip();
					imageRect.Offset(0, startPos);
					page.IntersectClip(imageRect.X, imageRect.Y, imageRect.Width, endPos - startPos);
					imageRect.Y -= startPos;
					isClipped = true;
				}
				else if (endPos < Size.Height)
				{
					// With startPos at 0 but endPos short of the full height, only the top endPos
					// inches are shown.
					page.SaveClip();
					page.IntersectClip(imageRect.X, imageRect.Y, imageRect.Width, endPos - startPos);
					isClipped = true;
				}

				// The clip is restored only when one was saved, which keeps SaveClip and
				// RestoreClip paired.
				page.DrawImage(image, true, imageRect);
				if (isClipped)
					page.RestoreClip();
			}
		}

		///<summary>
		///Renders design time representation of report item.
		///</summary>
		///<param name="controlSite">Report control site.</param>
		///<param name="cache">Instance of <see cref="GraphicsCache"/> class.</param>
		///<param name="offsetP">Offset of the control.</param>
		///<remarks>This method is for internal use only. Do not use this method in code.</remarks>
		void IControlInternal.Draw(IARControlSite controlSite, GraphicsCache cache, System.Drawing.PointF offsetP)
		{
			if (_control == null)
				return;
				
			// ARControl-derived objects draw themselves at design time.
			if (_isDerivedFromARControl)
			{
				((IControlInternal)_control).Draw(controlSite, cache, offsetP);
				return;
			}

			Size controlSize = new Size((int)(Size.Width * SectionReport.Globals.DotsPerInchX), (int)(Size.Height * SectionReport.Globals.DotsPerInchY));
			Rectangle drawRect = new Rectangle(0, 0, controlSize.Width, controlSize.Height);

			// Design-time drawing always uses a temporary bitmap whatever ImageType is set, and
			// the bitmap is disposed after drawing.
			using (Image image = new Bitmap(controlSize.Width, controlSize.Height))
			{
				DrawControlOnImage(_control as Control, image, drawRect);
				// Converts the inch location plus the offset into pixels. For example, offset 0.5
				// and location 1 at 96 DPI shifts the rectangle by 144 pixels.
				drawRect.Offset((int)((offsetP.X + Location.X) * SectionReport.Globals.DotsPerInchX), (int)((Location.Y + offsetP.Y) * SectionReport.Globals.DotsPerInchY));
				cache.Graphics.DrawImage(image, drawRect);
			}
		}

		#endregion

		#region Static Methods

		private static void DrawControlOnImage(Object control, Image image, Rectangle rect)
		{
			// Any exception while drawing is swallowed, and the image keeps whatever was drawn
			// before the failure.
			try
			{
				Type type = control.GetType();
				string typename = type.ToString();

				// If its one of the chart controls then use their "paint" method to render
				// themselves to the metafile.
				if (typename == "SoftwareFX.ChartFX.Chart" || typename == "SoftwareFX.ChartFX.Lite.Chart" || typename == "ChartFX.WinForms.Chart")
				{
					// The three chart type names listed are painted through their own
					// Paint(Graphics, Rectangle, style) method, found by reflection, instead of
					// through WM_PRINT.
					Graphics g = Graphics.FromImage(image);

					// Find the chart's paint method
					MethodInfo paintMethod = type.GetMethod("Paint", new Type[] { typeof(Graphics), typeof(Rectangle), type.Assembly.GetType("ChartFX.WinForms.PaintStyles") });

					// The lookup wants a third parameter of that assembly's PaintStyles type. If
					// there is no such overload, nothing is drawn, but the graphics is still
					// disposed.
					if (paintMethod != null)
					{
						// The style enum type is taken from the found method itself, so Enum.Parse
						// targets the matching type; the parse ignores case.
						Type paintStyleType = paintMethod.GetParameters()[2].ParameterType;

						string paintStyle = "Normal";
						if (typename.CompareTo("ChartFX.WinForms.Chart") == 0)
						{
							// ChartFX 6's WinForms chart provides a more detailed rendering when
							// sent a Metafile instead of a Normal image.
							paintStyle = "Metafile";
						}

						Object paintStyleEnumVal = Enum.Parse(paintStyleType, paintStyle, true);

						paintMethod.Invoke(control, new Object[] { g, rect, paintStyleEnumVal });
					}

					g.Dispose();
				}
				else
				{
					// Everything else takes the WM_PRINT path. A non-Control object becomes null
					// there and draws nothing.
					RenderControlOnImage(control as Control, image, rect);
				}
			}
			catch (Exception)
			{
			}
		}

		private static void RenderControlOnImage(Control control, Image image, Rectangle bounds)
		{
			if (control == null)
				return;

			// WM_PRINT needs a window handle, so one is created if it is missing.
			if (!control.IsHandleCreated)
				control.CreateControl();

			// The painted area is the smaller of the control size and the target bounds in each
			// dimension. For example, a 300x100 control drawn into a 200x150 rectangle gives
			// 200x100.
			int width = Math.Min(control.Width, bounds.Width);
			int height = Math.Min(control.Height, bounds.Height);
			using (Graphics g = Graphics.FromImage(image))
			{
				Rectangle r = new Rectangle(0, 0, width, height);
				PaintEventArgs pe = new PaintEventArgs(g, r);

				// raise the paint event on the child control:
				MethodInfo pmethod = control.GetType().GetMethod("OnPaint");
				// GetMethod with only a name searches public members. The protected OnPaint of
				// standard controls is not found, so this runs only for types that expose a public
				// OnPaint.
				if (pmethod != null)
					pmethod.Invoke(control, new Object[] { pe });

				// get device context of graphics:
				IntPtr pDC = g.GetHdc();

				// Painting continues on the raw HDC, and the HDC is released before the graphics
				// is disposed.
				RenderControlInternal(control, pDC, r);

				// release the device context:
				g.ReleaseHdc(pDC);
			}
		}

		private static void RenderControlInternal(Control control, IntPtr hdc, Rectangle rect)
		{
			// set the new viewport origin for the child control
			NativeMethods.SIZE size = new NativeMethods.SIZE(0, 0);
			// Moves the viewport origin so the control paints at rect's position. Children are
			// called with bounds offset by the parent's position, so origins accumulate down the
			// tree.
			NativeMethods.SetViewportOrgEx(hdc, rect.X, rect.Y, size);

			// Standard Win32 message asking a window to paint itself into a given device context.
			const int WM_PRINT = 791;

			DrawingOptions option = DrawingOptions.PRF_NONCLIENT | DrawingOptions.PRF_CLIENT | DrawingOptions.PRF_ERASEBKGND;
			// PRF_CHILDREN is added only when there are no child controls. When children exist,
			// the loop below draws each of them at its own offset instead.
			if (control.Controls == null || control.Controls.Count == 0)
				option |= DrawingOptions.PRF_CHILDREN;

			// WM_PRINT is sent on the control's owning thread when that is required. SendMessage
			// blocks until painting is done, so the HDC stays valid throughout.
			if (control.InvokeRequired)
				control.Invoke(new MethodInvoker(() => SendMessage(new HandleRef(control, control.Handle), WM_PRINT, hdc, (IntPtr)(int)option)));
			else
				SendMessage(new HandleRef(control, control.Handle), WM_PRINT, hdc, (IntPtr)(int)option);

			// now render all the child controls:
			foreach (Control c in control.Controls)
			{
				// Hidden children are skipped, and each visible child's bounds are shifted by the
				// parent's position. For example, a child at (10,5) under a parent drawn at (20,0)
				// is drawn at (30,5).
				if (c.Visible)
				{
					Rectangle bounds = c.Bounds;
					bounds.Offset(rect.Location);
					RenderControlInternal(c, hdc, bounds);
				}
			} // each child
		}

		/// <summary>
		/// Write Control element.
		/// </summary>
		/// <param name="controlNode"><see cref="System.Xml.XmlElement"/> node.</param>
		/// <exception cref="InvalidReportObjectWriteException">Input data is incorrect.</exception>
		/// <returns><b>true</b> if element written successfully, otherwise <b>false</b>.</returns>
		protected override bool WriteXml(XmlElement controlNode)
		{
			// The Type attribute is written before the base attributes.
			ARUtils.WriteStringAttr(controlNode, "Type", "AR.CustomControl");

			if (!base.WriteXml(controlNode))
				return false;
			// Stored names take precedence over the resolved Type, so an unresolved control writes
			// back the exact names it was loaded with.
			if (_controlType != null)
				ARUtils.WriteStringAttr(controlNode, "ControlType", _controlType);
			else if (_type != null)
				ARUtils.WriteStringAttr(controlNode, "ControlType", _type.FullName);

			if (_fullName != null)
				ARUtils.WriteStringAttr(controlNode, "Assembly", _fullName);
			else if (_type != null)
				ARUtils.WriteStringAttr(controlNode, "Assembly", _type.Assembly.FullName);

			// The image type is stored as its integer value; ReadXml reads it back only when the
			// type resolves.
			ARUtils.WriteI4Attr(controlNode, "ImageType", (int)_imageType);
			return true;
		}

		/// <summary>
		/// Read Control element.
		/// </summary>
		/// <param name="controlNode"><see cref="XmlNode"/> node.</param>
		/// <exception cref="InvalidReportObjectReadException">Input data is incorrect.</exception>
		/// <returns><b>true</b> of element readed successfully, otherwise <b>false</b>.</returns>
		bool IPersistControl.ReadXml(XmlNode controlNode)
		{
			// A Changing event is raised on the designer's change service before loading, and the
			// later exit paths call OnComponentChanged on that service.
			IComponentChangeService _changeNotificationService = null;
			if (((IComponent)this).Site != null)
			{
				_changeNotificationService = ((IComponent)this).Site.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			}

			if (_changeNotificationService != null)
				_changeNotificationService.OnComponentChanging(this, null);

			// Base attributes are read first. The unqualified call resolves to the inherited
			// ReadXml, not to this explicit interface implementation.
			if (!ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}

			string strControlType = null;
			XmlNames.ReadString(controlNode, "ControlType", ref strControlType);

			// A missing ControlType or Assembly makes the load fail and leaves the current type
			// untouched.
			if (strControlType == null)
			{
				if (_changeNotificationService != null)
					_changeNotificationService.OnComponentChanged(this, null, null, null);
				return false;
			}

			string strControlAssembly = null;
			XmlNames.ReadString(controlNode, "Assembly", ref strControlAssembly);

			if (strControlAssembly == null)
			{
				if (_changeNotificationService != null)
					_changeNotificationService.OnComponentChanged(this, null, null, null);
				return false;
			}

			Object fClassInstance = null;

			string name = null;
			string version = null;
			string publickey = null;

			// In a designer, the container site may supply the assembly either as a loaded
			// Assembly or as a file path, which is then loaded with LoadFrom.
			if (((IComponent)this).Site != null)
			{
				IARControlSite controlSite = ((IComponent)this).Site.Container as IARControlSite;
				if (controlSite != null)
				{
					ParseAssemblyName(strControlAssembly, out name, out version, out publickey);
					object obj = controlSite.LoadDTAssembly(strControlAssembly, name, version, publickey);
					Assembly assembly = obj is string ? Assembly.LoadFrom((string)obj) : (Assembly)obj;
					if (assembly != null)
						fClassInstance = assembly.CreateInstance(strControlType);
				}
			}

			if (fClassInstance == null)
			{
				try
				{
					fClassInstance = Assembly.Load(strControlAssembly).CreateInstance(strControlType);
				}
				catch (Exception e)
				{
					Console.Write(e.ToString());
					try
					{
						fClassInstance = AppDomain.CurrentDomain.Load(strControlAssembly).CreateInstance(strControlType);
					}
					catch (Exception e2)
					{
						Console.Write(e2.ToString());
						try
						{
							fClassInstance = Assembly.LoadWithPartialName(strControlAssembly).CreateInstance(strControlType);
						}
						catch (Exception e3)
						{
							Console.Write(e3.ToString());
							try
							{
								string publickeyValue = null;

								if (publickey != null && "NULL" != publickey)
								{
									publickeyValue = publickey;
								}

								fClassInstance = Assembly.Load(name + ", Version=0.0.0.0, Culture=neutral, PublicKeyToken=" + publickeyValue).CreateInstance(strControlType);
							}
							catch (Exception e4)
							{
								Console.Write(e4.ToString());
							}
						}
					}
				}
			}

			// Unresolved: the names are kept so the control can be written out again, and the load
			// still counts as successful.
			if (fClassInstance == null)
			{
				_fullName = strControlAssembly;
				_controlType = strControlType;

				if (_changeNotificationService != null)
					_changeNotificationService.OnComponentChanged(this, null, null, null);

				return true;
			}

			// Resolved: the names are cleared so WriteXml takes them from the Type. The instance
			// used to find the type is not kept, because CreateControl builds a new one.
			_fullName = null;
			_controlType = null;

			_type = fClassInstance.GetType();
			if (_type != null)
				_control = CreateControl(_type);

			// If the ImageType attribute is absent, the value stays 0.
			int imageType = 0;
			XmlNames.ReadInt32(controlNode, "ImageType", ref imageType);
			_imageType = (ImageTypes)imageType;

			if (_changeNotificationService != null)
				_changeNotificationService.OnComponentChanged(this, null, null, null);

			return true;
		}

		/// <summary>
		/// This method is internal.
		/// </summary>
		/// <remarks>This method is for internal use only. Do not use this method in code.</remarks>
		void IControlInternal.QuickSave(BinaryWriter writer)
		{
			// Only the first save for an ID records the object, so later saves with the same ID
			// cannot replace it.
			writer.Write(_currentInstanceID);
			if (!_identityMap.Contains(_currentInstanceID))
				_identityMap[_currentInstanceID] = _control;
			writer.Write((int)_imageType);
		}

		///<summary>
		///This method is internal.
		///</summary> 
		///<remarks>This method is for internal use only. Do not use this method in code.</remarks>
		void IControlInternal.QuickLoad(BinaryReader reader)
		{
			// Restores the object recorded for that ID; an ID that was never saved gives null from
			// the Hashtable.
			_currentInstanceID = reader.ReadInt32();
			_control = _identityMap[_currentInstanceID];
			_imageType = (ImageTypes)reader.ReadInt32();
		}

		#endregion
		#region ISupportInitialize
		/// <summary>
		/// Begins the initialization.
		/// </summary>
		public void BeginInit()
		{
			_initialized = false;
		}

		/// <summary>
		/// Signals object that initialization is complete.
		/// </summary>
		public void EndInit()
		{
			_initialized = true;
			// Retries resolution for names assigned during deserialization, using the same
			// fallback chain as ReadXml but without a designer site. On failure _type stays null
			// and the names are kept.
			if (_type == null && _fullName != null && _controlType != null)
			{
				Object fClassInstance = null;
				string name, version, publickey;
				// Parsed first so the last fallback has the bare name and the key token.
				ParseAssemblyName(_fullName, out name, out version, out publickey);
				try
				{
					fClassInstance = Assembly.Load(_fullName).CreateInstance(_controlType);
				}
				catch (Exception)
				{
					try
					{
						fClassInstance = AppDomain.CurrentDomain.Load(_fullName).CreateInstance(_controlType);
					}
					catch (Exception)
					{
						try
						{
							fClassInstance = Assembly.LoadWithPartialName(_fullName).CreateInstance(_controlType);
						}
						catch (Exception)
						{
							string publickeyValue = null;

							if (publickey != null && "NULL" != publickey)
							{
								publickeyValue = publickey;
							}

							try
							{
								fClassInstance = Assembly.Load(name + ", Version=0.0.0.0, Culture=neutral, PublicKeyToken=" + publickeyValue).CreateInstance(_controlType);
							}
							catch (Exception)
							{
							}
						}
					}
				}
				if (fClassInstance != null)
				{
					_type = fClassInstance.GetType();
					_control = CreateControl(_type);
				}
			}
		}
		#endregion
		#region ControlBase Properties
		/// <summary>
		/// This method is for internal use only. Do not use this method in code.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					// By clearing all references, it allows the GC to collect them.
					ArrayList objectForDispose = new ArrayList(_identityMap.Values) { _control };
					Array.ForEach(objectForDispose.ToArray(), DestroyControl);
					objectForDispose.Clear();
					_identityMap.Clear();
					_control = null;
				}

				base.Dispose(disposing);
				// Set after base disposal, so later calls do nothing.
				_disposed = true;
			}
		}
		#endregion
	}
}
