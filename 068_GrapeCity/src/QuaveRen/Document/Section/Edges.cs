using GrapeCity.QuaveRen.VisualStudio.Internal;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Xml;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Represents a structure that specifies all four
	/// sides of a rectangle.
	/// </summary>
	[EditorBrowsable( EditorBrowsableState.Never )]
	public class Edges : IDisposable, ICloneable
	{
		private float calculatedLeft;
		private float calculatedTop;
		private float calculatedRight;
		private float calculatedBottom;
		internal PropertyChangedEventHandler PropertyChanged;
		protected bool disposed;
		private NumericUnit left = new NumericUnit();
		private NumericUnit top = new NumericUnit();
		private NumericUnit right = new NumericUnit();
		private NumericUnit bottom = new NumericUnit();

		/// <summary>
		/// Initializes a new instance of the <see cref="Edges"/> class.
		/// </summary>
		public Edges()
		{
			// Edge changes are re-raised with this object as the sender, so listeners see an Edges
			// change rather than a NumericUnit change.
			left.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
			top.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
			right.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
			bottom.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
		}
		#region IDisposable Members

		/// <summary>
		/// The disposed flag makes a second call a no-op. Each edge is unhooked before it is
		/// disposed, so a disposed unit never forwards events to this object.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(!disposed)
				{
					if(left != null)
					{
						left.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
						left.Dispose();
						left = null;
					}
					if(top != null)
					{
						top.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
						top.Dispose();
						top = null;
					}
					if(right != null)
					{
						right.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
						right.Dispose();
						right = null;
					}
					if(bottom != null)
					{
						bottom.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
						bottom.Dispose();
						bottom = null;
					}
					disposed = true;
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Resolves each edge to a float against the container width and caches it in the
		/// Calculated* fields. Those fields keep their old values until this is called again.
		/// </summary>
		internal void CalculateValues( Graphics graphics, float containersWidth )
		{
			calculatedLeft = left.CalculateValue( graphics, containersWidth );
			calculatedTop = top.CalculateValue( graphics, containersWidth );
			calculatedRight = right.CalculateValue( graphics, containersWidth );
			calculatedBottom = bottom.CalculateValue( graphics, containersWidth );
		}
		#endregion

		internal float CalculatedLeft
		{
			get { return calculatedLeft; }
		}

		/// <summary>
		///		Gets or sets the left edge width.
		/// </summary>
		/// <value>
		///		An object representing the left edge width.
		/// </value>
		/// <remarks>
		/// Can be populated with a number and a units type from the
		/// <see cref="UnitType">enumerated values</see>.
		/// </remarks>
		public NumericUnit Left
		{
			get
			{
				return left;
			}
			set
			{
				// The comparison is by reference. Assigning a different instance moves this
				// object's forwarding handler onto the new unit and raises "Left".
				if(left != value)
				{
					if(left != null)
						left.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					left = value;
					if(left != null)
						left.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Left"));
				}
			}
		}

		internal float CalculatedTop
		{
			get { return calculatedTop; }
		}

		/// <summary>
		///		Gets or sets the top edge.
		/// </summary>
		/// <value>
		///		An object representing the top edge width.
		/// </value>
		/// <remarks>
		/// Can be populated with a number and a units type from the
		/// <see cref="UnitType">enumerated values</see>.
		/// </remarks>
		public NumericUnit Top
		{
			get
			{
				return top;
			}
			set
			{
				if(top != value)
				{
					if(top != null)
						top.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					top = value;
					if(top != null)
						top.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Top"));
				}
			}
		}
      
		internal float CalculatedRight
		{
			get { return calculatedRight; }
		}

		/// <summary>
		///		Gets or sets the right edge.
		/// </summary>
		/// <value>
		///		An object representing the right edge width.
		/// </value>
		/// <remarks>
		/// Can be populated with a number and a units type from the
		/// <see cref="UnitType">enumerated values</see>.
		/// </remarks>
		public NumericUnit Right
		{
			get
			{
				return right;
			}
			set
			{
				if(right != value)
				{
					if(right != null)
						right.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					right = value;
					if(right != null)
						right.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Right"));
				}
			}
		}

		internal float CalculatedBottom
		{
			get { return calculatedBottom; }
		}

		/// <summary>
		///		Gets or sets the bottom edge.
		/// </summary>
		/// <value>
		///		An object representing the bottom edge width.
		/// </value>
		/// <remarks>
		/// Can be populated with a number and a units type from the
		/// <see cref="UnitType">enumerated values</see>.
		/// </remarks>
		public NumericUnit Bottom
		{
			get
			{
				return bottom;
			}
			set
			{
				if(bottom != value)
				{
					if(bottom != null)
						bottom.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					bottom = value;
					if(bottom != null)
						bottom.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("Bottom"));
				}
			}
		}
      
		/// <summary>
		/// Gets or sets the combined value; each edge receives half of it.
		/// </summary>
		public float Value
		{
			get
			{
				// Reads only the left edge. After the setter runs, all four edges hold half, so a
				// setting of 0.2 stores 0.1 per edge and reads back as 0.2.
				return left.Value * 2f;
			}
			set
			{
				left.Value = value / 2f;
				top.Value = value / 2f;
				bottom.Value = value / 2f;
				right.Value = value / 2f;
			}
		}

		/// <summary>
		/// Gets or sets the unit type of all edges.
		/// </summary>
		public UnitType Type
		{
			get
			{
				// Reports only the left edge's unit. The edges can differ if they were set one at
				// a time.
				return this.Left.Type;
			}
			set
			{
				left.Type = value;
				top.Type = value;
				bottom.Type = value;
				right.Type = value;
			}
		}

		/// <summary>
		/// Writes the four edges in the fixed order left, top, right, bottom; Load reads them in
		/// the same order, so the two must change together or older files will misread.
		/// </summary>
		internal virtual void Save(BinaryWriter writer, short fileVersion)
		{
			left.Save(writer, fileVersion);
			top.Save(writer, fileVersion);
			right.Save(writer, fileVersion);
			bottom.Save(writer, fileVersion);
		}

		/// <summary>
		/// Reads the order Save writes. Each edge consumes its own bytes from the shared stream, so
		/// a mismatch shifts every later field.
		/// </summary>
		internal virtual void Load(BinaryReader reader, short fileVersion)
		{
			left.Load(reader, fileVersion);
			top.Load(reader, fileVersion);
			right.Load(reader, fileVersion);
			bottom.Load(reader, fileVersion);
		}

		/// <summary>
		/// Each edge is stored under the prefix plus the side name, so the prefix "Padding"
		/// produces "PaddingLeft", "PaddingTop" and so on. Always returns true.
		/// </summary>
		internal virtual bool WriteXml(XmlElement controlNode, string prefix)
		{
			left.WriteXml( prefix + "Left", controlNode );
			top.WriteXml( prefix + "Top", controlNode );
			right.WriteXml( prefix + "Right", controlNode );
			bottom.WriteXml( prefix+"Bottom", controlNode );
			return true;
		}

		/// <summary>
		/// Reads the same prefixed names WriteXml produces.
		/// </summary>
		internal virtual bool ReadXml(XmlNode controlNode, string prefix)
		{
			left.ReadXml( prefix + "Left", controlNode );
			top.ReadXml( prefix + "Top", controlNode );
			right.ReadXml( prefix + "Right", controlNode );
			bottom.ReadXml( prefix+"Bottom", controlNode );
			return true;
		}
		/// <summary>
		/// Passes the child's event args through unchanged, so the property name in them is the
		/// unit's own, not "Left" or "Top".
		/// </summary>
		private void PropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if(PropertyChanged != null)
				PropertyChanged(this,e);
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat("Left: {0} Top: {1} Right: {2} Bottom: {3}",left.ToString(),top.ToString(),right.ToString(),bottom.ToString());
			return sb.ToString();
		}

		/// <summary>
		/// Unit objects are cloned rather than shared, so later edits to the copy do not alter the
		/// source. The cached calculated values are copied as they stand.
		/// </summary>
		public object Clone()
		{
			Edges ndg = (Edges)MemberwiseClone();
			ndg.PropertyChanged = null;
			ndg.Left = (NumericUnit)left.Clone();
			ndg.Right = (NumericUnit)right.Clone();
			ndg.Top = (NumericUnit)top.Clone();
			ndg.Bottom = (NumericUnit)bottom.Clone();
			ndg.calculatedTop = calculatedTop;
			ndg.calculatedBottom = CalculatedBottom;
			ndg.calculatedLeft = calculatedLeft;
			ndg.calculatedRight = calculatedRight;
			return ndg;
		}
	}

	[EditorBrowsable( EditorBrowsableState.Never )]
	public class Padding : Edges
	{	
		/// <summary>
		/// Stores the edges as PaddingLeft, PaddingTop, PaddingRight and PaddingBottom attributes.
		/// </summary>
		internal bool WriteXml(XmlElement controlNode)
		{
			base.WriteXml( controlNode, "Padding" );
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			base.ReadXml( controlNode, "Padding" );
			return true;
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CellPadding : Padding
	{		//SameAsWholeTable property
		bool sameAsWholeTable = true;

		[System.ComponentModel.DefaultValue(true)]
		public bool SameAsWholeTable
		{
			get{return sameAsWholeTable;}
			set
			{
				if(sameAsWholeTable != value)
				{
					sameAsWholeTable = value;
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs("SameAsWholeTable"));
				}
			}
		}

		internal bool WriteXml( XmlElement controlNode )
		{
			base.WriteXml( controlNode );
			faw.WriteBoolAttr(controlNode, "SameAsWholeTable", sameAsWholeTable);
			return true;
		}

		internal bool ReadXml( XmlNode controlNode )
		{
			base.ReadXml( controlNode );
			faw.ReadBool( controlNode, "SameAsWholeTable", ref sameAsWholeTable );
			return true;
		}

		/// <summary>
		/// The flag follows the base edges, so a reader must load it with this type and not with a
		/// plain Padding.
		/// </summary>
		internal override void Save( BinaryWriter writer, short fileVersion )
		{
			base.Save( writer, fileVersion );
			writer.Write( sameAsWholeTable );
		}

		internal override void Load( BinaryReader reader, short fileVersion )
		{
			base.Load( reader, fileVersion );
			sameAsWholeTable = reader.ReadBoolean();
		}
	}

	[EditorBrowsable( EditorBrowsableState.Never )]
	public class Spacing : Edges
	{		public Spacing() : base()
		{
			Left.Value = 0;
			Left.Type = UnitType.Inches;
			Right.Value = 0;
			Right.Type = UnitType.Inches;
			Top.Value = 0;
			Top.Type = UnitType.Inches;
			Bottom.Value = 0;
			Bottom.Type = UnitType.Inches;
		}

		/// <summary>
		/// Stores the edges as SpacingLeft, SpacingTop, SpacingRight and SpacingBottom attributes.
		/// </summary>
		internal bool WriteXml( XmlElement controlNode )
		{
			base.WriteXml( controlNode, "Spacing" );
			return true;
		}

		internal bool ReadXml( XmlNode controlNode )
		{
			base.ReadXml( controlNode, "Spacing" );
			return true;
		}
	}
}
