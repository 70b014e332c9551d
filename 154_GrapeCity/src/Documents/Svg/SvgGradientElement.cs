#nullable disable
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Svg;

namespace GrapeCity.Documents.Svg
{
    // Abstract base type for gradients, regardless of whether they are linear or radial.
    //   The GradientUnits, GradientTransform, SpreadMethod and Href attributes are shared by
    // all gradient elements.
    internal abstract class SvgGradientElement : SvgElement
    {
        protected SvgGradientElement(SvgElementType elementType) : 
                base(elementType)
        {
        }

        ////////////////////////////////////////////////////////////////
        /// Initialize the Attributes dictionary 
        ////////////////////////////////////////////////////////////////

        internal static Dictionary<string, System.Func<SvgAttribute>> CreateGradientAttributes()
        {
            Dictionary<string, System.Func<SvgAttribute>> attributes =
                SvgElement.i();
            SvgElement.g(attributes, SvgAttributeType.GradientUnits);
            SvgElement.g(attributes, SvgAttributeType.GradientTransform);
            SvgElement.g(attributes, SvgAttributeType.SpreadMethod);
            SvgElement.g(attributes, SvgAttributeType.Href);
            SvgElement.g(attributes, SvgAttributeType.XLinkHref);
            return attributes;
        }
        ////////////////////////////////////////////////////////////////
        /// Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Controls what units gradients like linearGradient or radialGradient
        /// are interpreted with respect to.  ObjectBoundingBox means that all
        /// gradient vectors are scaled to the bounding box of the element being filled.
        /// UserSpaceOnUse means that gradient vectors are in the coordinate
        /// system of the gradient source. This property defaults to ObjectBoundingBox
        /// if not set.
        /// </summary>
        public SvgUnitType? GradientUnits
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.GradientUnits);
                // The getter returns null when the attribute is absent. It does not return the
                // resolved default.
                return ((PushButtonAppearanceRenderer<SvgUnitType>)attribute)?.Value;
            }
            set
            {
                // A null value removes the attribute instead of storing a value. The getter then
                // returns null, and the Resolve method falls back to ObjectBoundingBox.
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.GradientUnits);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.GradientUnits);
                    ((PushButtonAppearanceRenderer<global::GrapeCity.Documents.Svg.SvgUnitType>)attribute).Value = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Inherit resolves attributes, starting with this gradient
        /// element and, if attribute not found, then with the gradient
        /// element in the HREF attribute (if any).
        /// </summary>
        internal SvgUnitType ResolveGradientUnits(SvgGradientElement inherit)
        {
            // This element's own attribute always wins. The inherited element is consulted only
            // when this one has none, and only one level is checked, so the referenced element's
            // own href is not followed.
            SvgAttribute attribute = bi(SvgAttributeType.GradientUnits);
            if (attribute == null && inherit != null)
                attribute = inherit.bi(SvgAttributeType.GradientUnits);
            
            PushButtonAppearanceRenderer<SvgUnitType> unitsAttribute;
            if ((unitsAttribute = attribute as PushButtonAppearanceRenderer<SvgUnitType>) != null)
                return unitsAttribute.Value;
            // The default is ObjectBoundingBox when neither element sets gradientUnits.
            return SvgUnitType.ObjectBoundingBox;
        }

        /// <summary>
        /// Controls the transformation for gradients like linearGradient or
        /// radialGradient
        /// </summary>
        public List<SvgTransform> GradientTransform
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.GradientTransform);
                // The getter returns the stored list itself, or null when the attribute is absent.
                return ((SvgTransformListAttribute)attribute)?.Transforms;
            }
            set
            {
                if (value == null)
                {
                    this.bk(SvgAttributeType.GradientTransform);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.GradientTransform);
                    ((SvgTransformListAttribute)attribute).Transforms = value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Inherit resolves attributes, starting with this gradient
        /// element and, if attribute not found, then with the gradient
        /// element in the HREF attribute (if any).
        /// </summary>
        internal Matrix ResolveGradientTransform(ISvgElement context, SvgGradientElement inherit)
        {
            // Lookup is limited to this element, then the single inherited element, with the same
            // precedence as for gradientUnits.
            SvgAttribute attribute = bi(SvgAttributeType.GradientTransform);
            if (attribute == null && inherit != null)
                attribute = inherit.bi(SvgAttributeType.GradientTransform);
                
            SvgTransformListAttribute transformAttribute;
            if ((transformAttribute = attribute as SvgTransformListAttribute) != null)
                return SvgTransform.ComputeMatrix(context, transformAttribute.Transforms);
            // The identity matrix is used when neither element sets gradientTransform.
            return Matrix.Identity;
        }

        /// <summary>
        /// Transform is not applicable for the gradient element: instead
        /// GradientTransform serves the equivalent purpose;
        /// nonetheless, we'll allow it to be read and written.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override List<SvgTransform> Transform
        {
            // Transform is an alias for GradientTransform. Reading or writing it affects the same
            // attribute, and assigning null removes gradientTransform.
            get
            {
                return this.GradientTransform;
            }
            set
            {
                this.GradientTransform = value;
            }
        }
        
        /// <summary>
        /// Controls how the gradient is repeated when it is too short to fill
        /// the entire gradient vector.
        /// </summary>
        public SvgSpreadMethod? SpreadMethod
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.SpreadMethod);
                return ((PushButtonAppearanceRenderer<SvgSpreadMethod>)attribute)?.Value;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.SpreadMethod);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.SpreadMethod);
                    ((PushButtonAppearanceRenderer<global::GrapeCity.Documents.Svg.SvgSpreadMethod>)attribute).Value = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Inherit resolves attributes, starting with this gradient
        /// element and, if attribute not found, then with the gradient
        /// element in the HREF attribute (if any).
        /// </summary>
        internal SvgSpreadMethod ResolveSpreadMethod(SvgGradientElement inherit)
        {
            // This element's own spreadMethod wins. Otherwise one level of inheritance is checked.
            SvgAttribute attribute = bi(SvgAttributeType.SpreadMethod);
            if (attribute == null && inherit != null)
                attribute = inherit.bi(SvgAttributeType.SpreadMethod);
            
            PushButtonAppearanceRenderer<SvgSpreadMethod> spreadAttribute;
            if ((spreadAttribute = attribute as PushButtonAppearanceRenderer<SvgSpreadMethod>) != null)
                return spreadAttribute.Value;
            // The default is Pad when no spreadMethod is found.
            return SvgSpreadMethod.Pad;
        }

        /// <summary>
        /// Reference defined this gradient (if any).  Setting this property
        /// will cause either the href or xlink:href (whichever alread existed
        /// originally) to be used to update the attribute.
        /// </summary>
        public SvgReference Href
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Href);
                // Href takes precedence. The xlink:href attribute is read only when no plain href
                // attribute is present, so if both exist the href value wins.
                if (attribute == null) {
                    SvgAttribute attribute2 = bi(
                            SvgAttributeType.XLinkHref);
                    return ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)attribute2)?.Reference;
                }
                return ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)attribute)?.Reference;
            }
            set
            {
                // Assigning null removes both href and xlink:href, so neither form of the
                // reference survives.
                if (value == null)
                {
                    this.bk(SvgAttributeType.Href);
                    this.bk(SvgAttributeType.XLinkHref);
                }
                else
                {
                    SvgReferenceType referenceType = value.ReferenceType;
                    // Only ID and Internal references are accepted. Any other type throws here,
                    // before any attribute is created or changed.
                    if (referenceType != SvgReferenceType.ID
                     && referenceType != SvgReferenceType.Internal)
                        throw global::GrapeCity.Documents.Svg.SvgException.UnsupportedReferenceType
                            (referenceType, "SvgGradientElement");
                    SvgAttribute xlinkAttribute;
                    // An existing href (or else xlink:href) is updated in place. A plain href is
                    // created only when neither is present, so the value the getter reads is the
                    // one this setter wrote.
                    if ((xlinkAttribute = this.bi(SvgAttributeType.Href) ?? this.bi(SvgAttributeType.XLinkHref)) == null)
                        ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)
                         (this.bj(SvgAttributeType.Href))).Reference = value;
                    else
                        ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)xlinkAttribute).Reference = value;
                }
                // This call runs both after a removal and after an update, so every assignment,
                // including null, reaches it.
                this.c();
            }
        }
    }


    internal class SvgLinearGradientElement : SvgGradientElement
    {
        private static readonly Dictionary<string, System.Func<SvgAttribute>> attributeFactories;

        public const string SvgName = "linearGradient";

        static SvgLinearGradientElement()
        {
            // The static constructor calls the linear-gradient version of
            // CreateGradientAttributes, which hides the base version. Because of that, the table
            // holds the shared gradient attributes plus x1, y1, x2 and y2.
            attributeFactories = SvgLinearGradientElement.CreateGradientAttributes();
        }

        internal override void ReadAttributes(XmlReader reader, 
                global::GrapeCity.Documents.Svg.GcSvgDocument doc)
        {
            // Attribute parsing and reset both use the same static factory table, so only the
            // attributes registered in it are recognized.
            this.bm(reader, doc, attributeFactories);
        }

        internal override void ResetAttributes()
        {
            this.bp(attributeFactories);
        }

        internal override global::GrapeCity.Documents.Svg.SvgElement CloneElement()
        {
            // A fresh instance of the same concrete type is passed in, so a clone stays a
            // linearGradient.
            return this.b(new global::GrapeCity.Documents.Svg.SvgLinearGradientElement());
        }

        ////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////

        public SvgLinearGradientElement() : 
                base(SvgElementType.LinearGradient)
        {
        }
        
        ////////////////////////////////////////////////////////////////
        // Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Retrieve element name
        /// </summary>
        public override string ElementName
        {
            get
            {
                return SvgName;
            }
        }

        ////////////////////////////////////////////////////////////////
        /// Private members
        ////////////////////////////////////////////////////////////////
        // Initialize the Attributes dictionary 
        ////////////////////////////////////////////////////////////////

        // Build the attribute collection for the 'linearGradient' element.
        internal static new Dictionary<string, System.Func<SvgAttribute>> CreateGradientAttributes()
        {
            // The shared gradient attributes are added first, then the four vector coordinates.
            System.Collections.Generic.Dictionary<string, 
                       System.Func<global::GrapeCity.Documents.Svg.SvgAttribute>> attributes =
                    SvgGradientElement.CreateGradientAttributes();
            SvgElement.g(attributes, SvgAttributeType.X1);
            SvgElement.g(attributes, SvgAttributeType.Y1);
            SvgElement.g(attributes, SvgAttributeType.X2);
            SvgElement.g(attributes, SvgAttributeType.Y2);
            return attributes;
        }
        ////////////////////////////////////////////////////////////////
        /// Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Controls the start point of the gradient vector. The values are
        /// either in coordinate terms (no units) or one of the SVG length units.
        /// </summary>
        public SvgLength? X1
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.X1);
                // The getter returns null when x1 is absent. Resolving that case to a default is
                // not done here.
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.X1);
                }
                else
                {
                    SvgAttribute attribute = this.bj(SvgAttributeType.X1);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = 
                                                             value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Controls the start point of the gradient vector. The values are
        /// either in coordinate terms (no units) or one of the SVG length units.
        /// </summary>
        public SvgLength? Y1
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Y1);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.Y1);
                }
                else
                {
                    SvgAttribute attribute = this.bj(SvgAttributeType.Y1);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = 
                                                             value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Controls the end point of the gradient vector. The values are
        /// either in coordinate terms (no units) or one of the SVG length units.
        /// </summary>
        public SvgLength? X2
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.X2);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.X2);
                }
                else
                {
                    SvgAttribute attribute = this.bj(SvgAttributeType.X2);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = 
                                                            value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Controls the end point of the gradient vector. The values are
        /// either in coordinate terms (no units) or one of the SVG length units.
        /// </summary>
        public SvgLength? Y2
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Y2);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.Y2);
                }
                else
                {
                    SvgAttribute attribute = this.bj(SvgAttributeType.Y2);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = 
                                                            value.Value;
                }
                this.c();
            }
        }
    }


    internal class SvgMarkerElement : SvgElement
    {
        private static readonly Dictionary<string, System.Func<SvgAttribute>> attributeFactories;

        public const string SvgName = "marker";

        private SvgGraphicsElement graphicsContent;

        static SvgMarkerElement()
        {
            // The factory table is built once per type, when the class is first used.
            attributeFactories = SvgMarkerElement.CreateMarkerAttributes();
        }

        internal override void ReadAttributes(XmlReader reader, 
                         global::GrapeCity.Documents.Svg.GcSvgDocument doc)
        {
            this.bm(reader, doc, attributeFactories);
        }

        internal override void ResetAttributes()
        {
            this.bp(attributeFactories);
        }

        internal override global::GrapeCity.Documents.Svg.SvgElement CloneElement()
        {
            return this.b(new global::GrapeCity.Documents.Svg.SvgMarkerElement());
        }

        ////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////

        public SvgMarkerElement() : 
                base(SvgElementType.Marker)
        {
        }
        
        ////////////////////////////////////////////////////////////////
        // Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Retrieve element name
        /// </summary>
        public override string ElementName
        {
            get
            {
                return SvgName;
            }
        }

		internal override SvgGraphicsElement GraphicsContent
        {
            get
            {
                // The stored content is returned exactly as it was assigned. This class never
                // creates it itself.
                return this.graphicsContent;
            }

            set
            {
                this.graphicsContent = value;
            }
        }

        ////////////////////////////////////////////////////////////////
        /// Private members
        ////////////////////////////////////////////////////////////////
        // Initialize the Attributes dictionary 
        ////////////////////////////////////////////////////////////////

        // Build the attribute collection for the 'marker' element.
        internal static Dictionary<string, System.Func<SvgAttribute>> CreateMarkerAttributes()
        {
            System.Collections.Generic.Dictionary<string, 
                       System.Func<global::GrapeCity.Documents.Svg.SvgAttribute>> attributes =
                    SvgElement.i();
            SvgElement.g(attributes, SvgAttributeType.ViewBox);
            SvgElement.g(attributes, SvgAttributeType.PreserveAspectRatio);
            SvgElement.g(attributes, SvgAttributeType.RefX);
            SvgElement.g(attributes, SvgAttributeType.RefY);
            SvgElement.g(attributes, SvgAttributeType.MarkerUnits);
            SvgElement.g(attributes, SvgAttributeType.MarkerWidth);
            SvgElement.g(attributes, SvgAttributeType.MarkerHeight);
            SvgElement.g(attributes, SvgAttributeType.OrientAngle);
            return attributes;
        }
        // The marker's content is clipped to its viewport unless
        // overflow is set to visible.
        internal override bool ClipsContent()
        {
            // Clipping is the default. Only an overflow attribute whose value is Visible turns it
            // off, so an absent attribute or any other value still clips.
            global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                this.bi(SvgAttributeType.Overflow);
            PushButtonAppearanceRenderer<SvgOverflow> overflowAttribute;
            if ((overflowAttribute = attribute as PushButtonAppearanceRenderer<SvgOverflow>) != null
             && overflowAttribute.Value == SvgOverflow.Visible)
                return false;
            return true;
        }
        ////////////////////////////////////////////////////////////////
        /// Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Specify the viewport that the wrapped artwork displays within
        /// </summary>
        public SvgViewBox? ViewBox
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.ViewBox);
                return ((global::GrapeCity.Documents.OpenType.SvgViewBoxAttribute)attribute)?.ViewBox;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.ViewBox);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.ViewBox);
                    ((global::GrapeCity.Documents.OpenType.SvgViewBoxAttribute)attribute).ViewBox = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Specify how the transform placed on the wrapped artwork should be affected
        /// by the values of ViewBox and Width/Height
        /// </summary>
        public SvgPreserveAspectRatio? PreserveAspectRatio
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.PreserveAspectRatio);
                return ((SvgPreserveAspectRatioAttribute)attribute)?.AspectRatio;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.PreserveAspectRatio);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.PreserveAspectRatio);
                    ((global::GrapeCity.Documents.OpenType.SvgPreserveAspectRatioAttribute)attribute).AspectRatio = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Resolved PAR
        /// </summary>
        internal SvgPreserveAspectRatio ResolvePreserveAspectRatio()
        {
            SvgAttribute attribute = bi(SvgAttributeType.PreserveAspectRatio);
            SvgPreserveAspectRatioAttribute parAttribute;
            if ((parAttribute = attribute as SvgPreserveAspectRatioAttribute) != null)
                return parAttribute.AspectRatio;
            // SvgPreserveAspectRatio.Default is used when the attribute is absent.
            return SvgPreserveAspectRatio.Default;
        }

        // --------------------------------
        // RefX
        // --------------------------------
        /// <summary>
        /// Controls the x-coordinate of the markers reference point. It defaults to
        /// zero. Values are interpreted using SVG's unit conventions.
        /// </summary>
        public SvgLength? RefX
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.RefX);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.RefX);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.RefX);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return a resolved RefX
        /// </summary>
        internal SvgLength ResolveRefX()
        {
            SvgAttribute attribute = bi(SvgAttributeType.RefX);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
                return lengthAttribute.Length;
            // RefX defaults to zero, so without refX the marker is not shifted horizontally.
            return SvgLength.Zero;
        }

        // --------------------------------
        // RefY
        // --------------------------------
        /// <summary>
        /// Controls the y-coordinate of the markers reference point. It defaults to
        /// zero. Values are interpreted using SVG's unit conventions.
        /// </summary>
        public SvgLength? RefY
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.RefY);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.RefY);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.RefY);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return a resolved RefY
        /// </summary>
        internal SvgLength ResolveRefY()
        {
            SvgAttribute attribute = bi(SvgAttributeType.RefY);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
                return lengthAttribute.Length;
            // RefY defaults to zero.
            return SvgLength.Zero;
        }

        // --------------------------------
        // MarkerUnits
        // --------------------------------
        /// <summary>
        /// Defines the coordinate system for attributes MarkerWidth, MarkerHeight and the contents of the (marker) element.
        /// Changing the value of this property to be markerUnits="userSpaceOnUse" can be useful when the geometry
        /// of the marked object is to be used to establish the coordinate system for the marker contents.
        /// </summary>
        public SvgMarkerUnits? MarkerUnits
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.MarkerUnits);
                return ((PushButtonAppearanceRenderer<SvgMarkerUnits>)attribute)?.Value;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.MarkerUnits);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.MarkerUnits);
                    ((global::GrapeCity.Documents.OpenType.PushButtonAppearanceRenderer<global::GrapeCity.Documents.Svg.SvgMarkerUnits>)attribute).Value = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return a resolved MarkerUnits
        /// </summary>
        internal SvgMarkerUnits ResolveMarkerUnits()
        {
            SvgAttribute attribute = bi(SvgAttributeType.MarkerUnits);
            PushButtonAppearanceRenderer<SvgMarkerUnits> unitsAttribute;
            if ((unitsAttribute = attribute as PushButtonAppearanceRenderer<SvgMarkerUnits>) != null)
                return unitsAttribute.Value;
            // MarkerUnits defaults to StrokeWidth when the attribute is absent.
            return SvgMarkerUnits.StrokeWidth;
        }

        // --------------------------------
        // Width
        // --------------------------------
        /// <summary>
        /// Represents the Width of the marker
        /// </summary>
        public SvgLength? MarkerWidth
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.MarkerWidth);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.MarkerWidth);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.MarkerWidth);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved width that the marker should be displayed at.
        /// </summary>
        internal SvgLength ResolveMarkerWidth()
        {
            SvgAttribute attribute = bi(SvgAttributeType.MarkerWidth);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
                return lengthAttribute.Length;
            // This default applies only when markerWidth is absent. A present value is returned as
            // written, including zero or a negative number.
            return SvgLength.gmn;
        }

        // --------------------------------
        // Height
        // --------------------------------
        /// <summary>
        /// Represents the Height of the marker
        /// </summary>
        public SvgLength? MarkerHeight
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.MarkerHeight);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.MarkerHeight);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.MarkerHeight);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved height that the marker should be displayed at.
        /// </summary>
        internal SvgLength ResolveMarkerHeight()
        {    
            SvgAttribute attribute = bi(SvgAttributeType.MarkerHeight);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
                return lengthAttribute.Length;
            // This default applies only when markerHeight is absent.
            return SvgLength.gmn;
        }

        /// <summary>
        /// Controls the rotation of the marker symbol.
        /// </summary>
        public SvgAngle? OrientAngle
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.OrientAngle);
                return ((SvgAngleAttribute)attribute)?.Angle;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.OrientAngle);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.OrientAngle);
                    ((global::GrapeCity.Documents.OpenType.SvgAngleAttribute)attribute).Angle = value.Value;
                }
                this.c();
            }
        }

        // This method returns the resolved orient angle.
        internal SvgAngle ResolveOrientAngle()
        {
            SvgAttribute attribute = bi(SvgAttributeType.OrientAngle);
            SvgAngleAttribute angleAttribute;
            if ((angleAttribute = attribute as SvgAngleAttribute) != null)
                return angleAttribute.Angle;
            // The orient angle defaults to zero when the attribute is absent.
            return SvgAngle.Zero;
        }

        /// <summary>
        /// Markers do no work of their own during layout.
        /// </summary>
        internal override void PrepareLayout(SvgRenderContext context)
        {
        }

        // Measures the marker: establishes its viewport, clip and
        // transform, then processes the children.
        internal override void Draw(SvgBoundingBoxCalculator args, bool ofs)
        {
            // The state pushed here must be popped at the end of this method. Every transform and
            // clip set up below, including those from EstablishViewport, stays scoped to this
            // marker.
            args.PushState();

            // Establish the new viewport and viewbox
            EstablishViewport(args);

            // The clip and the extra transform are set up only when stroke is included. Otherwise
            // the children are measured after the viewport has been established, but without the
            // clip or the additional transform.
            if (args.IncludeStroke)
            {
                // Establish the context
                aw(args);

                // The clip rectangle starts at the origin and takes its width and height from
                // args.X and args.Y. It is pushed only when ClipsContent returns true, that is,
                // unless overflow is visible.
                if (this.ClipsContent())
                    // Clip anything that extends outside our viewport.
                    args.PushClip(new System.Drawing.RectangleF(0,
                                             0, 
                                             args.X, 
                                             args.Y));

                // Establish this element's special current
                // transform. (push transform)
                o(args);
            }

            // Children are processed after the viewport, clip and transform are in place, so their
            // bounds are measured in the marker's coordinate space.
            cf(args);

            // This pop is reached on every path, so the state pushed at entry is always restored.
            args.PopState();
        }

        /// <summary>
        /// The marker's own transform: its reference point (refX, refY, in the viewport after the
        /// view box) is moved onto the origin, where the vertex the marker is drawn at lies.
        /// </summary>
        private IDisposable o(ISvgElement context)
        {
            float refX = RefX?.ToPixels(context, SvgPaintType2.Horizontal) ?? 0f;
            float refY = RefY?.ToPixels(context, SvgPaintType2.Vertical) ?? 0f;
            if (refX != 0f || refY != 0f)
                context.ApplyTransform(global::GrapeCity.Documents.Common.Matrix.CreateTranslation(-refX, -refY));
            return null;
        }

        /// <summary>
        /// The marker's opacity: false when it is not shown (opacity 0 or not visible); a group is
        /// needed when the opacity is below 1, and then bounds holds the extent of the content.
        /// </summary>
        private bool n(SvgRenderContext2 context, out bool beginTransparencyGroup, out SvgBoundingBoxCalculator bounds, out float opacity)
        {
            opacity = Opacity ?? 1f;
            bounds = null;
            beginTransparencyGroup = false;
            if (opacity <= 0f || !IsVisible())
                return false;
            if (opacity < 1f)
            {
                bounds = MeasureBounds(context, SvgBoundingBoxType.Decorated, true);
                beginTransparencyGroup = bounds != null;
            }
            return true;
        }

        // Renders the marker with opacity, clipping and transform applied.
        internal override void DrawWithOpacity(SvgRenderContext2 context)
        {
            // Acquire the context
            context.PushState(this);

            // Establish the new viewport and viewbox
            EstablishViewport(context);

            // Let our super class examine the opacity, filter
            // clip and mask.  If it returns false, we just
            // restore our state and return.
            bool beginTransparencyGroup;
            SvgBoundingBoxCalculator bounds;
            float opacity;
            // When this returns false the marker draws nothing: no transparency layer, clip or
            // transform is pushed. However, PopState below still runs to balance the PushState
            // above.
            if(n(context, out beginTransparencyGroup,
                                 out bounds,
                                 out opacity))
            {
                global::GrapeCity.Documents.Drawing.GcGraphics graphics = 
                                context.Graphics;
                // A transparency layer is pushed only when requested, using the bounds and opacity
                // returned above. The matching pop below checks the same flag, so pushes and pops
                // stay paired.
                if(beginTransparencyGroup)
                    graphics.PushTransparencyLayer(
                        new global::System.Drawing.RectangleF?(bounds.Bounds),
                        opacity);

                // Establish the context
                global::System.IDisposable element_tag = aw(context);

                // Establish the viewport clip
                System.IDisposable clip_tag = null;
                // The clip is created only when content is clipped. When it is not, clip_tag stays
                // null, and the null-conditional Dispose below skips it.
                if (this.ClipsContent())
                    clip_tag = context.PushClip(
                        new System.Drawing.RectangleF(
                              0, 
                              0, 
                              context.X, 
                              context.Y));

                // Establish this element's special current
                // transform. (push transform)
                System.IDisposable viewport_and_transform_tag = 
                    o(context);

                // Children are drawn only after the scope, clip and transform have been pushed, so
                // they inherit all three.
                cg(context);

                // End the child's viewport and scoping
                viewport_and_transform_tag?.Dispose();
                // Scopes are disposed in reverse order of creation: transform, then clip, then
                // element scope. Changing this order would unwind them out of sequence.
                clip_tag?.Dispose();
                element_tag?.Dispose();

                // The transparency layer is popped after all inner scopes have been disposed,
                // because it was pushed before them.
                if(beginTransparencyGroup)
                    graphics.PopTransparencyLayer();
            }

            // Restore the context
            context.PopState();
        }

        private void EstablishViewport(ISvgElement context)
        {
            // first, resolve width/height
            float width  = this.ResolveMarkerWidth().a(context, SvgPaintType2.a);
            float height = this.ResolveMarkerHeight().a(context, SvgPaintType2.b);

            base.s(context);

            SvgViewBox? viewBox = this.ViewBox;
            // The branch depends on whether a viewBox attribute is present. Its values are not
            // checked here, because the size guard inside handles degenerate boxes.
            if(viewBox != null)
            {
                float viewbox_width  = viewBox.Value.Width;
                float viewbox_height = viewBox.Value.Height;

                // In this branch the viewBox size is passed to Translate, not the resolved marker
                // width and height.
                context.Translate(viewbox_width, viewbox_height);
                // The scale and the reference-point offset are applied only when the marker size
                // and the viewBox size are both at least 0.0001 in each direction. Otherwise the
                // division below is skipped, so a zero or negative size cannot produce an infinite
                // or negative scale. In that case neither scaling nor the refX/refY shift is
                // applied, and only the translate above takes effect.
                if (width >= 0.0001f && height >= 0.0001f &&
                    viewbox_width >= 0.0001f && viewbox_height >= 0.0001f)
                {
                    // apply preserveAspectRatio algorithm, per svg spec
                    float scaleToViewbox_X = width / viewbox_width;
                    float scaleToViewbox_Y = height / viewbox_height;

                    SvgPreserveAspectRatio par = this.ResolvePreserveAspectRatio();

                    // apply scaling to equalize aspect ratios
                    if (par.Align != SvgAspectRatioAlign.None)
                    {
                        // Meet keeps the smaller scale so that the whole viewBox fits, and Slice
                        // keeps the larger so that the viewport is covered. For example, with a
                        // 10x20 marker and a 5x5 viewBox the scales are 2 and 4. Meet gives 2 on
                        // both axes and Slice gives 4 on both. With Align None the two scales stay
                        // independent at 2 and 4.
                        if (par.MeetOrSlice == SvgMeetOrSlice.Meet)
                        {
                            // min rule
                            if (scaleToViewbox_X > scaleToViewbox_Y)
                                scaleToViewbox_X = scaleToViewbox_Y;
                            else
                                scaleToViewbox_Y = scaleToViewbox_X;
                        }
                        else
                        {
                            // Slice
                            // max rule
                            if (scaleToViewbox_X > scaleToViewbox_Y)
                                scaleToViewbox_Y = scaleToViewbox_X;
                            else
                                scaleToViewbox_X = scaleToViewbox_Y;
                        }
                    }
                    
                    // The scale is composed first and the refX/refY translate after it, so the
                    // reference offsets are expressed in viewBox units. For example, refX 2.5 at
                    // scale 2 moves the content 5 units in marker space. Reversing the order would
                    // leave the offset unscaled.
                    Matrix basematrix = context.Transform.Scale(scaleToViewbox_X, scaleToViewbox_Y);
                    // RefX and refY are negated so that the marker's reference point ends up at
                    // the origin, which is where the marker is placed. For example, refX 3 becomes
                    // a shift of -3.
                    float xoffset = -this.ResolveRefX().a(context, SvgPaintType2.a);
                    float yoffset = -this.ResolveRefY().a(context, SvgPaintType2.b);

                    // When both offsets are exactly zero, no translate is composed, so the matrix
                    // stays the plain scale.
                    if(xoffset != 0 || yoffset != 0)
                        basematrix = basematrix.Translate(xoffset, yoffset);

                    // This single call applies the combined scale and offset. Nothing is applied
                    // when the size guard above fails.
                    context.ApplyTransform(basematrix);
                }
            }
            else
            {
                // Without a viewBox there is no scaling, so the marker width and height are passed
                // directly. The refX/refY offset below is therefore in the marker's own units.
                context.Translate(width,height);
                float xoffset = -ResolveRefX().a(context, SvgPaintType2.a);
                float yoffset = -ResolveRefY().a(context, SvgPaintType2.b);

                // The offset is composed onto the current transform only when it is nonzero, which
                // mirrors the viewBox branch.
                if(xoffset != 0 || yoffset != 0)
                    context.ApplyTransform(
                        context.Transform.Translate(xoffset, yoffset));
            }
            
        }
   }


    internal class SvgMetadataElement : SvgElement
    {
        private static readonly Dictionary<string, System.Func<SvgAttribute>> attributeFactories;

        public const string SvgName = "metadata";

        static SvgMetadataElement()
        {
            attributeFactories = SvgMetadataElement.CreateMetadataAttributes();
        }

        internal override void ReadAttributes(XmlReader reader, 
                global::GrapeCity.Documents.Svg.GcSvgDocument doc)
        {
            this.bm(reader, doc, attributeFactories);
        }

        internal override void ResetAttributes()
        {
            this.bp(attributeFactories);
        }

        internal override global::GrapeCity.Documents.Svg.SvgElement CloneElement()
        {
            return this.b(new global::GrapeCity.Documents.Svg.SvgMetadataElement());
        }

        ////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////

        public SvgMetadataElement() : 
                base(SvgElementType.Metadata)
        {
        }
        
        ////////////////////////////////////////////////////////////////
        // Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Retrieve element name
        /// </summary>
        public override string ElementName
        {
            get
            {
                return SvgName;
            }
        }

        ////////////////////////////////////////////////////////////////
        /// Private members
        ////////////////////////////////////////////////////////////////
        // Initialize the Attributes dictionary 
        ////////////////////////////////////////////////////////////////

        internal static Dictionary<string, System.Func<SvgAttribute>> CreateMetadataAttributes()
        {
            // No attributes are added beyond the dictionary returned here.
            return SvgElement.i();
        }
    }


    internal class SvgPatternElement : SvgElement
    {
        private static readonly Dictionary<string, System.Func<SvgAttribute>> attributeFactories;

        public const string SvgName = "pattern";

        static SvgPatternElement()
        {
            attributeFactories = SvgPatternElement.CreatePatternAttributes();
        }

        internal override void ReadAttributes(XmlReader reader, 
                global::GrapeCity.Documents.Svg.GcSvgDocument doc)
        {
            this.bm(reader, doc, attributeFactories);
        }

        internal override void ResetAttributes()
        {
            this.bp(attributeFactories);
        }

        internal override global::GrapeCity.Documents.Svg.SvgElement CloneElement()
        {
            return this.b(new global::GrapeCity.Documents.Svg.SvgPatternElement());
        }

        ////////////////////////////////////////////////////////////////
        // Constructor
        ////////////////////////////////////////////////////////////////

        public SvgPatternElement() : 
                base(SvgElementType.Pattern)
        {
        }
        
        ////////////////////////////////////////////////////////////////
        // Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Retrieve element name
        /// </summary>
        public override string ElementName
        {
            get
            {
                return SvgName;
            }
        }

        ////////////////////////////////////////////////////////////////
        /// Private members
        ////////////////////////////////////////////////////////////////
        // Initialize the Attributes dictionary 
        ////////////////////////////////////////////////////////////////

        // Build the attribute collection for the 'pattern' element.
        internal static Dictionary<string, System.Func<SvgAttribute>> CreatePatternAttributes()
        {
            System.Collections.Generic.Dictionary<string,
                        System.Func<global::GrapeCity.Documents.Svg.SvgAttribute>> attributes =
                    SvgElement.i();
            SvgElement.g(attributes, SvgAttributeType.X);
            SvgElement.g(attributes, SvgAttributeType.Y);
            SvgElement.g(attributes, SvgAttributeType.Width);
            SvgElement.g(attributes, SvgAttributeType.Height);
            SvgElement.g(attributes, SvgAttributeType.PreserveAspectRatio);
            SvgElement.g(attributes, SvgAttributeType.ViewBox);
            SvgElement.g(attributes, SvgAttributeType.PatternUnits);
            SvgElement.g(attributes, SvgAttributeType.PatternContentUnits);
            // PatternTransform is the only entry registered with an explicit name, "transform".
            SvgElement.h(attributes, SvgAttributeType.PatternTransform, "transform");
            // Both href forms are registered, so either one can be read from markup.
            SvgElement.g(attributes, SvgAttributeType.Href);
            SvgElement.g(attributes, SvgAttributeType.XLinkHref);
            return attributes;
        }
        // The pattern's content is clipped to its tile unless
        // overflow is set to visible.
        internal override bool ClipsContent()
        {
            // Clipping is the default, as for markers. Only an overflow value of Visible disables
            // it.
            global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                this.bi(SvgAttributeType.Overflow);
            PushButtonAppearanceRenderer<SvgOverflow> overflowAttribute;
            if ((overflowAttribute = attribute as PushButtonAppearanceRenderer<SvgOverflow>) != null
             && overflowAttribute.Value == SvgOverflow.Visible)
                return false;
            return true;
        }
        ////////////////////////////////////////////////////////////////
        /// Public API
        ////////////////////////////////////////////////////////////////

        /// <summary>
        /// Controls the x-axis component of the pattern's reference origin
        /// </summary>
        public SvgLength? X
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.X);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.X);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.X);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved x-axis component of the pattern's reference origin
        /// </summary>
        internal SvgLength ResolveX()
        {
            SvgAttribute attribute = bi(SvgAttributeType.X);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
                return lengthAttribute.Length;
            // X defaults to zero when absent.
            return SvgLength.Zero;
        }

        /// <summary>
        /// Controls the y-axis component of the pattern's reference origin
        /// </summary>
        public SvgLength? Y
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Y);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.Y);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.Y);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved y-axis component of the pattern's reference origin
        /// </summary>
        internal SvgLength ResolveY()
        {
            SvgAttribute attribute = bi(SvgAttributeType.Y);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
                return lengthAttribute.Length;
            // Y defaults to zero when absent.
            return SvgLength.Zero;
        }

        /// <summary>
        /// Controls the width of the pattern's tile.
        /// </summary>
        public SvgLength? Width
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Width);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.Width);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.Width);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved width of the pattern's tile..
        /// </summary>
        internal SvgLength ResolveWidth()
        {
            SvgAttribute attribute = bi(SvgAttributeType.Width);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
            {
                // An Auto width is treated the same as an absent one and resolves to zero. Any
                // other value is returned as stored.
                if (lengthAttribute.Length.Units != SvgLengthUnits.Auto)
                    return lengthAttribute.Length;
            }
            return SvgLength.Zero;
        }

        /// <summary>
        /// Controls the height of the pattern's tile.
        /// </summary>
        public SvgLength? Height
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Height);
                return ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute)?.Length;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.Height);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.Height);
                    ((global::GrapeCity.Documents.OpenType.SvgLengthAttribute)attribute).Length = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved height of the pattern's tile..
        /// </summary>
        internal SvgLength ResolveHeight()
        {
            SvgAttribute attribute = bi(SvgAttributeType.Height);
            SvgLengthAttribute lengthAttribute;
            if ((lengthAttribute = attribute as SvgLengthAttribute) != null)
            {
                // An Auto height resolves to zero, the same as an absent height.
                if (lengthAttribute.Length.Units != SvgLengthUnits.Auto)
                    return lengthAttribute.Length;
            }
            return SvgLength.Zero;
        }

        /// <summary>
        /// Controls how the pattern is transformed to fit into its container.
        /// </summary>
        public SvgPreserveAspectRatio? PreserveAspectRatio
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.PreserveAspectRatio);
                return ((SvgPreserveAspectRatioAttribute)attribute)?.AspectRatio;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.PreserveAspectRatio);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.PreserveAspectRatio);
                    ((global::GrapeCity.Documents.OpenType.SvgPreserveAspectRatioAttribute)attribute).AspectRatio = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved PreserveAspectRatio
        /// </summary>
        internal SvgPreserveAspectRatio ResolvePreserveAspectRatio()
        {
            SvgAttribute attribute = bi(SvgAttributeType.PreserveAspectRatio);
            SvgPreserveAspectRatioAttribute parAttribute;
            if ((parAttribute = attribute as SvgPreserveAspectRatioAttribute) != null)
                return parAttribute.AspectRatio;
            // SvgPreserveAspectRatio.Default is used when the attribute is absent.
            return SvgPreserveAspectRatio.Default;
        }

        /// <summary>
        /// Specifies the area of the pattern content that is mapped to the tile.
        /// </summary>
        public SvgViewBox? ViewBox
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.ViewBox);
                return ((global::GrapeCity.Documents.OpenType.SvgViewBoxAttribute)attribute)?.ViewBox;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.ViewBox);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.ViewBox);
                    ((global::GrapeCity.Documents.OpenType.SvgViewBoxAttribute)attribute).ViewBox = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Controls the coordinate space in which X, Y, Width and Height
        /// will resolve.
        /// </summary>
        public SvgUnitType? PatternUnits
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.PatternUnits);
                return ((PushButtonAppearanceRenderer<SvgUnitType>)attribute)?.Value;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.PatternUnits);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.PatternUnits);
                    ((global::GrapeCity.Documents.OpenType.PushButtonAppearanceRenderer<global::GrapeCity.Documents.Svg.SvgUnitType>)attribute).Value = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved PatternUnits
        /// </summary>
        internal SvgUnitType ResolvePatternUnits()
        {
            SvgAttribute attribute = bi(SvgAttributeType.PatternUnits);
            PushButtonAppearanceRenderer<SvgUnitType> unitsAttribute;
            if ((unitsAttribute = attribute as PushButtonAppearanceRenderer<SvgUnitType>) != null)
                return unitsAttribute.Value;
            // PatternUnits defaults to ObjectBoundingBox.
            return SvgUnitType.ObjectBoundingBox;
        }

        /// <summary>
        /// Controls the coordinate space in which the contents of this element
        /// are specified
        /// </summary>
        public SvgUnitType? PatternContentUnits
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.PatternContentUnits);
                return ((PushButtonAppearanceRenderer<SvgUnitType>)attribute)?.Value;
            }
            set
            {
                if (!value.HasValue)
                {
                    this.bk(SvgAttributeType.PatternContentUnits);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.PatternContentUnits);
                    ((global::GrapeCity.Documents.OpenType.PushButtonAppearanceRenderer<global::GrapeCity.Documents.Svg.SvgUnitType>)attribute).Value = value.Value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Return the resolved PatternContentUnits
        /// </summary>
        internal SvgUnitType ResolvePatternContentUnits()
        {
            SvgAttribute attribute = bi(SvgAttributeType.PatternContentUnits);
            PushButtonAppearanceRenderer<SvgUnitType> unitsAttribute;
            if ((unitsAttribute = attribute as PushButtonAppearanceRenderer<SvgUnitType>) != null)
                return unitsAttribute.Value;
            // PatternContentUnits defaults to UserSpaceOnUse, unlike PatternUnits.
            return SvgUnitType.UserSpaceOnUse;
        }

        /// <summary>
        /// Controls the location and rotation of the pattern
        /// </summary>
        public List<SvgTransform> PatternTransform
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.PatternTransform);
                return ((SvgTransformListAttribute)attribute)?.Transforms;
            }
            set
            {
                // Assigning null removes the patternTransform attribute. A non-null list is stored
                // as given.
                if (value == null)
                {
                    this.bk(SvgAttributeType.PatternTransform);
                }
                else
                {
                    SvgAttribute attribute = 
                        this.bj(SvgAttributeType.PatternTransform);
                    ((SvgTransformListAttribute)attribute).Transforms = value;
                }
                this.c();
            }
        }

        /// <summary>
        /// Transform is not applicable for the pattern element: instead
        /// PatternTransform serves the equivalent purpose;
        /// nonetheless, we'll allow it to be read and written.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override List<SvgTransform> Transform
        {
            // Transform is an alias for PatternTransform. Assigning null removes patternTransform.
            get
            {
                return PatternTransform;
            }
            set
            {
                PatternTransform = value;
            }
        }

        // --------------------------------
        // href/xlink:href Attribute
        // --------------------------------
        /// <summary>
        /// The reference is a mechanism by which this element inherit styling and
        /// child content from other elements.  Note that setting this attribute
        /// will attempt to tickle either the XLinkHref on this element (if one
        /// is already present) or affix a plain href attribute to set, neither
        /// of which competes with the other.
        /// </summary>
        public SvgReference Href
        {
            get
            {
                global::GrapeCity.Documents.Svg.SvgAttribute attribute = 
                    this.bi(SvgAttributeType.Href);
                // Href takes precedence. The xlink:href attribute is read only when no plain href
                // attribute is present, so if both exist the href value wins.
                if (attribute == null) {
                    SvgAttribute attribute2 = bi(
                             SvgAttributeType.XLinkHref);
                    return ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)attribute2)?.Reference;
                }
                return ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)attribute)?.Reference;
            }
            set
            {
                // Assigning null removes both href and xlink:href.
                if (value == null)
                {
                    this.bk(SvgAttributeType.Href);
                    this.bk(SvgAttributeType.XLinkHref);
                }
                else
                {
                    SvgReferenceType referenceType = value.ReferenceType;
                    // Only ID and Internal references are accepted. Any other type throws before
                    // the element is modified.
                    if (referenceType != SvgReferenceType.ID
                     && referenceType != SvgReferenceType.Internal)
                        throw global::GrapeCity.Documents.Svg.SvgException.UnsupportedReferenceType
                            (referenceType, "SvgPatternElement");
                    SvgAttribute xlinkAttribute;
                    // An existing href (or else xlink:href) is updated in place. Otherwise a plain
                    // href attribute is used.
                    if ((xlinkAttribute = this.bi(SvgAttributeType.Href) ?? this.bi(SvgAttributeType.XLinkHref)) == null)
                        ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)
                         (this.bj(SvgAttributeType.Href))).Reference = value;
                    else
                        ((global::GrapeCity.Documents.OpenType.SvgReferenceAttribute)xlinkAttribute).Reference =  value;
                }
                this.c();
            }
        }
    }
}
