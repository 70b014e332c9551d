using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Globalization;
using GrapeCity.QuaveRen.Controls.Design;

namespace GrapeCity.QuaveRen.Data
{
	#region interface

	/// <summary>
	/// Represents a column returned by a <see cref="DataLayer"/>.
	/// </summary>
	[Designer("GrapeCity.QuaveRen.Design.ArDesigner.Designers.FieldDesigner, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(IDesigner))]
	[ToolboxItem(false)]
	public class Field : IPersistControl, IComponent, IDisposable
	{
		#region public members

		/// <summary>
		/// Creates a new Field.  Field objects are created by the framework, they are not created defaultly.
		/// </summary>
		public Field()
		{
			dataLayer = null;
			// A cookie of -2 marks a field created without a data layer, whose value is stored and
			// converted locally.
			cookie = -2;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Field" /> class.
		/// </summary>
		/// <param name="dataLayer">The data layer.</param>
		/// <param name="name">The name.</param>
		internal Field(DataLayer dataLayer, string name)
		{
			this.OnFieldRename(name);
			this.dataLayer = dataLayer;
			// A cookie of -1 marks a bound field whose column is not yet resolved, so Value
			// returns the cached value without querying the data layer.
			cookie = -1;
		}

		#endregion

		#region IComponent

		ISite System.ComponentModel.IComponent.Site
		{
			get
			{
				return site;
			}
			set
			{
				// The old site's subscription is removed first so a field moved between sites
				// never listens to two designers.
				UnsubscribleRenameEvent(site);
				site = value;
				if (site != null)
				{
					if (site.Name != null)
						OnFieldRename(site.Name);
					SubscribleRenameEvent(site);
				}
			}
		}

		private void SubscribleRenameEvent(System.IServiceProvider provider)
		{
			if (provider == null)
			{
				return;
			}

			IComponentChangeService service = provider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (service == null)
			{
				return;
			}

			service.ComponentRename += new ComponentRenameEventHandler(FieldRenameListener);
		}

		private void UnsubscribleRenameEvent(System.IServiceProvider provider)
		{
			if (provider == null)
			{
				return;
			}

			IComponentChangeService service = provider.GetService(typeof(IComponentChangeService)) as IComponentChangeService;
			if (service == null)
			{
				return;
			}

			// Removal works because delegates to the same instance method compare equal.
			service.ComponentRename -= new ComponentRenameEventHandler(FieldRenameListener);
		}

		private void FieldRenameListener(object sender, ComponentRenameEventArgs e)
		{
			// The rename service reports every component, so only renames of this field are
			// applied.
			if (e.Component == this)
			{
				this.OnFieldRename(e.NewName);
			}
		}

		private void OnFieldRename(string newName)
		{
			// The collection is keyed by trimmed name, so the previous trimmed name is passed to
			// update its entry.
			string preName = trimmedName;
			name = newName;
			// A null name throws here.
			trimmedName = name.Trim();

			if (fieldCollection != null)
			{
				fieldCollection.ApplyNewFieldName(preName, trimmedName);
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		/// Raised when this object is disposed.
		/// </summary>
		[Browsable(false)]
		public event EventHandler Disposed;

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <seealso cref="IDisposable" />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// System.Object dispose handler
		/// </summary>
		/// <param name="bdisposing"></param>
		protected virtual void Dispose(bool bdisposing)
		{
			if (!disposed)
			{
				UnsubscribleRenameEvent(site);
				dataLayer = null;
				if (Disposed != null)
				{
					Disposed(this, EventArgs.Empty);
				}
			}

			// Set outside the check so repeated calls do nothing and Disposed is raised only once.
			disposed = true;
		}
		#endregion

		#region properties

		/// <summary>
		/// Gets or sets the column name.
		/// </summary>
		/// <value>The name of the column.</value>
		[Browsable(false)]
		public string Name
		{
			get
			{
				return name;
			}
			set
			{
				if (name != value)
				{
					if (site != null)
					{
						// Names must be unique among all sited components in the container, not
						// only among fields.
						foreach (IComponent component in site.Container.Components)
						{
							if (component != this && component.Site != null && component.Site.Name == value)
							{
								throw new ReportException("Invalid Field Name: " + value + ".  Report component already exists with that name.");
							}
						}
					}
					OnFieldRename(value);
					// The site is renamed after the field so the resulting rename event finds the
					// name already applied.
					if (site != null && site.Name != name)
					{
						site.Name = name;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the value of the field.
		/// </summary>
		/// <value>The value of the field.</value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				if (cookie == -2)
				{
					return value;
				}

				// Bound values are fetched once and kept until valueCached is cleared elsewhere.
				if (!valueCached)
				{
					if (cookie != -1)
					{
						value = dataLayer.GetFieldValue(cookie);
					}
					valueCached = true;
				}
				return value;
			}
			set
			{
				if (cookie == -2)
				{
					valueCached = true;
					// Null and DBNull are replaced with DefaultValue converted to FieldType.
					if (value == null || value is DBNull)
					{
						this.value = SetValue(DefaultValue);
					}
					else
					{
						this.value = SetValue(value);
					}
				}
				else
				{
					valueCached = true;
					// Values for bound fields are cached as given, with no type conversion.
					this.value = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the tag.
		/// </summary>
		/// <value>The tag.</value>
		[Browsable(false)]
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}

		/// <summary>
		/// Gets or sets the formula.
		/// </summary>
		/// <value>The formula.</value>
		public string Formula
		{
			get
			{
				return formula;
			}
			set
			{
				formula = value;
			}
		}

		/// <summary>
		/// Gets or sets the type of the field.
		/// </summary>
		/// <value>The type of the field.</value>
		/// <remarks>This is used by some providers to request a conversion from the database values.  Values will always be converted into DateTime, string, Decimal, etc.  However, when field types are developer specified, the runtime will attempt to convert the value to that specific type.  If the conversion fails, the originating field's value will be used.</remarks>
		public FieldTypeEnum FieldType
		{
			get
			{
				return fieldType;
			}
			set
			{
				fieldType = value;
			}
		}

		/// <summary>
		/// Gets or sets the default value.
		/// </summary>
		/// <value>The default value.</value>
		/// <remarks>The default value is assigned when the expression can not be resolved.</remarks>
		public string DefaultValue
		{
			get
			{
				return this.defaultValue;
			}
			set
			{
				this.defaultValue = value;
			}
		}

		/// <summary>
		/// Converts the name of the field to a string.
		/// </summary>
		/// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
		public override string ToString()
		{
			return string.Format("Name: {0}, FieldValue {1}, FieldType {2}, DefaultValue {3}", this.name, this.formula, this.fieldType, this.defaultValue);
		}
		#endregion

		#region Internal functions
		/// <summary>
		/// Writes out the Field's parameters to a XML element
		/// </summary>
		/// <param name="controlNode">XmlNode to write to</param>
		/// <returns>Code downlevel reader can process</returns>
		public bool WriteXml(System.Xml.XmlElement controlNode)
		{
			/* All types are requried to have a name */
			ARUtils.WriteStringAttr(controlNode, "Name", this.name);

			if (this.formula != null && this.formula.Length != 0)
			{
				ARUtils.WriteStringAttr(controlNode, "Formula", this.formula);
			}

			// FieldType is always written, even when it is None.
			ARUtils.WriteStringAttr(controlNode, "FieldType", this.fieldType.ToString());

			if (this.defaultValue != null && this.defaultValue.Length != 0)
			{
				ARUtils.WriteStringAttr(controlNode, "DefaultValue", this.defaultValue);
			}

			return true;
		}

		/// <summary>
		/// Reads parameters from an XML document into the field
		/// </summary>
		/// <param name="controlNode">XmlNode to read from</param>
		/// <returns>True if parameters were read, otherwise false</returns>
		public bool ReadXml(System.Xml.XmlNode controlNode)
		{
			System.Xml.XmlNode attrNode = controlNode.Attributes.GetNamedItem("Name");
			if (attrNode == null)
			{
				return false;
			}
			this.name = attrNode.Value;
			// Reading sets the name directly, bypassing the collection update and designer checks
			// done by OnFieldRename.
			this.trimmedName = name.Trim();

			attrNode = controlNode.Attributes.GetNamedItem("Formula");
			if (attrNode != null)
			{
				this.formula = attrNode.Value;
			}

			attrNode = controlNode.Attributes.GetNamedItem("FieldType");
			if (attrNode != null)
			{
				this.fieldType = GetFieldTypeEnumFromString(attrNode.Value);
			}

			attrNode = controlNode.Attributes.GetNamedItem("DefaultValue");
			if (attrNode != null)
			{
				this.defaultValue = attrNode.Value;
			}
			return true;

		}

		internal FieldTypeEnum GetFieldTypeEnumFromString(string val)
		{
			// Names are matched case-insensitively; unknown names map to None.
			val = val.ToLower(CultureInfo.InvariantCulture);

			switch (val)
			{
				case "none":
					return FieldTypeEnum.None;
				case "string":
					return FieldTypeEnum.String;
				case "date":
					return FieldTypeEnum.Date;
				case "int":
				case "int32":
					return FieldTypeEnum.Int32;
				case "float":
					return FieldTypeEnum.Float;
				case "double":
					return FieldTypeEnum.Double;
				case "boolean":
					return FieldTypeEnum.Boolean;
				default:
					return FieldTypeEnum.None;
			}
		}

		internal object SetValue(object value)
		{
			if (value == null)
				return null;

			string valueString = String.Empty;
			try
			{
				// Formatting with the invariant culture keeps parsing below culture-independent,
				// e.g. 1.5 stays "1.5" rather than "1,5".
				valueString = String.Format(CultureInfo.InvariantCulture, "{0}", value);
			}
			catch (Exception)
			{
				valueString = value.ToString();
			}

			switch (this.FieldType)
			{
				case FieldTypeEnum.None:
					return value;
				case FieldTypeEnum.String:
					return value.ToString();
				case FieldTypeEnum.Date:
					try
					{
						return DateTime.Parse(valueString, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						// A failed conversion returns DefaultValue as a string, not as the
						// requested type.
						return DefaultValue;
					}
				case FieldTypeEnum.Int32:
					try
					{
						return Int32.Parse(valueString, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						return DefaultValue;
					}
				case FieldTypeEnum.Float:
					try
					{
						return Single.Parse(valueString, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						return DefaultValue;
					}
				case FieldTypeEnum.Double:
					try
					{
						return Double.Parse(valueString, CultureInfo.InvariantCulture);
					}
					catch (Exception)
					{
						return DefaultValue;
					}
				case FieldTypeEnum.Boolean:
					try
					{
						// Boolean parses the culture-dependent ToString text, accepting only
						// "True" or "False" in any casing.
						return Boolean.Parse(value.ToString());
					}
					catch (Exception)
					{
						return DefaultValue;
					}
				default:
					return DefaultValue;
			}
		}

		#endregion

		#region private members

		/// <summary>
		/// Field ID.
		/// </summary>
		internal int cookie;

		/// <summary>
		/// Field name.
		/// </summary>
		internal string name;

		/// <summary>
		/// Field name with all leading and trailing white-space characters removed.
		/// </summary>
		internal string trimmedName;

		/// <summary>
		/// Field collection.
		/// </summary>
		internal FieldCollection fieldCollection;

		/// <summary>
		/// Mounts to the given control container (implements the IComponent interface).
		/// </summary>
		private System.ComponentModel.ISite site;

		/// <summary>
		/// Data layer associated with field.
		/// </summary>
		private DataLayer dataLayer;

		/// <summary>
		/// True if the component has been disposed, false otherwise.
		/// </summary>
		private bool disposed;

		/// <summary>
		/// Value of the field.
		/// </summary>
		private object value;

		/// <summary>
		/// A buddy object for the field.
		/// </summary>
		/// <remarks>The value of the tag is <b>not</b> persisted.</remarks>
		private object tag;

		/// <summary>
		/// Device specific caching state.  All data is retrieved from the DataLayer in a batch.  We'll cache that result in a param.
		/// </summary>
		internal bool valueCached;

		/// <summary>
		/// The formula for the field.
		/// </summary>
		private string formula;

		/// <summary>
		/// The expression in string form.
		/// </summary>
		internal string expressionString;

		/// <summary>
		/// The type of the field.
		/// </summary>
		private FieldTypeEnum fieldType;

		/// <summary>
		/// The field's default value.
		/// </summary>
		private string defaultValue;

		#endregion
	}
	#endregion
}
