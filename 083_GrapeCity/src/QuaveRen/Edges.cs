/*
 * Holds four NumericUnit measurements for the left, top, right and bottom sides of a box. Any
 * change inside one of them is re-raised through this object's PropertyChanged. CalculateValues
 * resolves each side to a float against a Graphics and a container width, and the results are kept
 * for the Calculated properties. Binary and XML persistence visit the sides in the fixed order
 * left, top, right, bottom, and subclasses add their own data after the sides. Clone gives the
 * copy its own edge instances and no subscribers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;

using DataDynamics.PageBuilder;

using DataDynamics.Utility;

namespace GrapeCity.QuaveRen
{
	[TypeConverter("DataDynamics.QuaveRen.EdgesConverter, QuaveRen.Design")]
	public class Edges : IDisposable, ICloneable
	{
		/// <summary>
		/// Each side starts as a fresh NumericUnit, so the constructor can hook its forwarding
		/// handler without null checks.
		/// </summary>
		private NumericUnit left = new NumericUnit();

		private NumericUnit top = new NumericUnit();

		private NumericUnit right = new NumericUnit();

		private NumericUnit bottom = new NumericUnit();

		/// <summary>
		/// These hold the last CalculateValues results. They stay 0 until that method runs and are
		/// not refreshed when an edge changes afterwards.
		/// </summary>
		private float calculatedLeft;
		private float calculatedTop;
		private float calculatedRight;
		private float calculatedBottom;
		
		/// <summary>
		/// A plain delegate field rather than an event, so Clone can reset it to null on the copy.
		/// </summary>
		internal PropertyChangedEventHandler PropertyChanged;

		public Edges()
		{
			left.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
			top.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
			right.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
			bottom.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
		}
	
#region IDisposable Members

		protected bool disposed = false;

		/// <summary>
		/// Does its work only when disposing is true and the object was not disposed before, so
		/// repeated calls do nothing. Each side is unhooked, disposed and set to null. After that,
		/// Value, Type, Save, Load and the XML methods would dereference null fields.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if(disposing && !disposed)
			{
				if(this.left != null)
				{
					left.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					left.Dispose();
					left = null;
				}

				if(this.top != null)
				{
					top.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					top.Dispose();
					top = null;
				}

				if(this.right != null)
				{
					right.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					right.Dispose();
					right = null;
				}

				if(this.bottom != null)
				{
					bottom.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					bottom.Dispose();
					bottom = null;
				}

				this.disposed = true;
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

#endregion

		/// <summary>
		/// Each side, top and bottom included, is resolved against the same containersWidth. Call
		/// this before reading CalculatedLeft and the other Calculated properties.
		/// </summary>
		internal void CalculateValues(Graphics graphics, float containersWidth)
		{
			calculatedLeft = left.CalculateValue(graphics, containersWidth);
			calculatedTop = top.CalculateValue(graphics, containersWidth);
			calculatedRight = right.CalculateValue(graphics, containersWidth);
			calculatedBottom = bottom.CalculateValue(graphics, containersWidth);
		}

		internal float CalculatedLeft
		{
			get { return calculatedLeft; }
		}

		public NumericUnit Left
		{
			get { return left; }
			set 
			{ 
				// The event fires only when a different instance is assigned. The handler moves
				// from the old instance to the new one, so later changes made inside the new
				// edge are forwarded.
				if(left != value)
				{
					if(left != null) left.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					left = value;
					if(left != null) left.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(this.PropertyChanged  != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("Left"));
				}
			}
		}

		internal float CalculatedTop
		{
			get { return calculatedTop; }
		}

		public NumericUnit Top
		{
			get { return top; }
			set 
			{
				// Follows the same reassignment rule as Left. A null value is accepted and leaves
				// this side without a handler.
				if(top != value)
				{
					if(top != null) top.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					top = value;
					if(top != null) top.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(this.PropertyChanged  != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("Top"));
				}
			}
		}

		internal float CalculatedRight
		{
			get { return calculatedRight; }
		}

		public NumericUnit Right
		{
			get { return right; }
			set 
			{
				if(right != value)
				{
					if(right != null) right.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					right = value;
					if(right != null) right.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(this.PropertyChanged  != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("Right"));
				}
			}
		}

		internal float CalculatedBottom
		{
			get { return calculatedBottom; }
		}

		public NumericUnit Bottom
		{
			get { return bottom; }
			set 
			{
				if(bottom != value)
				{
					if(bottom != null) bottom.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					bottom = value;
					if(bottom != null) bottom.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if(this.PropertyChanged  != null)
						this.PropertyChanged(this, new PropertyChangedEventArgs("Bottom"));
				}
			}
		}

		/// <summary>
		/// The getter reads only the left side and doubles it, while the setter halves the value
		/// onto all four sides. For example, setting 10 gives each side 5, and reading then returns
		/// 10 only while Left still holds 5.
		/// </summary>
		public float Value
		{
			get { return (left.Value*2);}
			set 
			{
				left.Value = value/2;
				top.Value = value/2;
				bottom.Value = value/2;
				right.Value = value/2;
			}
		}

		/// <summary>
		/// Type of the padding.
		/// </summary>
		internal UnitType Type
		{
			// Reads only Left's type, but the setter applies the type to all four sides. A mixed
			// set of types therefore reports only the left one.
			get {return Left.Type;}
			set 
			{
				left.Type = value;
				top.Type = value;
				bottom.Type = value;
				right.Type = value;
			}
		}

		/// <summary>
		/// Writes the sides in order left, top, right, bottom. Load reads them in the same order,
		/// and subclass overrides append their data after this.
		/// </summary>
		internal virtual void Save(BinaryWriter writer, short fileVersion)
		{
			left.Save(writer, fileVersion);
			top.Save(writer, fileVersion);
			right.Save(writer, fileVersion);
			bottom.Save(writer, fileVersion);
		}

		internal virtual void Load(BinaryReader reader, short fileVersion)
		{
			left.Load(reader, fileVersion);
			top.Load(reader, fileVersion);
			right.Load(reader, fileVersion);
			bottom.Load(reader, fileVersion);	
		}

		/// <summary>
		/// Each side is written under the prefix plus its side name. With the prefix "Padding", for
		/// example, the names are PaddingLeft, PaddingTop, PaddingRight and PaddingBottom. ReadXml
		/// must use the same prefix.
		/// </summary>
		internal virtual bool WriteXml(XmlElement controlNode, string prefix)
		{
			this.left.WriteXml(prefix + "Left", controlNode);
			this.top.WriteXml(prefix + "Top", controlNode);
			this.right.WriteXml(prefix + "Right", controlNode);
			this.bottom.WriteXml(prefix + "Bottom", controlNode);

			return true;
		}

		internal virtual bool ReadXml(XmlNode controlNode, string prefix)
		{
			this.left.ReadXml(prefix + "Left", controlNode);
			this.top.ReadXml(prefix + "Top", controlNode);
			this.right.ReadXml(prefix + "Right", controlNode);
			this.bottom.ReadXml(prefix + "Bottom", controlNode);
			return true;
		}

		/// <summary>
		/// Re-raises a side's event with this object as the sender. The side's own arguments are
		/// passed through unchanged, so the property name is the side's, not "Left" or "Top".
		/// </summary>
		private void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
		{
			if(this.PropertyChanged != null)
				this.PropertyChanged(this, e);
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("Left: {0} Top: {1} Right: {2} Bottom: {3}", left.ToString(), top.ToString(), right.ToString(), bottom.ToString());
			return sb.ToString();
		}

		public object Clone()
		{
			// MemberwiseClone copies the subscriber list, the shared side references and the
			// calculated floats. PropertyChanged is cleared first, so the setters below notify no
			// one. Each setter then hooks the copy's handler onto its own cloned side, and the
			// source's sides keep only the source's handler.
			Edges value = (Edges)MemberwiseClone();
			value.PropertyChanged = null;
			value.Left = this.left.Clone();
			value.Right = this.right.Clone();
			value.Top = this.top.Clone();
			value.Bottom = this.bottom.Clone();

			return value;
		}
	}
}
