/*
 * Wraps a chart trendline and forwards each property and the ClearFormats and Delete calls to the
 * implementation trendline, with no validation or conversion. Index has only a getter here, and
 * Border returns a new wrapper on each read.
 */
using System;
using ChartImpl = GrapeCity.SharpCells.Implementation.Charts;

namespace GrapeCity.SharpCells
{
	internal class Trendline
	{
		private ChartImpl.Trendline impl;

		internal Trendline(ChartImpl.Trendline impl)
		{
			this.impl = impl;
		}

		public long Backward
		{
			get { return impl.Backward; }
			set { impl.Backward = value; }
		}

		public Border Border
		{
			get { return new Border(impl.Border); }
		}

		public bool DisplayEquation
		{
			get { return impl.DisplayEquation; }
			set { impl.DisplayEquation = value; }
		}

		public bool DisplayRSquared
		{
			get { return impl.DisplayRSquared; }
			set { impl.DisplayRSquared = value; }
		}

		public long Forward
		{
			get { return impl.Forward; }
			set { impl.Forward = value; }
		}

		public long Index
		{
			get { return impl.Index; }
		}

		/// <summary>
		/// Intercept and InterceptIsAuto are forwarded separately; this class does not change one
		/// when the other is set.
		/// </summary>
		public double Intercept
		{
			get { return impl.Intercept; }
			set { impl.Intercept = value; }
		}

		public bool InterceptIsAuto
		{
			get { return impl.InterceptIsAuto; }
			set { impl.InterceptIsAuto = value; }
		}

		public string Name
		{
			get { return impl.Name; }
			set { impl.Name = value; }
		}

		/// <summary>
		/// NameIsAuto is forwarded on its own; setting Name here does not touch it, and setting it
		/// does not touch Name.
		/// </summary>
		public bool NameIsAuto
		{
			get { return impl.NameIsAuto; }
			set { impl.NameIsAuto = value; }
		}

		public long Order
		{
			get { return impl.Order; }
			set { impl.Order = value; }
		}

		public long Period
		{
			get { return impl.Period; }
			set { impl.Period = value; }
		}

		public TrendlineType Type
		{
			get { return impl.Type; }
			set { impl.Type = value; }
		}

		public void ClearFormats()
		{
			impl.ClearFormats();
		}

		public void Delete()
		{
			impl.Delete();
		}
	}
}
