using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class CategoryTreeBuilder
    {
        private readonly ChartSeries series;
        private readonly bool byColumns;
        private readonly List<List<object>> rows;
        private readonly List<CategoryNode> nodes;
        private int nodeCount;

        public CategoryTreeBuilder(ChartSeries series)
        {
            this.series = series;
            this.byColumns = this.IsByColumns();
            this.rows = this.BuildRows(series.XValues, series.Values);
            this.nodes = this.BuildTree();
        }

        internal void FillValues()
        {
            Nullable<double>[] values = new Nullable<double>[this.nodeCount];
            foreach (CategoryNode node in this.nodes)
            {
                this.SumNode(node, values);
            }

            this.series.SetValuesAndRange(values);
        }

        private Nullable<double> SumNode(CategoryNode node, Nullable<double>[] values)
        {
            Nullable<double> sum = default(Nullable<double>);
            if (node.Children.Count == 0 && ChartTypeHelper.TryConvertToNumber(node.Value, out Nullable<double> number))
            {
                values[node.Index] = number;
                return number;
            }

            foreach (CategoryNode child in node.Children)
            {
                var childSum = this.SumNode(child, values);
                if (childSum.HasValue)
                {
                    if (sum.HasValue)
                    {
                        sum = new Nullable<double>(sum.Value + childSum.Value);
                    }
                    else
                    {
                        sum = childSum;
                    }
                }
            }

            node.Value = sum;
            values[node.Index] = sum;
            return sum;
        }

        internal List<CategoryNode> Nodes
        {
            get
            {
                return this.nodes;
            }
        }

        private List<CategoryNode> BuildTree()
        {
            object previous;
            List<object> lastKeys = new List<object>();
            List<object> levelKeys = new List<object>();
            object key;
            Dictionary<object, bool> usedKeys = new Dictionary<object, bool>();
            CategoryNode current = new CategoryNode();
            List<CategoryNode> siblings = new List<CategoryNode>();
            List<CategoryNode> roots = new List<CategoryNode>();
            this.nodeCount = 0;
            foreach (List<object> row in this.rows)
            {
                bool restart = false;
                for (int columnCount = (this.rows[0] != null) ? this.rows[0].Count : 0, column = 0; column < columnCount; column++)
                {
                    key = row[column];
                    previous = ((lastKeys.Count > column) ? lastKeys[column] : null);
                    bool isLeafLevel = column == columnCount - 2;
                    bool isValue = column == columnCount - 1;
                    bool isFirst = column == 0;
                    if (key == null && previous == null && !isLeafLevel)
                    {
                        if (isFirst)
                        {
                            restart = true;
                        }
                    }
                    else if (isValue)
                    {
                        current.Value = key;
                    }
                    else
                    {
                        if (isFirst | restart)
                        {
                            siblings = roots;
                            restart = false;
                        }
                        else
                        {
                            siblings = current.Children;
                        }

                        key = this.FillDown(key, column, lastKeys, !isLeafLevel);
                        key = this.MakeUniqueKey(key, column, usedKeys, levelKeys, isLeafLevel);
                        current = this.GetOrAddNode(siblings, key);
                    }
                }
            }

            return roots;
        }

        private CategoryNode GetOrAddNode(List<CategoryNode> siblings, object key)
        {
            if (siblings.Count > 0 && object.Equals(siblings[siblings.Count - 1].Key, key))
            {
                siblings[siblings.Count - 1].Count++;
                return siblings[siblings.Count - 1];
            }
            else
            {
                CategoryNode node = new CategoryNode();
                node.Count = 1;
                node.Key = key;
                if (key != null)
                {
                    node.Index = this.nodeCount;
                    this.nodeCount++;
                }
                else
                {
                    node.Index = this.nodeCount - 1;
                }

                siblings.Add(node);
                return node;
            }
        }

        public List<int> GetSortedIndices()
        {
            List<double> values = this.GetNodeValues();
            List<int> indexs = new List<int>();
            List<double> sorted = new List<double>();
            sorted.AddRange(values);
            sorted.Sort((x, y) => { return -1 * x.CompareTo(y); });
            foreach (double value in sorted)
            {
                int index = values.IndexOf(value);
                while (indexs.Contains(index))
                {
                    index = values.IndexOf(value, index + 1);
                }

                indexs.Add(index);
            }

            return indexs;
        }

        public List<object> GetLeafRows()
        {
            List<object> result = new List<object>();
            List<int> indexs = this.GetSortedIndices();
            List<CategoryNode> sortedNodes = new List<CategoryNode>();
            for (int i = 0; i < indexs.Count; i++)
            {
                sortedNodes.Add(this.nodes[indexs[i]]);
            }

            if (sortedNodes.Count == 0)
            {
                return null;
            }

            this.CollectRows(new CategoryNode() { Children = sortedNodes }, 0, null, result);
            return result;
        }

        private void CollectRows(CategoryNode parent, int level, Dictionary<string, object> path, List<object> result)
        {
            bool isEmpty = true;
            Dictionary<string, object> row;
            foreach (CategoryNode child in parent.Children)
            {
                row = new Dictionary<string, object>();
                if (path != null)
                {
                    foreach (KeyValuePair<String, object> entry in path)
                    {
                        if (row.ContainsKey(entry.Key))
                        {
                            row.Remove(entry.Key);
                        }

                        row.Add(entry.Key, entry.Value);
                    }
                }

                if (child.Children.Count > 0)
                {
                    row.Add("level" + level.ToString(), child.Key);
                    this.CollectRows(child, level + 1, row, result);
                    isEmpty = false;
                }
                else if (child.Key != null)
                {
                    row.Add("level" + level.ToString(), child.Key);
                    row.Add("value", child.Value);
                    result.Add(row);
                    isEmpty = false;
                }
            }

            if (isEmpty)
            {
                object value = 0;
                if (parent.Children.Count > 0 && parent.Children[0].Value != null)
                {
                    value = parent.Children[0].Value;
                }

                row = new Dictionary<string, object>();
                if (path != null)
                {
                    foreach (KeyValuePair<String, object> entry in path)
                    {
                        if (row.ContainsKey(entry.Key))
                        {
                            row.Remove(entry.Key);
                        }

                        row.Add(entry.Key, entry.Value);
                    }
                }

                row.Add("value", value);
                result.Add(row);
            }
        }

        private List<double> GetNodeValues()
        {
            List<double> result = new List<double>();
            for (int i = 0; i < this.nodes.Count; i++)
            {
                double value = Convert.ToDouble(this.nodes[i].Value);
                result.Add(value);
            }

            return result;
        }

        private object MakeUniqueKey(object key, int level, Dictionary<object, bool> usedKeys, List<object> levelKeys, bool forceUnique)
        {
            if (key == null || !usedKeys.ContainsKey(key))
            {
                if (levelKeys.Count > level)
                {
                    levelKeys[level] = key;
                }
                else
                {
                    levelKeys.Add(key);
                }

                if (key != null)
                {
                    usedKeys.Add(key, true);
                }
            }
            else if ((levelKeys.Count > level && !object.Equals(key, levelKeys[level])) | forceUnique)
            {
                object uniqueKey = key;
                while (usedKeys.ContainsKey(uniqueKey) && (levelKeys.Count > level && uniqueKey != levelKeys[level]) | forceUnique)
                {
                    uniqueKey = uniqueKey.ToString() + " ";
                }

                usedKeys.Add(uniqueKey, true);
                key = uniqueKey;
                if (levelKeys.Count > level)
                {
                    levelKeys[level] = key;
                }
                else
                {
                    levelKeys.Add(key);
                }
            }

            return key;
        }

        private object FillDown(object key, int level, List<object> lastKeys, bool fillEmpty)
        {
            object previous = lastKeys.Count > level ? lastKeys[level] : null;
            if (key == null & fillEmpty)
            {
                key = previous;
            }
            else if (key != previous)
            {
                if (lastKeys.Count > level)
                {
                    lastKeys[level] = key;
                }
                else
                {
                    lastKeys.Add(key);
                }
            }

            return key;
        }

        private List<List<object>> BuildRows(object[] categories, Nullable<double>[] values)
        {
            int levelCount = this.series.GetCategoryCount();
            object category;
            List<List<object>> result = new List<List<object>>();
            for (int rowCount = values != null ? values.Length : 0, row = 0; row < rowCount; row++)
            {
                List<object> cells = new List<object>();
                bool hasCategory = false;
                for (int level = 0; level < levelCount; level++)
                {
                    if (this.byColumns)
                    {
                        category = this.GetCategoryValue(categories, row * levelCount + level, level, row);
                    }
                    else
                    {
                        category = this.GetCategoryValue(categories, row + level * rowCount, level, row);
                    }

                    if (category is string && string.IsNullOrEmpty((string)category))
                    {
                        category = null;
                    }

                    if (!hasCategory && category != null)
                    {
                        hasCategory = true;
                    }

                    cells.Add(category);
                }

                if (!values[row].HasValue)
                {
                    cells.Add(0);
                }
                else
                {
                    cells.Add(values[row]);
                }

                if (hasCategory)
                {
                    result.Add(cells);
                }
            }

            return result;
        }

        private object GetCategoryValue(object[] categories, int index, int level, int row)
        {
            if (categories != null && index < categories.Length)
            {
                return categories[index];
            }
            else
            {
                if (level == 0)
                {
                    return "Branch" + (row + 1).ToString();
                }
                else
                {
                    return (object)(row + 1);
                }
            }
        }

        private bool IsByColumns()
        {
            return this.series.Chart.SeriesCollection.PlotBy == RowCol.Columns;
        }
    }

    internal class CategoryNode
    {
        public int Count;
        public List<CategoryNode> Children = new List<CategoryNode>();
        public Object Value;
        public Object Key;
        public int Index;
        public CategoryNode()
        {
        }
    }
}
