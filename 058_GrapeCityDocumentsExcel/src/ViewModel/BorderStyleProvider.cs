/*
 * Chooses the dash pattern for one straight border and lets caller-supplied custom styles override
 * the built-in one. BorderRenderer.CreateLines calls it once per segment, passing its
 * customBorderStyles map and whether the export is PDF.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.Documents.Excel.ViewModel
{
	internal class BorderStyleProvider
	{
		public static LinePattern GetBorderStyle(Dictionary<BorderLineStyle, CustomBorderStyle> customStyles, BorderLine2 border, bool isPdf)
		{
			BorderLineStyle borderLineStyle;
			// BorderLineStyle3 values are matched to BorderLineStyle by name. With no map, no
			// same-named value, or no entry for that name, the border's own GetPattern(isPdf) is
			// used.
			if (customStyles == null || !Enum.TryParse<BorderLineStyle>(border.Style.ToString(), out borderLineStyle) || !customStyles.ContainsKey(borderLineStyle))
			{
				return border.GetPattern(isPdf);
			}
			CustomBorderStyle customBorderStyle = customStyles[borderLineStyle];
			LinePattern pattern;
			// A customised pattern starts from the preset's Create method rather than the
			// BorderPresets properties; a key outside these thirteen styles throws
			// InvalidOperationException.
			switch (borderLineStyle)
			{
				case BorderLineStyle.Dotted:
					pattern = BorderPresets.CreateDotted();
					break;
				case BorderLineStyle.Dashed:
					pattern = BorderPresets.CreateDashed();
					break;
				case BorderLineStyle.DashDotDot:
					pattern = BorderPresets.CreateDashDotDot();
					break;
				case BorderLineStyle.DashDot:
					pattern = BorderPresets.CreateDashDot();
					break;
				case BorderLineStyle.Hair:
					pattern = BorderPresets.CreateHair();
					break;
				case BorderLineStyle.Thin:
					pattern = BorderPresets.CreateThin();
					break;
				case BorderLineStyle.MediumDashDotDot:
					pattern = BorderPresets.CreateMediumDashDotDot();
					break;
				case BorderLineStyle.SlantDashDot:
					pattern = BorderPresets.CreateSlantDashDot();
					break;
				case BorderLineStyle.MediumDashDot:
					pattern = BorderPresets.CreateMediumDashDot();
					break;
				case BorderLineStyle.MediumDashed:
					pattern = BorderPresets.CreateMediumDashed();
					break;
				case BorderLineStyle.Medium:
					pattern = BorderPresets.CreateMedium();
					break;
				case BorderLineStyle.Thick:
					pattern = BorderPresets.CreateThick();
					break;
				case BorderLineStyle.Double:
					pattern = BorderPresets.CreateDoubleLine();
					break;
				default:
					throw new InvalidOperationException();
			}
			customBorderStyle.ApplyTo(pattern);
			// After the custom values are applied, Thick divides each SecondarySegments entry by
			// 3; for example, 9 and 6 become 3 and 2.
			if (borderLineStyle == BorderLineStyle.Thick)
			{
				pattern.SecondarySegments = new DoubleList(from x in pattern.SecondarySegments
								select x / 3.0);
			}
			return pattern;
		}
	}
}
