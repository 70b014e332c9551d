/*
 * Converts between an Action element and a PageReportModel.Action with a bookmark link, a
 * hyperlink and a drillthrough made of a report name and parameters. Reading uses one hand-written
 * forward loop per nesting level. Each loop records or knows the element it started on and stops
 * at that element's end tag, warning about and skipping unknown children. Text values become
 * ExpressionInfo through ExpressionInfo.Parse, and Omit passes through boolean validation. Writing
 * emits only the parts that are set, and nothing at all for an action whose bookmark link,
 * hyperlink and drillthrough report name are all empty.
 */
using System;
using System.Xml;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
  internal sealed class ActionSurrogate:SurrogateBase
  {
    public ActionSurrogate(Manager manager):base(manager)
    {}

    public override string ElementName
    {
      get { return "Action"; }
    }

    public override Type ObjectType
    {
      get { return typeof(GrapeCity.QuaveRen.PageReportModel.Action); }
    }

    private int _lineNumber;
    private int _linePosition;

    protected override object OnRead(ManagedXmlReader reader)
    {
      Manager.RegisterVerbose("Begin Action surrogate OnRead");
      PageReportModel.Action action = new PageReportModel.Action();
      while(reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case "BookmarkLink":
              // ReadString takes the element's text content; the parsed expression replaces the
              // action's current bookmark link.
              action.BookmarkLink = ExpressionInfo.Parse(reader.ReadString());
              break;
            case "Drillthrough":
              // Fills the Drillthrough object the action already owns rather than assigning a new
              // one.
              ReadDrillthrough(reader, action.Drillthrough);
              break;
            case "Hyperlink":
              action.Hyperlink = ExpressionInfo.Parse(reader.ReadString());
              break;
            default:
              Manager.RegisterWarning("Unexpected node for Action: {0},", reader.LocalName);
              reader.Skip();
              break;
          }
          // Skips the end-tag test below for the element just handled.
          continue;
        }
        // Only the Action end tag ends the loop; end tags of children such as Hyperlink fall
        // through and reading continues.
        if ((reader.NodeType == XmlNodeType.EndElement)
          && (ElementName == reader.LocalName))
          break;
      }
      Manager.RegisterVerbose("End Action surrogate OnRead");
      return action;
    }

    private void ReadDrillthrough(ManagedXmlReader reader, Drillthrough parent)
    {
      Manager.RegisterVerbose("Begin ReadDrillthrough");
      // The element name at entry is the end tag that closes this loop.
      string endDrillthrough = reader.LocalName;
      while (reader.Read())
      {
        if (reader.NodeType == XmlNodeType.Element)
        {
          switch (reader.LocalName)
          {
            case "ReportName":
              parent.ReportName = ExpressionInfo.Parse(reader.ReadString());
              break;
            case "Parameters":
                // AddRange appends, so two Parameters elements inside one Drillthrough accumulate
                // into a single list.
                parent.Parameters.AddRange(ReadParameters(reader));
              break;
            default:
              Manager.RegisterWarning("Unexpected node for Drillthrough: {0},", reader.LocalName);
              reader.Skip();
              break;
          }
          continue;
        }
        if ((reader.NodeType == XmlNodeType.EndElement)
          && (reader.LocalName == endDrillthrough))
          break;
      }
      Manager.RegisterVerbose("End ReadDrillthrough");
    }
    private ParameterCollection ReadParameters(ManagedXmlReader reader)
    {
      Manager.RegisterVerbose("Begin ReadParameters");
      string endParameters = reader.LocalName;
      ParameterCollection parameters = new ParameterCollection();
      while (reader.Read())
      {
        switch (reader.NodeType)
        {
          case XmlNodeType.Element:
            // Every child element of Parameters is read as a Parameter, whatever its name.
            Parameter parameter = new Parameter();
            // Name comes from the Name attribute; an element without attributes keeps the
            // Parameter's default name.
            if (reader.AttributeCount > 0)
            {
              parameter.Name = reader.GetAttribute("Name");
              reader.MoveToElement();
            }
            // Reads Omit and Value until the Parameter end tag; the goto is needed because break
            // only leaves the switch, not the loop.
            while (reader.Read())
            {
              switch (reader.NodeType)
              {
                case XmlNodeType.Element:
                  // Position is captured before ReadString advances the reader, so validation
                  // messages point at the Omit element itself.
                  _lineNumber = reader.LineNumber;
                  _linePosition = reader.LinePosition;
                  switch (reader.LocalName)
                  {
                    case "Omit":
                      // Validated as a boolean expression; note the field label passed for
                      // messages is "Hidden".
                      parameter.Omit = SurrogateCommon.ValidateBooleanExpression(reader.ReadString(), "Hidden", _lineNumber, _linePosition);
                      break;
                    case "Value":
                      parameter.Value = ExpressionInfo.Parse(reader.ReadString());
                      break;
                    default:
                      Manager.RegisterWarning("Unexpected node for Parameter: {0},", reader.LocalName);
                      reader.Skip();
                      break;
                  }
                  break;
                case XmlNodeType.EndElement:
                  if (reader.LocalName == "Parameter")
                    goto EndLoop;
                  break;
              }
            }
            EndLoop:
            parameters.Add(parameter);
            break;
          case XmlNodeType.EndElement:
            // Leaves the outer loop at the end tag that matches the Parameters element recorded at
            // entry.
            if (reader.LocalName == endParameters)
              goto ExitLoop;
            break;
        }
      }
      ExitLoop:
      Manager.RegisterVerbose("End ReadParameters");
      return parameters;
    }

    /// <summary>
    /// True when bookmark link, hyperlink and drillthrough report name are all empty expressions;
    /// drillthrough parameters are not considered.
    /// </summary>
    private bool isDefault(PageReportModel.Action action)
    {
      return (action.BookmarkLink.IsEmptyString && action.Hyperlink.IsEmptyString && action.Drillthrough.ReportName.IsEmptyString);
    }

    protected override void OnWrite(Object actionObject, XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin Action surrogate OnWrite");
      PageReportModel.Action action = actionObject as PageReportModel.Action;
      if (isDefault(action))
        return;
      if (action == null )
      {
        Manager.RegisterVerbose("Action object passed in is null");
        return;
      }
      if (action.BookmarkLink.IsEmptyString && action.Hyperlink.IsEmptyString && action.Drillthrough.ReportName.IsEmptyString)
      {
        Manager.RegisterVerbose("Action object is empty");
        return;
      }
      writer.WriteStartElement("Action");
      // The cast to string yields the expression text written as element content.
      if (action.BookmarkLink != ExpressionInfo.EmptyString)
        writer.WriteElementString("BookmarkLink", (string)action.BookmarkLink);
      // A drillthrough is written only when it has a report name; parameters without a report name
      // are not written.
      if ((!action.Drillthrough.ReportName.IsEmptyString))
        WriteDrillthrough(action.Drillthrough, writer);
      if (action.Hyperlink != ExpressionInfo.EmptyString)
        writer.WriteElementString("Hyperlink", (string)action.Hyperlink);
      writer.WriteEndElement();
      Manager.RegisterVerbose("End Action surrogate OnWrite");
    }
        
    private void WriteDrillthrough(Drillthrough drillThrough, XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin WriteDrillthrough");
      // Inside Drillthrough, Parameters is written before ReportName.
      writer.WriteStartElement("Drillthrough");
      if (drillThrough.Parameters != null)
        WriteParameters(drillThrough.Parameters, writer);
      writer.WriteElementString("ReportName", (string)drillThrough.ReportName);
      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteDrillthrough");
    }
    private void WriteParameters(ParameterCollection parameters, XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin WriteParameters");
      if (parameters == null || parameters.Count == 0)
      {
        Manager.RegisterVerbose("Parameters passed in is null");
        return;
      }
      // Only the first parameter's name is checked. Example: parameters ("", x) then ("A", y)
      // produce no Parameters element at all.
      if (parameters[0].Name.Length == 0)
      {
        Manager.RegisterVerbose("Parameter passed in is empty");
        return;
      }
      writer.WriteStartElement("Parameters");
      foreach (Parameter parameter in parameters)
      {
        writer.WriteStartElement("Parameter");
        writer.WriteAttributeString("Name", parameter.Name);
        // Omit is written only when non-empty and not the literal "false". For example
        // "=Fields!X.Value" is written and "false" is dropped.
        if ((parameter.Omit.Expression.Length > 0) && (parameter.Omit.Expression != "false"))
          writer.WriteElementString("Omit", (string)parameter.Omit);
        // Value is always emitted, as an empty element when the parameter has no value.
        if ((ExpressionInfo)parameter.Value != ExpressionInfo.EmptyString)
          writer.WriteElementString("Value", (string)parameter.Value);
        else
          writer.WriteElementString("Value", "");
        writer.WriteEndElement();
      }
      writer.WriteEndElement();
      Manager.RegisterVerbose("End WriteParameters");
    }
  }
}
