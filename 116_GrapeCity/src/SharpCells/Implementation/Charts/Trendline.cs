/*
 * Stores a trendline's settings: type, order, period, forward and backward extension, intercept,
 * equation and R-squared display, and name. It also keeps a fixed index and lazily creates a
 * border. Delete removes it from the parent Trendlines.
 */
namespace GrapeCity.SharpCells.Implementation.Charts
{
	internal class Trendline
	{
		private WorkbookData workbook;
		private Trendlines parent;

		private long backward;
		internal IBorders border;
		private bool displayEquation;
		private bool displayRSquared;
		private long forward;
		private long index;
		private double intercept;
        private bool interceptIsAuto;
		internal int seriesIndex;
		internal int seriesNumber;

		/// <summary>
		/// Default name, with NameIsAuto true. Setting Name does not change NameIsAuto.
		/// </summary>
		private string   name = "trend line";
		private bool	 nameIsAuto = true;
		private long     order = 2;
		private long     period = 1;
		private TrendlineType type = TrendlineType.Linear;

		public Trendline(WorkbookData workbook, int index, Trendlines parent)
		{
			this.workbook = workbook;
			// The index is fixed at construction and is not updated when other trendlines are
			// deleted.
			this.index = index;
			this.parent = parent;
		}

		public long Backward
		{
			get { return this.backward; }
			set { this.backward = value; }
		}

		/// <summary>
		/// The border is created on first request and reused.
		/// </summary>
		public IBorders Border
		{
			get
			{
				if (this.border == null)
				{
					this.border = new Border(this.workbook);
				}
				return border;
			}
		}

		public bool DisplayEquation
		{
			get { return this.displayEquation; }
			set { this.displayEquation = value; }
		}

		public bool DisplayRSquared
		{
			get { return this.displayRSquared; }
			set { this.displayRSquared = value; }
		}

		public long Forward
		{
			get { return this.forward; }
			set { this.forward = value; }
		}

		public long Index
		{
			get { return this.index; }
		}

		public double Intercept
		{
			get { return this.intercept; }
			set { this.intercept = value; }
		}

        public bool InterceptIsAuto
        {
            get { return interceptIsAuto; }
            set { interceptIsAuto = value; }
        }

        public string Name
		{
			get { return this.name; }
			set { this.name = value; }
		}

		public bool NameIsAuto
		{
			get { return this.nameIsAuto; }
			set { this.nameIsAuto = value; }
		}

		public long Order
		{
			get { return this.order; }
			set { this.order = value; }
		}

		public long Period
		{
			get { return this.period; }
			set { this.period = value; }
		}

		public TrendlineType Type
		{
			get { return this.type; }
			set { this.type = value; }
		}

		/// <summary>
		/// Resets type to Linear, period to 1, order to 1, both display flags to false and backward
		/// to 0. Forward, intercept, name and border keep their values.
		/// </summary>
		public void ClearFormats()
		{
			this.type			=TrendlineType.Linear;
			this.period			=1;
			this.order			=1;
			this.displayEquation=false;
			this.displayRSquared=false;
			this.backward		=0;
		}

		public void Delete()
		{
			parent.Delete(this);
		}
	}
}
