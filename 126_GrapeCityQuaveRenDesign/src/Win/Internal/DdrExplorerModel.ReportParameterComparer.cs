/*
 * An equality comparer for report parameters that compares name, Hidden, Multiline, MultiValue,
 * Nullable and DataType. Its hash uses only the name and data type, which stays consistent because
 * equal parameters share both.
 */
using System.Collections.Generic;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	partial class DdrExplorerModel
	{
		private class ReportParameterComparer : IEqualityComparer<ReportParameter>
		{
			public static readonly IEqualityComparer<ReportParameter> Instance = new ReportParameterComparer();

			public bool Equals(ReportParameter x, ReportParameter y)
			{
				if (System.Object.ReferenceEquals(x, y))
					return true;

				if ((x != null) && (y != null))
				{
					return (x.Name == y.Name) && (x.Hidden == y.Hidden) && (x.Multiline == y.Multiline) && (x.MultiValue == y.MultiValue)
							&& (x.Nullable == y.Nullable) && (x.DataType == y.DataType);
				}

				return false;
			}

			public int GetHashCode(ReportParameter d)
			{
				if (d == null)
					return 0;

				int hashName = d.Name == null ? 0 : d.Name.GetHashCode();
				int hashType = d.DataType.GetHashCode();

				// A null name contributes 0, so the hash is then just the DataType hash.
				return hashName ^ hashType;
			}
		}
	}
}
