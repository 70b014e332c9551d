using System;
using System.Collections.Generic;
using System.Text.Encodings.Web;
using GrapeCity.QuaveRen.Core.DataProviders.Json;

namespace GrapeCity.BI.Data.DataProviders.Json.Schema
{
    /// <summary>
    /// Defines an element in the json schema.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    internal sealed class JsonSchemaElement
    {
        /// <summary>
        /// Name carries no DataMember attribute, so data contract serialization leaves it out; only
        /// type, properties and items are written.
        /// </summary>
        public string Name
        {
            get => name;
            private set => name = value;
        }

        [System.Runtime.Serialization.DataMember(Name = "type")]
        public JsonSchemaElementType Type
        {
            get => elementType;
            private set => elementType = value;
        }

        [System.Runtime.Serialization.DataMember(Name = "properties")]
        public IDictionary<string, JsonSchemaElement> Properties
        {
            get => elementProperties;
            private set => elementProperties = value;
        }

        [System.Runtime.Serialization.DataMember(Name = "items")]
        public JsonSchemaElement Items
        {
            get => elementItems;
            private set => elementItems = value;
        }

        /// <summary>
        /// The properties wrap these fields so the setters stay private while the DataMember
        /// attributes sit on the properties.
        /// </summary>
        string name;
        JsonSchemaElementType elementType;
        IDictionary<string, JsonSchemaElement> elementProperties;
        JsonSchemaElement elementItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.BI.Data.DataProviders.Json.Schema.JsonSchemaElement"/> class.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="type">Type of element.</param>
        public JsonSchemaElement(string key, JsonSchemaElementType type)
        {
            // Properties and Items stay null here; code that walks the schema has to check them
            // for null.
            this.Name = key;
            this.Type = type;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.BI.Data.DataProviders.Json.Schema.JsonSchemaElement"/> class.
        /// </summary>
        /// <param name="key">key of the element.</param>
        /// <param name="properties">Properties of the object element.</param>
        public JsonSchemaElement(string key, IDictionary<string, JsonSchemaElement> properties) :
            this(key, JsonSchemaElementType.Object)
        {
            // Type is forced to Object, and Items stays null.
            this.Properties = properties;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="GrapeCity.BI.Data.DataProviders.Json.Schema.JsonSchemaElement"/> class.
        /// </summary>
        /// <param name="key">Key.</param>
        /// <param name="items">Element describing the items of the array.</param>
        public JsonSchemaElement(string key, JsonSchemaElement items) :
            this(key, JsonSchemaElementType.Array)
        {
            // Type is forced to Array, and Properties stays null.
            this.Items = items;
        }

        /// <summary>
        /// No check ties the type to the parts given, so an element can have both properties and
        /// items, or neither.
        /// </summary>
        public JsonSchemaElement(string key, JsonSchemaElementType type, IDictionary<string, JsonSchemaElement> properties, JsonSchemaElement items) :
            this(key, type)
        {
            this.Properties = properties;
            this.Items = items;
        }
    }
}
