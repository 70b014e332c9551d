/*
 * Keeps a workbook's slicer caches in a list and creates new ones bound to a table column or to a
 * pivot field. Each Add overload validates the source, replaces punctuation in a given name,
 * rejects a duplicate name or a second cache on the same source column, and then builds the
 * SlicerCache3 with its table state or source reference. The new cache is named through
 * SlicerNameHelper, stored, registered as a listener, and its name is added to the calculation
 * engine's workbook with the value "#N/A". The name-based lookups cast every element to
 * SlicerCache3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Core.Table;
using GrapeCity.Documents.Excel.Drawing;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel
{
    internal class SlicerCacheCollection2 : ShapeCollectionBase, IList<ShapeItem>
    {
        private readonly List<ShapeItem> caches = new();

        public ShapeItem this[int index]
        {
            get
            {
                return caches[index];
            }
            set
            {
                caches[index] = value;
            }
        }

        /// <summary>
        /// Returns the first cache with exactly that Name, or null. The setter replaces the first
        /// match and does nothing when none exists, and any element that is not a SlicerCache3
        /// makes the cast throw.
        /// </summary>
        public ShapeItem this[string name]
        {
            get
            {
                SlicerCache3 bd_ptc = null;
                foreach (var cache in this.caches)
                {
                    if (((SlicerCache3)cache).Name == name)
                    {
                        bd_ptc = (SlicerCache3)cache;
                        break;
                    }
                }

                return bd_ptc;
            }
            set
            {
                for (var pos = 0; pos < this.caches.Count; pos++)
                {
                    if (((SlicerCache3)this.caches[pos]).Name == name)
                    {
                        this.caches[pos] = value;
                        return;
                    }
                }
            }
        }

        /// <summary>Gets the number of items in the list.</summary>
        public int Count => caches.Count;

        public bool IsReadOnly => false;

        /// <summary>
        /// Appends without any of the validation done by the overloads below.
        /// </summary>
        public void Add(ShapeItem cacheData)
        {
            this.caches.Add(cacheData);
        }

        /// <summary>
        /// Builds a table-bound cache. Checks run in this order: null source, null sourceName,
        /// column missing from source.Columns, then duplicates.
        /// </summary>
        public ShapeItem Add(TableModel source, string sourceName, string name)
        {
            if (source == null)
            {
                throw new ArgumentNullException(ResourceStrings.ExceptionSlicerNullSource2);
            }
            if (sourceName == null)
            {
                throw new ArgumentNullException(ResourceStrings.ExceptionSlicerNullSourceName2);
            }

            if (source.Columns[sourceName] == null)
            {
                throw new ArgumentException(ResourceStrings.ExceptionSlicerSourceNameMissing2 + sourceName);
            }

            // Each listed punctuation mark and the space become an underscore; for example,
            // "Region (East)" becomes "Region__East_".
            if (name != null)
            {
                string[] aa = { "`", "~", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-", "+", " ", "{", "}", ";", "'", ",", ".", "/", "[", "]", ":", "\"", "<", ">", "?" };
                foreach (var bb in aa)
                {
                    name = name.Replace(bb, "_");
                }
            }

            //* check the name or soucename has been existed
            foreach (SlicerCache3 cache in this)
            {
                // A name equal to an existing cache's Name throws; when name is null, this matches
                // only a cache whose Name is also null. A second cache on the same table with the
                // same source name also throws.
                if (cache.Name == name)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionSlicerDuplicateNameCache2 + sourceName);
                }

                //* check the source name has been existed
                if (cache.LinkedTable != null)
                {
                    if (cache.LinkedTable.UniqueId == source.UniqueId && cache.SourceName == sourceName)
                    {
                        throw new ArgumentException(ResourceStrings.ExceptionSlicerDuplicateNameCache2 + sourceName);
                    }
                }
            }

            //* find the column
            TableColumn k = null;
            // The column is found again by exact Name to get its Position, which becomes the
            // state's ColumnIndex.
            foreach (TableColumn tc in source.Columns)
            {
                if (tc.Name == sourceName)
                {
                    k = tc;
                    break;
                }
            }
            if (k == null)
            {
                throw new ArgumentException(ResourceStrings.ExceptionSlicerTableColumnMissing2 + sourceName);
            }

            SlicerCache3 aic = new(source.Sheet.Workbook);
            aic.SourceName = sourceName;
            // A supplied name passes through GenerateUniqueName unchanged; only a null name gets a
            // generated one.
            aic.Name = SlicerNameHelper.GenerateUniqueName(this, sourceName, name);

            aic.tableState = new SlicerTableState();
            aic.tableState.TableId = source.UniqueId;
            aic.tableState.ColumnIndex = k.Position;

            Add(aic);

            source.AddListener(aic);

            // Registers the cache name with the calculation engine's workbook, with the value
            // "#N/A".
            source.Sheet.Workbook.CalculationEngine.Workbook.Add(aic.Name, "#N/A");

            return aic;
        }

        /// <summary>
        /// Builds a pivot-bound cache from the field whose CustomName equals sourceName, compared
        /// case-sensitively.
        /// </summary>
        public ShapeItem Add(PivotTable2 source, string sourceName, string name)
        {
            if (source == null)
            {
                throw new ArgumentNullException(ResourceStrings.ExceptionSlicerNullSource2);
            }
            if (sourceName == null)
            {
                throw new ArgumentNullException(ResourceStrings.ExceptionSlicerNullSourceName2);
            }

            //find matched pivot fields
            PivotField2 tpf = null;

            bool fieldFound = false;

            foreach (PivotField2 c in source.PivotFields)
            {
                if (c.CustomName == sourceName)
                {
                    fieldFound = true;
                    break;
                }
            }

            if (!fieldFound)
            {
                throw new ArgumentException(ResourceStrings.ExceptionSlicerSourceNameMissing2 + sourceName);
            }

            if (name != null)
            {
                string[] aa = { "`", "~", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-", "+", " ", "{", "}", ";", "'", ",", ".", "/", "[", "]", ":", "\"", "<", ">", "?" };
                foreach (var bb in aa)
                {
                    name = name.Replace(bb, "_");
                }
            }

            //check the name or soucename has been existed
            foreach (SlicerCache3 cache in this)
            {
                if (cache.Name == name)
                {
                    throw new ArgumentException(ResourceStrings.ExceptionSlicerDuplicateNameCache2 + sourceName);
                }

                //* check the source name has been existed
                if (cache.SourceTables != null && cache.SourceTables.Count > 0)
                {
                    // A cache counts as a duplicate when its first source table shares this
                    // pivot's cache definition and it uses the same source name. Two pivots on one
                    // cache therefore cannot each get a slicer on the same field through this
                    // method.
                    if (cache.SourceTables[0].CacheDefinition == source.CacheDefinition)
                    {
                        if (cache.SourceName == sourceName)
                        {
                            throw new ArgumentException(ResourceStrings.ExceptionSlicerDuplicateNameCache2 + sourceName);
                        }
                    }
                }
            }

            //find the column
            foreach (PivotField2 col in source.PivotFields)
            {
                if (col.CustomName == sourceName)
                {
                    if (col.ItemCollection.Count == 0)
                    {
                        col.RebuildItems();
                    }
                    tpf = col;
                    break;
                }
            }
            if (tpf == null)
            {
                throw new ArgumentException(ResourceStrings.ExceptionSlicerPivotFieldMissing2 + sourceName);
            }

            SlicerCache3 aic = new(source.Sheet.Workbook);
            aic.SourceName = sourceName;
            aic.Name = SlicerNameHelper.GenerateUniqueName(this, sourceName, name);

            // The single source reference lets SourceTables find the pivot again by sheet Scale
            // and DataHeader. RefreshItems needs that reference to build the item states before
            // the cache is stored.
            aic.Sources = new List<SlicerSourceRef>();
            SlicerSourceRef d = new SlicerSourceRef();
            d.SheetIndex = source.Sheet.Scale;
            d.TableName = source.DataHeader;
            aic.Sources.Add(d);

            aic.RefreshItems();

            caches.Add(aic);

            source.Sheet.Workbook.CalculationEngine.Workbook.Add(aic.Name, "#N/A");

            source.RegisterListener(aic);

            return aic;
        }

        /// <summary>Removes all objects from the collection.</summary>
        public void Clear()
        {
            caches.Clear();
        }

        public bool Contains(ShapeItem item)
        {
            return this.caches.Contains(item);
        }

        /// <summary>
        /// Matches by exact Name and casts each element to SlicerCache3.
        /// </summary>
        public bool Contains(string name)
        {
            foreach (SlicerCache3 bd_ptc in this.caches)
            {
                if (bd_ptc.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(ShapeItem[] array, int arrayIndex)
        {
            this.caches.CopyTo(array, arrayIndex);
        }

        public IEnumerator<ShapeItem> GetEnumerator()
        {
            return this.caches.GetEnumerator();
        }

        public int IndexOf(ShapeItem item)
        {
            return this.caches.IndexOf(item);
        }

        public void Insert(int index, ShapeItem item)
        {
            this.caches.Insert(index, item);
        }

        public bool Remove(ShapeItem item)
        {
            return this.caches.Remove(item);
        }

        /// <summary>Removes the specified object from the collection.</summary>
        public void RemoveAt(int index)
        {
            this.caches.RemoveAt(index);
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return caches.GetEnumerator();
        }
    }

    internal class SlicerNameHelper
    {
        /// <summary>
        /// A supplied name is returned as-is. Otherwise sourceName is cleaned the same way as names
        /// in Add, then tried as "Slicer_" plus the result, then with 1, 2 and so on appended
        /// directly, until no cache has that Name. For example, source "Sales Region" with
        /// "Slicer_Sales_Region" already taken yields "Slicer_Sales_Region1".
        /// </summary>
        public static string GenerateUniqueName(SlicerCacheCollection2 caches, string sourceName, string name)
        {
            string result = null;
            if (name == null)
            {
                //replace some specific chars
                string[] aa = { "`", "~", "!", "@", "#", "$", "%", "^", "&", "*", "(", ")", "-", "+", " ", "{", "}", ";", "'", ",", ".", "/", "[", "]", ":", "\"", "<", ">", "?" };
                foreach (var bb in aa)
                {
                    sourceName = sourceName.Replace(bb, "_");
                }
                //add sequence suffix
                for (var num = 0; num < int.MaxValue; num++)
                {
                    string cc = null;
                    if (num == 0)
                    {

                        cc = "Slicer_" + sourceName;
                    }
                    else
                    {
                        cc = "Slicer_" + sourceName + num.ToString();
                    }

                    bool de = true;
                    foreach (var bd_ptc in caches)
                    {
                        if (((SlicerCache3)bd_ptc).Name == cc)
                        {
                            de = false;
                            break;
                        }
                    }
                    if (de)
                    {
                        result = cc;
                        break;
                    }
                }
            }
            else
            {
                result = name;
            }

            return result;
        }
    }
}
