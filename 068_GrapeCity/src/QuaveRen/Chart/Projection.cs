using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;
using GrapeCity.QuaveRen.Chart.Globalization;
using GrapeCity.QuaveRen.Chart.Rendering;
using GrapeCity.QuaveRen.Chart.Graphics;
using System.Xml.Serialization;
using System.Xml;
using System.IO;

namespace GrapeCity.QuaveRen.Chart
{
    /// <summary>
    /// Represents a 3D projection
    /// </summary>
    [TypeConverter(typeof(ProjectionConverter))]
    [Serializable]
    public sealed class Projection :
        Item
    {
        const float MIN_DXDY_VALUE = 0.0f;
        const float MAX_DXDY_VALUE = 3.0f;
        const float DEFAULT_PERSPECTIVE_RATIO = 50.0f;
        ProjectionType projectionType;
        float projectionDX;
        float projectionDY;
        float horizontalRotation;
        float verticalRotation;

        public override object Clone()
        {
            return base.Clone();
        }

        protected override bool IsDirty
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection"/> class.
        /// </summary>
        public Projection()
            : this(ProjectionType.Identical,  // Type
                  0.1f,                      // DX
                  0.1f,                      // DY
                  0,                        // HRotation
                  0)                          // VRotation
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection"/> class.
        /// </summary>
        /// <param name="projectionType">Type of the projection.</param>
        /// <param name="projectionDX">The projection DX.</param>
        /// <param name="projectionDY">The projection DY.</param>
        public Projection(ProjectionType projectionType,  	 // Projection Type
                          float projectionDX,                // Delta X
                          float projectionDY)                // Delta Y
            : this(projectionType, projectionDX, projectionDY, 0, 0)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection"/> class.
        /// </summary>
        /// <param name="projectionType">Type of the projection.</param>
        /// <param name="projectionDX">The projection DX.</param>
        /// <param name="projectionDY">The projection DY.</param>
        /// <param name="horizontalRotation">The horizontal rotation.</param>
        /// <param name="verticalRotation">The vertical rotation.</param>
        public Projection(ProjectionType projectionType,  	 // Projection Type
                          float projectionDX,                // Delta X
                          float projectionDY,                // Delta Y
                          float horizontalRotation,          // HRotation
                          float verticalRotation)            // VRotation
            : this(projectionType, projectionDX, projectionDY, horizontalRotation, verticalRotation, DEFAULT_PERSPECTIVE_RATIO)
        {
        }

        /// <summary>
        /// The field initializer runs before any constructor body, so the value is 50 until
        /// PerspectiveRatioPct is assigned in the constructor.
        /// </summary>
        private float perspectiveRatioPct = DEFAULT_PERSPECTIVE_RATIO;

        /// <summary>
        /// Initializes a new instance of the <see cref="Projection"/> class.
        /// </summary>
        /// <param name="projectionType">Type of the projection.</param>
        /// <param name="projectionDX">The projection DX.</param>
        /// <param name="projectionDY">The projection DY.</param>
        /// <param name="horizontalRotation">The horizontal rotation.</param>
        /// <param name="verticalRotation">The vertical rotation.</param>
        /// <param name="perspectiveRatio">The perspective ratio.</param>
        public Projection(ProjectionType projectionType,  	 // Projection Type
                          float projectionDX,                // Delta X
                          float projectionDY,                // Delta Y
                          float horizontalRotation,          // HRotation
                          float verticalRotation,            // VRotation
                          float perspectiveRatio)            // Perspective angle
        {
            // Every value goes through its property setter, so the type and range checks and
            // change notifications also apply to constructor input. A DX or DY outside 0.0 to 3.0
            // throws here.
            ProjectionType = projectionType;
            ProjectionDX = projectionDX;
            ProjectionDY = projectionDY;
            HorizontalRotation = horizontalRotation;
            VerticalRotation = verticalRotation;
            PerspectiveRatioPct = perspectiveRatio;
        }

        /// <summary>
        /// Parse Projection type from string into its respectful type value
        /// </summary>
        /// <param name="xml">XML string to parse</param>
        public Projection(string xml) :
            this(xml, null)
        {
        }

        /// <summary>
        /// Parse Projection type from string into its respectful type value
        /// </summary>
        /// <param name="xml">XML string to parse</param>
        /// <param name="context">XmlSerializationContext to set for projection</param>
        public Projection(string xml, GraphXmlSerializationContext context) :
            this()
        {
            // set xml node
            var xmlDoc = new XmlDocument();
            // With no resolver, the XML is loaded without fetching external DTDs or entities.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(new StringReader(xml));
            // Without a caller context, a FromXml context is built over this document. Defaults
            // from this() are already set, so anything the XML omits keeps its default value.
            FromXml(xmlDoc.DocumentElement, (context == null) 
                ? new GraphXmlSerializationContext(GraphXmlSerializationContext.DirectionType.FromXml, xmlDoc, true, false) 
                : context);
        }

        /// <summary>
        /// Determines the type of 3D projection to use on the chart
        /// </summary>
        /// <value>
        /// A ProjectionType value specifying the type of projection to use on the 3D chart.
        /// </value>
        [
        XmlAttribute("Type"),
        LocalizedDescriptionAttribute("Description_Projection_Type"),
        RefreshPropertiesAttribute(RefreshProperties.All),
        DefaultValue(typeof(ProjectionType), "Identical")
        ]
        public ProjectionType ProjectionType
        {
            get
            {
                return this.projectionType;
            }
            set
            {
                // Projection type could not be text
                if(!Enum.IsDefined(typeof(ProjectionType), value))
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ProjectionType));

                // Notifies only on a real change, so assigning the same type raises no
                // property-change event.
                if(this.projectionType != value)
				{
                    this.projectionType = value;
                
                    // Notify container on any property change
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Determines the distance that the chart is projected on the Z axis.
        /// </summary>
        /// <value>A value specifying the distance that the chart is projected on the Z axis in relation to the distance along the X axis. A floating-point number between 0.0 and 3.0 specifying the DX projection.</value>
        [
        XmlAttribute("DX"),
        LocalizedDescriptionAttribute("Description_Projection_DX"),
        RefreshPropertiesAttribute(RefreshProperties.All),
        DefaultValue(0.1F)
        ]
        public float ProjectionDX
        {
            get
            {
                return this.projectionDX;
            }
            set
            {
                // The bounds are inclusive, so 0.0 and 3.0 are both accepted.
                if(value < MIN_DXDY_VALUE || value > MAX_DXDY_VALUE)
                    throw new ArgumentException(string.Format(strings.LocalizedText331, value, "ProjectionDX", MIN_DXDY_VALUE, MAX_DXDY_VALUE), "ProjectionDX");

                // The range check comes before the equality test, so an out-of-range value throws
                // even if it equals the stored one.
                if(this.projectionDX != value)
				{
                    this.projectionDX = value;
                
                    // Notify container on any property change
                    NotifyOnAnyPropertyChange(value);
                }
            }
        }

        /// <summary>
        /// Determines the distance that the 3D chart is projected on the Z axis.
        /// </summary>
        /// <value>A value specifying the distance that the chart is projected on the Z axis in relation to the distance along the Y axis. A floating-point number between 0.0 and 3.0 specifying the DY projection.The default value is 0.1.</value>
        [
        XmlAttribute("DY"),
        LocalizedDescriptionAttribute("Description_Projection_DY"),
        RefreshPropertiesAttribute(RefreshProperties.All),
        DefaultValue(0.1F)
        ]
        public float ProjectionDY
        {
            get
            {
                return this.projectionDY;
            }
            set
            {
                // Same inclusive 0.0 to 3.0 range as ProjectionDX. The message names ProjectionDY.
                if(value < MIN_DXDY_VALUE || value > MAX_DXDY_VALUE)
                    throw new ArgumentException(string.Format(strings.LocalizedText331, value, "ProjectionDY", MIN_DXDY_VALUE, MAX_DXDY_VALUE), "ProjectionDY");

                if(this.projectionDY != value)
				{
                    this.projectionDY = value;

                    // Notify container on any property change
                    NotifyOnAnyPropertyChange(value);
                }

            }
        }

        /// <summary>
        /// Determines the angle of rotation of the chart projection about the Y axis.
        /// </summary>
        /// <value>An floating-point number specifying the angle by which the chart projection is rotated about the Y axis. The angle by which the chart is rotated about the Y axis in degrees.The default value is 0.</value>
        [
        LocalizedDescriptionAttribute("Description_Projection_HorizontalRotation"),
        RefreshPropertiesAttribute(RefreshProperties.All),
        DefaultValue(0F)
        ]
        public float HorizontalRotation
        {
            // The rotation setters accept any value. The range is only enforced where ClampAngleX
            // or ClampAngleY is called.
            get
            {
                return this.horizontalRotation;
            }
            set
            {
                // Unlike DX and DY, this setter notifies even when the value is unchanged.
                horizontalRotation = value;
                
                // Notify container on any property change
                NotifyOnAnyPropertyChange(value);
            }
        }

		/// <summary>
        /// Determines the angle of rotation of the chart projection about the X axis.
        /// </summary>
        /// <value>An floating-point number specifying the angle by which the chart is rotated about the X axis. The angle by which the chart is rotated about the X axis in degrees.The default value is 0.</value>
        [
        LocalizedDescriptionAttribute("Description_Projection_VerticalRotation"),
        RefreshPropertiesAttribute(RefreshProperties.All),
        DefaultValue(0F)
        ]
        public float VerticalRotation
        {
            get
            {
                return this.verticalRotation;
            }
            set
            {
                verticalRotation = value;
                
                // Notify container on any property change
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// This property is valid for perspective projection type only
        /// 50% is the same that : 
        /// if Y rotation 0 and X rotation 45 (A4) - center of the screen falls into "infinity" 
        /// if X rotation -45 (A2) - center of the screen go to scope down defined by dY
        /// if dY = 1 - the center of the screen is clipped at all two cases
        /// </summary>
        [
            RefreshPropertiesAttribute(RefreshProperties.All),
            DefaultValue((DEFAULT_PERSPECTIVE_RATIO))
        ]
        public float PerspectiveRatioPct
        {
            get
            {
                return this.perspectiveRatioPct;
            }
            set
            {
                // This value is not range-checked and always raises a notification.
                perspectiveRatioPct = value;

                // Notify container on any property change
                NotifyOnAnyPropertyChange(value);
            }
        }

        /// <summary>
        /// Lower vertical limit in degrees. For Orthogonal it goes past -90 by atan(ProjectionDY);
        /// with DY = 0.1 that is -90 - 5.71 = -95.71, and with DY = 1 it is -135. The other types
        /// always get -90.
        /// </summary>
        private float newVA
        {
            get
            {
                if (ProjectionType == ProjectionType.Orthogonal)
                {
                    // max rotation is A2.ProjectionDY
                    return -90 - (float)(System.Math.Atan(ProjectionDY)/System.Math.PI * 180);
                }
                return -90;
            }
        }

        /// <summary>
        /// The upper limit is always 180 above the lower one. With DY = 0.1 that is 84.29, and with
        /// DY = 1 it is 45.
        /// </summary>
        private float newVB
        {
            get
            {
                return newVA + 180;
            }
        }


        /// <summary>
        /// Lower horizontal limit, built the same way from ProjectionDX. With DX = 0.1 it is
        /// -95.71, and with DX = 0 it is -90.
        /// </summary>
        private float newHA
        {
            get
            {
                if (ProjectionType == ProjectionType.Orthogonal)
                { 
                    // max rotation is B3.ProjectionDX
                    return -90 - (float)(System.Math.Atan(ProjectionDX) / System.Math.PI * 180); 
                }
                return -90;
            }
        }

        /// <summary>
        /// The horizontal range is also 180 degrees wide. With DX = 0.1 it is -95.71 to 84.29.
        /// </summary>
        private float newHB
        {
            get
            {
                return newHA + 180;
            }
        }


        /// <summary>
        /// The angles go straight into Math.Sin and Math.Cos, so they are radians, not the degrees
        /// the rotation properties hold. A face counts as visible when the projected value is zero
        /// or more. With both angles at 0 the value is 1, so the face is visible.
        /// </summary>
        internal static bool IsFaceVisible(double angleA, double angleB, double dx, double dy)
        {
            // front transform formula with scale factor = 1
            return (-dx * Math.Sin(angleB)
                    - dy * Math.Sin(angleA) * Math.Cos(angleB)
                    + Math.Cos(angleA) * Math.Cos(angleB)) >= 0;
        }

        /// <summary>
        /// Limits an angle to [newHA, newHB]. Min is applied first, then Max, so with DX = 0.1 an
        /// input of 100 gives 84.29 and -120 gives -95.71. The limits are computed on each call
        /// from the current type and DX.
        /// </summary>
        internal float ClampAngleX(float angle)
        {
            return Math.Max(Math.Min(angle, newHB), newHA);
        }

        /// <summary>
        /// Same as ClampAngleX, but uses the vertical limits, which come from ProjectionDY.
        /// </summary>
        internal float ClampAngleY(float angle)
        {
            return Math.Max(Math.Min(angle, newVB), newVA);
        }

        /// <summary>
        /// Comparing two Projection instances
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            Projection projection = obj as Projection;

            // A non-Projection or null argument falls through to the base comparison.
            if (projection == null)
            {
                return base.Equals(obj);
            }

            // Type, both offsets, both rotations and the perspective ratio are compared with
            // float.Equals, which is exact.
            return projection.ProjectionType.Equals(this.ProjectionType) &&
                projection.ProjectionDX.Equals(this.ProjectionDX) &&
                projection.ProjectionDY.Equals(this.ProjectionDY) &&
                projection.VerticalRotation.Equals(this.VerticalRotation) &&
                projection.HorizontalRotation.Equals(this.HorizontalRotation) &&
                projection.PerspectiveRatioPct.Equals(this.PerspectiveRatioPct);
        }


        #region Projection TypeConverter
        // needed to implement serialization
        [Browsable(false)]
		internal class ProjectionConverter:TxExpandableObjectConverter
		{
			#region TypeConverter Members

			public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
			{
				PropertyDescriptorCollection collection = base.GetProperties (context, value, attributes);
                // The grid hides properties according to the type. Identical hides all five tuning
                // values, Orthogonal hides only the perspective ratio, and Perspective hides DX
                // and DY.
                ProjectionType pType = ((Projection)value).ProjectionType;
                switch (pType)
                {
                    case ProjectionType.Identical:
                        collection = ConverterHelper.kng(collection, new string[] {
                                                                        "ProjectionDX",
                                                                        "ProjectionDY",
                                                                        "VerticalRotation",
                                                                        "HorizontalRotation",
                                                                        "PerspectiveRatioPct"
                                                              });
                        break;
                    default:
                        break;
                }

                // These checks run after the switch. Each one matches a single type, so at most
                // one extra hiding step applies.
                if (((Projection)value).ProjectionType == ProjectionType.Orthogonal)
                {
                    collection = ConverterHelper.kng(collection, new string[] {
                                                                "PerspectiveRatioPct"
                                                              });
                }
                if (((Projection)value).ProjectionType == ProjectionType.Perspective)
                {
                    collection = ConverterHelper.kng(collection, new string[] {
                                                                "ProjectionDX",
                                                                "ProjectionDY"
                                                              });
                }


                // Fixed display order in the property grid. Names missing from the collection are
                // ones hidden above.
                return collection.Sort(new string[] { "Type", 
                                                      "ProjectionDX", 
                                                      "ProjectionDY",
                                                      "VerticalRotation",
                                                      "HorizontalRotation",
                                                      "PerspectiveRatioPct"});
			}

            

			/// <summary>
			/// Determinates that projection can be serialzed
			/// </summary>
			/// <param name="context">Serialization context</param>
			/// <param name="destinationType">The destination type</param>
			/// <returns>True if the conversion is supported; otherwise, false.</returns>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
			{
				// Support for InstanceDescriptor lets the designer write the object into generated
				// code as a constructor call.
				if (destinationType == typeof(InstanceDescriptor)) 
				{
					 return true;
				}
				else
				{
					return base.CanConvertTo (context, destinationType);
				}
			}

			/// <summary>
			/// Converts the given value object to the specified type,
			/// using the specified context and culture information
			/// </summary>
			/// <param name="context">Serialization context</param>
			/// <param name="culture">System.Globalization.CultureInfo object.</param>
			/// <param name="value">The System.Object to convert.</param>
			/// <param name="destinationType">The System.Type to convert the value parameter to.</param>
			/// <returns>
			/// An System.Object that represents the converted value.
			/// </returns>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (destinationType == null)
				{
					throw new ArgumentNullException("destinationType");
				}
				if (destinationType == typeof(string))
				{
					if (value != null)
					{
						return "";
					}
				}
				// If no descriptor can be built, the base converter handles the request.
				if (destinationType == typeof(InstanceDescriptor) && value != null) 
				{
					InstanceDescriptor id = ConverterHelper.knb(value, typeof(Projection));
					if (id != null) 
					{
						return id;
					}
				else
					{
						return base.ConvertTo (context, culture, value, destinationType);
					}
				}

				return base.ConvertTo(context, culture, value, destinationType);
			}

			/// <summary>
			/// Returns whether this converter can convert an object of 
			/// the given type to the type of this converter
			/// </summary>
			/// <param name="context">Serialization context</param>
			/// <param name="sourceType">The type you want to convert from.</param>
			/// <returns>True if this System.ComponentModel.TypeConverter can perform the conversion; otherwise, false.</returns>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
			{
				// Every string is accepted here. Strings other than "(Default)" are passed to the
				// base ConvertFrom.
				if (sourceType == typeof(string)) 
				{
                    return true;
				}
				else
				{
					return base.CanConvertFrom (context, sourceType);
				}
			}

			/// <summary>
			/// Converts the given value to the type of this converter.
			/// </summary>
			/// <param name="context">Serialization context</param>
			/// <param name="culture">System.Globalization.CultureInfo object.</param>
			/// <param name="value">The object to convert</param>
			/// <returns>An System.Object that represents the converted value</returns>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
                // "(Default)" from the grid gives a fresh instance: Identical, DX and DY of 0.1,
                // zero rotations and a perspective ratio of 50.
                if((value as string) == "(Default)")
                    return new Projection();

                return base.ConvertFrom(context, culture, value);
			}
			#endregion
		}
		#endregion

    }
}
