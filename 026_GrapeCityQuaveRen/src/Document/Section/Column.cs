using System;
using System.ComponentModel;
using System.Drawing;
using System.Xml;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Summary description for TableColumn.
	/// </summary>
	/// <exclude/>
	[
		ToolboxItem(false), 
		EditorBrowsable(EditorBrowsableState.Never)
	]
	public class Column:IComponent, ISite
	{
		#region internal events
		internal PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region private member variables
		private BaseTable table;
		private string name="Column";
		private ColumnAttributes attributes;
		private bool shallowClone=false;
		#endregion

		#region IComponent Members
		[Browsable(false)]
		public event EventHandler Disposed;
		#endregion

		#region constructor
		public Column()
		{
			// Reading Attributes creates it, so a new column always starts with inch widths.
			Attributes.Width.Type = UnitType.Inches;
			Attributes.PropertyChanged += new PropertyChangedEventHandler(OnPropertyChanged);
		}
		#endregion

		#region Disposal

		public void Dispose()
		{			
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool disposed;
		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
				if(!disposed)
				{					
					if (attributes != null)
					{
						if (!shallowClone)
						{
							attributes.PropertyChanged -= new PropertyChangedEventHandler(OnPropertyChanged);
							attributes.Dispose();
						}
						// A shallow clone shares the attributes object with its source, so it only
						// drops its reference.
						attributes = null;
					}
					
					// Release managed resources.
					if(Disposed!=null) Disposed(this, EventArgs.Empty);

					disposed = true;
				}
		}
		#endregion

		#region IComponent Members

		/// <summary>
		/// Parent site of the column.
		/// </summary>
		[Browsable(false)]
		internal virtual System.ComponentModel.ISite ParentSite 
		{ 
			get 
			{
				return parentSite;
			}
			set
			{
				parentSite = value;
			}
		}
		
		/// <summary>
		/// The column acts as its own site; assigning a site does nothing.
		/// </summary>
		System.ComponentModel.ISite System.ComponentModel.IComponent.Site 
		{ 
			get 
			{
				return this;
			}
			set 
			{
			}
		}

		System.ComponentModel.IComponent System.ComponentModel.ISite.Component 
		{ 
			get 
			{
				return this;
			}
		}

		System.ComponentModel.IContainer System.ComponentModel.ISite.Container 
		{ 
			get 
			{
				if (parentSite == null)
					return null; 
				return parentSite.Container;
			}
		}

		bool System.ComponentModel.ISite.DesignMode 
		{
			get 
			{
				if (parentSite == null)
					return false; 
				return parentSite.DesignMode;
			}
		}

		string System.ComponentModel.ISite.Name 
		{
			get 
			{
				return name;
			}
			set 
			{
				name = value;
			}
		}

		object System.IServiceProvider.GetService(Type serviceType) 
		{
			if (parentSite == null)
				return null;

			return parentSite.GetService(serviceType);
		}
		#endregion

		// parent sight
		private System.ComponentModel.ISite parentSite;

		#region public methods
		/// <summary>
		/// Font of the table column
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Font), "Arial")]
		public System.Drawing.Font Font
		{
			get {return Attributes.Font;}
			set 
			{
				Attributes.Font = value;
			}
		}


		/// <summary>
		/// BackColor of the table column
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Color), "Transparent")]
		public System.Drawing.Color BackColor
		{
			get { return Attributes.BackColor; }
			set
			{
				Attributes.BackColor = value;
			}
		}

		/// <summary>
		/// Foreground color of the text in the text column
		/// </summary>
		[Category("Appearance"),DefaultValue(typeof(System.Drawing.Color), "Black")]
		public System.Drawing.Color ForeColor
		{
			get { return Attributes.ForeColor; }
			set
			{
				Attributes.ForeColor = value;
			}
		}

		/// <summary>
		/// Width of the table column. If the width is set to -1 then width controlled by Autofit Width property of the Table object.
		/// </summary>
		[Category("Layout"),DefaultValue(0.25f)]
		public float Width
		{ 
			get 
			{
				return Attributes.Width.Value;
			}
			set
			{
				// -1 switches the width to Auto; any other value is taken as inches.
				if (value == -1)
				{
					Attributes.Width.Type = UnitType.Auto;
					Attributes.Width.Value = -1;
				}
				else
				{
					Attributes.Width.Type = UnitType.Inches;
					Attributes.Width.Value = value;
				}
			}
		}

		/// <summary>
		/// Create a border around the table columns
		/// </summary>
		[Category("Appearance")]
		public Border Border
		{
			get { return Attributes.Border; }
			set
			{
				Attributes.Border = value;
			}
		}

		/// <summary>
		/// Write only property to set the appropriate report table.
		/// </summary>	
		internal BaseTable Table 
		{ 
			// Passes the table on only to attributes that already exist; attributes created later
			// copy it in the Attributes getter.
			set 
			{
				table=value;
				if (attributes != null)
					attributes.table = table;
			}
		}
		#endregion

		#region internal methods
		/// <summary>
		/// Attributes of the table column: Font, Color and width.
		/// </summary>
		[Browsable(false)]
		public ColumnAttributes Attributes
		{
			get 
			{
				if (attributes == null)
				{
					attributes = new ColumnAttributes();
					attributes.column = this;
					attributes.table = table;
				}
				return attributes;
			}
		}

		/// <summary>
		/// Save the TableColumn to a BinaryWriter.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="fileVersion"></param>
		internal void Save(BinaryWriter writer, short fileVersion)
		{
			Attributes.Save(writer, fileVersion);
		}

		/// <summary>
		/// Load the TableColumn from a BinaryReader.
		/// </summary>
		/// <param name="reader"></param>
		/// <param name="fileVersion"></param>
		internal void Load(BinaryReader reader, short fileVersion)
		{
			Attributes.Load(reader, fileVersion);
		}

		#region Persistence
		internal bool WriteXml(XmlElement rowNode)
		{
			Attributes.WriteXml(rowNode);
			return true;
		}

		internal bool ReadXml(XmlNode rowNode)
		{
			Attributes.ReadXml(rowNode);
			return true;
		}
		#endregion

		internal Column ShallowClone()
		{
			// The constructor's own attributes are replaced by the shared instance, so the clone's
			// handler is hooked to the discarded one.
			Column col = new Column();
			if (attributes != null)
				col.attributes = attributes;
			col.table = table;
			col.shallowClone=true;
			return col;
		}

		internal Column Clone()
		{
			Column col = new Column();
			if (attributes != null)
			{
				// The cloned attributes are wired to the copy and its table, so style changes on
				// the copy are passed on to table cells.
				col.attributes = attributes.Clone();
				col.attributes.column = col;
				col.attributes.table = table;
			}
			col.table = table;
			// Setting Width switches the type back to inches unless the value is -1, so the source
			// type is restored afterwards.
			col.Width = Width;
			col.Attributes.Width.Type = Attributes.Width.Type;
			return col;
		}
		#endregion

		#region private methods
		/// <summary>
		/// Left empty: column attribute changes do not pass on to the table.
		/// </summary>
		private void OnPropertyChanged(System.Object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Attribute events (font, color, etc.) are not needed at the table level,
			// so the layout is not cleared on any of these events.
		}
		#endregion
	}
}
