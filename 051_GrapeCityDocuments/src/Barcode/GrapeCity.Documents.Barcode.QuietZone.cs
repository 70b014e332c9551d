/*
 * Holds four float edge values (left, right, top, bottom). Each property setter stores its value
 * and then reports the change to an optional INotify, which is attached later through SetNotifier.
 */
namespace GrapeCity.Documents.Barcode
{
	public class QuietZone
	{
		#region Properties
		public float Left
		{
			get { return m_left; }
			set { m_left = value; NotifyChangeValue(); }
		}

		public float Right
		{
			get { return m_right; }
			set { m_right = value; NotifyChangeValue(); }
		}

		public float Top
		{
			get { return m_top; }
			set { m_top = value; NotifyChangeValue(); }
		}

		public float Bottom
		{
			get { return m_bottom; }
			set { m_bottom = value; NotifyChangeValue(); }
		}
		#endregion Properties

		/// <summary>
		/// Until this runs m_notify is null, so setters, including those the constructors call,
		/// only store the value.
		/// </summary>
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
			// The output order is bottom, left, right, top, so Left=1, Right=2, Top=3, Bottom=4
			// gives "4;1;2;3".
			return string.Format("{0};{1};{2};{3}", m_bottom, m_left, Right, m_top);
		}

		/// <summary>
		/// Copies the fields directly rather than through the setters, so this instance raises no
		/// change notification; a null source throws NullReferenceException.
		/// </summary>
		public void AssignFrom(QuietZone source)
		{
			m_left = source.m_left;
			m_right = source.m_right;
			m_top = source.m_top;
			m_bottom = source.m_bottom;
		}
		#endregion Methods

		#region Fields
		private float m_left;
		private float m_right;
		private float m_top;
		private float m_bottom;
		private INotify m_notify = null;
		#endregion Fields

		#region Constructors
		public QuietZone(float left, float top, float right, float bottom)
		{
			Left = left;
			Top = top;
			Right = right;
			Bottom = bottom;
		}

		public QuietZone()
		{
			Left = 0.0f;
			Right = 0.0f;
			Top = 0.0f;
			Bottom = 0.0f;
		}
		#endregion Constructors
	}
}
