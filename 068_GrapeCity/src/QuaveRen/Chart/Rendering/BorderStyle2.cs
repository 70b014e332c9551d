/*
 * Base style that holds a border line, a fill and a line join. BorderLine and Stroke are two names
 * for the same stored line, so setting either one changes both.
 */
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
	internal class BorderStyle2 : ElementStyle {
		private Line line;
		public Line BorderLine {
			get { return line; }
			set { line = value; }
		}

		public Line Stroke {
			get { return line; }
			set { line = value; }
		}

		private BackdropElement fill;
		public BackdropElement Fill {
			get { return fill; }
			set { fill = value; }
		}

		private LineJoin join;
		public LineJoin Join {
			get { return join; }
			set { join = value; }
		}

		public BorderStyle2() {}
		public BorderStyle2(BorderStyle2 source) {
			// A null source leaves the new style at its defaults. Otherwise the line and fill
			// references are carried over.
			if (source == null) return;

			BorderLine = source.BorderLine;
			Fill = source.Fill;
		}
	}
}
