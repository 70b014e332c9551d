/*
 * Holds the cached text of multi-level category labels as a list of levels, each a list of points
 * keyed by point index, plus a declared point count. The data comes in either through the
 * constructor, used when values are collected from cells, or through Import, which reads the
 * ptCount and lvl children of a multiLvlStrCache element. Export writes the same shape back.
 * GetValue looks up one level, or joins text from several levels for one point when given -1 or
 * -2. Each level is searched with BinarySearch on the point index, so its points must stay in
 * ascending index order.
 */
using System;
using System.Xml;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;

#nullable enable
namespace GrapeCity.Spreadsheet.Charts.Data
{
    /// <summary>
    /// represents the cached multi-level string value.
    /// </summary>
    internal class MultiLevelStringCache
    {
        /// <summary>
        /// Point count from ptCount or from the constructor; it can be larger than the number of
        /// points in any level, because a level stores only points that have a label.
        /// </summary>
        private int _pointCount;

        /// <summary>
        /// One entry per level, and each level holds only labelled points, so a given point index
        /// may be absent from some levels.
        /// </summary>
        private GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>> _multiLvlStrCache;

        internal int LevelCount => _multiLvlStrCache.Length;

        public int PointCount => _pointCount;

        public MultiLevelStringCache() { }

        public MultiLevelStringCache(int pointCount, GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>> levels)
        {
            _pointCount = pointCount;
            _multiLvlStrCache = levels;
        }

        /// <summary>
        /// The caller must pass a level below LevelCount; the level's array is returned as stored,
        /// not copied.
        /// </summary>
        internal GrapeCity.CalcEngine.DynamicArray<StringValue> GetLevelValues(int level)
        {
            return _multiLvlStrCache._innerArray[level];
        }

        /// <summary>
        /// level -2 stacks labels on separate lines, level -1 builds a space-separated group path,
        /// and any other value is a plain lookup in that level; null means no label was found.
        /// </summary>
        internal StringValue? GetValue(int level, int index)
        {
            switch (level)
            {
                // Walks from level 0 upward and takes only exact matches at this index, so levels
                // without a point here add nothing; for example "Q1" at level 0 and "2020" at
                // level 1 give "Q1", a newline, then "2020".
                case -2:
                    {
                        StringValue? value = null;
                        // The pooled builder is released before returning, so the text must be
                        // copied out with ToString first.
                        var labels = GrapeCity.StringBuilderCache.Acquire(16);
                        for (int i = 0, c = _multiLvlStrCache.Length; i < c; i++)
                        {
                            var levelPoints = _multiLvlStrCache._innerArray[i];
                            int ptIndex = levelPoints.BinarySearch(index);
                            if (ptIndex >= 0)
                            {
                                labels.AppendLine(levelPoints._innerArray[ptIndex].Text);
                            }
                        }

                        // An empty builder means no level had this point, so null is returned
                        // rather than an empty string.
                        if (labels.Length > 0)
                        {
                            string text = labels.ToString(0, labels.Length - Environment.NewLine.Length); // remove last new line mark
                            value = new StringValue(index, text);
                        }

                        GrapeCity.StringBuilderCache.Release(labels);

                        return value;
                    }
                // Walks from the highest level down to level 0 so outer group labels come first. A
                // level with no point at this index borrows its nearest earlier point, which is
                // the group that spans the index.
                case -1:
                    {
                        StringValue? value = null;

                        var labels = GrapeCity.StringBuilderCache.Acquire(16);
                        bool allPointLabelsAreEmpty = true;
                        for (int i = _multiLvlStrCache.Length - 1; i >= 0; i--)
                        {
                            var levelPoints = _multiLvlStrCache._innerArray[i];
                            int ptIndex = levelPoints.BinarySearch(index);

                            bool isEmptyPt = ptIndex < 0;
                            // Stays true only while no visited level has an exact match, so text
                            // made only of borrowed group labels is discarded.
                            allPointLabelsAreEmpty &= isEmptyPt;
                            if (isEmptyPt)
                            {
                                // if last cached level doesn't contain value, stop immediately
                                if (i == 0)
                                    break;

                                // The complement of a failed search is the insertion point, and
                                // one less is the last point before it. Example: level 1 holds
                                // points 0 "2020" and 3 "2021", and index 1 is searched. The
                                // insertion point is 1, so point 0 "2020" is used. If level 0 has
                                // "Q2" at index 1, the result is "2020 Q2".
                                ptIndex = ~ptIndex - 1; // go to minor tick position and then get the last one
                                if (ptIndex < 0)
                                    continue;
                            }

                            labels.Append(levelPoints._innerArray[ptIndex].Text);
                            labels.Append(' ');
                        }

                        // if last labels is empty just return nothing.
                        if (labels.Length > 0 && !allPointLabelsAreEmpty)
                        {
                            string text = labels.ToString(0, labels.Length - 1); // remove last space
                            value = new StringValue(index, text);
                        }

                        GrapeCity.StringBuilderCache.Release(labels);

                        return value;
                    }
                default:
                    {
                        // An exact match only; no borrowing from earlier points.
                        var levelPoints = _multiLvlStrCache._innerArray[level];
                        int ptIndex = levelPoints.BinarySearch(index);
                        if (ptIndex < 0)
                            return null;

                        return levelPoints._innerArray[ptIndex];
                    }
            }
        }

        /// <summary>
        /// Reads the children of a multiLvlStrCache element up to its end tag. An empty element
        /// returns at once and leaves the existing levels unchanged.
        /// </summary>
        internal void Import(XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
        {
            if (reader.IsEmptyElement)
                return;

            // Levels are added in document order, so the first lvl element becomes level 0.
            var levels = new GrapeCity.CalcEngine.DynamicArray<GrapeCity.CalcEngine.DynamicArray<StringValue>>(0);
            while (reader.Read())
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.LocalName)
                        {
                            case "lvl":
                                {
                                    // ReadLevel consumes the lvl end tag, so the next EndElement
                                    // seen here belongs to the container.
                                    var level = ReadLevel(reader);
                                    levels.Add(level);
                                }
                                break;
                            case "ptCount":
                                _pointCount = reader.GetValAttributeAsInt();
                                break;
                            default:
                                OpenXmlHelper.IgnoreReadingElement(reader);
                                break;
                        }
                        break;
                    case XmlNodeType.EndElement:
                        // Levels are stored only when the container closes. If the input ends
                        // before that, the old levels are kept.
                        _multiLvlStrCache = levels;
                        return;
                }
            }
        }

        /// <summary>
        /// Returns the pt values of one lvl element in document order, stopping at the element's
        /// end tag; an empty lvl gives an empty level.
        /// </summary>
        private GrapeCity.CalcEngine.DynamicArray<StringValue> ReadLevel(XmlReader reader)
        {
            var levelPoints = new GrapeCity.CalcEngine.DynamicArray<StringValue>(0);
            if (reader.IsEmptyElement)
                return levelPoints;
            while (reader.Read())
            {
                var nt = reader.NodeType;
                switch (nt)
                {
                    case XmlNodeType.Element:
                        var name = reader.LocalName;
                        if (name == "pt")
                        {
                            levelPoints.Add(reader.ReadStringValueInChild());
                        }
                        else
                        {
                            OpenXmlHelper.IgnoreReadingElement(reader);
                        }
                        break;
                    case XmlNodeType.EndElement:
                        return levelPoints;
                    default:
                        break;
                }
            }

            return levelPoints;
        }

        /// <summary>
        /// Writes the cache as multiLvlStrCache: first ptCount, then one lvl element per level
        /// holding that level's stored points.
        /// </summary>
        internal void Export(XmlWriter writer,
            GrapeCity.IO.Packaging.PackagePart packagePart,
            ExportContext context,
            GraphicFrame parent,
            string prefix = "c")
        {
            writer.WriteStartElement(prefix, "multiLvlStrCache", null);

            // ptCount
            writer.WriteStartElement(prefix, "ptCount", null);
            writer.WriteAttributeString("val", _pointCount.ToString(SpreadsheetHelper.InvariantCultureInfo));
            writer.WriteEndElement();

            // The loops are bounded by _size and not by the backing array, which can be longer
            // than the stored count.
            int levelCount = _multiLvlStrCache._size;
            GrapeCity.CalcEngine.DynamicArray<StringValue>[] levels = _multiLvlStrCache._innerArray;
            for (int i = 0; i < levelCount; ++i)
            {
                writer.WriteStartElement(prefix, "lvl", null);

                int levelPointCount = levels[i]._size;
                StringValue[] levelPoints = levels[i]._innerArray;
                for (int pt = 0; pt < levelPointCount; ++pt)
                {
                    levelPoints[pt].Export(writer, prefix, true);
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
    }
}
