namespace GrapeCity.Win.Value.Date
{

	/// <summary>
	/// Represents an entity that should be implemented time value.
	/// </summary>
	internal abstract class TimeEntity : DateTimeEntity
	{
		#region Constructor
		/// <summary>
		/// Constructs an instance of <see cref="TimeEntity"/> class.
		/// </summary>
		public TimeEntity(DateTimeEntitySet owner)
			: base(owner)
		{
		}
		#endregion

		#region Property
		/// <summary>
		/// Null when the edited element is not a TimeElement.
		/// </summary>
		protected TimeElement EditTimeElement { get { return this.EditDateTimeElement as TimeElement; } }
		#endregion
	}

}
