using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using System.Reflection;
using System.Linq;
using GrapeCity.QuaveRen.Data;
using XMLDataSource = GrapeCity.QuaveRen.Data.XMLDataSource;

namespace GrapeCity.QuaveRen.Design.ArDesigner.TypeEditors
{
    #region class OleDBDataSourceTypeConverter

    /// <summary>
    /// Provides a type converter that converts GrapeCity.QuaveRen.Data.OleDBDataSource
    /// to an InstanceDescriptor or to a descriptive string.
    /// </summary>
    public class OleDBDataSourceTypeConverter : TypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can convert an OleDBDataSource
        /// object to the given destination type, using the specified context. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>true if this converter can perform the conversion; 
        /// otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // Supporting InstanceDescriptor lets the designer serializer write this data source as
            // code.
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }
            
            if(destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given OleDBDataSource to an InstanceDescriptor or to a descriptive string.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // The descriptor names only the parameterless constructor, with no arguments.
                // Because isComplete is false, the serializer must also write ConnectionString,
                // SQL and CommandTimeout as separate property assignments.
                ConstructorInfo info = typeof (OleDBDataSource).GetConstructor(Type.EmptyTypes);
                return new InstanceDescriptor(info, null, false);
            }

            if (destinationType == typeof(string))
            {
                // Builds a one-line summary for the property grid. For example, SQL "SELECT 1"
                // with timeout 30 gives "Connection String: <cs> SQL: SELECT 1 Timeout: 30".
                OleDBDataSource ds = value as OleDBDataSource;
                return string.Format("Connection String: {0} SQL: {1} Timeout: {2}",
                    ds.ConnectionString, ds.SQL, ds.CommandTimeout);
            }
            
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion

    #region class OdbcDataSourceTypeConverter
    /// <summary>
    /// Provides a type converter that converts GrapeCity.QuaveRen.Data.OdbcDataSource
    /// to an InstanceDescriptor or to a descriptive string.
    /// </summary>
    public class OdbcDataSourceTypeConverter : TypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can convert an OdbcDataSource
        /// object to the given destination type, using the specified context. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>true if this converter can perform the conversion; 
        /// otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            if(destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given OdbcDataSource to an InstanceDescriptor or to a descriptive string.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Same as the OleDB converter. A bare parameterless construction is written, and
                // the properties are serialized separately because isComplete is false.
                ConstructorInfo info = typeof (OdbcDataSource).GetConstructor(Type.EmptyTypes);
                return new InstanceDescriptor(info, null, false);
            }

            if (destinationType == typeof(string))
            {
                // Builds the same one-line summary format as the OleDB converter: connection
                // string, SQL text, then the timeout.
                OdbcDataSource ds = value as OdbcDataSource;
                return string.Format("Connection String: {0} SQL: {1} Timeout: {2}",
                    ds.ConnectionString, ds.SQL, ds.CommandTimeout);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion

    #region class SqlDBDataSoureTypeConverter
    /// <summary>
    /// Provides a type converter that converts GrapeCity.QuaveRen.Data.SqlDBDataSource
    /// to an InstanceDescriptor or to a descriptive string.
    /// </summary>
    public class SqlDBDataSourceTypeConverter : TypeConverter
    {
        /// <summary>
        /// Gets a value indicating whether this converter can convert a SqlDBDataSource
        /// object to the given destination type, using the specified context. 
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="destinationType">A Type that represents the type you want to convert to.</param>
        /// <returns>true if this converter can perform the conversion; 
        /// otherwise, false.</returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            if(destinationType == typeof(string))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        /// <summary>
        /// Converts the given SqlDBDataSource to an InstanceDescriptor or to a descriptive string.
        /// </summary>
        /// <param name="context">An ITypeDescriptorContext that provides a format context.</param>
        /// <param name="culture">A CultureInfo object. If a null reference (Nothing in Visual Basic) is passed, the current culture is assumed.</param>
        /// <param name="value">The Object to convert.</param>
        /// <param name="destinationType">The Type to convert the value parameter to.</param>
        /// <returns>An Object that represents the converted value.</returns>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                // Same as the OleDB converter. A bare parameterless construction is written, and
                // the properties are serialized separately because isComplete is false.
                ConstructorInfo info = typeof (SqlDBDataSource).GetConstructor(Type.EmptyTypes);
                return new InstanceDescriptor(info, null, false);
            }

            if (destinationType == typeof(string))
            {
                // Builds the same one-line summary format as the OleDB converter: connection
                // string, SQL text, then the timeout.
                SqlDBDataSource ds = value as SqlDBDataSource;
                return string.Format("Connection String: {0} SQL: {1} Timeout: {2}",
                    ds.ConnectionString, ds.SQL, ds.CommandTimeout);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
    #endregion

    #region public class DataSourceTypeConverter : ExpandableObjectConverter
    /// <summary>
    /// Provides an expandable type converter for a report's data source that can
    /// rebuild the data source from its edited property values.
    /// </summary>
    public class DataSourceTypeConverter : ExpandableObjectConverter
    {
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            if(destinationType == typeof(string))
            {
            	return true;
            }
            
            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor) && value != null)
            {
                // A bare parameterless construction of the data source's own type is written, and
                // the properties are serialized separately because isComplete is false.
                ConstructorInfo info = value.GetType().GetConstructor(Type.EmptyTypes);
                if (info != null)
                    return new InstanceDescriptor(info, null, false);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

    	/// <summary>
    	/// Returning true makes the property grid rebuild the whole data source through
    	/// CreateInstance whenever one of its expanded properties is edited, rather than setting
    	/// that property on the existing object.
    	/// </summary>
    	public override bool GetCreateInstanceSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override object CreateInstance(ITypeDescriptorContext context, IDictionary propertyValues)
        {
            // The report's current data source only selects which class to build. Every value
            // comes from propertyValues, none from the existing object. Returns null when the
            // context instance is not a SectionReport or it has no data source.
            SectionReport report = context.Instance as SectionReport;
            if (report == null || report.DataSource == null)
                return null;
            var instance = report.DataSource;
            if (instance is OleDBDataSource)
            {
                // The unboxing cast throws if CommandTimeout is missing or is not an int. SQL and
                // ConnectionString become null if they are missing or are not strings.
                var commandTimeout = (int)propertyValues["CommandTimeout"];
                var sql = propertyValues["SQL"] as string;
                return new OleDBDataSource(propertyValues["ConnectionString"] as string, sql, commandTimeout);
            }
            if (instance is OdbcDataSource)
            {
                // Same rules as the OleDB branch: CommandTimeout must be a boxed int, and the
                // string values fall back to null.
                int commandTimeout = (int)propertyValues["CommandTimeout"];
                string sql = propertyValues["SQL"] as string;
                return new OdbcDataSource(propertyValues["ConnectionString"] as string, sql, commandTimeout);
            }
            if (instance is SqlDBDataSource)
            {
                // Same rules as the OleDB branch: CommandTimeout must be a boxed int, and the
                // string values fall back to null.
                int commandTimeout = (int)propertyValues["CommandTimeout"];
                string sql = propertyValues["SQL"] as string;
                return new SqlDBDataSource(propertyValues["ConnectionString"] as string, sql, commandTimeout);
            }
            // XML sources are rebuilt from FileURL and RecordsetPattern only. Either one becomes
            // null if it is missing or is not a string.
            if (instance is XMLDataSource)
            {
                var url = propertyValues["FileURL"] as string;
                var path = propertyValues["RecordsetPattern"] as string;
                return new XMLDataSource(url, path);
            }
            // Any other data source type is left to the base implementation, which returns null.
            return base.CreateInstance(context, propertyValues);
        }
    }

    #endregion
}
