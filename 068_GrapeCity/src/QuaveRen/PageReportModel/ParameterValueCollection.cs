/*
 * A plain ordered list of ParameterValue items that anyone can create.
 */
using System;
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.PageReportModel
{
	[Serializable]
	public sealed class ParameterValueCollection : Collection<ParameterValue>
	{
		public ParameterValueCollection()
		{
		}
	}
}
