/*
 * Chooses a DataSource wrapper for an arbitrary object by testing its runtime type against a fixed
 * series of shapes. Tables and views become DataTableSource, lists ListDataSource, list sources
 * ListSourceDataSource, dictionaries NameValueDataSource, arrays NameValueArrayDataSource and
 * other enumerables EnumerableDataSource. Anything else raises NotSupportedException naming the
 * type. The interface tests look the interface up in the type's full interface list.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;

namespace GrapeCity.SharpCells.Templates
{
    internal class DataSourceFactory
    {
        /// <summary>
        /// Checks run in order and the first match wins. DataTable and its subclasses are matched
        /// first, and a DataView is read as a table. A null data throws NullReferenceException.
        /// </summary>
        public static DataSource Create(string name, object data)
        {
            Type dataType = data.GetType();
            if (typeof(DataTable).IsAssignableFrom(dataType))
            {
                return new DataTableSource(data);
            }
            if (data is DataView)
            {
                // DataView.ToTable builds a new table from the rows the view shows, in the view's
                // order, so the source no longer follows the view afterwards.
                return new DataTableSource(((DataView)data).ToTable());
            }
            // A type implementing several of these interfaces takes the first branch it meets, so
            // IList wins over IListSource, IDictionary and plain IEnumerable.
            if (IsIList(dataType))
            {
                return new ListDataSource(name, (IList)data);
            }
            if (IsListSource(dataType))
            {
                return new ListSourceDataSource(name, (IListSource)data);
            }
            if (IsDictionary(dataType))
            {
                return new NameValueDataSource(name, (IDictionary)data);
            }
            if (IsNameValueArray(dataType))
            {
                return new NameValueArrayDataSource(name, (object[])data);
            }
            if (IsEnumerable(dataType))
            {
                return new EnumerableDataSource(name, (IEnumerable)data);
            }
            // The unsupported type's full name is the argument formatted into the resource text.
            throw new NotSupportedException(String.Format(CultureInfo.InvariantCulture, Resources.GetString("Unsupported"), "data source of type " + dataType.FullName));
        }

        private static bool IsNameValueArray(Type dataType)
        {
            // Any array type passes, whatever its element type; the caller then casts the data to
            // object[].
            return dataType.IsArray;
        }

        private static bool IsDictionary(Type dataType)
        {
            // GetInterfaces also lists interfaces inherited from base types and from other
            // interfaces, so indirect implementations count.
            return (Array.IndexOf<Type>(dataType.GetInterfaces(), typeof(IDictionary)) != -1);
        }

        private static bool IsListSource(Type dataType)
        {
            return (Array.IndexOf<Type>(dataType.GetInterfaces(), typeof(IListSource)) != -1);
        }

        private static bool IsEnumerable(Type dataType)
        {
            // Every IList and IDictionary is also IEnumerable, so this test only decides types
            // that failed all the earlier ones.
            return (Array.IndexOf<Type>(dataType.GetInterfaces(), typeof(IEnumerable)) != -1);
        }

        private static bool IsIList(Type dataType)
        {
            return (Array.IndexOf<Type>(dataType.GetInterfaces(), typeof(IList)) != -1);
        }
    }
}
