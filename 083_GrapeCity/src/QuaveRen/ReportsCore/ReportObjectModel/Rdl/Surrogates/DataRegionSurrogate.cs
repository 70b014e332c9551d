/*
 * Reads and writes the data-region properties that several surrogates share, when report XML is
 * loaded or saved. Subclass surrogates call these helpers from their own element handlers.
 * ReadDataRegionProperty is handed a reader positioned on one child element and picks a case by
 * that element's namespace and local name. Data set parameters sit in the extension namespace and
 * are read as a list of Parameter items, each with a Name attribute and a Value child. On save,
 * only the data set name and the parameters are written.
 */
using System;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using System.Xml;
using System.Collections;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
	internal abstract class DataRegionSurrogate<TElement> : SurrogateBase<TElement>
		where TElement : ReportItem, new()
	{
		private class Property
		{
			/// <summary>
			/// Only DataSetParameters is qualified by this extension namespace; the other names
			/// have no namespace, so the base class's write rules decide where they land.
			/// </summary>
			private static readonly XNamespace Ext = RdlTools.GetRdlNamespaceUri(NamespaceUriIdentifier.RdlExtension);

			public static readonly XName DataSetName = "DataSetName";
			
			public static readonly XName DataSetParameters = Ext + "DataSetParameters";
			public static readonly XName Parameter = "Parameter";
			public static readonly XName ParameterName = "Name";
			public static readonly XName ParameterValue = "Value";
		}

		public DataRegionSurrogate(Manager manager, string name) : base(manager, name)
		{
        }
		
        protected bool ReadDataRegionProperty(DataRegion dataRegion, ManagedXmlReader reader)
        {
            if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
            {
                switch (reader.LocalName)
                {
                	case "DataSetParameters":
                		// Every child of DataSetParameters must be named Parameter, or
                		// ReadCollection throws a SerializationException.
                		ReadCollection(reader, Property.DataSetParameters, dataRegion.DataSetParameters, Property.Parameter, () => ReadParameter(reader, Property.Parameter));
                		return true;
                	// Unlike the cases that return true, this assignment and the NoRows assignment
                	// both fall through to return false.
                	case "NewSection":
                		dataRegion.NewSection = reader.ReadBool();
                		break;
                }
            }
            else
            {
                switch (reader.LocalName)
                {
                    case "DataSetName":
                        dataRegion.DataSetName = reader.ReadString();
                        return true;
                    case "Filters":
                        // Filters are parsed by whichever surrogate the Manager resolves for
                        // "Filters", and the result is appended to any existing filters.
                        dataRegion.Filters.AddRange(this.ReadUsingSurrogate<IList<Filter>>("Filters", reader));
                        return true;
                    case "NoRows":
                        dataRegion.NoRows = ExpressionInfo.Parse(reader.ReadString());
                        break;
                    default:
                        break;
                }
            }
            return false;
        }

        private Parameter ReadParameter(ManagedXmlReader reader, XName nodeName)
        {
            Parameter par = new Parameter();
            // The Name attribute must be read here, while the reader is still on the start tag,
            // because ReadNode then moves the reader into the children.
            if(reader.HasAttributes)
                par.Name = reader.GetAttribute("Name");
            
            // Value has no namespace, so it matches a Value child in any namespace through the
            // local-name fallback; other children are skipped.
            ReadNode(reader, nodeName, new Dictionary<XName, Action>
            {
                {Property.ParameterValue, ()=>par.Value = Read<string>(reader)}
            });

            return par;
        }

        protected void WriteDataRegionProperties(XmlWriter writer, DataRegion dataRegion)
        {
            WriteIf(writer, Property.DataSetName, dataRegion.DataSetName, IsNotEmpty);
            // Nothing is written when the parameter list is null or empty.
            this.WriteCollection(writer, Property.DataSetParameters, dataRegion.DataSetParameters, l => WriteParameter(writer, Property.Parameter, l));
        }

        private void WriteParameter(XmlWriter writer, XName nodeName, Parameter parameter)
        {
            WriteNode(writer, nodeName, parameter, p =>
            {
                // The attribute is written before the Value child, as XmlWriter requires
                // attributes to come before element content.
                WriteAttr(writer, Property.ParameterName, p.Name, IsNotEmpty);
                WriteIf(writer, Property.ParameterValue, p.Value, IsNotEmpty);
            });
        }

	}
}
