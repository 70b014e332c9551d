namespace GrapeCity.QuaveRen.Chart
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using Rendering;
    using System.Reflection;
    using System.Xml;

    /// <summary>
    /// Represents the scrollbar control on axis.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(AxisScrollConverter))]
    public sealed class AxisScroll : ItemComponent
    {
        /// <summary>
        /// Built once per type. Public instance properties marked GraphXmlNonSerializable are left
        /// out of the list used for XML serialization.
        /// </summary>
        private static readonly PropertyInfo[] AllProperties = typeof(AxisScroll).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(a => Attribute.GetCustomAttribute(a, typeof(GraphXmlNonSerializableAttribute)) == null).ToArray();

        /// <summary>
        /// The first currently displayed point on the axis.
        /// </summary>
        private double scrollPosition = 0;

        /// <summary>
        /// The number of points displayed on the axis at the same time.
        /// </summary>
        private double scrollLength = 0;

        /// <summary>
        /// The number of points for one scroll button click.
        /// </summary>
        private double scrollStepSize = 1;

        /// <summary>
        /// Whether the scroll bar is visible.
        /// </summary>
        private bool visible = false;

        /// <summary>
        /// Whether the scroll bar is enabled.
        /// </summary>
        private bool enabled = false;

        /// <summary>
        /// The backcolor of the scroll bar.
        /// </summary>
        private Color backColor = Color.FromArgb(172, 168, 153);

        /// <summary>
        /// The backcolor of the scroll button.
        /// </summary>
        private Color buttonColor = Color.FromArgb(236, 233, 216);

        /// <summary>
        /// The buttons outline color.
        /// </summary>
        private Color outlineColor = Color.Black;

        /// <summary>
        /// The width of the scroll bar.
        /// </summary>
        private int width = 10;

        /// <summary>
        /// Render cache that holds an event handler back to this object. It is not serialized.
        /// </summary>
        [NonSerialized]
        private ScrollBar _bindingData;

        /// <summary>
        /// Starts at -1, so the first nonzero hash always differs. It is not serialized, so a
        /// deserialized copy starts from the default value and rebuilds on first use.
        /// </summary>
        [NonSerialized]
        private int _xmlHash = -1;

        internal override PropertyInfo[] GetProperties(GraphXmlSerializationContext context)
        {
            // The same list is returned for every context.
            return AllProperties;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisScroll"/> class.
        /// </summary>
        public AxisScroll()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisScroll"/> class.
        /// </summary>
        /// <param name="xml">XML to create object.</param>
        public AxisScroll(string xml)
            : this(xml, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AxisScroll"/> class.
        /// </summary>
        /// <param name="xml">XML to create object.</param>
        /// <param name="context">Serialization context.</param>
        public AxisScroll(string xml, GraphXmlSerializationContext context)
            : this()
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(new StringReader(xml));
            // Without a caller context, a fresh context is created for reading from this document.
            this.FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        /// <summary>
        /// Clone object.
        /// </summary>
        /// <returns>Clone object.</returns>
        public override object Clone()
        {
            // Drop the cached bar so the clone builds its own. A shared bar would keep writing
            // scroll positions back into the original object.
            AxisScroll obj = (AxisScroll)base.Clone();
            obj._bindingData = null;
            return obj;
        }

        /// <summary>
        /// Gets or sets the first currently displayed point on the axis.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_Position")]
        [DefaultValue(0.0)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        public double ScrollPosition
        {
            get
            {
                return this.scrollPosition;
            }

            set
            {
                this.scrollPosition = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the number of points displayed on the axis at the same time.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_Length")]
        [DefaultValue(0.0)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        public double ScrollLength
        {
            get
            {
                return this.scrollLength;
            }

            set
            {
                // Only the magnitude is stored, e.g. -5 becomes 5. Listeners still receive the
                // value as passed.
                this.scrollLength = Math.Abs(value);
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the number of points for one scroll button click.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_StepSize")]
        [DefaultValue(1.0)]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DoubleConverter))]
        public double ScrollStepSize
        {
            get
            {
                return this.scrollStepSize;
            }

            set
            {
                // Only the magnitude is stored, e.g. -2 becomes 2.
                this.scrollStepSize = Math.Abs(value);
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scroll bar is visible.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_Visible")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool Visible
        {
            get
            {
                return this.visible;
            }

            set
            {
                this.visible = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scroll bar is enabled.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_Enabled")]
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.All)]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                this.enabled = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the backcolor of the scroll bar.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_BackColor")]
        [DefaultValue(typeof(Color), "ControlDark")]
        [RefreshProperties(RefreshProperties.All)]
        public Color BackColor
        {
            get
            {
                return this.backColor;
            }

            set
            {
                this.backColor = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the backcolor of the scroll button.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_ButtonColor")]
        [DefaultValue(typeof(Color), "Control")]
        [RefreshProperties(RefreshProperties.All)]
        public Color ButtonColor
        {
            get
            {
                return this.buttonColor;
            }

            set
            {
                this.buttonColor = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the buttons outline color.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_OutlineColor")]
        [DefaultValue(typeof(Color), "WindowFrame")]
        [RefreshProperties(RefreshProperties.All)]
        public Color OutlineColor
        {
            get
            {
                return this.outlineColor;
            }

            set
            {
                this.outlineColor = value;
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the width of the scroll bar.
        /// </summary>
        [LocalizedDescription("Description_AxisScroll_Width")]
        [DefaultValue(10)]
        [RefreshProperties(RefreshProperties.All)]
        public int Width
        {
            get
            {
                return this.width;
            }

            set
            {
                // Negative widths are clamped, e.g. -3 becomes 0.
                this.width = Math.Max(0, value);
                this.NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Gets or sets the name of the object.
        /// </summary>
        [Browsable(false)]
        public new string Name
        {
            // Hidden from designers. Get and set pass straight through to the base member.
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
            }
        }

        internal ScrollBar GetRenderData(int xmlHash)
        {
            // Rebuild when the item is dirty, nothing is cached yet, or a nonzero hash differs
            // from the one last used. A hash of 0 skips the hash check, so the cached bar is kept
            // unless it is dirty or missing.
            if (((IGraphItem)this).IsDirty || _bindingData == null || xmlHash != 0 && xmlHash != _xmlHash)
            {
                _bindingData = new ScrollBar();
                _bindingData.TrackColor = this.backColor;
                _bindingData.ButtonColor = this.buttonColor;
                _bindingData.Enabled = this.enabled;
                _bindingData.BorderColor = this.outlineColor;
                _bindingData.PageSize = this.scrollLength;
                _bindingData.Value = this.scrollPosition;
                _bindingData.StepSize = this.scrollStepSize;
                _bindingData.Visible = this.visible;
                _bindingData.ButtonSize = this.width;
                // The write-back handler is attached only when the bar is both enabled and
                // visible. Otherwise, scrolling the bar leaves ScrollPosition unchanged.
                if (this.enabled && this.visible)
                {
                    _bindingData.ValueChanged += new ScrollBar.ValueChangedHandler(remapPosition);
                }

                // Record the hash and clear the dirty flag so the next call with the same hash
                // reuses this bar.
                _xmlHash = xmlHash;
                ((IGraphItem)this).IsDirty = false;
            }

            return _bindingData;
        }

        internal bool IsDefaultState()
        {
            // Compares against a fresh instance, so the field initializers are the only source of
            // the defaults. The result is true only if all nine settings match.
            AxisScroll defaultValues = new AxisScroll();
            return this.backColor == defaultValues.backColor && 
                this.buttonColor == defaultValues.buttonColor && 
                this.enabled == defaultValues.enabled &&
                this.outlineColor == defaultValues.outlineColor && 
                this.scrollLength == defaultValues.scrollLength && 
                this.scrollPosition == defaultValues.scrollPosition && 
                this.scrollStepSize == defaultValues.scrollStepSize && 
                this.visible == defaultValues.visible && 
                this.width == defaultValues.width;
        }

        private void remapPosition(object sender, ScrollBar.ValueChangedEventArgs e)
        {
            // Writing ScrollPosition goes through the setter, which notifies of a change. If the
            // item was clean beforehand, it is set clean again afterwards. That way a position
            // that came from the bar itself does not make GetRenderData replace the bar that
            // raised the event.
            var dirty = ((IGraphItem)this).IsDirty;
            this.ScrollPosition = e.Value;
            if (!dirty)
            {
                ((IGraphItem)this).IsDirty = dirty;
            }
        }
    }
}
