using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Xml;
using GrapeCity.QuaveRen.Controls.Design;
using GrapeCity.QuaveRen.Document.Drawing;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Internal;
using GrapeCity.QuaveRen.Rendering;
using Size = System.Drawing.Size;
using Font = GrapeCity.QuaveRen.Document.Drawing.Font;

namespace GrapeCity.QuaveRen.SectionReportModel
{
	/// <summary>
	/// Custom Control
	/// </summary>
	[DescriptionResource("Desc_CustomControl")]
	[ResourceDisplayName("CustomControlDisplayName")]
	public sealed class CustomControl : ARControl, IPersistControl, IControlInternal, ISupportInitialize
	{
		private bool _isDerivedFromARControl;
		private readonly IDictionary<int, object> _identityMap = new Dictionary<int, object>();
		private int _instanceCounter;
		private int _currentInstanceID;
		private ImageTypes _imageType;
		private bool _initialized = true;
		private bool _disposed;
		private Type _type;
		private string _fullName;
		private string _controlType;
		private object _control;

		/// <summary>
		/// Initialize a new instance of the Custom control using the specified type.
		/// </summary>
		/// <param name="type">Type for the new instance.</param>
		public CustomControl(Type type)
			: this()
		{
			this._type = type;
			if (this._type == null)
				return;

			this._control = CreateControl(this._type);
			this._isDerivedFromARControl = this._type.IsSubclassOf(typeof(ARControl));
		}

		/// <summary>
		/// Creates a new instance of the Custom class.
		/// </summary>
		public CustomControl()
		{
			m_size = new SizeF(2, 1.5f);
		}

		#region properties

		#region ISerializable

		/// <summary>
		/// Gets or sets the type of the hosted control.
		/// </summary>
		public Type Type
		{
			get => _type;
			set
			{
				_type = value;
				if (_type == null)
					return;
				_control = CreateControl(_type);
				_isDerivedFromARControl = _type.IsSubclassOf(typeof(ARControl));
			}
		}

		/// <summary>
		/// Gets or sets the name of the type which is used to initialize the Control object of the element.
		/// </summary>
		/// <value>The name of the type to use for initialize Control. The default is an empty string ("").</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string TypeName
		{
			get { return _controlType; }
			set
			{
				if (_controlType == value)
					return;
				_controlType = value;
			}
		}

		/// <summary>
		/// Indicates whether the type name should be persisted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeTypeName()
		{
			return _type == null && _controlType != null;
		}

		/// <summary>
		/// Gets or sets the assembly name of the type specified in the TypeName property.
		/// </summary>
		/// <value>The Assembly name for the type defined by the TypeName property. The default is an empty string ("").</value>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string TypeAssemblyName
		{
			get { return _fullName; }
			set
			{
				if (_fullName == value)
					return;
				_fullName = value;
			}
		}

		/// <summary>
		/// Indicates whether the type assembly name should be persisted.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public bool ShouldSerializeTypeAssemblyName()
		{
			return _type == null && _fullName != null;
		}

		/// <summary>
		/// Gets an object of the ARControl type or the Control type that is instantiated
		/// for the type specified in the Type property or TypeName and TypeAssemblyName properties.
		/// </summary>
		/// <value>
		/// The control used by the Custom control element.
		/// </value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Category("Data"), Browsable(false), DescriptionResource("Desc_CustomControl_Control")]
		public object Control => _control;

		/// <summary>
		///	Gets or sets the control rendering mode
		/// </summary>
		[DefaultValue(typeof(ImageTypes), "Metafile")]
		public ImageTypes ImageType
		{
			get
			{
				return _imageType;
			}
			set
			{
				if (_imageType == value)
					return;
				_imageType = value;
			}
		}
		#endregion
		#endregion

		#region Implementation
		void IControlInternal.NewIdentity(int cookie)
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

			_currentInstanceID = ++_instanceCounter;
		}

		private object CreateControl(Type type)
		{
			try
			{
				return SectionReport.WinFormsService?.CreateControl(type, Size);
			}
			catch (Exception)
			{
			}
			return null;
		}

		internal override void InternalSizeChanged()
		{
			base.InternalSizeChanged();
			if (_control == null)
				return;
			if (_isDerivedFromARControl)
				((ARControl) _control).Size = Size;
			else
			{
				SetProperty(
					_control,
					"Size",
					new Size((int) (Size.Width*96), (int) (Size.Height*96)));
			}
		}


		/// <summary>
		/// SetProperty set the specified property of an object.
		/// </summary>
		/// <param name="obj"> The object whose property is to be set</param>
		/// <param name="propertyName"> The name of the property to be set</param>
		/// <param name="val"> The new value for the property</param>
		public static void SetProperty(object obj, string propertyName, object val)
		{
			try
			{
				PropertyInfo myPropInfo = null;
				myPropInfo = obj.GetType().GetProperty(propertyName);
				if (myPropInfo != null)
					myPropInfo.SetValue(obj, val);
			}
			catch (Exception)
			{
			}
		}

		private static void ParseAssemblyName(string asmName, out string name, out string version, out string publickey)
		{
			publickey = "";
			version = "";
			var pos = asmName.IndexOf(",");
			if (pos == -1)
			{
				name = asmName;
				return;
			}
			name = asmName.Substring(0, pos);
			var type = asmName.Substring(pos + 1);
			pos = type.IndexOf("Version");
			if (pos == -1)
				return;
			version = type.Substring(pos + 7);
			pos = version.IndexOf("=");
			version = version.Substring(pos + 1);
			pos = version.IndexOf(",");
			if (pos == -1)
			{
				version = version.Trim();
				return;
			}
			version = version.Substring(0, pos).Trim();
			pos = type.IndexOf("PublicKeyToken");
			if (pos != -1)
			{
				publickey = type.Substring(pos + 14);
				pos = publickey.IndexOf("=");
				publickey = publickey.Substring(pos + 1);

				pos = publickey.IndexOf(",");
				if (pos != -1)
					publickey = publickey.Substring(0, pos);

				publickey = publickey.Trim().ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			}
		}

		#region Control implementation
		protected override ControlType ControlType => ControlType.Custom;
		#endregion

		void IControlInternal.Render(DrawCanvas page, PointF pageOffset, float startPos, float endPos)
		{
			if (_control == null)
				return;
			if (_isDerivedFromARControl)
				((IControlInternal) _control).Render(page, pageOffset, startPos, endPos);
			else if (SectionReport.CustomControlRenderer != null)
			{
				try
				{
					SectionReport.CustomControlRenderer.Render(page, this, pageOffset, startPos, endPos, ControlAttributeWriter.IsFullTrust);
				}
				catch (Exception exc)
				{
					var rect = new RectangleF(m_location, m_size);
					rect.Offset(pageOffset);
					page.CharacterSpacing = 0;
					page.LineSpacing = 0;
					page.TextAngle = 0;
					page.TextRenderHint = TextRenderHint.SystemDefault;
					page.VerticalTextAlignment = VerticalTextAlignment.Top;
					page.VerticalText = false;
					page.RightToLeft = false;
					page.WrapMode = WrapMode.Word;
					page.TextAlignment = TextAlignment.Left;
					page.BackColor = Color.White;
					page.FillRect(rect);
					page.Font = new Font("Arial", 10);
					page.ForeColor = Color.Black;
					page.DrawText(exc.Message + "\n\r" + exc.StackTrace, rect);
				}
			}
		}


		#region ISerializable
		/// <summary>
		/// Saves the control to an XML element
		/// </summary>
		protected override bool WriteXml(XmlElement controlNode)
		{
			ControlAttributeWriter.WriteStringAttr(controlNode, "Type", "AR.CustomControl");
			if (!base.WriteXml(controlNode))
				return false;
			if (_controlType != null)
				ControlAttributeWriter.WriteStringAttr(controlNode, "ControlType", _controlType);
			else if (_type != null)
				ControlAttributeWriter.WriteStringAttr(controlNode, "ControlType", _type.FullName);
			if (_fullName != null)
				ControlAttributeWriter.WriteStringAttr(controlNode, "Assembly", _fullName);
			else if (_type != null)
				ControlAttributeWriter.WriteStringAttr(controlNode, "Assembly", _type.Assembly.FullName);

			ControlAttributeWriter.WriteI4Attr(controlNode, "ImageType", (int)_imageType);
			return true;
		}

		bool IPersistControl.ReadXml(XmlNode controlNode)
		{
			if (!ReadXml(controlNode))
			{
				RaiseOnComponentChanged();
				return false;
			}
			string controlTypeName = null;
			AttributeReader.ReadString(controlNode, "ControlType", ref controlTypeName);
			if (controlTypeName == null)
			{
				RaiseOnComponentChanged();
				return false;
			}
			string assemblyName = null;
			AttributeReader.ReadString(controlNode, "Assembly", ref assemblyName);
			if (assemblyName == null)
			{
				RaiseOnComponentChanged();
				return false;
			}
			object obj = null;
			try
			{
				obj = Assembly.Load(assemblyName).CreateInstance(controlTypeName);
			}
			catch (Exception exc)
			{
				Console.Write(exc.ToString());
				try
				{
					obj = AppDomain.CurrentDomain.Load(assemblyName).CreateInstance(controlTypeName);
				}
				catch (Exception exc1)
				{
					Console.Write(exc1.ToString());
					try
					{
						obj = Assembly.LoadWithPartialName(assemblyName).CreateInstance(controlTypeName);
					}
					catch (Exception exc2)
					{
						Console.Write(exc2.ToString());
					}
				}
			}
			if (obj != null)
			{
				_fullName = null;
				_controlType = null;
				_type = obj.GetType();
				if (_type != null)
					_control = CreateControl(_type);
				var val = 0;
				AttributeReader.ReadInt32(controlNode, "ImageType", ref val);
				_imageType = (ImageTypes)val;
				RaiseOnComponentChanged();
				return true;
			}
			_fullName = assemblyName;
			_controlType = controlTypeName;
			RaiseOnComponentChanged();
			return true;
		}
		#endregion

		#region QuickSerialization
		void IControlInternal.QuickSave(BinaryWriter writer)
		{
			writer.Write(_currentInstanceID);
			if (!_identityMap.ContainsKey(_currentInstanceID))
				_identityMap[_currentInstanceID] = _control;
			writer.Write((int) _imageType);
		}

		void IControlInternal.QuickLoad(BinaryReader reader)
		{
			_currentInstanceID = reader.ReadInt32();
			_identityMap.TryGetValue(_currentInstanceID, out _control);
			_imageType = (ImageTypes) reader.ReadInt32();
		}
		#endregion

		/// <summary>
		/// Signals the object that initialization is starting.
		/// </summary>
		public void BeginInit()
		{
			_initialized = false;
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		public void EndInit()
		{
			_initialized = true;
			if (_type == null && _fullName != null && _controlType != null)
			{
				ParseAssemblyName(_fullName, out var name, out var version, out var publickey);
				object obj;
				//try loading from the bin dir
				try
				{
					Assembly.GetExecutingAssembly();
					obj = Assembly.Load(_fullName).CreateInstance(_controlType);
				}
				catch (Exception)
				{
					//it must be in the GAC
					try
					{
						obj = AppDomain.CurrentDomain.Load(_fullName).CreateInstance(_controlType);
					}
					catch (Exception )
					{
						try
						{
							obj = Assembly.LoadWithPartialName(_fullName).CreateInstance(_controlType);
						}
						catch (Exception )
						{
							obj = null;
						}
					}
				}
				if (obj != null)
				{
					_type = obj.GetType();
					_control = CreateControl(_type);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				if (disposing)
				{
					var controls = new HashSet<object>(_identityMap.Values);
					controls.Add(_control);
					if (SectionReport.WinFormsService != null)
						Array.ForEach(controls.ToArray(), SectionReport.WinFormsService.DestroyControl);
					_identityMap.Clear();
					_control = null;
				}
				base.Dispose(disposing);
			}
			_disposed = true;
		}
		#endregion
	}
}
