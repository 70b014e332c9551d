/*
 * Static helpers shared by the core code: clamping, first-match search, numeric and primitive type
 * checks, a recursive merge of option objects and decimal rounding or truncation. merge calls
 * itself for nested values and list elements. Globalize uses isNumber and toFixed when formatting
 * numbers. The collections namespace adds CollectionViewGroup, a tree node holding a group's items
 * and its child groups.
 */
using DataVisualization.core;
using DataVisualization.core.collections;
using DataVisualization.models;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DataVisualization.core
{
    internal static class Utils
    {
        public delegate bool findCallBackfn<T>(T obj);

        /// <summary>
        /// A NaN value passes through unchanged and a NaN bound is ignored. max is applied before
        /// min, so when min exceeds max the result is min.
        /// </summary>
        public static double Clamp(double value, double min, double max){
            if (!double.IsNaN(value))
            {
                if (!double.IsNaN(max))
                {
                    if (value > max) value = max;
                }

                if (!double.IsNaN(min))
                {
                    if (value < min) value = min;
                }
            }
            return value;
        }

        /// <summary>
        /// Same order as the double version: with min 5 and max 3, every value returns 5.
        /// </summary>
        public static int Clamp(int value, int min, int max){
            if (value > max) value = max;
            if (value < min) value = min;
            return value;
        }

        public static object cloneDeep(object obj){
            if (obj != null && !(obj is double) && !(obj is string))
            {
            }
            return obj;
        }

        /// <summary>
        /// Returns the first element the callback accepts, or default(T) when none match or the
        /// list is null.
        /// </summary>
        public static T find<T>(List<T> array, findCallBackfn<T> callbackfn){
            if (array != null)
                foreach (var cur in array)
                {
                    if (callbackfn(cur))
                        return cur;
                }
            return default(T);
        }

        public static bool EqualsDefaultValue<T>(T value){
            return EqualityComparer<T>.Default.Equals(value, default(T));
        }



        public static bool isNumber(object value){
            if (value is MultiType)
            {
                // A MultiType counts by the type it currently holds, so a wrapped double is a
                // number and a wrapped DateTime is not; char and bool never count.
                return ((MultiType)value).IsType<long>() || ((MultiType)value).IsType<ulong>() || ((MultiType)value).IsType<int>()
                       || ((MultiType)value).IsType<uint>() || ((MultiType)value).IsType<short>() || ((MultiType)value).IsType<ushort>() || ((MultiType)value).IsType<byte>()
                       || ((MultiType)value).IsType<sbyte>() || ((MultiType)value).IsType<double>() || ((MultiType)value).IsType<float>() || ((MultiType)value).IsType<decimal>();
            }
            else
            {
                return value is long || value is ulong || value is int
                       || value is uint || value is short || value is ushort || value is byte
                       || value is sbyte || value is double || value is float || value is decimal;
            }
        }

        /// <summary>
        /// 判断是否为基础类型
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static bool isPrimitive(object value){
            // Unlike isNumber, this also accepts char, string, bool and DateTime, and it does not
            // look inside a MultiType.
            return value is long || value is ulong || value is int
                || value is uint || value is short || value is ushort || value is byte
                || value is sbyte || value is char || value is double || value is float
                || value is string || value is decimal || value is bool || value is DateTime;
        }

        /// <summary>
        /// Folds the arguments left to right, and later values win. Null, empty and NaN arguments
        /// are skipped. A string, double, int or bool replaces the running scalar, any other
        /// enumerable is merged element by element into a list, and other objects have their
        /// properties copied into an ExpandoObject.
        /// </summary>
        public static object merge(params object[] args){


            object result = null;
            object mergeObj = null;
            List<object> mergeArray = null;
            foreach (var obj in args){
                if (obj != null && obj.ToString() != "NaN" && !string.IsNullOrEmpty(obj.ToString()))
                {
                    if ((obj is string) || (obj is double) || (obj is int) || (obj is bool))
                    {
                        mergeObj = obj;
                        continue;
                    }
                    if (!(obj is string) && obj as System.Collections.IEnumerable != null){
                        if (mergeArray == null){
                            mergeArray = new List<object>();
                        }
                        var array = ((System.Collections.IEnumerable) obj).Cast<object>().ToList();
                        for (int i = 0; i < array.Count; i++){
                            // Positions present in both lists are merged recursively. Extra
                            // positions are appended after passing through merge on their own, so
                            // objects among them become new ExpandoObjects.
                            if (i < mergeArray.Count && i < array.Count){
                                mergeArray[i] = merge(mergeArray[i], array[i]);
                            }
                            else{
                                mergeArray.Add(merge(array[i]));
                            }
                        }
                        continue;
                    }
                    if ((mergeObj as dynamic) == null)
                    {
                        mergeObj = new System.Dynamic.ExpandoObject();
                    }
                    foreach (var pName in obj.GetProperties()){    
                        var pValue = obj.GetProperty(pName);
                        // Null, non-NaN doubles, non-empty strings and bools overwrite the
                        // property directly; any other value is merged recursively with the
                        // current value.
                        if (pValue == null || (pValue is double && !double.IsNaN((double)pValue)) || ((pValue as string) != null && !string.IsNullOrEmpty((string)pValue)) || (pValue is bool)){
                            var dict = mergeObj as IDictionary<string, object>;
                            if(dict.ContainsKey(pName)){
                                dict[pName] = pValue;
                            } else {
                                dict.Add(pName, pValue); 
                            }
                            continue;
                        }
                        // NaN and empty strings also arrive here, and merge skips them, so the
                        // call returns only the merged current value and an earlier setting is
                        // kept.
                        if (pValue != null)
                        {
                            var paramter = mergeObj.GetProperty(pName);
                            var dict = mergeObj as IDictionary<string, object>;
                            if(dict.ContainsKey(pName)){
                                dict[pName] = merge(paramter, pValue);
                            } else{
                                dict.Add(pName, merge(paramter, pValue));
                            }
                        }
                    }
                }
            }

            ////不管数据源是什么,只要有数组 就返回数组
            if (mergeArray != null){
                result = mergeArray;
            }
            else{
                result = mergeObj;
            }
            return result;
        }

        /// <summary>
        /// With truncate, the decimal text is cut after precision digits without rounding, so
        /// 3.14159 at 2 gives 3.14 and 2.999 gives 2.99; a value with no dot is returned as is.
        /// Otherwise the value is rounded through DoubleExtends.toFixed and parsed back.
        /// </summary>
        public static double toFixed(double value, int precision, bool truncate){
            if(truncate){
                string strValue = value.ToString();
                int index = strValue.IndexOf(".");
                if(index > -1){
                    strValue = strValue.Substring(0, Math.Min(strValue.Length, index + 1 + precision));
                    value = double.Parse(strValue);
                }
            } else {
                string valueString = DoubleExtends.toFixed(value, precision);
                value = double.Parse(valueString);
            }
            return value;
        }

    }
}

namespace DataVisualization.core.collections
{
    /// <summary>
    /// One node of a grouped view, holding the group's description, name, nesting level and whether
    /// it sits at the bottom level.
    /// </summary>
    internal class CollectionViewGroup
    {
        public GroupDescription _gd;

        private MultiType _name;

        public string _path;

        private double _level;

        public bool _isBottomLevel;

        private List<CollectionViewGroup> _groups;

        public List<object> _items;

        /// <summary>
        /// Items and subgroups start as empty lists, and the items and groups properties return
        /// these same instances, so callers fill a group by adding to them.
        /// </summary>
        public CollectionViewGroup(GroupDescription groupDescription, MultiType name, double level, bool isBottomLevel){
            this._gd = groupDescription;
            this._name = name;
            this._level = level;
            this._isBottomLevel = isBottomLevel;
            this._groups = new List<CollectionViewGroup>();
            this._items = new List<object>();
        }

        public MultiType name
        {
            get
            {
                return this._name;
            }
        }

        public double level
        {
            get
            {
                return this._level;
            }
        }

        public List<object> items
        {
            get
            {
                return this._items;
            }
        }

        public List<CollectionViewGroup> groups{
            get{
                return this._groups;
            }
        }
    }
}
