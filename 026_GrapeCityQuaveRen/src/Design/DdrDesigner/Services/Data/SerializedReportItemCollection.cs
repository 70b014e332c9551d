/*
 * Serializable list of SerializedReportItem entries, with PrimarySelection kept alongside as a
 * plain settable property.
 */
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using System;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data
{
	[Serializable]
	internal sealed class SerializedReportItemCollection : List<SerializedReportItem>
	{
		public SerializedReportItem PrimarySelection { get; set; }

		public SerializedReportItemCollection()
		{
		}
	}
}
