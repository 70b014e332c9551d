/*
 * Holds the on/off switches and a mode string for how a sheet view is displayed. The five Show
 * flags start false, have internal setters, and are stored in private fields. editMode,
 * AllowResize and AllowMove are public fields that anyone can change, and they start as "edit",
 * true and true.
 */
using GrapeCity.Documents.Excel.Drawing;

namespace GrapeCity.Documents.Excel.Drawing
{
	internal class DisplayOptions
	{
		public bool ShowGrid
		{
			get
			{
				return this.showGrid;
			}
			internal set
			{
				this.showGrid = value;
			}
		}

		public bool ShowHeaders
		{
			get
			{
				return this.showHeaders;
			}
			internal set
			{
				this.showHeaders = value;
			}
		}

		public bool ShowBorders
		{
			get
			{
				return this.showBorders;
			}
			internal set
			{
				this.showBorders = value;
			}
		}

		public bool ShowFormulas
		{
			get
			{
				return this.showFormulas;
			}
			internal set
			{
				this.showFormulas = value;
			}
		}

		public bool ShowComments
		{
			get
			{
				return this.showComments;
			}
			internal set
			{
				this.showComments = value;
			}
		}

		/// <summary>
		/// Every field is a bool or a string, and a string cannot change in place. So the
		/// memberwise copy shares nothing that could tie the clone to the original.
		/// </summary>
		public DisplayOptions Clone() {
			return (DisplayOptions)MemberwiseClone();
		}

		public string editMode = "edit";

		public bool AllowResize = true;

		public bool AllowMove = true;

		private bool showGrid;

		private bool showHeaders;

		private bool showBorders;

		private bool showFormulas;

		private bool showComments;
	}
}
