/*
 * Parses a form-control properties XML stream into a ControlState. ReadFormControl walks to the
 * first formControlPr element and hands the reader to ReadFormControlPr. ReadFormControlPr copies
 * that element's attributes into state fields and then fills state.Items from item elements under
 * itemLst. The Parse helpers turn attribute text into enum values or index lists. A stream without
 * a formControlPr element returns a state holding only its constructor defaults.
 */
using System;
using System.Xml;
using System.IO;

namespace GrapeCity.Documents.Excel
{
  internal class FormControlPropsReader
  {
    public static GrapeCity.Documents.Excel.Forms.ControlState ReadFormControl(Stream stream)
    {
      GrapeCity.Documents.Excel.Forms.ControlState state = new GrapeCity.Documents.Excel.Forms.ControlState();
      using (XmlReader xmlReader = XmlReader.Create(stream))
      {
        if (xmlReader.IsEmptyElement)
          return state;
        int depth = xmlReader.Depth;
        bool flag = false;
        while (xmlReader.Read())
        {
          // The first element seen sets flag. After that, the first node at or above the starting
          // depth ends the loop.
          if (xmlReader.Depth <= depth && flag)
            break;
          if (xmlReader.NodeType == XmlNodeType.Element)
          {
            flag = true;
            if (xmlReader.LocalName == "formControlPr")
            {
              FormControlPropsReader.ReadFormControlPr(state, xmlReader);
              // Only the first formControlPr is read, and this break skips any later ones.
              break;
            }
          }
        }
        return state;
      }
    }

    private static void ReadFormControlPr(GrapeCity.Documents.Excel.Forms.ControlState state, XmlReader reader)
    {
      // Each attribute is matched by local name, case-sensitively, and unknown names are ignored.
      // Integer attributes go through Convert.ToInt32, which throws FormatException on text that
      // is not an integer and so aborts the whole read.
      while (reader.MoveToNextAttribute())
      {
        switch (reader.LocalName)
        {
          case "objectType":
            state.ControlType = FormControlPropsReader.ParseObjectType(reader.Value);
            break;
          case "lockText":
            state.Row = new int?(Convert.ToInt32(reader.Value));
            break;
          case "firstButton":
            state.RowOffset = new int?(Convert.ToInt32(reader.Value));
            break;
          case "noThreeD":
            state.Column = new int?(Convert.ToInt32(reader.Value));
            break;
          case "checked":
            state.Anchor = FormControlPropsReader.ParseCheckState(reader.Value);
            break;
          case "dx":
            state.ColumnOffset = new int?(Convert.ToInt32(reader.Value));
            break;
          case "fmlaLink":
            state.Caption = reader.Value;
            break;
          case "max":
            state.Left = new int?(Convert.ToInt32(reader.Value));
            break;
          case "min":
            state.Top = new int?(Convert.ToInt32(reader.Value));
            break;
          case "inc":
            state.Right = new int?(Convert.ToInt32(reader.Value));
            break;
          case "page":
            state.Bottom = new int?(Convert.ToInt32(reader.Value));
            break;
          case "val":
            state.ZIndex = new int?(Convert.ToInt32(reader.Value));
            break;
          case "horiz":
            state.TabIndex = new int?(Convert.ToInt32(reader.Value));
            break;
          case "dropStyle":
            state.Macro = reader.Value;
            break;
          case "sel":
            state.Flags = new int?(Convert.ToInt32(reader.Value));
            break;
          case "dropLines":
            state.ScrollValue = new int?(Convert.ToInt32(reader.Value));
            break;
          case "fmlaRange":
            state.AltText = reader.Value;
            break;
          case "multiSel":
            // ParseIndices appends to the existing SelectedIndices list rather than replacing it.
            FormControlPropsReader.ParseIndices(reader.Value, state.SelectedIndices);
            break;
          case "seltype":
            state.ShapeFrame = FormControlPropsReader.ParseSelectionMode(reader.Value);
            break;
        }
      }
      // After the attributes, child elements are scanned. Each itemLst found appends to
      // state.Items, so two itemLst elements yield one combined list.
      if (reader.IsEmptyElement)
        return;
      int depth = reader.Depth;
      bool flag = false;
      while (reader.Read())
      {
        if (reader.Depth <= depth && flag)
          break;
        if (reader.NodeType == XmlNodeType.Element)
        {
          flag = true;
          if (reader.LocalName == "itemLst")
            FormControlPropsReader.ReadItems(state.Items, reader);
        }
      }
    }

    private static void ReadItems(System.Collections.Generic.List<GrapeCity.Documents.Excel.Forms.ControlItem> items, XmlReader reader)
    {
      // An empty itemLst adds nothing. Otherwise every item child is read in document order and
      // appended.
      if (reader.IsEmptyElement)
        return;
      int depth = reader.Depth;
      bool flag = false;
      while (reader.Read())
      {
        if (reader.Depth <= depth && flag)
          break;
        if (reader.NodeType == XmlNodeType.Element)
        {
          flag = true;
          if (reader.LocalName == "item")
            items.Add(FormControlPropsReader.ReadItem(reader));
        }
      }
    }

    private static GrapeCity.Documents.Excel.Forms.ControlItem ReadItem(XmlReader reader)
    {
      GrapeCity.Documents.Excel.Forms.ControlItem item = new GrapeCity.Documents.Excel.Forms.ControlItem();
      while (reader.MoveToNextAttribute())
      {
        // Only the val attribute is used. An item without it keeps whatever Text the ControlItem
        // constructor set.
        if (reader.Name == "val")
          item.Text = reader.Value;
      }
      return item;
    }

    private static GrapeCity.Documents.Excel.Forms.ListSelectionMode ParseSelectionMode(string value)
    {
      // Matching is exact and case-sensitive. Any other value, including "Multi" or null, becomes
      // Single.
      if (value == "multi")
        return GrapeCity.Documents.Excel.Forms.ListSelectionMode.Multi;
      if (value == "extended")
        return GrapeCity.Documents.Excel.Forms.ListSelectionMode.Extended;
      return GrapeCity.Documents.Excel.Forms.ListSelectionMode.Single;
    }

    private static GrapeCity.Documents.Excel.Forms.LegacyControlKind ParseObjectType(string value)
    {
      // Names are matched case-sensitively. An unknown value throws NotSupportedException carrying
      // that value, and the exception propagates out of ReadFormControl.
      switch (value)
      {
        case "Button":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.Button;
        case "Radio":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.Radio;
        case "GBox":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.GBox;
        case "Label":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.Label;
        case "Scroll":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.Scroll;
        case "Drop":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.Drop;
        case "CheckBox":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.CheckBox;
        case "Spin":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.Spin;
        case "List":
          return GrapeCity.Documents.Excel.Forms.LegacyControlKind.List;
        default:
          throw new NotSupportedException("FIXME: ctrlProps!<formControlPr>.@objectType=" + value);
      }
    }

    private static GrapeCity.Documents.Excel.Forms.CheckState ParseCheckState(string value)
    {
      // Any value other than exactly "Checked" or "Mixed" yields Unchecked.
      if (value == "Checked")
        return GrapeCity.Documents.Excel.Forms.CheckState.Checked;
      if (value == "Mixed")
        return GrapeCity.Documents.Excel.Forms.CheckState.Mixed;
      return GrapeCity.Documents.Excel.Forms.CheckState.Unchecked;
    }

    private static void ParseIndices(string value, System.Collections.Generic.List<int> indices)
    {
      // Pieces that do not parse are skipped, so "1,x,3" adds 1 and 3. int.TryParse with default
      // styles allows surrounding spaces, so "1, 3" also adds 1 and 3.
      foreach (string s in value.Split(','))
      {
        int result;
        if (int.TryParse(s, out result))
          indices.Add(result);
      }
    }
  }
}
