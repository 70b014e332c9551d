using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Document.Section;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
	/// <summary>
	/// A generic cass used to specify the four edges of a container.  This is used for padding and margins.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Edges : IDisposable, ICloneable
	{
		/// <summary>
		/// All four sides start as new NumericUnit instances, and the constructor subscribes to
		/// each of them.
		/// </summary>
		private NumericUnit left = new NumericUnit();
		private NumericUnit top = new NumericUnit();
		private NumericUnit right = new NumericUnit();
		private NumericUnit bottom = new NumericUnit();


		private float calculatedLeft;
		private float calculatedTop;
		private float calculatedRight;
		private float calculatedBottom;

		internal PropertyChangedEventHandler PropertyChanged;

		protected bool disposed;

		/// <summary>
		/// Initializes a new instance of the Edges class.
		/// </summary>
		public Edges()
		{
			left.PropertyChanged += PropertyChangedEventHandler;
			top.PropertyChanged += PropertyChangedEventHandler;
			right.PropertyChanged += PropertyChangedEventHandler;
			bottom.PropertyChanged += PropertyChangedEventHandler;
		}

		/// <summary>
		/// Only the disposing path does any work, and the disposed flag makes repeated calls
		/// harmless.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (!disposed)
				{
					if (left != null)
					{
						left.PropertyChanged -= PropertyChangedEventHandler;
						left.Dispose();
						left = null;
					}

					if (top != null)
					{
						top.PropertyChanged -= PropertyChangedEventHandler;
						top.Dispose();
						top = null;
					}

					if (right != null)
					{
						right.PropertyChanged -= PropertyChangedEventHandler;
						right.Dispose();
						right = null;
					}

					if (bottom != null)
					{
						bottom.PropertyChanged -= PropertyChangedEventHandler;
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
		/// Every side, top and bottom included, is calculated against dpiX and the container width.
		/// </summary>
		internal void CalculateValues(float dpiX, float containersWidth)
		{
			calculatedLeft = left.CalculateValue(dpiX, containersWidth);
			calculatedTop = top.CalculateValue(dpiX, containersWidth);
			calculatedRight = right.CalculateValue(dpiX, containersWidth);
			calculatedBottom = bottom.CalculateValue(dpiX, containersWidth);
		}

		/// <summary>
		/// Returns the left value of the object in inches.
		/// </summary>
		/// <value>The left value in inches.</value>
		internal float CalculatedLeft
		{
			get
			{
				return calculatedLeft;
			}
		}

		/// <summary>
		/// Initializes or specifies the left value of the object.
		/// </summary>
		/// <value>The left value.</value>
		public NumericUnit Left
		{
			get
			{
				return left;
			}

			set
			{
				// When a side is replaced, the handler moves to the new NumericUnit, so changes
				// made inside it are forwarded.
				if (left != value)
				{
					if (left != null)
						left.PropertyChanged -= PropertyChangedEventHandler;
					left = value;
					if (left != null)
						left.PropertyChanged += PropertyChangedEventHandler;

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Left"));
					}
				}
			}
		}

		/// <summary>
		///  Returns the top value of the object in inches.
		/// </summary>
		/// <value>The top value in inches.</value>
		internal float CalculatedTop
		{
			get
			{
				return calculatedTop;
			}
		}

		/// <summary>
		/// Initializes or specifies the top value of the object.
		/// </summary>
		/// <value>The top value.</value>
		public NumericUnit Top
		{
			get
			{
				return top;
			}

			set
			{
				if (top != value)
				{
					if (top != null)
						top.PropertyChanged -= PropertyChangedEventHandler;
					top = value;
					if (top != null)
						top.PropertyChanged += PropertyChangedEventHandler;

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Top"));
					}
				}
			}
		}

		/// <summary>
		///  Returns the right value of the object in inches.
		/// </summary>
		/// <value>The right value in inches.</value>
		internal float CalculatedRight
		{
			get
			{
				return calculatedRight;
			}
		}

		/// <summary>
		///  Initializes or specifies the right value.
		/// </summary>
		/// <value>The right value.</value>
		public NumericUnit Right
		{
			get
			{
				return right;
			}

			set
			{
				if (right != value)
				{
					if (right != null)
						right.PropertyChanged -= PropertyChangedEventHandler;
					right = value;
					if (right != null)
						right.PropertyChanged += PropertyChangedEventHandler;

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Right"));
					}
				}
			}
		}

		/// <summary>
		/// Returns the bottom value of the object in inches.
		/// </summary>
		/// <value>The bottom value in inches.</value>
		internal float CalculatedBottom
		{
			get
			{
				return calculatedBottom;
			}
		}

		/// <summary>
		/// Initializes or specifies the bottom value of the object.
		/// </summary>
		/// <value>The bottom value.</value>
		public NumericUnit Bottom
		{
			get
			{
				return bottom;
			}

			set
			{
				if (bottom != value)
				{
					if (bottom != null)
						bottom.PropertyChanged -= PropertyChangedEventHandler;
					bottom = value;
					if (bottom != null)
						bottom.PropertyChanged += PropertyChangedEventHandler;

					if (PropertyChanged != null)
					{
						PropertyChanged(this, new PropertyChangedEventArgs("Bottom"));
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the numeric value.
		/// </summary>
		/// <value>A NumericValue value.</value>
		/// <overloads>So, you can do, Object.Value = 0.5f;  And the padding will be set to all four sides. </overloads>
		public float Value
		{
			get
			{
				// Value is read from the left side only and stands for the sum of two opposite
				// sides: setting 0.5 puts 0.25 on each side, and reading gives back left × 2.
				return left.Value * 2;
			}

			set
			{
				left.Value = value / 2;
				top.Value = value / 2;
				bottom.Value = value / 2;
				right.Value = value / 2;
			}
		}

		/// <summary>
		/// Gets or sets the type.
		/// </summary>
		/// <value>A UnitType value.</value>
		/// <overloads>So, you can do, Object.Type = UnitType.Inch;  And the padding will be set to all four sides </overloads>
		public UnitType Type
		{
			get
			{
				// Type also reports only the left side; setting it writes all four sides.
				return Left.Type;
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
		///   This saves all the values of the Edges object.
		/// </summary>
		internal virtual void Save(BinaryWriter writer, short fileVersion)
		{
			// Binary order is left, top, right, bottom, and Load must read in the same order.
			left.Save(writer);
			top.Save(writer);
			right.Save(writer);
			bottom.Save(writer);
		}

		/// <summary>
		/// This reads all the values of the Edges object.
		/// </summary>
		internal virtual void Load(BinaryReader reader, short fileVersion)
		{
			left.Load(reader);
			top.Load(reader);
			right.Load(reader);
			bottom.Load(reader);
		}

		#region Xml Read Write

		internal virtual bool WriteXml(System.Xml.XmlElement controlNode, string prefix)
		{
			// The prefix makes the attribute names; "Padding" gives PaddingLeft, PaddingTop,
			// PaddingRight and PaddingBottom.
			left.WriteXml(prefix + "Left", controlNode);
			top.WriteXml(prefix + "Top", controlNode);
			right.WriteXml(prefix + "Right", controlNode);
			bottom.WriteXml(prefix + "Bottom", controlNode);
			return true;
		}

		internal virtual bool ReadXml(System.Xml.XmlNode controlNode, string prefix)
		{
			left.ReadXml(prefix + "Left", controlNode);
			top.ReadXml(prefix + "Top", controlNode);
			right.ReadXml(prefix + "Right", controlNode);
			bottom.ReadXml(prefix + "Bottom", controlNode);

			return true;
		}

		#endregion


		/// <summary>
		/// Changes in a side are passed on with this Edges as the sender, so listeners see the
		/// container and not the NumericUnit.
		/// </summary>
		private void PropertyChangedEventHandler(object sender, PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, e);
			}
		}

		public override string ToString()
		{
			StringBuilder buffer = new StringBuilder();
			buffer.AppendFormat("Left: {0} Top: {1} Right: {2} Bottom: {3}", left.ToString(), top.ToString(), right.ToString(), bottom.ToString());
			return buffer.ToString();
		}

		/// <summary>
		/// The clone keeps this object's type, and its cloned sides are subscribed to the new Edges.
		/// The calculated values are copied, so the clone needs no new CalculateValues call.
		/// </summary>
		public object Clone()
		{
			Edges edges = (Edges)MemberwiseClone();
			edges.PropertyChanged = null;
			edges.Left = left.Clone();
			edges.Right = right.Clone();
			edges.Top = top.Clone();
			edges.Bottom = bottom.Clone();

			return edges;
		}


	}
}
