/*
 * Turns a report style stored as XML into indented JSON. The first child of the root is taken as
 * the style, and its TargetType attribute picks TableStyle or ChartStyle. The constructors walk
 * the XML into a tree of plain objects that Json.NET then serializes. In that XML each child
 * element carries a Name attribute, and either a Value attribute or a nested group element.
 * Lookups by Name return the first match, or null when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json;

namespace QuaveRen.Server.RestApi.Handlers
{
    static class StyleConverter
    {
        /// <summary>
        /// Throws when the root has no child, when TargetType is missing, for "TextBox", and for
        /// any other value; the TargetType match is case-sensitive.
        /// </summary>
        public static string ConvertXMLtoJSON(string xml)
        {
            var doc = XDocument.Parse(xml);
            var style = doc.Root?.Elements().FirstOrDefault();
            if (style == null) throw new Exception("Style not found");
            var targetType = style.Attribute("TargetType");
            if (targetType == null) throw new Exception("Target type of style not found");
            // Nulls are skipped, so absent values and a null TableGroups drop out of the JSON; the
            // public TargetType field is serialized too, as "Table" or "Chart".
            Func<object, string> serialize = obj =>
                JsonConvert.SerializeObject(obj, Newtonsoft.Json.Formatting.Indented, new JsonSerializerSettings()
                {
                    NullValueHandling = NullValueHandling.Ignore
                });
            switch (targetType.Value)
            {
                case "Table":
                    return serialize(new TableStyle(style));
                case "Chart":
                    return serialize(new ChartStyle(style));
                case "TextBox":
                    throw new Exception("Not implemented");
            }

            throw new Exception("Unknown target type of style");
        }
    }

    class Border
    {
        public string Color { get; set; }
        public string Width { get; set; }
        public string Style { get; set; }
    }

    class ReportItemStyle
    {
        public string BackgroundColor { get; set; }
        public Border Border { get; set; }
    }

    class TableStyle : ReportItemStyle
    {
        public CollectionStyle Header { get; set; }
        public CollectionStyle Details { get; set; }
        public CollectionStyle Footer { get; set; }
        public TableGroupStyles TableGroups { get; set; }

        public string TargetType = "Table";

        public TableStyle(XElement style)
        {
            // Gives the Value of the first child whose Name equals the argument, or null; every
            // child needs a Name attribute or the lookup throws.
            Func<string, string> getValue = name =>
                style.Elements()
                    .Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Attribute("Value").Value)
                    .FirstOrDefault();
            // Gives the first descendant, in document order, of the first child with that Name,
            // which is that child's first nested element; null when no child matches or it is
            // empty.
            Func<string, XElement> getGroup = name =>
                style.Elements()
                    .Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Descendants().FirstOrDefault())
                    .FirstOrDefault();
            
            // The Border is always created, so with no border values it serializes as an empty
            // object {} rather than being omitted.
            Border = new Border()
            {
                Style = getValue("BorderStyle"),
                Color = getValue("BorderColor"),
                Width = getValue("BorderWidth")
            };

            BackgroundColor = getValue("BackgroundColor");

            // CollectionStyle reads its argument straight away, so Header, Details and Footer
            // groups must all be present in the XML.
            Header = new CollectionStyle(getGroup("Header"));

            Details = new CollectionStyle(getGroup("Details"));

            Footer = new CollectionStyle(getGroup("Footer"));

            var tableGroupsStyle = getGroup("TableGroups");
            // TableGroups is optional: when absent it stays null and is left out of the output.
            TableGroups = tableGroupsStyle == null ? null : new TableGroupStyles(tableGroupsStyle);
        }
    }

    class TableGroupStyles
    {
        public List<TableGroupStyle> Styles { get; set; }

        public TableGroupStyles(XElement style)
        {
            AlternatingExpression = style.Attribute("AlternatingExpression")?.Value;
            // One TableGroupStyle is built for each child element, in document order.
            Styles = 
                style.Elements().Select(itemStyle =>
                    new TableGroupStyle(itemStyle)).ToList();
        }

        public string AlternatingExpression;
    }

    class TableGroupStyle
    {
        public CollectionStyle Header { get; set; }
        public CollectionStyle Footer { get; set; }

        public TableGroupStyle(XElement style)
        {
            Func<string, XElement> getGroup = name =>
                style.Elements()
                    .Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Descendants().FirstOrDefault())
                    .FirstOrDefault();

            Header = new CollectionStyle(getGroup("Header"));

            Footer = new CollectionStyle(getGroup("Footer"));
        }
    }

    class CollectionStyle
    {
        public List<Style> Rows { get; set; }

        /// <summary>
        /// Goes two levels down: the first child of the group, then that element's first child,
        /// which holds the AlternatingExpression and one child per row style.
        /// </summary>
        public CollectionStyle(XElement headerStyle)
        {
            var rowStyle = headerStyle.Elements().FirstOrDefault();
            var collectionStyle = rowStyle.Elements().FirstOrDefault();
            AlternatingExpression = collectionStyle.Attribute("AlternatingExpression")?.Value;
            
            Rows = collectionStyle.Elements().Select(style => 
                new Style(style)).ToList();
        }

        public string AlternatingExpression;
    }

    class Style
    {
        public string BackgroundColor { get; set; }
        public string Color { get; set; }
        public string Font { get; set; }
        public string FontFamily { get; set; }
        public string FontSize { get; set; }
        public string FontStyle { get; set; }
        public string FontWeight { get; set; }
        public Border LeftBorder { get; set; }
        public Border RightBorder { get; set; }
        public Border TopBorder { get; set; }
        public Border BottomBorder { get; set; }

        /// <summary>
        /// Reads colors, grid borders and font from the Name/Value children of one element; the
        /// element must be non-null.
        /// </summary>
        public Style(XElement style)
        {
            Func<string, string> getValue = name =>
                style.Elements().Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Attribute("Value").Value).FirstOrDefault();
            BackgroundColor = getValue("BackgroundColor");
            Color = getValue("Color");

            var gridBorders = getValue("GridBorders");
            if (gridBorders != null)
            {
                // GridBorders is a space-separated list of sides, e.g. "top left" sets TopBorder
                // and LeftBorder to the same Border instance; unknown words and empty entries from
                // doubled spaces match no case and are ignored.
                var borders = gridBorders.Split(' ');
                var gridBorder = new Border()
                {
                    Style = getValue("GridStyle"),
                    Color = getValue("GridColor"),
                    Width = getValue("GridWidth")
                };
                foreach (string border in borders)
                {
                    switch (border)
                    {
                        case "top":
                            TopBorder = gridBorder;
                            break;
                        case "bottom":
                            BottomBorder = gridBorder;
                            break;
                        case "left":
                            LeftBorder = gridBorder;
                            break;
                        case "right":
                            RightBorder = gridBorder;
                            break;
                    }
                }
            }
            var font = getValue("Font");
            if (font != null)
            {
                // The font value is used as a prefix, e.g. "F1" gives "F1.Family", "F1.Size",
                // "F1.Style" and "F1.Weight".
                FontFamily = font + ".Family";
                FontSize = font + ".Size";
                FontStyle = font + ".Style";
                FontWeight = font + ".Weight";
            }
        }
    }

    class ChartStyle : ReportItemStyle
    {
        public List<string> Palette { get; set; }
        public Style PlotArea { get; set; }
        public Style Title { get; set; }
        public Style Legend { get; set; }
        public AxisStyle CategoryAxis { get; set; }
        public AxisStyle ValueAxis { get; set; }

        public string TargetType = "Chart";

        public ChartStyle(XElement style)
        {
            Func<string, string> getValue = name =>
                style.Elements()
                    .Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Attribute("Value").Value)
                    .FirstOrDefault();
            Func<string, XElement> getGroup = name =>
                style.Elements()
                    .Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Descendants()
                    .FirstOrDefault())
                    .FirstOrDefault();
            // For each child with that Name, takes its first nested element and collects the Value
            // of each of that element's children, e.g. a Palette list holding three entries gives
            // three strings; with no match the list is empty.
            Func<string, List<string>> getCollection = name =>
                style.Elements()
                .Where(x => x.Attribute("Name").Value == name)
                .SelectMany(x => x.Elements()
                    .FirstOrDefault()
                    .Elements(), (x, c) => c.Attribute("Value").Value)
                .ToList();
            

            Border = new Border()
            {
                Style = getValue("BorderStyle"),
                Color = getValue("BorderColor"),
                Width = getValue("BorderWidth")
            };

            BackgroundColor = getValue("BackgroundColor");

            Palette = getCollection("Palette");

            // Style reads its element right away, so PlotArea, Title and Legend groups must exist.
            PlotArea = new Style(getGroup("PlotArea"));

            Title = new Style(getGroup("Title"));

            Legend = new Style(getGroup("Legend"));

            CategoryAxis = new AxisStyle(getGroup("CategoryAxis"));

            ValueAxis = new AxisStyle(getGroup("ValueAxis"));
        }
    }

    class AxisStyle : Style
    {
        public Style Title { get; set; }
        public Border Border { get; set; }

        /// <summary>
        /// The base constructor runs first and reads colors, grid borders and font from the same
        /// element; this constructor then adds the axis title and the outer border.
        /// </summary>
        public AxisStyle(XElement style) : base(style)
        {
            Func<string, XElement> getGroup = name =>
                style.Elements()
                    .Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Descendants().FirstOrDefault())
                    .FirstOrDefault();
            Func<string, string> getValue = name =>
                style.Elements().Where(x => x.Attribute("Name").Value == name)
                    .Select(x => x.Attribute("Value").Value).FirstOrDefault();

            Title = new Style(getGroup("Title"));

            Border = new Border()
            {
                Style = getValue("BorderStyle"),
                Color = getValue("BorderColor"),
                Width = getValue("BorderWidth")
            };
        }
    }
}
