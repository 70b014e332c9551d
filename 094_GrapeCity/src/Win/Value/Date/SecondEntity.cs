namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Handle second
	/// </summary>
	internal class SecondEntity : TimeEntity
	{
		#region Fields
		public static int _TypeId = 60;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner entity set</param>
		public SecondEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// Syncs the stored value with the current second element as soon as the entity is
			// created.
			FlushValue();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Override ElementValueToValue for SecondEntity
		/// </summary>
		/// <param name="elementValue"></param>
		/// <returns></returns>
		internal override int ElementValueToValue(int elementValue)
		{
			// An unparsable element keeps the last value instead of clearing the second.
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
		/// Override ValueToElementValue for SecondEntity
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
			get { return Owner.DateTimeSet.Second; }
		}

		/// <summary>
		/// It will be carried into other entity, minute, for example.
		/// </summary>
		internal override DateTimeEntity CarryEntity
		{
			// Seconds carry into the minute; null when no minute entity is present.
			get { return Owner.GetSingletonEntity(MinuteEntity._TypeId); }
		}
		#endregion
	}
}
