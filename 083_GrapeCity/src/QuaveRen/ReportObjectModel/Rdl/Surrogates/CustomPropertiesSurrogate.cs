using System;
using System.Collections;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
	/// <summary>
	/// Surrogate class for reading and writing report custom properties 
    /// objects to and from XmlReader and XmlWriter objects.
	/// </summary>
	internal sealed class CustomPropertiesSurrogate : SurrogateBase
	{
		/// <summary>
		/// Initializes a new instance of the CustomPropertiesSurrogate class.
		/// </summary>
		/// <param name="manager">A Manager object</param>
		public CustomPropertiesSurrogate(Rdl.Persistence.Manager manager) 
			: base(manager) 
		{
		}

		#region ISurrogate Members
        /// <summary>
        /// Name of CustomProperties element tag
        /// </summary>
        public override string ElementName
        {
            get
            {
                return "CustomProperties";
            }
        }

        /// <summary>
        /// Type of object (CustomPropertyDefinitionCollection) that this surrogate 
        /// serializes.
        /// </summary>
        public override Type ObjectType
        {
            get
            {
                return typeof (CustomPropertyDefinitionCollection);
            }
        }

    /// <summary>
    /// Called to read xml and parse it into a CustomPropertyDefinitionCollection object. Expected to be 
    /// called with XmlReader position at beginning of report custom properties element.
    /// </summary>
    /// <param name="reader">Xml reader which contains report custom properties element
    /// and report custom property in it.</param>     
    /// <returns>Object representing the CustomProperites element in the XML report definition.</returns>
    protected override object OnRead(Rdl.Persistence.ManagedXmlReader reader)
    {
      IList customProperties = null;

      // A collection already on the manager's context stack is filled in place and popped off, so
      // properties land in the owner's collection; otherwise a new one is returned.
      if (Manager.Context.Count > 0)
        customProperties = Manager.Context.Peek() as CustomPropertyDefinitionCollection;
      if (customProperties == null)
      {
        customProperties = new CustomPropertyDefinitionCollection();
      }
      else
      {
        Manager.Context.Pop(); // remove created in callee parser. we do not wish it in this case
      }

      while (reader.Read())
      {
        string localName = reader.LocalName;
        if (reader.NodeType != XmlNodeType.Element)
        {
          if (reader.NodeType == XmlNodeType.EndElement && ElementName == localName)
          {
            break;
          }
          continue;
        }

        // Children other than CustomProperty are passed over without a warning; their children are
        // then visited by this loop.
        if(localName.Equals("CustomProperty"))
        {
          CustomPropertyDefinition property = ReadCustomProperty(reader);
          // Properties without a name come back null and are dropped after an error is raised, so
          // one bad entry does not stop the load.
          if (property != null) customProperties.Add(property);
        }
      }
      return customProperties;
    }

    /// <summary>
    /// Called to read xml and parse it into a CustomProperty object. 
    /// Expected to be called with XmlReader position at beginning of 
    /// custom property element.
    /// </summary>
    /// <param name="reader">Xml reader which contains report custom properties element
    /// and report custom property in it.</param> 
    /// <returns>The custom property, or null when it has no name.</returns>
    private CustomPropertyDefinition ReadCustomProperty(Rdl.Persistence.ManagedXmlReader reader)
    {
      // Starts empty so a property missing its Value element still gets an empty value; when Name
      // appears more than once, the last one wins.
      string name = "";
      string value = "";
      bool skipped = false;

      while (skipped || reader.Read())
      {
        skipped = false;
        string localName = reader.LocalName;
        if (reader.NodeType != XmlNodeType.Element)
        {
          if (reader.NodeType == XmlNodeType.EndElement && "CustomProperty" == localName)
          {
            break;
          }
          continue;
        }

        switch (localName)
        {
          case "Name":
            name = reader.ReadString();
            break;
          case "Value":
            value = reader.ReadString();
            break;
          default:
            // Unknown children are skipped whole, so nested Name or Value elements inside them are
            // not taken as the property's own.
            reader.Skip();
            skipped = true;
            break;
        }
      }

      //If there's no report custom property name, error.
      if (name == null || name.Length == 0)
      {
        Manager.RegisterError("CustomProperty has no name.");
        return null;
      }

      //If there's no report custom property value
      if (value == null)
        value = "";

      // The value is taken as a plain string, whereas CheckBox fields are parsed as expressions.
      return new CustomPropertyDefinition(name, ExpressionInfo.FromString(value));

    }

        /// <summary>
        /// Called to write a report custom property object in an XML format 
        /// from an instance of custom property collection object.
        /// </summary>
        /// <param name="reportObject">Custom property collection object to be written.</param>
        /// <param name="writer">XML writer object used to write report custom property XML element.</param> 
        protected override void OnWrite(object reportObject, XmlWriter writer)
        {
            //CustomProperty graph must support IEnumerable interface
            IEnumerable customProperties = reportObject as IEnumerable;

            //If there's no report custom property, there's no need to write
            //anything out.
            if (customProperties==null)
                return;

            //The report custom property is there, so write out the start
            //of the report custom property element.
            writer.WriteStartElement(this.ElementName,this.Manager.NamespaceUri);

            //Loop through all of the report custom property objects in the
            //collection and write each one out
            foreach (CustomPropertyDefinition c in customProperties)
            {   
                writer.WriteStartElement("CustomProperty");
                writer.WriteElementString("Name", c.Name);
                // Every entry is written with both Name and Value, even an empty value; each item
                // in the collection must be a CustomPropertyDefinition or the cast in the loop
                // throws.
                writer.WriteElementString("Value", c.Value.ToString());

                writer.WriteEndElement(); //End CustomProperty
            }
            
            writer.WriteEndElement();
        }

        #endregion
    }
}
