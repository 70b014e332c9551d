#region Using directives
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core;
using GrapeCity.QuaveRen.Chart.Core.Objects;
using LayoutManager;
using MessageRes = GrapeCity.QuaveRen.SectionDesigner.Properties.Resources;

#endregion

namespace GrapeCity.QuaveRen.Chart.Core.Objects
{
	/// <summary>Point name provider that returns a placeholder name</summary>
	internal class EmptyPointNameProvider : IDataPointNameProvider
	{
		#region IDataPointNameProvider Members

		/// <summary>Returns the point name</summary>
		/// <param name="pointNo">Index of data point</param>
		/// <returns>point name</returns>
		public object GetPointName(int pointNo)
		{
			// Every point returns the same placeholder name, whatever its index.
			return "<empty>";		
		}
				
		#endregion
	}
}
