/*
 * Reads the custom attributes of a type or member once and keeps the first instance of each
 * serialization-related attribute type, so they can be queried without scanning the array again.
 * The base constructor stores the attribute array and calls the virtual Initialize, which the two
 * subclasses extend to pick out type-level or member-level attributes. The converter and
 * serializer named by those attributes are only created when their properties are first read, and
 * are then reused.
 */
using System;
using System.Reflection;
using System.ComponentModel;  //for the TypeConverter and it's TypeConverterAttribute


namespace GrapeCity.Framework.Spread.InputMan.CellType.Xml.Serialization
{
    internal class AttributeAnalysis
    {
        /// <summary>
        /// The raw array as passed in; subclasses search it through the Attributes property.
        /// </summary>
        private object[] _attributes;

        private XmlSerializerAttribute _xmlSerializerAttribute;
        private TypeConverterAttribute _typeConverterAttribute;

        /// <summary>
        /// Null until the matching property below is first read, and stays null when the attribute
        /// that names its type is absent.
        /// </summary>
        private XmlSerializer _xmlSerializer;
        private TypeConverter _typeConverter;

        #region Constructors

        public AttributeAnalysis( object[] attributes )
        {
            _attributes = attributes;
            // Initialize is virtual and runs inside the base constructor, so a subclass override
            // executes before the subclass constructor body; overrides may rely only on
            // _attributes, which is already set here.
            Initialize();
        }
		
        #endregion

        #region Initialization

        protected virtual void Initialize()
        {
			// Only the first match of each attribute type is kept; further instances of the same
			// type in the array are ignored.
			_xmlSerializerAttribute = (XmlSerializerAttribute)TypeAnalysis.SelectFirst( _attributes, typeof( XmlSerializerAttribute ) );
			_typeConverterAttribute = (TypeConverterAttribute)TypeAnalysis.SelectFirst( _attributes, typeof( TypeConverterAttribute ) );
        }
		
        #endregion

        #region Properties

        public object[] Attributes
        {
            get
            {
                return _attributes;
            }
        }

        public TypeConverterAttribute TypeConverterAttribute
        {
            get
            {
                return _typeConverterAttribute;
            }
        }

        public XmlSerializerAttribute XmlSerializerAttribute
        {
            get
            {
                return _xmlSerializerAttribute;
            }
        }

        public TypeConverter TypeConverter
        {
            get
            {
                if ( _typeConverter == null && _typeConverterAttribute != null )
                {
                    // Resolves the converter from its type name and needs a public parameterless
                    // constructor; if Type.GetType cannot resolve the name it returns null and
                    // CreateInstance throws ArgumentNullException. The instance is cached, so
                    // later reads return the same object.
                    _typeConverter = (TypeConverter)Activator.CreateInstance( Type.GetType( _typeConverterAttribute.ConverterTypeName ) );
                }
                return _typeConverter;
            }
        }

        public XmlSerializer XmlSerializer
        {
            get
            {
                if ( _xmlSerializer == null && _xmlSerializerAttribute != null )
                {
                    // Follows the same lazy pattern as TypeConverter, using the serializer type
                    // name stored in XmlSerializerAttribute.
                    _xmlSerializer = (XmlSerializer)Activator.CreateInstance( Type.GetType( _xmlSerializerAttribute.XmlSerializerTypeName ) );
                }
                return _xmlSerializer;
            }
        }
		
        #endregion
    }

    internal class TypeAttributeAnalysis : AttributeAnalysis
    {
        private XmlTypeAttribute _xmlTypeAttribute;

        /// <summary>
        /// Passing true asks for attributes inherited from base types as well.
        /// </summary>
        public TypeAttributeAnalysis( Type type ) : base( type.GetCustomAttributes( true ) ) { }

        protected override void Initialize()
        {
            // The base fields are filled first, so the shared attributes are in place before the
            // type-level XmlTypeAttribute is looked up.
            base.Initialize();
			_xmlTypeAttribute = (XmlTypeAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( XmlTypeAttribute ) );
        }

        public XmlTypeAttribute XmlTypeAttribute
        {
            get
            {
				return _xmlTypeAttribute;
            }
        }
    }

    internal class MemberAttributeAnalysis : AttributeAnalysis
    {
        private XmlAttributeAttribute _xmlAttributeAttribute;
        private XmlElementAttribute _xmlElementAttribute;
        private XmlContentAttribute _xmlContentAttribute;
        private XmlIgnoreAttribute _xmlIgnoreAttribute;
        private XmlIncludeAttribute _xmlIncludeAttribute;
        private DesignerSerializationVisibilityAttribute _designerSerializationVisibilityAttribute;

        /// <summary>
        /// Accepts any member kind, such as a property or field; the true argument requests
        /// inherited attributes too.
        /// </summary>
        public MemberAttributeAnalysis( MemberInfo memberInfo ) : base( memberInfo.GetCustomAttributes( true ) ) { }

        #region Initialization

        protected override void Initialize()
        {
            base.Initialize();
			_xmlAttributeAttribute = (XmlAttributeAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( XmlAttributeAttribute ) );
			_xmlElementAttribute = (XmlElementAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( XmlElementAttribute ) );
			_xmlContentAttribute = (XmlContentAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( XmlContentAttribute ) );
            _xmlIgnoreAttribute = (XmlIgnoreAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( XmlIgnoreAttribute ) );
			_xmlIncludeAttribute = (XmlIncludeAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( XmlIncludeAttribute ) );
			// Each field stays null when the member does not carry that attribute, so a null value
			// means the attribute is absent rather than failing to load.
			_designerSerializationVisibilityAttribute = (DesignerSerializationVisibilityAttribute)TypeAnalysis.SelectFirst( Attributes, typeof( DesignerSerializationVisibilityAttribute ) );
        }
		
        #endregion

        #region Properties

        public XmlAttributeAttribute XmlAttributeAttribute
        {
            get
            {
                return _xmlAttributeAttribute;
            }
        }

        public XmlElementAttribute XmlElementAttribute
        {
            get
            {
                return _xmlElementAttribute;
            }
        }

        public XmlContentAttribute XmlContentAttribute
        {
            get
            {
                return _xmlContentAttribute;
            }
        }

        public XmlIgnoreAttribute XmlIgnoreAttribute
        {
            get
            {
                return _xmlIgnoreAttribute;
            }
        }

        public XmlIncludeAttribute XmlIncludeAttribute
        {
            get
            {
                return _xmlIncludeAttribute;
            }
        }

        public DesignerSerializationVisibilityAttribute DesignerSerializationVisibilityAttribute
        {
            get
            {
                return _designerSerializationVisibilityAttribute;
            }
        }
		
        #endregion
    }
}
