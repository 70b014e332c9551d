/*
 * Holds one table column's formatting through a lazily created ColumnAttributes object, and the
 * public properties read and write that object. The column is also its own ISite, and it passes
 * Container, DesignMode and service requests to an optional parent site. Binary and XML
 * persistence is passed straight to the attributes. ShallowClone shares the attributes object, and
 * the shallowClone flag keeps Dispose from disposing that shared object. Clone deep-copies the
 * attributes and rebinds them to the new column and table.
 */
using System;
using System.ComponentModel;
using GrapeCity.QuaveRen.VisualStudio.Internal;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a column.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class Column : IComponent, ISite
	{
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
		private string name = "Column";
		private BaseTable table;
		private ColumnAttributes attributes;
		/// <summary>
		/// True only for columns made by ShallowClone. For these, Dispose clears the shared
		/// attributes reference without unhooking or disposing it, so the source column keeps a
		/// working object.
		/// </summary>
		private bool shallowClone;
		private bool disposed;
		/// <summary>
		/// Backing delegate for the Disposed event. Dispose(bool) invokes it once, after the
		/// attributes have been released.
		/// </summary>
		private System.EventHandler disposedEvent;
		/// <summary>
		/// Source of the Container, DesignMode and GetService answers. When it is null these return
		/// null, false and null.
		/// </summary>
		private ISite parentSite;

		[Browsable(false)]
		public event System.EventHandler Disposed
		{
			add { this.disposedEvent = (System.EventHandler)System.Delegate.Combine(this.disposedEvent, value); }
			remove { this.disposedEvent = (System.EventHandler)System.Delegate.Remove(this.disposedEvent, value); }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Column"/> object.
		/// </summary>
		public Column()
		{
			// Reading Attributes here creates the attributes object at construction. Setting the
			// unit to Inches means a newly built column measures its width in inches until Width
			// is set to -1.
			this.Attributes.Width.Type = UnitType.Inches;
			this.Attributes.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		}

		public void Dispose()
		{
			this.Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Works only for an explicit dispose and only once. It releases owned attributes first,
		/// then raises Disposed, then sets the flag.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!disposing)
				return;
			if (disposed)
				return;

			if (attributes != null)
			{
				if (!shallowClone)
				{
					this.attributes.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
					this.attributes.Dispose();
				}
				// After this, any later read of Attributes builds a fresh ColumnAttributes,
				// because the getter recreates the object whenever the field is null.
				attributes = null;
			}

			if (this.disposedEvent != null)
				this.disposedEvent(this, System.EventArgs.Empty);

			disposed = true;
		}

		internal virtual ISite ParentSite
		{
			get { return this.parentSite; }
			set { this.parentSite = value; }
		}

		/// <summary>
		/// The column acts as its own site, so IComponent.Site returns this object and the Site
		/// setter ignores assignments.
		/// </summary>
		IComponent ISite.Component { get { return this; } }

		IContainer ISite.Container
		{
			get
			{
				if (this.parentSite != null)
					return this.parentSite.Container;
				return null;
			}
		}

		bool ISite.DesignMode
		{
			get
			{
				if (this.parentSite != null)
					return this.parentSite.DesignMode;
				return false;
			}
		}

		/// <summary>
		/// The name is stored locally, defaults to "Column", and is not taken from the parent site.
		/// </summary>
		string ISite.Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		object IServiceProvider.GetService(Type serviceType)
		{
			if (this.parentSite == null)
				return null;
			else
				return this.parentSite.GetService(serviceType);
		}

		ISite IComponent.Site
		{
			get { return this; }
			set { }
		}

		/// <summary>
		/// The font used to display an object's text.
		/// </summary>
		[Category("Appearance")]
		[DefaultValue(typeof(System.Drawing.Font), "Arial")]
		public System.Drawing.Font Font
		{
			set { Attributes.Font = value; }
			get { return Attributes.Font; }
		}

		/// <summary>
		/// The background color of the object.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		[Category("Appearance")]
		public System.Drawing.Color BackColor
		{
			set { Attributes.BackColor = value; }
			get { return Attributes.BackColor; }
		}

		/// <summary>
		/// The foreground color of the object.
		/// </summary>
		[DefaultValue(typeof(System.Drawing.Color), "Black")]
		[Category("Appearance")]
		public System.Drawing.Color ForeColor
		{
			set { Attributes.ForeColor = value; }
			get { return Attributes.ForeColor; }
		}

		/// <summary>
		/// The horizontal width of an object expressed in the current unit of measurement.
		/// </summary>
		[DefaultValue(0.25f)]
		[Category("Layout")]
		public float Width
		{
			set
			{
				// -1 marks an automatic width. Setting -1 gives type Auto with value -1, and
				// setting 1.5 gives Inches with value 1.5. The getter returns only the value, so
				// an Auto column reads back as -1.
				if (value == -1)
				{
					this.Attributes.Width.Type = UnitType.Auto;
					this.Attributes.Width.Value = -1;
				}
				else
				{
					this.Attributes.Width.Type = UnitType.Inches;
					this.Attributes.Width.Value = value;
				}
			}
			get { return Attributes.Width.Value; }
		}

		/// <summary>
		/// Sets the type of border for the object.
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			set { Attributes.Border = value; }
			get { return Attributes.Border; }
		}

		/// <summary>
		/// Write-only. It updates existing attributes at once, and attributes created later pick up
		/// the table in the Attributes getter.
		/// </summary>
		internal BaseTable Table
		{
			set
			{
				table = value;
				if (attributes != null)
					attributes.table = table;
			}
		}

		/// <summary>
		/// Gets reference to the column attributes (<see cref="ColumnAttributes"/>).
		/// </summary>
		[Browsable(false)]
		public ColumnAttributes Attributes
		{
			get
			{
				if (attributes == null)
				{
					// Lazy creation wires the column and table back-references, which
					// ColumnAttributes needs to push colours and fonts to table cells.
					this.attributes = new ColumnAttributes();
					this.attributes.column = this;
					this.attributes.table = table;
				}
				return attributes;
			}
		}

		/// <summary>
		/// The column writes nothing of its own, so the binary layout is entirely that of
		/// ColumnAttributes.Save, and Load must mirror it.
		/// </summary>
		internal void Save(System.IO.BinaryWriter writer, short fileVersion)
		{
			Attributes.Save(writer, fileVersion);

		}

		internal void Load(System.IO.BinaryReader reader, short fileVersion)
		{
			Attributes.Load(reader, fileVersion);
		}

		/// <summary>
		/// Writes the attributes onto the supplied element itself, not a child element, and always
		/// returns true.
		/// </summary>
		internal bool WriteXml(System.Xml.XmlElement rowNode)
		{
			Attributes.WriteXml(rowNode);
			return true;
		}

		internal bool ReadXml(System.Xml.XmlNode rowNode)
		{
			Attributes.ReadXml(rowNode);
			return true;
		}

		/// <summary>
		/// The clone shares the source's attributes object, whose column back-reference still
		/// points to the source column.
		/// </summary>
		internal Column ShallowClone()
		{
			Column col = new Column();
			if (attributes != null)
			{
				col.attributes = attributes;
			}
			col.table = table;
			col.shallowClone = true;
			return col;
		}

		internal Column Clone()
		{
			// The attributes copy is bound to the new column and the same table, so colour and
			// font changes on it reach only the clone's cells.
			Column col = new Column();
			if (attributes != null)
			{
				col.attributes = attributes.Clone();
				col.attributes.column = col;
				col.attributes.table = table;
			}
			col.table = table;
			// Setting Width after the copy resets the unit type to Inches, or to Auto for -1,
			// so the source unit type is restored afterwards.
			col.Width = this.Width;
			col.Attributes.Width.Type = this.Attributes.Width.Type;
			return col;
		}

		private void OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
		}
	}
}
