namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;
    using System.Collections.ObjectModel;

    /// <summary>
    /// Represents a collection of report parameters.
    /// </summary>
    [Serializable]
    public sealed class ReportParameterCollection : Collection<ReportParameter>, ICloneable
    {
        /// <summary>
        /// Creates a new object that is a deep copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a deep copy of this instance.</returns>
        object ICloneable.Clone()
        {
            // Each parameter is cloned through ICloneable, so the copy shares no ReportParameter
            // instances with this collection; an item that does not implement ICloneable makes the
            // cast throw.
            ReportParameterCollection clone = new ReportParameterCollection();
            foreach (ReportParameter reportParameter in this)
            {
                clone.Add((ReportParameter)((ICloneable)reportParameter).Clone());
            }

            return clone;
        }
    }
}
