/*
 * Reads and writes a DataSetReference element, which names a data set together with a value field
 * and a label field. Reading fills a new DataSetReference from the DataSetName, ValueField and
 * LabelField children in any order, and only warns on any other child. Writing emits the element
 * only when ValueField has text, and leaves out any empty field. Verbose messages mark the start
 * and end of each direction.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using ArConsts = GrapeCity.QuaveRen.Document.Section.ConstraintConsts;
using GrapeCity.QuaveRen.Editor.ComponentModel;
using GrapeCity.QuaveRen.Editor.Layout;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Expressions.Utility;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl;
using GrapeCity.QuaveRen.PageReportModel.ChartHelpers;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Chart;
using GrapeCity.QuaveRen.Chart.Mapping;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class DataSetReferenceSurrogate : SurrogateBase
    {
        public DataSetReferenceSurrogate(GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence.Manager manager) : base(manager) { }
        public override string ElementName { get { return "DataSetReference"; } }
        public override Type ObjectType { get { return typeof(GrapeCity.QuaveRen.PageReportModel.DataSetReference); } }

        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin DataSetReference surrogate OnRead");
            GrapeCity.QuaveRen.PageReportModel.DataSetReference dataSetReferenceObj = new GrapeCity.QuaveRen.PageReportModel.DataSetReference();
            // A self-closing element returns a reference with all three fields at their defaults.
            if (!reader.IsEmptyElement)
            {
                while (reader.Read())
                {
                    if (reader.NodeType != XmlNodeType.Element)
                    {
                        if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                        {
                            break;
                        }
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "DataSetName":
                            // ReadString takes the text content of the current element.
                            dataSetReferenceObj.DataSetName = reader.ReadString();
                            break;
                        case "ValueField":
                            dataSetReferenceObj.ValueField = reader.ReadString();
                            break;
                        case "LabelField":
                            dataSetReferenceObj.LabelField = reader.ReadString();
                            break;
                        default:
                            // Any other element only registers a warning. No skip is done here, so
                            // the next Read moves into that element's content.
                            Manager.RegisterWarning("Unexpected node for DataSetReference: {0},", reader.LocalName);
                            break;
                    }
                }
            }
            Manager.RegisterVerbose("End DataSetReference surrogate OnRead");
            return dataSetReferenceObj;
        }

        protected override void OnWrite(object dataSetReferenceObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin DataSetReference Surrogate OnWrite");
            GrapeCity.QuaveRen.PageReportModel.DataSetReference dataSetReference = dataSetReferenceObject as GrapeCity.QuaveRen.PageReportModel.DataSetReference;
            // An empty ValueField writes no element at all, even if the other fields hold text.
            // For example, DataSetName "Products" with ValueField "" produces nothing.
            if(dataSetReference.ValueField.Length == 0)
            {
                Manager.RegisterVerbose("DataSetReference object passed in is empty");
                return;
            }    
            writer.WriteStartElement("DataSetReference");
            // Children are written in the order DataSetName, LabelField, ValueField, which the
            // reader accepts because it matches elements by name.
            if (dataSetReference.DataSetName.Length > 0)
                writer.WriteElementString("DataSetName", dataSetReference.DataSetName);
            if (dataSetReference.LabelField.Length > 0)
                writer.WriteElementString("LabelField", dataSetReference.LabelField);
            if (dataSetReference.ValueField.Length > 0)
                writer.WriteElementString("ValueField", dataSetReference.ValueField);
		    writer.WriteEndElement();
            Manager.RegisterVerbose("End DataSetReference Surrogate OnWrite");
        }
    }
}
