/*
 * Keeps a two-way mapping between custom report item names and the Type objects that implement
 * them, held in two Hashtables that AddEntry updates together. The constructor first registers
 * fixed built-in entries, then tries to load optional types by assembly-qualified name and
 * registers only those that resolve, and finally adds caller-supplied name/type pairs. Entries are
 * added in that order and the Hashtable indexer overwrites, so a caller-supplied name that matches
 * an earlier one replaces its forward mapping. After construction the maps are only read, through
 * the two lookup methods.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Diagnostics;

namespace GrapeCity.QuaveRen.Configuration
{
    /// <summary>
    /// Represents the hashtable to create Custom ReportItem.
    /// </summary>
    public sealed class ReportItemsConfigurationDictionary
    {
        /// <summary>
        /// Forward map from name to Type; the next field holds the reverse map, and AddEntry is the
        /// only code that writes to either.
        /// </summary>
        readonly IDictionary _typeNameToReportItemType = new Hashtable();
        readonly IDictionary _reportItemTypeToTypeName = new Hashtable();

        internal ReportItemsConfigurationDictionary(string[] typeNames, Type[] reportItemTypes)
        {
            AddEntry("BandedList", typeof(Rendering.Components.BandedList.BandedList));
#pragma warning disable CS0618 //Type or member is obsolete
            AddEntry("FormattedText", typeof(FormattedText.FormattedTextReportItem));
#pragma warning restore
            AddEntry("ContentPlaceHolder", typeof(Rendering.Components.ContentPlaceHolder));
            AddEntry("Barcode", typeof(Rendering.Components.Barcode.Barcode));
            AddEntry("BarcodeFromDDF", typeof(Rendering.Components.Barcode.BarcodeDdf));

#pragma warning disable CS0618 //Type or member is obsolete
            // Type.GetType with throwOnError false returns null for a type it cannot find, so a
            // missing optional assembly just leaves that key unregistered; a TypeLoadException
            // that still escapes is traced and construction continues.
            try
            {
#pragma warning restore CS0618 //Type or member is obsolete
                var type = Type.GetType("GrapeCity.QuaveRen.Calendar.Components.Calendar.CalendarDataRegion, GrapeCity.QuaveRen.Calendar.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", false);
                if (type != null)
                    AddEntry("Calendar", type);
#pragma warning disable CS0618 //Type or member is obsolete
            }
            catch (TypeLoadException e)
            {
                DiagContext.ReportObjectModel.TraceError(e.Message);
            }

#pragma warning restore CS0618 //Type or member is obsolete
            // Both optional types share one try block, so a TypeLoadException on the first lookup
            // skips the second.
            try
            {
#pragma warning disable CS0618 //Type or member is obsolete
                var type = Type.GetType("GrapeCity.QuaveRen.Dashboard.Components.Bullet.BulletChart, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", false);
#pragma warning restore CS0618 //Type or member is obsolete
                if (type != null)
                    AddEntry("Bullet", type);
#pragma warning disable CS0618 //Type or member is obsolete
                type = Type.GetType("GrapeCity.QuaveRen.Dashboard.Components.Sparkline.SparklineChart, GrapeCity.QuaveRen.Dashboard.v12, Version=12.5.18851.1, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", false);
#pragma warning restore CS0618 //Type or member is obsolete
                if (type != null)
                    AddEntry("Sparkline", type);
#pragma warning disable CS0618 //Type or member is obsolete
            }
            catch (TypeLoadException e)
            {
                DiagContext.ReportObjectModel.TraceError(e.Message);
            }
#pragma warning restore CS0618 //Type or member is obsolete

            // Custom pairs are added only when both arrays are non-null and non-empty. Lengths
            // that differ trip the assertion, and then only the first Math.Min(lengths) pairs are
            // used, so 3 names with 2 types give 2 entries.
            if (typeNames != null && typeNames.Length > 0 && reportItemTypes != null && reportItemTypes.Length > 0)
            {
                DiagContext.Data.Assert(typeNames.Length == reportItemTypes.Length, "Invalid initialization data.");
                int count = Math.Min(typeNames.Length, reportItemTypes.Length);
                for (int i = 0; i < count; i++)
                    AddEntry(typeNames[i], reportItemTypes[i]);
            }
        }

        /// <summary>
        /// The type must be non-null because its AssemblyQualifiedName is read for the trace, and
        /// the name must be non-null because Hashtable rejects null keys.
        /// </summary>
        private void AddEntry(string customReportItemTypeName, Type customReportItemType)
        {
            DiagContext.Data.TraceVerbose("Adding custom ReportItem configuration entry: '{0}':'{1}'.", customReportItemTypeName, customReportItemType.AssemblyQualifiedName);
            _typeNameToReportItemType[customReportItemTypeName] = customReportItemType;
            _reportItemTypeToTypeName[customReportItemType] = customReportItemTypeName;
        }

        /// <summary>
        /// Gets the Type object for the specified Custom Type Name.
        /// </summary>
        /// <param name="customReportItemTypeName">The key, for which Type is to be returned.</param>
        /// <returns>The Type object. null if no entry found.</returns>
        public Type GetReportItemForCustomTypeName(string customReportItemTypeName)
        {
            // The Hashtable indexer returns null for an unknown key, so a missing name yields null
            // rather than an exception.
            return _typeNameToReportItemType[customReportItemTypeName] as Type;
        }

        /// <summary>
        /// Gets the Custom Type Name for the specified Type.
        /// </summary>
        /// <param name="reportItemType">The key, for which Custom Type Name is to be returned.</param>
        /// <returns>Custom Type Name, null if no entry found.</returns>
        public string GetCustomTypeNameForReportItem(Type reportItemType)
        {
            return _reportItemTypeToTypeName[reportItemType] as string;
        }
    }
}
