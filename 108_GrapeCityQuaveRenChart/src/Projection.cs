using System;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Represents parameters of projection.
    /// </summary>
    /// <listheader>
    /// <term>Type</term>
    /// <description>Description</description>
    /// </listheader>
    /// <item>
    /// <term><b>Projection</b></term>
    /// <description>Defines type of projection.</description>
    /// </item>
    /// <item>
    /// <term><b>ProjectionDX</b></term>
    /// <description>Defines the ratio of the projection in relation to the X axis. PrpojectionDX correlates with angle A between projection and X axis : 2 -arctan(DX) = A.</description>
    /// </item>
    /// <item>
    /// <term><b>PojectionDY</b></term>
    /// <description>Defines the ratio of the projection in relation to the Y axis. PrpojectionDY correlates with angle A between projection and Y axis : 2 -arctan(DY) = A.</description>
    /// </item>
    /// <item>
    /// <term><b>HorizontalRotation</b></term>
    /// <description>Defines the horizontal rotation (R) of the plot in grads. Allowed values are -90 &lt;= R &lt;= 90.</description>
    /// </item>
    /// <item>
    /// <term><b>VerticalRotation</b></term>
    /// <description>>Defines the vertical rotation (R) of the plot in grads. Allowed values are -90 &lt;= R &lt;=90.</description>
    /// </item>
    /// <item>
    /// <term><b>PerspectiveRatioPct</b></term>
    /// <description>Defines the ratio in between the nearest and the farthest pane, which have the same size. The value should be in range between 0 and 100 exclusive.</description>
    /// </item>
    /// </listheader>
    /// <remarks>
    /// Projection = Perspective forms a central projection. Hopefully, this end results in a good 3D look.
    /// Projection = Parallel has the ProjectionDX and ProjectionDY values determine along and which direction the 3rd axis goes in graphs. Likely, most graphs end up having the 3rd axis running from the lower left corner towards the upper right corner. Changing this Values can turn the 3rd axis back and forth, orthogonal and oblique. 
    /// </remarks>
    [System.Serializable]
    [TypeConverterAttribute(typeof(ProjectionConverter))]
    public sealed class Projection : Item
    {
        [Browsable(false)]
        internal class ProjectionConverter : TxExpandableObjectConverter
        {
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(InstanceDescriptor))
                {
                    return true;
                }

                return base.CanConvertTo(context, destinationType);
            }

            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                if (destinationType == null)
                {
                    throw new ArgumentNullException(ResourceStrings.dwz(31629));
                }
                // A non-null value always shows as an empty string in the grid, so the expanded
                // child properties carry the content.
                if (destinationType == typeof(string) && value != null)
                {
                    return "";
                }
                if (destinationType == typeof(InstanceDescriptor) && value != null)
                {
                    var instanceDescriptor = InstanceDescriptorFactory.afy(value, typeof(Projection));
                    if (instanceDescriptor != null)
                    {
                        return instanceDescriptor;
                    }
                }

                return base.ConvertTo(context, culture, value, destinationType);
            }

            public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
            {
                PropertyDescriptorCollection props = base.GetProperties(context, value, attributes);
                // Each projection type hides its own set of properties from the grid. Identical
                // hides every projection setting, Orthogonal hides one and Perspective hides two.
                // The checks are exclusive because a value has only one ProjectionType.
                if (((Projection)value).ProjectionType == Graphics.ProjectionType.Identical)
                {
                    props = InstanceDescriptorFactory.agd(props, new string[]
                        {
                            ResourceStrings.dwz(31398),
                            ResourceStrings.dwz(31573),
                            ResourceStrings.dwz(31552),
                            ResourceStrings.dwz(31605),
                            ResourceStrings.dwz(31514)
                        });
                }

                if (((Projection)value).ProjectionType == Graphics.ProjectionType.Orthogonal)
                {
                    props = InstanceDescriptorFactory.agd(props, new string[]
                        {
                        ResourceStrings.dwz(31514)
                    });
                }

                if (((Projection)value).ProjectionType == Graphics.ProjectionType.Perspective)
                {
                    props = InstanceDescriptorFactory.agd(props, new string[]
                        {
                            ResourceStrings.dwz(31398),
                            ResourceStrings.dwz(31573)
                        });
                }

                // Sorting by an explicit name list keeps the grid order fixed no matter which
                // properties were filtered out above.
                return props.Sort(new string[]
                    {
                    ResourceStrings.dwz(31502),
                    ResourceStrings.dwz(31398),
                    ResourceStrings.dwz(31573),
                    ResourceStrings.dwz(31552),
                    ResourceStrings.dwz(31605),
                    ResourceStrings.dwz(31514)
                });
            }

            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                if (sourceType == typeof(string))
                {
                    return true;
                }

                return base.CanConvertFrom(context, sourceType);
            }

            public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
            {
                // Only this exact string converts to a fresh default Projection. Any other string,
                // and any non-string value, goes to the base converter.
                if (value as string == ResourceStrings.dwz(31679))
                {
                    return new Projection();
                }

                return base.ConvertFrom(context, culture, value);
            }
        }
        /// <summary>
        /// These are the inclusive bounds enforced by the ProjectionDX and ProjectionDY setters.
        /// </summary>
        private const float MIN_DXDY_VALUE = 0F;
        private const float MAX_DXDY_VALUE = 3F;
        private const float DEFAULT_PERSPECTIVE_RATIO = 50;

        ProjectionType projectionType;
        float projectionDX;
        float projectionDY;
        float horizontalRotation;
        float verticalRotation;

        static Projection()
        {
            // Computed once per type. Public instance properties marked GraphXmlNonSerializable
            // are left out, and the remaining ones are returned for every serialization context.
            var properties = typeof(Projection).GetProperties(BindingFlags.Public | BindingFlags.Instance);
            AllProperties = properties.Where(p => p.GetCustomAttribute<GraphXmlNonSerializableAttribute>() == null).ToArray();
        }

        private static readonly PropertyInfo[] AllProperties;

        internal override PropertyInfo[] GetOrderedProperties(GraphXmlSerializationContext context)
        {
            return AllProperties;
        }

        /// <summary>
        /// Projection cloning routine.
        /// </summary>
        /// <returns>Clone of this item.</returns>
        public override object Clone()
        {
            return base.Clone();
        }

        /// <summary>
        /// Always reports the item as not dirty.
        /// </summary>
        protected override bool IsDirty
        {
            get
            {
                return false;
            }
        }

        #region Constructors

        /// <summary>
        /// Creates Projection with default values.
        /// </summary>
        public Projection()
            : this
                (
                ProjectionType.Identical,
                0.1F, 0.1F,
                0, 0
                )
        { }

        /// <summary>
        /// Creates Projection with default value of horizontal and vertical plot rotations.
        /// </summary>
        /// <param name="projectionType">Type of the projection (see <see cref="ProjectionType"/>).</param>
        /// <param name="projectionDX">Angle of the projection in relation to the X axis.</param>
        /// <param name="projectionDY">Angle of the projection in relation to the Y axis.</param>
        public Projection(ProjectionType projectionType, float projectionDX, float projectionDY)
            : this
                (
                projectionType,
                projectionDX, projectionDY,
                0, 0
                )
        { }

        /// <summary>
        /// Creates Projection with default perspective ratio value (50%).
        /// </summary>
        /// <param name="projectionType">Type of the projection (see <see cref="ProjectionType"/>).</param>
        /// <param name="projectionDX">Angle of the projection in relation to the X axis.</param>
        /// <param name="projectionDY">Angle of the projection in relation to the Y axis.</param>
        /// <param name="horizontalRotation">Angle of horizontal rotation of the plot in grads.</param>
        /// <param name="verticalRotation">Angle of vertical rotation of the plot in grads.</param>
        public Projection(ProjectionType projectionType, float projectionDX, float projectionDY, float horizontalRotation, float verticalRotation)
            : this(projectionType, projectionDX, projectionDY, horizontalRotation, verticalRotation, DEFAULT_PERSPECTIVE_RATIO)
        { }

        /// <summary>
        /// Creates Projection with the specified values.
        /// </summary>
        /// <param name="projectionType">Type of the projection (see <see cref="ProjectionType"/>).</param>
        /// <param name="projectionDX">Angle of the projection in relation to the X axis.</param>
        /// <param name="projectionDY">Angle of the projection in relation to the Y axis.</param>
        /// <param name="horizontalRotation">Angle of horizontal rotation of the plot in grads.</param>
        /// <param name="verticalRotation">Angle of vertical rotation of the plot in grads.</param>
        /// <param name="perspectiveRatio">The ratio in between the nearest and the farthest pane.</param>
        public Projection(ProjectionType projectionType, float projectionDX, float projectionDY, float horizontalRotation, float verticalRotation, float perspectiveRatio)
        {
            // Assignments go through the setters, so an out-of-range DX or DY, or an undefined
            // type, makes the constructor throw.
            this.ProjectionType = projectionType;
            this.ProjectionDX = projectionDX;
            this.ProjectionDY = projectionDY;
            this.HorizontalRotation = horizontalRotation;
            this.VerticalRotation = verticalRotation;
            this.PerspectiveRatioPct = perspectiveRatio;
        }

        /// <summary>
        /// Creates new object of <see cref="Projection"/> using XML information.
        /// </summary>
        /// <param name="xml">XML serialization information.</param>
        public Projection(string xml) : this(xml, null) { }

        /// <summary>
        /// Chaining to this() sets the defaults first, so attributes missing from the XML keep
        /// their default values. Only the document's root element is read. When no context is
        /// given, a FromXml context is built over the same document.
        /// </summary>
        public Projection(string xml, GraphXmlSerializationContext context) : this()
        {
            var doc = new XmlDocument();
            doc.Load(new StringReader(xml));
            // doc.Load throws on malformed XML before FromXml is reached.
            FromXml(doc.DocumentElement, context ?? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, doc, true, false));
        }

        #endregion

        /// <summary>
        /// The field initializer runs before the constructor body, and the constructor then
        /// overwrites it with perspectiveRatio.
        /// </summary>
        float perspectiveRatioPct = DEFAULT_PERSPECTIVE_RATIO;

        #region Properties

        /// <include file='doc.xml' path='doc/Item.Projection/*'/>
        [LocalizedDescription("Description_Projection_Type")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(typeof(ProjectionType),"Identical")]
        [XmlAttribute("Type")]
        public ProjectionType ProjectionType
        {
            get
            {
                return this.projectionType;
            }
            set
            {
                // An undefined cast value such as (ProjectionType)99 throws before the field
                // changes.
                if (!System.Enum.IsDefined(typeof(ProjectionType), value))
                {
                    throw new System.ComponentModel.InvalidEnumArgumentException(ResourceStrings.dwz(31381), (int)value, typeof(ProjectionType));
                }

                if (this.projectionType != value)
                {
                    this.projectionType = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <include file='doc.xml' path='doc/Item.Projection/*'/>
        [LocalizedDescription("Description_Projection_DX")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(0.1F)]
        [XmlAttribute("DX")]
        public float ProjectionDX
        {
            get
            {
                return this.projectionDX;
            }
            set
            {
                // The range is inclusive: 0 and 3 are accepted and 3.0001 throws. No change
                // notification is raised on a rejected value.
                if (value < MIN_DXDY_VALUE || value > MAX_DXDY_VALUE)
                {
                    throw new System.ArgumentException
                        (
                        string.Format(strings.LocalizedString331, value, ResourceStrings.dwz(31364), MIN_DXDY_VALUE, MAX_DXDY_VALUE),
                        ResourceStrings.dwz(31364)
                        );
                }

                // Notification fires only on an actual change. The rotation and perspective
                // setters notify even when the value is the same.
                if (this.projectionDX != value)
                {
                    this.projectionDX = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <include file='doc.xml' path='doc/Item.Projection/*'/>
        [LocalizedDescription("Description_Projection_DY")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(0.1F)]
        [XmlAttribute("DY")]
        public float ProjectionDY
        {
            get
            {
                return this.projectionDY;
            }
            set
            {
                if (value < MIN_DXDY_VALUE || value > MAX_DXDY_VALUE)
                {
                    throw new System.ArgumentException
                        (
                        string.Format(strings.LocalizedString331, value, ResourceStrings.dwz(31413), MIN_DXDY_VALUE, MAX_DXDY_VALUE),
                        ResourceStrings.dwz(31413)
                        );
                }

                if (this.projectionDY != value)
                {
                    this.projectionDY = value;
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <include file='doc.xml' path='doc/Item.Projection/*'/>
        [LocalizedDescription("Description_Projection_HorizontalRotation")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(0f)]
        public float HorizontalRotation
        {
            get
            {
                return this.horizontalRotation;
            }
            set
            {
                this.horizontalRotation = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <include file='doc.xml' path='doc/Item.Projection/*'/>
        [LocalizedDescription("Description_Projection_VerticalRotation")]
        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(0f)]
        public float VerticalRotation
        {
            get
            {
                return this.verticalRotation;
            }
            set
            {
                this.verticalRotation = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        [RefreshProperties(RefreshProperties.All)]
        [System.ComponentModel.DefaultValue(DEFAULT_PERSPECTIVE_RATIO)]
        public float PerspectiveRatioPct
        {
            get
            {
                return perspectiveRatioPct;
            }
            set
            {
                perspectiveRatioPct = value;
                NotifyOnAnyPropertyChange(value);
            }
        }

        private float rotationxMin
        {
            get
            {
                // For Orthogonal, the lower vertical bound shifts by the DY angle in degrees: DY =
                // 1 gives atan(1) = 45 degrees, so the range becomes -135 to 45 instead of -90 to
                // 90. Other projection types keep -90.
                if (ProjectionType == ProjectionType.Orthogonal)
                    return -90f - (float)(Math.Atan(ProjectionDY) / Math.PI * 180f);
                else
                    return -90f;
            }
        }

        private float rotationxMax
        {
            get
            {
                // The allowed vertical window is always 180 wide, whatever the lower bound, so
                // rotationxMax depends on the same ProjectionType and ProjectionDY as
                // rotationxMin.
                return rotationxMin + 180f;
            }
        }

        private float rotationyMin
        {
            get
            {
                // The horizontal bound uses DX, not DY: with DX = 0.1, atan(0.1) is about 5.7
                // degrees, giving a range of about -95.7 to 84.3 for Orthogonal.
                if (ProjectionType == ProjectionType.Orthogonal)
                    return -90f - (float)(Math.Atan(ProjectionDX) / Math.PI * 180f);
                else
                    return -90f;
            }
        }

        private float rotationyMax
        {
            get
            {
                return rotationyMin + 180f;
            }
        }

        /// <summary>
        /// Returns true when the expression is zero or above, so a face seen exactly edge-on counts
        /// as visible. a and b are passed straight to Math.Sin and Math.Cos and are therefore in
        /// radians.
        /// </summary>
        internal static bool IsFaceVisible(double a, double b, double e, double f)
        {
            return -e * Math.Sin(b) - f * Math.Sin(a) * Math.Cos(b) + Math.Cos(a) * Math.Cos(b) >= 0;
        }

        /// <summary>
        /// Horizontal rotation is clamped against the rotationy bounds and vertical against the
        /// rotationx bounds. The setters store any value, so callers must clamp through these
        /// methods themselves. Min is applied before Max, so a value below the range returns the
        /// lower bound.
        /// </summary>
        internal float ClampHorizontal(float x)
        {
            float mins = rotationyMin;
            float maxs = rotationyMax;

            return (Math.Max(Math.Min(x, maxs), mins));
        }

        internal float ClampVertical(float x)
        {
            float mins = rotationxMin;
            float maxs = rotationxMax;

            return (Math.Max(Math.Min(x, maxs), mins));
        }
        #endregion

        #region Operators and other helper functions

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:System.Object"/>.</param>
        ///<returns>
        ///Two objects are equal here if they have the same values for all the fields.
        ///Otherwise - they are not.
        ///</returns>
        public override bool Equals(object obj)
        {
            if (obj is Projection)
            {
                Projection p = (Projection)obj;
                // Float Equals treats NaN as equal to NaN.
                if (
                      ProjectionType.Equals(p.ProjectionType) &&
                      ProjectionDX.Equals(p.ProjectionDX) && ProjectionDY.Equals(p.ProjectionDY) &&
                      VerticalRotation.Equals(p.VerticalRotation) && HorizontalRotation.Equals(p.HorizontalRotation) &&
                      PerspectiveRatioPct.Equals(p.PerspectiveRatioPct)
                   )
                {
                    return true;
                }
                return false;
            }
            // For non-Projection arguments, the result is left to the base implementation.
            return base.Equals(obj);
        }

        #endregion
    }
}
