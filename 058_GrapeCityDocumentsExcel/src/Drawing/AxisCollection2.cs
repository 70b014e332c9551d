/*
 * Presents the chart's AxisCollection through IAxes. Count comes straight from the collection,
 * while Item and enumeration return ChartAxis2 wrappers obtained with GetOrCreateExtension instead
 * of the raw ChartAxis objects.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class AxisCollection2 : ExtensionFactory, IAxes, IEnumerable<IAxis>, IEnumerable
	{
		private AxisCollection Axes => owner as AxisCollection;

		public IChart Parent => GetOrCreateExtension<ChartImpl>(Axes.Chart);

		public int Count => Axes.Count;

		public IAxis Item(AxisType axisType, AxisGroup axisGroup = AxisGroup.Primary)
		{
			return GetOrCreateExtension<ChartAxis2>(Axes.GetAxis(axisType, axisGroup));
		}

		public IEnumerator<IAxis> GetEnumerator()
		{
			// Enumeration is deferred, so each axis is wrapped only when the loop reaches it.
			foreach (ChartAxis item in Axes)
			{
				yield return GetOrCreateExtension<ChartAxis2>(item);
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
