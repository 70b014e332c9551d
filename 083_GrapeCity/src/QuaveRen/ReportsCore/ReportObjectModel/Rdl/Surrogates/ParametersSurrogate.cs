/*
 * Converts a list of Parameter objects to and from a DatasetParameters element with one Parameter
 * child per entry, each holding Name and an optional Value. ObjectType reports Parameter, while
 * OnWrite takes and OnRead returns a list of them. OnRead uses nested loops. The outer loop treats
 * every child element as the start of a parameter. The inner loop gathers Name and Value until a
 * Parameter end tag, then the parameter is added to the list.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates;

namespace GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates
{
    internal sealed class ParametersSurrogate : SurrogateBase
    {
        #region constructors
        public ParametersSurrogate(Manager manager)
            : base(manager)
        {
            ;
        }
        #endregion

        #region properties
        public override Type ObjectType
        {
            get { return typeof(Parameter); }
        }

        public override string ElementName
        {
            get { return "DatasetParameters"; }
        }

        #endregion

        protected override void OnWrite(object reportObject, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin DatasetParameters surrogate OnWrite");

            // Any IList<Parameter> is accepted. Another type, or an empty list, writes nothing: an
            // empty list produces no DatasetParameters element rather than an empty one, even
            // though the log says null.
            var parameters = reportObject as IList<Parameter>;

            if (parameters == null || parameters.Count == 0)
            {
                Manager.RegisterVerbose("DatasetParameters object passing in is null.");
                return;
            }

            writer.WriteStartElement("DatasetParameters");
            foreach ( var parameter in parameters )
            {
                writer.WriteStartElement("Parameter");
                // Name is always written. Value is written only when it is not an empty string, so
                // a parameter with an empty Value reads back with Value unset.
                writer.WriteElementString("Name", parameter.Name);
                if( !parameter.Value.IsEmptyString )
                    writer.WriteElementString("Value", parameter.Value);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            Manager.RegisterVerbose("End DatasetParameters surrogate OnWrite");
        }

        int _lineNumber = 0, _linePosition = 0;

        #region methods
        protected override object OnRead(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin DatasetParameters surrogate OnRead");

            List<Parameter> parameters = new List<Parameter>();

            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:

                        // Every element directly under DatasetParameters starts a new parameter,
                        // whatever its name, and the inner loop then reads its children.
                        Parameter parameter = new Parameter();
                        while (reader.Read())
                        {
                            switch (reader.NodeType)
                            {
                                case XmlNodeType.Element:

                                    _lineNumber = reader.LineNumber;
                                    _linePosition = reader.LinePosition;

                                    switch (reader.LocalName)
                                    {
                                        case "Name":
                                            parameter.Name = reader.ReadString();
                                            break;
                                        case "Value":
                                            parameter.Value = reader.ReadString();
                                            break;
                                        // Unknown children of a parameter are skipped whole after
                                        // a warning.
                                        default:
                                            Manager.RegisterWarning("Unexpected node for Parameter: {0},", reader.LocalName);
                                            reader.Skip();
                                            break;
                                    }
                                    break;
                                case XmlNodeType.EndElement:
                                    // Only an end tag named Parameter closes the inner loop. The
                                    // parameter is then added even if Name or Value never
                                    // appeared.
                                    if (reader.LocalName == "Parameter")
                                        goto EndInnerWhile;
                                    break;
                            }
                        }

                    // Input that ends inside the inner loop also reaches this point, so a partly
                    // read parameter is still added.
                    EndInnerWhile:
                        parameters.Add(parameter);
                        break;
                    case XmlNodeType.EndElement:
                        // The outer loop stops at the DatasetParameters end tag and returns the
                        // collected list, which is empty if there were no child elements.
                        if (reader.LocalName == ElementName)
                            goto End;
                        break;
                }
            }
        End:
            Manager.RegisterVerbose("End DatasetParameters surrogate OnRead");
            return parameters;
        }
        #endregion
    }
}
