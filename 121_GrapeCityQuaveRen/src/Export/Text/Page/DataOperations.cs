/*
 * Flattens a nested DataMember tree into rows, lazily through iterators. Collections are
 * unwrapped, child objects merge their fields into the parent, and each collection row becomes an
 * Object that carries those shared fields as well.
 */
using static GrapeCity.QuaveRen.Core.Export.Text.Page.Data.DataMemberBuilder;
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Export.Text.Page
{
    internal class DataOperations
    {
        /// <summary>
        /// Ungroups the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        //returns ungrouped data
        public static IEnumerable<DataMember> Ungroup(DataMember data)
        {
            // Each child is ungrouped, and a child that comes back as a collection is replaced by
            // its items, so nested collections end up as one flat sequence.
            if (data.Type == DataType.Collection)
            {
                foreach (var d in data.Children.SelectMany(Ungroup))
                {
                    if (d.Type == DataType.Collection)
                    {
                        foreach (var item in d.Children)
                        {
                            yield return item;
                        }
                    }
                    else
                    {
                        yield return d;
                    }
                }
            }
            else if (data.Type == DataType.Object)
            {
                // Child objects are ungrouped first; any that come back as an Object add their
                // fields to this object's own fields.
                DataMember[] objectChild = data.Children.Where(x => x.Type == DataType.Object).SelectMany(Ungroup).ToArray();
                DataMember[] fields = data.Children.Where(x => x.Type == DataType.Field).Concat(objectChild.Where(x => x.Type == DataType.Object).SelectMany(x => x.Children)).ToArray();
                DataMember objectCollection = objectChild.FirstOrDefault(x => x.Type == DataType.Collection);
                DataMember collection = data.Children.FirstOrDefault(x => x.Type == DataType.Collection);
                // With no non-empty direct collection, the result is either a Collection of rows
                // from the child objects' collections, each prefixed with the shared fields, or
                // one Object holding only those fields.
                if (collection == null || !collection.Children.Any())
                {
                    if (objectCollection != null)
                    {
                        yield return DataMember.Collection(null, objectChild.Where(x => x.Type == DataType.Collection).SelectMany(c => c.Children.Select(subCol => DataMember.Object(null,fields.Concat(subCol.Children)))));
                    }
                    else
                    {
                        yield return DataMember.Object(null, fields);
                    }
                    yield break;
                }
                else if (objectCollection != null && objectCollection.Children.Any())
                {
                    // Direct collection rows are paired by index with rows of the first
                    // child-object collection, wrapping around: 5 rows against 2 child rows take
                    // child rows 0, 1, 0, 1, 0.
                    DataMember[] arr = objectCollection.Children.ToArray();
                    yield return DataMember.Collection(null,Ungroup(collection).Select((subCol,idx) => DataMember.Object(null, arr[idx % arr.Length].Children.Concat(fields.Concat(subCol.Children)))));
                }
                else
                {
                    yield return DataMember.Collection(null,Ungroup(collection).Select(subCol => DataMember.Object(null, fields.Concat(subCol.Children))));
                }
            }
            else if (data.Type == DataType.Field)
            {
                // A field passes through unchanged; a node of any other type matches no branch and
                // yields nothing.
                yield return data;
            }
        }
    }
}
