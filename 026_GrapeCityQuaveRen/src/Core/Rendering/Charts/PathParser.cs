/*
 * Turns a space-separated, SVG-style path string into a PathEx that uses the winding fill mode,
 * and can also apply a scale transform. DecodeSvgPath walks the tokens and yields segments lazily.
 * As it goes it keeps the current point and the start point of the current figure, so that
 * relative commands and closes can be resolved. Each command and each number must be its own
 * token. A token that matches no command is skipped by itself.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	internal class PathParser
	{
		/// <summary>
		/// Only a transform of the form "scale(x, y)" is applied, and any other transform string is
		/// ignored. For "scale(2, 0.5)", splitting on '(' gives "scale" and "2, 0.5)", so x is 2
		/// and y is 0.5 once the ')' is trimmed off.
		/// </summary>
		public static PathEx FromString(string data, string transform = null)
		{
			var path = new PathEx(DecodeSvgPath(data), FillModeEx.Winding);
			if (!string.IsNullOrEmpty(transform))
			{
				var trans = transform.Split('(');
				if (trans[0] == "scale")
				{
					var scales = trans[1].Split(',');
					var x = float.Parse(scales[0].Trim(), CultureInfo.InvariantCulture);
					var y = float.Parse(scales[1].TrimEnd(')').Trim(), CultureInfo.InvariantCulture);
					path.Transform(Matrix3x2.CreateScale(x, y));
				}
			}
			return path;
		}

		private static IEnumerable<PathEx.Segment> DecodeSvgPath(string data)
		{
			// Empty entries are dropped, so runs of spaces do not turn into tokens.
			string[] input = data.Split(' ').Where(x => !string.IsNullOrEmpty(x)).ToArray();
			var last = Vector2.Zero;
			var figureStart = Vector2.Zero;
			// Each command reads its arguments from the tokens that follow it and then moves i
			// past them, so the next pass of the loop lands on the next command.
			for (int i = 0; i < input.Length; i++)
			{
				switch (input[i])
				{
					case "M":
						{
							// An absolute move sets both the current point and the figure start,
							// and a later Z returns to that figure start.
							var point = new Vector2(float.Parse(input[i+1], CultureInfo.InvariantCulture), float.Parse(input[i+2], CultureInfo.InvariantCulture));
							figureStart = last = point;
							yield return PathEx.Segment.MoveTo(point);
							i += 2;
							break;
						}
					case "m":
						{
							var point = new Vector2(float.Parse(input[i + 1], CultureInfo.InvariantCulture), float.Parse(input[i + 2], CultureInfo.InvariantCulture));
							// A relative move adds its offset to the current point. For example, a
							// current point of (10,5) followed by "m 3 -2" gives (13,3).
							figureStart = last = new Vector2(point.X + last.X, point.Y + last.Y);
							yield return PathEx.Segment.MoveTo(last);
							i += 2;
							break;
						}
					case "L":
						{
							var point = new Vector2(float.Parse(input[i + 1], CultureInfo.InvariantCulture), float.Parse(input[i + 2], CultureInfo.InvariantCulture));
							last = point;
							yield return PathEx.Segment.LineTo(point);
							i += 2;
							break;
						}
					case "l":
						{
							var point = new Vector2(float.Parse(input[i + 1], CultureInfo.InvariantCulture), float.Parse(input[i + 2], CultureInfo.InvariantCulture));
							last = new Vector2(point.X + last.X, point.Y + last.Y);
							yield return PathEx.Segment.LineTo(last);
							i += 2;
							break;
						}
					case "v":
						{
							var point = float.Parse(input[i + 1], CultureInfo.InvariantCulture);
							// "v" is a relative vertical line that keeps X. From (4,6), "v 10"
							// draws a line to (4,16).
							last = new Vector2(last.X, last.Y + point);
							yield return PathEx.Segment.LineTo(last);
							i++;
							break;
						}
					case "h":
						{
							var point = float.Parse(input[i + 1], CultureInfo.InvariantCulture);
							// "h" is a relative horizontal line that keeps Y. From (4,6), "h -4"
							// draws a line to (0,6).
							last = new Vector2(last.X + point, last.Y);
							yield return PathEx.Segment.LineTo(last);
							i++;
							break;
						}
					case "Z":
					case "z":
						{
							// After closing a figure, relative coordinates restart from the
							// figure's start point.
							last = figureStart;
							yield return PathEx.Segment.FigureEnd(true);
							break;
						}
				}
			}
		}
	}
}
