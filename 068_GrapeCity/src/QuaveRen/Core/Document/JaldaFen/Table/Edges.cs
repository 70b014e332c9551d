using System;
using System.IO;
using System.ComponentModel;
using System.Xml;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Core.Document.Support;

namespace GrapeCity.QuaveRen.Core.Document.JaldaFen.Table
{
    /// <summary>
    /// Represents the edges, the different sides, of an item when it is printed out.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class Edges : IDisposable, ICloneable
    {
        /// <summary>
        /// These cache each edge converted to inches by UpdateCachedPixels; they are stale until
        /// that runs after a size or unit change.
        /// </summary>
        private float m_uScaledBorderLeft;
        private float m_uScaledBorderTop;
        private float m_uScaledBorderRight;
        private float m_uScaledBorderBottom;
        /// <summary>
        /// Occurs when the value changes.
        /// </summary>
        internal PropertyChangedEventHandler PropertyChanged;

        #region/ Members /

        private NumericUnit m_left = new NumericUnit();
        private NumericUnit m_top = new NumericUnit();
        private NumericUnit m_right = new NumericUnit();
        private NumericUnit m_bottom = new NumericUnit();

        /// <summary>
        /// Determines whether the object has been disposed.
        /// </summary>
        protected bool disposed = false;

        #endregion
        #region/ Constructors /
        /// <summary>
        /// Initializes a new instance of the Edges class.
        /// </summary>
        public Edges()
        {
            // Forwarding each edge's change event lets listeners of Edges see edits to a single
            // side.
            this.m_left.propertyChanged += new PropertyChangedEventHandler(OnChange);
            this.m_top.propertyChanged += new PropertyChangedEventHandler(OnChange);
            this.m_right.propertyChanged += new PropertyChangedEventHandler(OnChange);
            this.m_bottom.propertyChanged += new PropertyChangedEventHandler(OnChange);
        }
        #endregion
        #region/ (Public) Methods /


        /// <summary>
        /// Release resources used by Edges object.
        /// </summary>
        /// <param name="disposing">A boolean value that determines whether to free ressources.</param>
        public virtual void Dispose(bool disposing)
        {
            // Only explicit disposal releases anything; a second call returns early because of the
            // disposed flag.
            if (!disposing)
                return;

            if (this.disposed)
                return;

            if (this.m_left != null)
            {
                // Unhooking before disposing keeps the released unit from raising events into this
                // object.
                this.m_left.propertyChanged -= new PropertyChangedEventHandler(OnChange);
                this.m_left.Dispose();
                this.m_left = null;
            }

            if (this.m_top != null)
            {
                this.m_top.propertyChanged -= new PropertyChangedEventHandler(OnChange);
                this.m_top.Dispose();
                this.m_top = null;
            }

            if (this.m_right != null)
            {
                this.m_right.propertyChanged -= new PropertyChangedEventHandler(OnChange);
                this.m_right.Dispose();
                this.m_right = null;
            }

            if (this.m_bottom != null)
            {
                this.m_bottom.propertyChanged -= new PropertyChangedEventHandler(OnChange);
                this.m_bottom.Dispose();
                this.m_bottom = null;
            }

            this.disposed = true;
        }

        /// <summary>
        /// Releases all resources used by Edges object.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        internal void UpdateCachedPixels(float uDesignWidth, float uReportWidth)
        {
            // Each side is converted with the same design and report widths, so all four caches
            // share one scale.
            this.m_uScaledBorderLeft = (m_left.ConvertToInches(uDesignWidth, uReportWidth));
            this.m_uScaledBorderTop = (m_top.ConvertToInches(uDesignWidth, uReportWidth));
            this.m_uScaledBorderRight = (m_right.ConvertToInches(uDesignWidth, uReportWidth));
            this.m_uScaledBorderBottom = (m_bottom.ConvertToInches(uDesignWidth, uReportWidth));
        }

        internal float LeftPixels { get { return this.m_uScaledBorderLeft; } }

        /// <summary>
        /// Gets or sets the left edges of a cell.
        /// </summary>
        public NumericUnit Left
        {
            get { return this.m_left; }
            set
            {
				// A replacement unit is hooked to OnChange in place of the old one.
				if(this.m_left != value)
				{
					if(this.m_left != null) this.m_left.propertyChanged -= new PropertyChangedEventHandler(OnChange);
					this.m_left = value;
					if(this.m_left != null) this.m_left.propertyChanged += new PropertyChangedEventHandler(OnChange);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33813)));
				}
			}
		}

        internal float TopPixels { get { return this.m_uScaledBorderTop; } }

        /// <summary>
        /// Gets or sets the top edge of a cell.
        /// </summary>
        public NumericUnit Top
        {
            get { return this.m_top; }
            set
            {
				if(this.m_top != value)
				{
					if(this.m_top != null) this.m_top.propertyChanged -= new PropertyChangedEventHandler(OnChange);
					this.m_top = value;
					if(this.m_top != null) this.m_top.propertyChanged += new PropertyChangedEventHandler(OnChange);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33800)));
				}
			}
		}

        internal float RightPixels { get { return this.m_uScaledBorderRight; } }

        /// <summary>
        /// Gets or sets the right edges of a cell.
        /// </summary>
        public NumericUnit Right
        {
            get { return this.m_right; }
            set
            {
				if(this.m_right != value)
				{
					if(this.m_right != null) this.m_right.propertyChanged -= new PropertyChangedEventHandler(OnChange);
					this.m_right = value;
					if(this.m_right != null) this.m_right.propertyChanged += new PropertyChangedEventHandler(OnChange);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33804)));
				}
			}
		}

        internal float BottomPixels { get { return this.m_uScaledBorderBottom; } }

        /// <summary>
        /// Gets or sets the bottom edge of a cell.
        /// </summary>
        public NumericUnit Bottom
        {
            get { return this.m_bottom; }
            set
            {
				if(this.m_bottom != value)
				{
					if(this.m_bottom != null) this.m_bottom.propertyChanged -= new PropertyChangedEventHandler(OnChange);
					this.m_bottom = value;
					if(this.m_bottom != null) this.m_bottom.propertyChanged += new PropertyChangedEventHandler(OnChange);
					if(PropertyChanged != null)
						PropertyChanged(this, new PropertyChangedEventArgs(ResourceStrings.GetString(33794)));
				}
			}
		}

        /// <summary>
        /// Gets or sets the edges of a cell.
        /// </summary>
        /// <remarks>The value is twice the left edge. If you
        /// modify the Value then all the edges are set to half of it.</remarks>
		public float Value
		{
			get
			{
                // Value reports only the left edge doubled; for example a left edge of 0.5 gives
                // 1.0 even if other sides differ.
                return (m_left.Value)*2;
			}
			set 
			{
                // Setting Value to 2 makes every side 1; each assignment may raise its own change
                // event through OnChange.
                this.m_left.Value = value/2.0f;
                this.m_top.Value = value/2.0f;
                this.m_bottom.Value = value/2.0f;
                this.m_right.Value = value/2.0f;
			}
		}

        /// <summary>
        /// Gets/sets type of unit for border.
        /// </summary>
		public UnitType Type
		{
            // The getter reports the left edge's unit type; the setter applies one unit type to
            // all four sides.
            get { return this.Left.Type; }
			set
			{
                this.m_left.Type = value;
                this.m_top.Type = value;
                this.m_bottom.Type = value;
                this.m_right.Type = value;
			}
        }
        #endregion
        #region IPersist Wrapper

        internal virtual void WriteBinary(BinaryWriter writer, short fileVersion)
        {
            // Binary order is left, top, right, bottom; ReadBinary must use the same order.
            this.m_left.WriteBinary(writer);
            this.m_top.WriteBinary(writer);
            this.m_right.WriteBinary(writer);
            this.m_bottom.WriteBinary(writer);
        }

        internal virtual void ReadBinary(BinaryReader reader, short fileVersion)
        {
            this.m_left.ReadBinary(reader);
            this.m_top.ReadBinary(reader);
            this.m_right.ReadBinary(reader);
            this.m_bottom.ReadBinary(reader);
        }

        internal virtual bool WriteXml(XmlElement parent, string strXmlTag)
        {
            // Write and read use different resource keys per side; each pair must name the same
            // tag or a side loads as its default.
            this.m_left.WriteXml(strXmlTag + ResourceStrings.GetString(33915), parent);
            this.m_top.WriteXml(strXmlTag + ResourceStrings.GetString(33918), parent);
            this.m_right.WriteXml(strXmlTag + ResourceStrings.GetString(33906), parent);
            this.m_bottom.WriteXml(strXmlTag + ResourceStrings.GetString(33896), parent);
            return true;
        }

        internal virtual bool ReadXml(XmlNode ndParent, string strXmlTag)
        {
            this.m_left.ReadXml(strXmlTag + ResourceStrings.GetString(33889), ndParent);
            this.m_top.ReadXml(strXmlTag + ResourceStrings.GetString(33892), ndParent);
            this.m_right.ReadXml(strXmlTag + ResourceStrings.GetString(33880), ndParent);
            this.m_bottom.ReadXml(strXmlTag + ResourceStrings.GetString(33886), ndParent);
            return true;
        }
        #endregion
        #region/ (Private) Methods /

        private void OnChange(object Sender, PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }
        #endregion
        #region/ (ToString) Methods /

        /// <summary>
        /// Returns Edges as string.
        /// </summary>
        /// <returns>edges as string value.</returns>
        public override string ToString()
        {
            System.Text.StringBuilder strValue = new System.Text.StringBuilder();
            strValue.AppendFormat(ResourceStrings.GetString(33879), new object[] {this.m_left.ToString(),
                                                                            this.m_top.ToString(),
                                                                            this.m_right.ToString(),
                                                                            this.m_bottom.ToString()
                                                                        });
            
            return strValue.ToString();
        }


        #endregion

		#region ICloneable Members

        /// <summary>
        /// Clones an edges instance.
        /// </summary>
        /// <returns>A cloned Edges object.</returns>
		public object Clone()
		{
            // The clone keeps this object's type and cached inch values, and gets fresh copies of
            // the four units, hooked to its own change handler.
            Edges edges = (Edges)MemberwiseClone();
            edges.PropertyChanged = null;
            edges.Left = m_left.Clone(); edges.Right = m_right.Clone(); edges.Top = m_top.Clone(); edges.Bottom = m_bottom.Clone();
            return edges;
		}

		#endregion
	}
}
