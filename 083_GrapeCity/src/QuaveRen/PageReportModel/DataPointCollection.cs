/*
 * A serializable, ordered list of DataPoint objects whose only addition to Collection<T> is
 * AddRange, which appends a sequence item by item in enumeration order.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Design;
using System.Resources;
using System.Security.Cryptography;
using GrapeCity.QuaveRen.ReportsCore.AssemblyResources;
using GrapeCity.Enterprise.Data.Common.UDMTypeDescriptor;
using GrapeCity.Enterprise.Data.Common.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.Common;
using GrapeCity.Enterprise.Data.DataEngine.DataSets;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.DataEngine.QueryDefinition;

namespace GrapeCity.QuaveRen.PageReportModel
{
    [Serializable]
    public sealed class DataPointCollection : Collection<DataPoint>
    {
        public DataPointCollection() : base()
        {
        }

        public void AddRange(IEnumerable<DataPoint> collection)
        {
            // A null sequence is ignored rather than throwing, so the list is left unchanged.
            if (collection == null) return;

            foreach (var item in collection)
            {
                // Items go through Add one at a time, so duplicates and null entries are appended
                // as given.
                Add(item);
            }
        }
    }
}
