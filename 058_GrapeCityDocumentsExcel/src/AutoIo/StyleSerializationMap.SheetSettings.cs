/*
 * Declares how sheet-level settings objects map to serialized keys. Each method receives a
 * MemberListBuilder for one Styles type and binds its properties, chosen by lambda selectors, to
 * key names given by Name. Collections are bound with Many, other members with Required or
 * Optional, and some members also get a value through Default. The methods share no state: each
 * works only on the builder it is given, registering members in the order of its calls.
 */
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
        // Both collections are bound, under the separate keys "spillRanges" and "spillRangs", so
        // Items and Elements each get their own entry.
        del.Many((e) => e.Items).Name("spillRanges");
        del.Many((e) => e.Elements).Name("spillRangs");
        del.Required((e) => e.Required).Name("allowDynamicArray");
        // Primary is the only member of this list bound with Optional rather than Required.
        del.Optional((e) => e.Primary).Name("range");
        del.Required((e) => e.Text).Name("templatejson");
      }

      internal void MapCellRangeSettings(MemberListBuilder<Styles.Thickness> del)
      {
        // The Thickness edges are bound to range coordinates by position: Left to row, Top to col,
        // Right to rowCount and Bottom to colCount. The keys follow this mapping, not the property
        // names.
        del.Required((e) => e.Left).Name("row");
        del.Required((e) => e.Top).Name("col");
        del.Required((e) => e.Right).Name("rowCount");
        del.Required((e) => e.Bottom).Name("colCount");
      }

      internal void MapDataManagerSettings(MemberListBuilder<Styles.StyleRuleSet> del)
      {
        del.Required((e) => e.Title).Name("datamanagerTable");
        // Rules is bound with Many and serialized under "columns".
        del.Many((e) => e.Rules).Name("columns");
        del.Required((e) => e.Note).Name("viewName");
      }

      internal void MapColumnDefinitionSettings(MemberListBuilder<Styles.StyleRule2> del)
      {
        // Key is written as "value" and Value as "name", the reverse of what the property names
        // suggest.
        del.Required((e) => e.Key).Name("value");
        del.Required((e) => e.Value).Name("name");
        del.Required((e) => e.Weight).Name("width");
      }

      /// <summary>
      /// This list and the single-member lists below each bind their one property to "typeName".
      /// MapDateTypeSettings is the exception and also binds Enabled to "forStartDate".
      /// </summary>
      internal void MapDefaultTypeSettings(MemberListBuilder<Styles.LabelItem> del)
      {
        del.Required((e) => e.Label).Name("typeName");
      }

      internal void MapDateTypeSettings(MemberListBuilder<Styles.KeyFlag> del)
      {
        del.Required((e) => e.Key).Name("typeName");
        del.Required((e) => e.Enabled).Name("forStartDate");
      }

      internal void MapCodeItemSettings(MemberListBuilder<Styles.CodeItem> del)
      {
        del.Required((e) => e.Code).Name("typeName");
      }

      internal void MapTitleItemSettings(MemberListBuilder<Styles.TitleItem> del)
      {
        del.Required((e) => e.Title).Name("typeName");
      }

      internal void MapDescriptionItemSettings(MemberListBuilder<Styles.DescriptionItem> del)
      {
        del.Required((e) => e.Description).Name("typeName");
      }

      internal void MapIdentifierItemSettings(MemberListBuilder<Styles.IdentifierItem> del)
      {
        del.Required((e) => e.Identifier).Name("typeName");
      }

      internal void MapGanttChartSettings(MemberListBuilder<Styles.StyleDefinition3> del)
      {
        del.Required((e) => e.Name).Name("typeName");
        // The five optional text styles are bound in a rotated order: Top to left, Bottom to top,
        // Left to right, Right to bottom and Diagonal to inside.
        del.Optional((e) => e.Top).Name("leftTextStyle");
        del.Optional((e) => e.Bottom).Name("topTextStyle");
        del.Optional((e) => e.Left).Name("rightTextStyle");
        del.Optional((e) => e.Right).Name("bottomTextStyle");
        del.Optional((e) => e.Diagonal).Name("insideTextStyle");
        // Bold through Shadow are bound as the five Required keys for tips and task-interaction
        // options.
        del.Required((e) => e.Bold).Name("showDefaultTips");
        del.Required((e) => e.Italic).Name("allowMoveOrResizeTask");
        del.Required((e) => e.Underline).Name("allowLinkTask");
        del.Required((e) => e.Strike).Name("allowChangeProgress");
        del.Required((e) => e.Shadow).Name("allowDragNewTask");
      }

      internal void MapTierHeaderSettings(MemberListBuilder<Styles.ChartStyle> del)
      {
        del.Required((e) => e.Label).Name("typeName");
        // Width and Height both default to 2, Kind defaults to "#f0f0f0" and Visible defaults to
        // true. The three tier text styles are bound with Optional and get no default.
        del.Required((e) => e.Width).Name("marginTop").Default(2);
        del.Required((e) => e.Height).Name("marginBottom").Default(2);
        del.Required((e) => e.Kind).Name("backColor").Default("#f0f0f0");
        del.Optional((e) => e.Start).Name("topTierTextStyle");
        del.Optional((e) => e.Middle).Name("middleTierTextStyle");
        del.Optional((e) => e.End).Name("bottomTierTextStyle");
        del.Required((e) => e.Visible).Name("allowDragScroll").Default(true);
      }

      internal void MapUploadSettings(MemberListBuilder<Styles.ShapeFormat> del)
      {
        del.Required((e) => e.Name).Name("typeName");
        // The four margins default to 2, Opacity (written as "maxSize") defaults to 2048, and the
        // three enabled flags default to true. Tag, written as "valuePath", gets no default.
        del.Required((e) => e.Left).Name("marginTop").Default(2);
        del.Required((e) => e.Top).Name("marginRight").Default(2);
        del.Required((e) => e.Right).Name("marginBottom").Default(2);
        del.Required((e) => e.Bottom).Name("marginLeft").Default(2);
        del.Required((e) => e.Opacity).Name("maxSize").Default(2048);
        del.Required((e) => e.Color).Name("accept").Default("");
        del.Required((e) => e.Underline).Name("isPreviewEnabled").Default(true);
        del.Required((e) => e.Strike).Name("isDownloadEnabled").Default(true);
        del.Required((e) => e.Hidden).Name("isClearEnabled").Default(true);
        del.Required((e) => e.Tag).Name("valuePath");
      }

      internal void MapTextStyleSettings(MemberListBuilder<Styles.IndexedRef> del)
      {
        del.Required((e) => e.Source).Name("font");
        del.Required((e) => e.Target).Name("color");
        // Index defaults to 0, while Source and Target, written as "font" and "color", get no
        // default.
        del.Required((e) => e.Index).Name("textDecoration").Default(0);
      }
    }
  }
}
