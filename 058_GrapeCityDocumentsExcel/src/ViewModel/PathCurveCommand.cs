/*
 * Bezier path step that holds its control points as (x, y) tuples.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class PathCurveCommand : PathCommand
	{
		public List<Tuple<double, double>> Points = new List<Tuple<double, double>>();

		public override PathCommand Clone()
		{
			PathCurveCommand copy = new PathCurveCommand();
			copy.Kind = Kind;
			// The copy gets its own list with new tuples, so replacing entries in the copy's list
			// leaves the source untouched.
			foreach (Tuple<double, double> item in Points)
			{
				copy.Points.Add(new Tuple<double, double>(item.Item1, item.Item2));
			}
			return copy;
		}
	}
}
