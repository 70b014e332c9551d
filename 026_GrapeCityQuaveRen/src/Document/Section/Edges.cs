/*
 * Edges groups four NumericUnit sides (left, top, right, bottom), turns them into inch values for
 * layout, and passes any side's change out through its own PropertyChanged. CalculateValues must
 * run before the Calculated getters are read, because until then they return 0. Save and Load, and
 * WriteXml and ReadXml, walk the sides in the same order (left, top, right, bottom), so each
 * reader must stay in step with its writer. Padding and Spacing fix the XML prefix, Spacing also
 * starts every side at 0 inches, and CellPadding adds one flag that it persists after the four
 * sides.
 */
namespace GrapeCity.QuaveRen.Document.Section
{
	using System.Drawing;
	using System;
	using System.Xml;
	using System.IO;
	using System.ComponentModel;
	
	[EditorBrowsable(EditorBrowsableState.Never)]
    public class Edges : IDisposable, ICloneable
	{
		private NumericUnit left = new NumericUnit();
		private NumericUnit top = new NumericUnit();
		private NumericUnit right = new NumericUnit();
		private NumericUnit bottom = new NumericUnit();

		/// <summary>
		/// Results of the last CalculateValues call, in inches; nothing refreshes them when a side
		/// changes later.
		/// </summary>
		private float calculatedLeft;
		private float calculatedTop;
		private float calculatedRight;
		private float calculatedBottom;

		/// <summary>
		/// Listeners hear both whole-side replacements, named Left, Top, Right or Bottom, and edits
		/// made inside a side.
		/// </summary>
		internal System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// To detect redundant calls
        /// </summary>
        protected bool disposed;

		/// <summary>
		/// Hooks the forwarding handler on the four default sides, so an edit such as Left.Value =
		/// 1 reaches this object's listeners.
		/// </summary>
		public Edges()
		{
			left.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChangedEventHandler);
			top.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChangedEventHandler);
			right.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChangedEventHandler);
			bottom.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(PropertyChangedEventHandler);
		}

		/// <summary>
		/// Unhooks, disposes and nulls each side, and it acts only once: disposing false or a
		/// second call does nothing. The removal with a new delegate works because delegates
		/// compare equal by target and method. Afterwards the side properties return null, and
		/// members that read the sides, such as Value, Type or CalculateValues, throw
		/// NullReferenceException.
		/// </summary>
		public virtual void Dispose(bool disposing)
		{
			if (disposing && !disposed)
			{
				if (left != null)
				{
					left.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					left.Dispose();
					left = null;
				}
				if (top != null)
				{
					top.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					top.Dispose();
					top = null;
				}
				if (right != null)
				{
					right.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					right.Dispose();
					right = null;
				}
				if (bottom != null)
				{
					bottom.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					bottom.Dispose();
					bottom = null;
				}
				disposed = true;
            }
		}

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// All four sides are converted with the container width, top and bottom included. For
        /// example, a 10% top on a 6-inch-wide container gives 0.6, and 96 pixels at 96 DPI give 1.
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
				// Replacing a side moves the change handler to the new unit, so later edits to
				// that new unit raise an event here.
				if (left != value)
				{
					if (left != null) left.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					left = value;
					if (left != null) left.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Left"));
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
				if (top != value)
				{
					if (top != null) top.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					top = value;
					if (top != null) top.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Top"));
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
				if (right != value)
				{
					if (right != null) right.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					right = value;
					if (right != null) right.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Right"));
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
				if (bottom != value)
				{
					if (bottom != null) bottom.PropertyChanged -= new PropertyChangedEventHandler(PropertyChangedEventHandler);
					bottom = value;
					if (bottom != null) bottom.PropertyChanged += new PropertyChangedEventHandler(PropertyChangedEventHandler);
					if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("Bottom"));
				}
			}
		}

		/// <summary>
		/// Treats the edges as one number: the setter stores half of it on every side, and the
		/// getter doubles the left side only. Setting 1 gives each side 0.5 and reads back as 1; a
		/// later change to Top alone does not show here.
		/// </summary>
		public float Value
		{
			get
			{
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
		/// Reads the unit from Left only. Setting it changes all four sides, which can raise up to
		/// four Type events.
		/// </summary>
		public UnitType Type
		{
			get { return Left.Type; }
			set 
			{
				left.Type = value;
				top.Type = value;
				bottom.Type = value;
				right.Type = value;
			}
		}

        /// <summary>
        /// Each side writes its type and then its value. Load reads in this same order, so
        /// reordering one method without the other misreads every field that follows.
        /// </summary>
        internal virtual void Save(BinaryWriter writer, short fileVersion) {
            left.Save(writer, fileVersion);
            top.Save(writer, fileVersion);
            right.Save(writer, fileVersion);
            bottom.Save(writer, fileVersion); ;
        }

        internal virtual void Load(BinaryReader reader, short fileVersion) {
            left.Load(reader, fileVersion);
            top.Load(reader, fileVersion);
            right.Load(reader, fileVersion);
            bottom.Load(reader, fileVersion); ;
        }

        /// <summary>
        /// Attribute names join the prefix, the side and the field: with the prefix Padding, the
        /// left side writes PaddingLeftType and PaddingLeftData.
        /// </summary>
        internal virtual bool WriteXml(XmlElement controlNode, string prefix) {
            left.WriteXml(prefix + "Left", controlNode);
            top.WriteXml(prefix + "Top", controlNode);
            right.WriteXml(prefix + "Right", controlNode);
            bottom.WriteXml(prefix + "Bottom", controlNode);
            return true;
        }

        /// <summary>
        /// NumericUnit.ReadXml sets the side fields directly, so loading from XML raises no change
        /// events.
        /// </summary>
        internal virtual bool ReadXml(XmlNode controlNode, string prefix) {
            left.ReadXml(prefix + "Left", controlNode);
            top.ReadXml(prefix + "Top", controlNode);
            right.ReadXml(prefix + "Right", controlNode);
            bottom.ReadXml(prefix + "Bottom", controlNode);
            return true;
        }
    
		/// <summary>
		/// The sender is replaced by this Edges, but the event name passes through unchanged, so a
		/// change to a side's Value arrives as Value, not as Left.
		/// </summary>
		private void PropertyChangedEventHandler(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (PropertyChanged != null) PropertyChanged(this, e);
		}

		public override string ToString()
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			sb.AppendFormat("Left: {0} Top: {1} Right: {2} Bottom: {3}",left.ToString(), top.ToString(), right.ToString(), bottom.ToString());
			return sb.ToString();
		}

        /// <summary>
        /// The clone keeps this object's type and fields, and gets copies of the side units,
        /// hooked to the clone's own handler.
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone also copies the side references and the disposed flag. Nulling
            // PropertyChanged keeps the original's listeners from hearing the clone, and it also
            // means the setters below raise nothing. Their unhook step removes nothing from the
            // original sides, because the delegate it names is bound to the clone.
            Edges ndg = (Edges)MemberwiseClone();
            ndg.PropertyChanged = null;
            ndg.Left = left.Clone();
            ndg.Right = right.Clone();
            ndg.Top = top.Clone();
            ndg.Bottom = bottom.Clone();
            return ndg;
        }
    }

    /// <summary>
    /// Fixes the XML prefix to Padding, so the attributes come out as PaddingTopType,
    /// PaddingTopData and so on.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Padding : Edges
    {
        internal bool WriteXml(XmlElement controlNode)
        {
            base.WriteXml(controlNode, "Padding");
            return true;
        }

        internal bool ReadXml(XmlNode controlNode)
        {
            base.ReadXml(controlNode, "Padding");
            return true;
        }
    }

    /// <summary>
    /// Adds a SameAsWholeTable flag, true by default, which raises its change event from this
    /// object.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class CellPadding : Padding
    {
        private System.Boolean sameAsWholeTable = true;

        [System.ComponentModel.DefaultValue(true)]
        public System.Boolean SameAsWholeTable
        {
            get { return sameAsWholeTable; }
            set 
            {
                if(sameAsWholeTable != value)
                {
                    sameAsWholeTable = value;
                    if(PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs("SameAsWholeTable"));
                }
            }
        }

        /// <summary>
        /// This hides Padding.WriteXml rather than overriding it, so the flag is written only when
        /// the call goes through a CellPadding-typed reference; the same holds for ReadXml.
        /// </summary>
        internal bool WriteXml(XmlElement controlNode)
        {
            base.WriteXml(controlNode);
            DataDynamics.Utility.XmlUtility.WriteBoolAttr(controlNode, "SameAsWholeTable", sameAsWholeTable);
            return true;
        }

        internal bool ReadXml(XmlNode controlNode)
        {
            base.ReadXml(controlNode);
            DataDynamics.Utility.XmlUtility.ReadBool(controlNode, "SameAsWholeTable", ref sameAsWholeTable);
            return true;
        }

        /// <summary>
        /// These are overrides, so the binary form of a CellPadding always carries the flag right
        /// after the four sides, whatever type the reference has.
        /// </summary>
        internal override void Save(BinaryWriter writer, short fileVersion)
        {
            base.Save(writer, fileVersion);
            writer.Write(sameAsWholeTable);
        }

        internal override void Load(BinaryReader reader, short fileVersion)
        {
            base.Load(reader, fileVersion);
            sameAsWholeTable = reader.ReadBoolean();
        }
    }

    /// <summary>
    /// Edges whose sides start at 0 inches.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class Spacing : Edges
	{
		/// <summary>
		/// No listener is attached yet, so these assignments raise nothing outward, and setting
		/// Value to 0 changes nothing on a fresh side.
		/// </summary>
		public Spacing()
		{
			Left.Value = 0f;
			Left.Type = UnitType.Inches;
			Right.Value = 0f;
			Right.Type = UnitType.Inches;
			Top.Value = 0f;
			Top.Type = UnitType.Inches;
			Bottom.Value = 0f;
			Bottom.Type = UnitType.Inches;

		}

		internal bool WriteXml(XmlElement controlNode)
		{
			base.WriteXml(controlNode, "Spacing");
			return true;
		}

		internal bool ReadXml(XmlNode controlNode)
		{
			base.ReadXml(controlNode, "Spacing");
			return true;
		}

	}
}
