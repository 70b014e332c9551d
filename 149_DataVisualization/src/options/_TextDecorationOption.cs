/*
 * Stores three independent text decoration flags (overline, line-through and underline), all false
 * by default. It can also parse a comma-separated decoration string into a tTextDecoration value.
 */
using System;

namespace DataVisualization.options {
	public class _TextDecorationOption : ___Option, ITextDecorationOption {
		private bool ___overline;
		private bool ___lineThrough;
		private bool ___underline;

		public _TextDecorationOption () {
			this.overline = false;
			this.lineThrough = false;
			this.underline = false;
		}

		public bool overline {
			get {
				return ___overline;
			}
			set {
				if (___overline != value) {
					this.___overline = value;
				}
			}
		}

		public bool lineThrough {
			get {
				return ___lineThrough;
			}
			set {
				if (___lineThrough != value) {
					this.___lineThrough = value;
				}
			}
		}

		public bool underline {
			get {
				return ___underline;
			}
			set {
				if (___underline != value) {
					this.___underline = value;
				}
			}
		}

		private tTextDecoration _parse(string value ) {
			bool have_overline = false;
			bool have_lineThrough = false;
			bool have_underline = false;

			// Splits on commas with a limit of 3, trims each piece and matches it case-sensitively
			// against the three names, ignoring unknown pieces. For example, " Underline,
			// Overline" yields underline and overline true and lineThrough false. The result is a
			// new tTextDecoration, and this object's flags are not changed.
			var containers = StringExtends.Split(value, ",", 3, StringSplitOptions.None) ;
			foreach(var sub_item in containers ) {
				var container = sub_item.Trim();
				if (container == "Overline")
				{
					have_overline = true;
				}
				else if (container == "LineThrough")
				{
					have_lineThrough = true;	
				}
				else if( container == "Underline")
				{
					have_underline = true;
				}
			
			}

			return new tTextDecoration() {
				overline = have_overline,
				lineThrough = have_lineThrough,
				underline = have_underline
			};
		}
	
	}
}
