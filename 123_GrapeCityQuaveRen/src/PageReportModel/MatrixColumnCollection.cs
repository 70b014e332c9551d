/*
 * Ordered collection of matrix columns that can be created only inside the assembly and that adds
 * a bulk AddRange method.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.PageReportModel
{
	/// <include file="Documentation/doc.xml" path="doc/elements[@name='MatrixColumnCollection']/*" />
	[Serializable]
	public sealed class MatrixColumnCollection : Collection<MatrixColumn>
	{
        internal MatrixColumnCollection(): base() { }

        /// <include file="Documentation/doc.xml" path="doc/AddRange(System.Collections.Generic.IEnumerable{GrapeCity.QuaveRen.PageReportModel.MatrixColumn})/*" />
        public void AddRange(IEnumerable<MatrixColumn> collection)
        {
            // A null source is ignored without throwing, and the collection stays unchanged.
            if (collection == null) 
                return;

            // Each item goes through Add in source order.
            foreach(var item in collection)
                this.Add(item);
        }
	}
}
