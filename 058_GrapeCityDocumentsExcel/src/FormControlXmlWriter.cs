/*
 * Writes one ControlState into the given stream as a formControlPr XML document. WriteFormControl
 * opens an XmlWriter and writes the root element in the 2009/9 spreadsheetml namespace. It then
 * adds attributes in a fixed order, leaving out any whose source property is null, and hands the
 * enum-valued ones (objectType, checked, seltype) to small switch helpers. Item texts come last as
 * a nested itemLst element. This order is required because attributes of the root cannot be added
 * once child content has begun. Disposing the writer at the end of the using block flushes the
 * output.
 */
using System;
using System.IO;
using GrapeCity.Documents.Excel.Forms;

namespace GrapeCity.Documents.Excel
{
  internal class FormControlXmlWriter
  {
    public static void WriteFormControl(ControlState c, Stream stream)
    {
      using (var xmlstream = System.Xml.XmlWriter.Create(stream))
      {
        // Passing true declares standalone="yes" in the XML declaration.
        xmlstream.WriteStartDocument(true);
        xmlstream.WriteStartElement("formControlPr", @"http://schemas.microsoft.com/office/spreadsheetml/2009/9/main");

        // objectType is written first; the helper writes nothing for a ControlType outside its
        // nine listed kinds.
        WriteObjectType(c, xmlstream);

        // Each nullable property is written only when it has a value, and the attribute text is
        // the underlying value's ToString.
        if (c.Row.HasValue)
          xmlstream.WriteAttributeString("lockText", c.Row.ToString());
        if (c.RowOffset.HasValue)
          xmlstream.WriteAttributeString("firstButton", c.RowOffset.ToString());
        if (c.Column.HasValue)
          xmlstream.WriteAttributeString("noThreeD", c.Column.ToString());

        // checked falls between noThreeD and dx in the output; only Checked and Mixed produce the
        // attribute, so any other state writes nothing.
        WriteCheckedType(c, xmlstream);

        if (c.ColumnOffset.HasValue)
          xmlstream.WriteAttributeString("dx", c.ColumnOffset.ToString());
        if (c.Caption != null)
          xmlstream.WriteAttributeString("fmlaLink", c.Caption);
        if (c.Left.HasValue)
          xmlstream.WriteAttributeString("max", c.Left.ToString());
        if (c.Top.HasValue)
          xmlstream.WriteAttributeString("min", c.Top.ToString());
        if (c.Right.HasValue)
          xmlstream.WriteAttributeString("inc", c.Right.ToString());
        if (c.Bottom.HasValue)
          xmlstream.WriteAttributeString("page", c.Bottom.ToString());
        if (c.ZIndex.HasValue)
          xmlstream.WriteAttributeString("val", c.ZIndex.ToString());
        if (c.TabIndex.HasValue)
          xmlstream.WriteAttributeString("horiz", c.TabIndex.ToString());
        if (c.Macro != null)
          xmlstream.WriteAttributeString("dropStyle", c.Macro);
        if (c.Flags.HasValue)
          xmlstream.WriteAttributeString("sel", c.Flags.ToString());
        if (c.ScrollValue.HasValue)
          xmlstream.WriteAttributeString("dropLines", c.ScrollValue.ToString());
        if (c.AltText != null)
          xmlstream.WriteAttributeString("fmlaRange", c.AltText);
        // Indices are joined with a comma and a space, so 1, 3 and 4 become "1, 3, 4"; an empty
        // collection writes no attribute.
        if (c.SelectedIndices.Count > 0)
          xmlstream.WriteAttributeString("multiSel", string.Join(", ", c.SelectedIndices));
        WriteSelType(c, xmlstream);
        // Items must follow every attribute call, because itemLst is a child element and ends the
        // root's attribute list.
        WriteItems(c, xmlstream);
        xmlstream.WriteEndElement();
      }
    }

    /// <summary>
    /// Only Multi and Extended write seltype; any other mode leaves the attribute out.
    /// </summary>
    private static void WriteSelType(ControlState c, System.Xml.XmlWriter xmlstream)
    {
      switch (c.ShapeFrame)
      {
        case ListSelectionMode.Multi:
          xmlstream.WriteAttributeString("seltype", "multi");
          break;
        case ListSelectionMode.Extended:
          xmlstream.WriteAttributeString("seltype", "extended");
          break;
      }
    }

    /// <summary>
    /// The attribute value is the state name itself; any state other than Checked or Mixed writes
    /// no checked attribute.
    /// </summary>
    private static void WriteCheckedType(ControlState c, System.Xml.XmlWriter xmlstream)
    {
      switch (c.Anchor)
      {
        case CheckState.Checked:
          xmlstream.WriteAttributeString("checked", "Checked");
          break;
        case CheckState.Mixed:
          xmlstream.WriteAttributeString("checked", "Mixed");
          break;
      }
    }

    /// <summary>
    /// Writes one item element per ControlItem in collection order, with the text in a val
    /// attribute; itemLst appears only when there is at least one item.
    /// </summary>
    private static void WriteItems(ControlState c, System.Xml.XmlWriter xmlstream)
    {
      if (c.Items.Count > 0)
      {
        xmlstream.WriteStartElement("itemLst");
        foreach (ControlItem item in c.Items)
        {
          xmlstream.WriteStartElement("item");
          xmlstream.WriteAttributeString("val", item.Text);
          xmlstream.WriteEndElement();
        }
        xmlstream.WriteEndElement();
      }
    }

    /// <summary>
    /// Each of the nine listed LegacyControlKind values maps to the objectType string of the same
    /// name; any other value writes no attribute.
    /// </summary>
    private static void WriteObjectType(ControlState c, System.Xml.XmlWriter xmlstream)
    {
      switch (c.ControlType)
      {
        case LegacyControlKind.Button:
          xmlstream.WriteAttributeString("objectType", "Button");
          break;

        case LegacyControlKind.Radio:
          xmlstream.WriteAttributeString("objectType", "Radio");
          break;

        case LegacyControlKind.GBox:
          xmlstream.WriteAttributeString("objectType", "GBox");
          break;

        case LegacyControlKind.Label:
          xmlstream.WriteAttributeString("objectType", "Label");
          break;

        case LegacyControlKind.Scroll:
          xmlstream.WriteAttributeString("objectType", "Scroll");
          break;

        case LegacyControlKind.Drop:
          xmlstream.WriteAttributeString("objectType", "Drop");
          break;

        case LegacyControlKind.CheckBox:
          xmlstream.WriteAttributeString("objectType", "CheckBox");
          break;

        case LegacyControlKind.Spin:
          xmlstream.WriteAttributeString("objectType", "Spin");
          break;

        case LegacyControlKind.List:
          xmlstream.WriteAttributeString("objectType", "List");
          break;
      }
    }
  }
}
