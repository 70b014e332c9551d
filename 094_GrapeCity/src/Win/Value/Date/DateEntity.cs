namespace GrapeCity.Win.Value.Date
{

	/// <summary>
	/// Represents an entity that should be implemented date value.
	/// </summary>
	internal abstract class DateEntity : DateTimeEntity
	{
		#region Constructor
		/// <summary>
		/// Constructs an instance of <see cref="DateEntity"/> class.
		/// </summary>
		public DateEntity(DateTimeEntitySet owner)
			: base(owner)
		{
		}
		#endregion

		#region Property
		/// <summary>
		/// Null when the edited element is not a DateElement.
		/// </summary>
		protected DateElement EditDateElement { get { return this.EditDateTimeElement as DateElement; } }
		#endregion


	}

}
