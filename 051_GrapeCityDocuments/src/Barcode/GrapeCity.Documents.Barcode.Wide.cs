/*
 * Holds integer narrow and wide bar sizes, 1 and 2 by default, and reports each property change to
 * an optional INotify attached through SetNotifier.
 */
namespace GrapeCity.Documents.Barcode
{
	public class ModuleSize
	{
		public ModuleSize()
		{ }

		/// <summary>
		/// Writes the fields directly rather than through the properties, and takes the narrow
		/// value first.
		/// </summary>
		public ModuleSize(int barNarrow, int barWide)
		{
			this.m_wide = barWide;
			this.m_narrow = barNarrow;
		}

		#region Properties
		public int BarWide
		{
			get { return m_wide; }
			set { m_wide = value; this.NotifyChangeValue(); }
		}

		public int BarNarrow
		{
			get { return m_narrow; }
			set { m_narrow = value; this.NotifyChangeValue(); }
		}

		#endregion Properties

		internal void SetNotifier(INotify notify)
		{
			this.m_notify = notify;
		}

		#region Methods
		protected void NotifyChangeValue()
		{
			if (m_notify != null)
			{
				m_notify.ChangeValue(this);
			}
		}

		public override string ToString()
		{
			// With the defaults this gives "Narrow=1;Wide=2".
			return string.Format("Narrow={0};Wide={1}", this.m_narrow, this.m_wide);
		}
		#endregion Methods

		#region Fields
		private int m_wide = 2;
		private int m_narrow = 1;
		private INotify m_notify = null;
		#endregion Fields
	}
}
