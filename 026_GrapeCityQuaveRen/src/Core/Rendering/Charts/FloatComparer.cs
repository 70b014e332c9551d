/*
 * Compares floats with a fixed tolerance of 0.999, so values less than about one unit apart count
 * as equal: AlmostEqual(10, 10.9) is true, AlmostEqual(10, 11) is false. AlmostEqualSize applies
 * that same test to both width and height.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using GrapeCity.QuaveRen.Rendering.Bidi;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal static class FloatComparer
	{
		private static readonly float tolerance = 0.999f; 

		/// <summary>
		/// True only when op2 exceeds op1 by more than the tolerance; IsLessThan is the mirror case
		/// with the operands swapped.
		/// </summary>
		internal static bool IsGreaterThan(float op1, float op2)
		{
			return (op2 - op1) > tolerance;
		}

		internal static bool IsGreaterOrEqual(float op1, float op2)
		{
			return (op2 - op1) >= -tolerance;
		}

		internal static bool AlmostEqual(float op1, float op2)
		{
			return Math.Abs(op2 - op1) <= tolerance;
		}

		internal static bool IsLessThan(float op1, float op2)
		{
			return (op1 - op2) > tolerance;
		}

		internal static bool IsLessOrEqual(float op1, float op2)
		{
			return (op1 - op2) >= -tolerance;
		}

		internal static bool AlmostEqualSize(SizeF op1, SizeF op2)
		{
			return (AlmostEqual(op1.Width, op2.Width) && AlmostEqual(op1.Height, op2.Height));            
		}
	}
}
