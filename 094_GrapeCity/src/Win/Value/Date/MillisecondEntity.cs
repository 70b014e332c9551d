namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Handle milisecond
	/// </summary>
	internal class MillisecondEntity : TimeEntity
	{
		#region Fields
		public static int _TypeId = 70;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner entity set</param>
		public MillisecondEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// Syncs the stored value with the current millisecond element as soon as the entity is
			// created.
			FlushValue();
		}
		#endregion

		#region Properties
		/// <summary>
		/// type id of entity
		/// </summary>
		public override int TypeId
		{
			get { return _TypeId; }
		}

		/// <summary>
		/// Associated with specific DateTimeElement
		/// </summary>
		internal override DateTimeElement EditDateTimeElement
		{
			get { return Owner.DateTimeSet.Millisecond; }
		}

		/// <summary>
		/// It will be carried into other entity, second for example.
		/// </summary>
		internal override DateTimeEntity CarryEntity
		{
			// Milliseconds carry into the second; null when no second entity is present.
			get { return Owner.GetSingletonEntity(SecondEntity._TypeId); }
		}

		/// <summary>
		/// Implementation of DefaultMaxValue for MillisecondEntity
		/// </summary>
		public override int DefaultMaxValue
		{
			// The millisecond range is 0 to 999, so one step past 999 carries into the second.
			get { return 999; }
		}
		#endregion

		#region Methods
		/// <summary>
		/// Override ElementValueToValue for MillisecondEntity
		/// </summary>
		/// <param name="elementValue"></param>
		/// <returns></returns>
		internal override int ElementValueToValue(int elementValue)
		{
			// An unparsable element keeps the last value; empty maps straight to empty and other
			// values pass through unchanged.
			if (elementValue == DateTimeElement.InvalidValue)
			{
				return Value;
			}
			if (elementValue == DateTimeElement.EmptyValue)
			{
				return EmptyValue;
			}

			return elementValue;
		}

		/// <summary>
		/// Override ValueToElementValue for MillisecondEntity
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		internal override int ValueToElementValue(int value)
		{
			if (value == EmptyValue)
			{
				return DateTimeElement.EmptyValue;
			}

			if (value == InvalidValue)
			{
				return DateTimeElement.InvalidValue;
			}

			return value;
		}
		#endregion
	}
}
