namespace GrapeCity.Documents.Excel.AutoIo
{
  using global::System;
  using global::System.Collections;
  using global::System.Collections.Generic;
  using global::System.Linq;
  using global::System.Text;

  internal partial class StyleSerializationMap : SourceGenerator
  {
    private sealed partial class DelegateCache
    {
      internal void MapSheetSettings(MemberListBuilder<Styles.ListGroup> del)
      {
        del.Many((e) => e.Items).a("spillRanges");
        // Items and Elements map to two separate JSON names, "spillRanges" and "spillRangs", so
        // each is written and read under its own spelling. Renaming either changes which stored
        // key it matches.
        del.Many((e) => e.Elements).a("spillRangs");
        del.Required((e) => e.Required).a("allowDynamicArray");
        del.Optional((e) => e.Primary).a("range");
        del.Required((e) => e.Text).a("templatejson");
      }

      internal void MapCellRangeSettings(MemberListBuilder<Styles.Thickness> del)
      {
        // The Thickness sides carry the grid position and size: Left is the start row, Top the
        // start column, Right the row count and Bottom the column count. Keep this pairing when
        // reading these values elsewhere.
        del.Required((e) => e.Left).a("row");
        del.Required((e) => e.Top).a("col");
        del.Required((e) => e.Right).a("rowCount");
        del.Required((e) => e.Bottom).a("colCount");
      }

      internal void MapDataManagerSettings(MemberListBuilder<Styles.StyleRuleSet> del)
      {
        del.Required((e) => e.Title).a("datamanagerTable");
        del.Many((e) => e.Rules).a("columns");
        del.Required((e) => e.Note).a("viewName");
      }

      internal void MapColumnDefinitionSettings(MemberListBuilder<Styles.StyleRule2> del)
      {
        del.Required((e) => e.Key).a("value");
        del.Required((e) => e.Value).a("name");
        del.Required((e) => e.Weight).a("width");
      }

      internal void MapDefaultTypeSettings(MemberListBuilder<Styles.LabelItem> del)
      {
        del.Required((e) => e.Label).a("typeName");
      }

      internal void MapDateTypeSettings(MemberListBuilder<Styles.KeyFlag> del)
      {
        del.Required((e) => e.Key).a("typeName");
        del.Required((e) => e.Enabled).a("forStartDate");
      }

      internal void MapTypeNameSettingsB(MemberListBuilder<Styles.CodeItem> del)
      {
        del.Required((e) => e.Code).a("typeName");
      }

      internal void MapTypeNameSettingsC(MemberListBuilder<Styles.TitleItem> del)
      {
        del.Required((e) => e.Title).a("typeName");
      }

      internal void MapTypeNameSettingsD(MemberListBuilder<Styles.DescriptionItem> del)
      {
        del.Required((e) => e.Description).a("typeName");
      }

      internal void MapTypeNameSettingsE(MemberListBuilder<Styles.IdentifierItem> del)
      {
        del.Required((e) => e.Identifier).a("typeName");
      }

      internal void MapGanttChartSettings(MemberListBuilder<Styles.StyleDefinition3> del)
      {
        del.Required((e) => e.Name).a("typeName");
        // Side properties are mapped to different sides in JSON, not the same side: Top goes to
        // left text, Bottom to top, Left to right and Right to bottom. Existing content depends on
        // this crossing.
        del.Optional((e) => e.Top).a("leftTextStyle");
        del.Optional((e) => e.Bottom).a("topTextStyle");
        del.Optional((e) => e.Left).a("rightTextStyle");
        del.Optional((e) => e.Right).a("bottomTextStyle");
        del.Optional((e) => e.Diagonal).a("insideTextStyle");
        // The font-style flags hold the Gantt permissions in this order. Bold maps to default tips
        // and Shadow to dragging new tasks.
        del.Required((e) => e.Bold).a("showDefaultTips");
        del.Required((e) => e.Italic).a("allowMoveOrResizeTask");
        del.Required((e) => e.Underline).a("allowLinkTask");
        del.Required((e) => e.Strike).a("allowChangeProgress");
        del.Required((e) => e.Shadow).a("allowDragNewTask");
      }

      internal void MapTierHeaderSettings(MemberListBuilder<Styles.ChartStyle> del)
      {
        del.Required((e) => e.Label).a("typeName");
        // The value passed to c is the default the format defines for the property, here a margin
        // of 2.
        del.Required((e) => e.Width).a("marginTop").c(2);
        del.Required((e) => e.Height).a("marginBottom").c(2);
        // Kind holds the back color, defaulting to "#f0f0f0".
        del.Required((e) => e.Kind).a("backColor").c("#f0f0f0");
        del.Optional((e) => e.Start).a("topTierTextStyle");
        del.Optional((e) => e.Middle).a("middleTierTextStyle");
        del.Optional((e) => e.End).a("bottomTierTextStyle");
        del.Required((e) => e.Visible).a("allowDragScroll").c(true);
      }

      internal void MapUploadSettings(MemberListBuilder<Styles.ShapeFormat> del)
      {
        del.Required((e) => e.Name).a("typeName");
        del.Required((e) => e.Left).a("marginTop").c(2);
        del.Required((e) => e.Top).a("marginRight").c(2);
        del.Required((e) => e.Right).a("marginBottom").c(2);
        del.Required((e) => e.Bottom).a("marginLeft").c(2);
        // Opacity holds the upload size limit, defaulting to 2048.
        del.Required((e) => e.Opacity).a("maxSize").c(2048);
        // The accept filter defaults to an empty string, not to null.
        del.Required((e) => e.Color).a("accept").c("");
        del.Required((e) => e.Underline).a("isPreviewEnabled").c(true);
        del.Required((e) => e.Strike).a("isDownloadEnabled").c(true);
        del.Required((e) => e.Hidden).a("isClearEnabled").c(true);
        del.Required((e) => e.Tag).a("valuePath");
      }

      internal void MapTextStyleSettings(MemberListBuilder<Styles.IndexedRef> del)
      {
        del.Required((e) => e.Source).a("font");
        del.Required((e) => e.Target).a("color");
        // The text decoration index defaults to 0.
        del.Required((e) => e.Index).a("textDecoration").c(0);
      }
    }
  }
}
