/*
 * Reads an ActionInfo element into an ActionInfo object and writes it back out as an ActionInfo
 * element wrapping an Actions element. On read, each Action child of Actions is handed to the
 * registered Action surrogate, and any other child produces a warning. If no Action was read, one
 * default Action is added, so a read ActionInfo always holds at least one action. On write,
 * nothing is emitted when the object is not an ActionInfo, has no actions, or no Action surrogate
 * is registered. Otherwise each non-null action is written through that surrogate.
 */
using System;
using System.Xml;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
  internal class ActionInfoSurrogate: SurrogateBase
  {
    public ActionInfoSurrogate(Manager manager)
      : base(manager)
    {}

    public override string ElementName
    {
      get { return "ActionInfo"; }
    }

    public override Type ObjectType
    {
      get { return typeof(ActionInfo); }
    }

    private int _lineNumber;
    private int _linePosition;

    protected override object OnRead(ManagedXmlReader reader)
    {
      Manager.RegisterVerbose("Begin ActionInfo surrogate OnRead");
      ActionInfo actionInfo = new ActionInfo();
      // Discards whatever the constructor put in the collection, so only Actions found in the XML
      // (or the fallback below) end up there.
      actionInfo.Actions.Clear();

      // ReadNextElement yields each child element in an RDL-related namespace and returns false at
      // the closing ActionInfo tag, or immediately for an empty <ActionInfo/>.
      while (ReadNextElement(reader, ElementName))
      {
        switch (reader.LocalName)
        {
          case "Actions":
            {
              while (ReadNextElement(reader, "Actions"))
              {
                switch (reader.LocalName)
                {
                  case "Action":
                    // Gives null when no surrogate is registered for "Action" or when it returns
                    // something other than an Action; the null check then drops it.
                    PageReportModel.Action action = ReadUsingSurrogate<PageReportModel.Action>("Action", reader);
                    if (action != null)
                      actionInfo.Actions.Add(action);
                    break;
                  default:
                    Manager.RegisterWarning("Unexpected node for Actions: {0},", reader.LocalName);
                    break;
                }
              }
            };
            break;
          default:
            Manager.RegisterWarning("Unexpected node for ActionInfo: {0},", reader.LocalName);
            reader.Skip();
            break;
        }
      }
      // Example: <ActionInfo/> or an ActionInfo with an empty Actions list reads as one default
      // Action with empty bookmark link, hyperlink and drillthrough report name.
      if (actionInfo.Actions.Count == 0)
        actionInfo.Actions.Add( new PageReportModel.Action());

      Manager.RegisterVerbose("End ActionInfo surrogate OnRead");
      return actionInfo;
    }

    protected override void OnWrite(Object reportObject, XmlWriter writer)
    {
      Manager.RegisterVerbose("Begin ActionInfo surrogate OnWrite");
      ActionInfo actionInfo = reportObject as ActionInfo;
      if (actionInfo == null || actionInfo.Actions.Count == 0)
      {
        Manager.RegisterVerbose("Empty ActionInfo");
        return;
      }
      // Resolved before any element is started, so a missing surrogate leaves no half-written
      // ActionInfo in the output.
      SurrogateBase actionSurrogate = Manager.Surrogates.GetSurrogate("Action", NamespaceURI);
      if (actionSurrogate == null)
        return;
      writer.WriteStartElement("ActionInfo");
      writer.WriteStartElement("Actions");
      foreach (PageReportModel.Action action in actionInfo.Actions)
        if (action != null)
          actionSurrogate.Write(action, writer);
      writer.WriteEndElement();
      writer.WriteEndElement();
    }
  }
}
