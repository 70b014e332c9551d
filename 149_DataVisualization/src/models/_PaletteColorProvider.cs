/*
 * Maps a numeric index to a CSS colour string by cycling through a palette and tinting each repeat
 * pass differently; with no palette it returns grey.
 */
using System.Collections.Generic;
using System.Linq;
using DataVisualization.core;

namespace DataVisualization.models {
	class _PaletteColorProvider : IColorProvider {
		private List<string>___colors;

			private double[] ___tiny = { 0, -0.5, 0.5, -0.25, 0.25 };

		public _PaletteColorProvider ( List<string> colors ) {
			___colors =colors;
		}

		public string getColor ( double index ) {
			if (___colors != null) {
				// For example, with 5 colours and index 7, entry 7 % 5 = 2 is used, on pass
				// floor(7 / 5) = 1, so -0.5 is passed to _Color.tint.
				return _Color.tint(_Color.fromCss(___colors[(int)index % ___colors.Count]), ___tiny[ ( (int)( System.Math.Floor( index / ___colors.Count ) ) ) % ___tiny.Count() ] ).toCss();
			} else {
				return "grey";
			} 
		}
	}
}
