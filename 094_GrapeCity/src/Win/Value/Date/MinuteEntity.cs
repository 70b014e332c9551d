namespace GrapeCity.Win.Value.Date
{
	/// <summary>
	/// Handle minute
	/// </summary>
	internal class MinuteEntity : TimeEntity
	{
		#region Fields
		public static int _TypeId = 50;
		#endregion

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="owner">Owner entity set</param>
		public MinuteEntity(DateTimeEntitySet owner)
			: base(owner)
		{
			// Syncs the stored value with the current minute element as soon as the entity is
			// created.
			FlushValue();
		}
		#endregion

		#region Methods
		/// <summary>
		/// Override ElementValueToValue for MinuteEntity
		/// </summary>
		/// <param name="elementValue"></param>
		/// <returns></returns>
		internal override int ElementValueToValue(int elementValue)
		{
			// An unparsable element keeps the last value, so a bad keystroke does not clear the
			// minute.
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
		/// Override ValueToElementValue for MinuteEntity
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
			get { return Owner.DateTimeSet.Minute; }
		}

		/// <summary>
		/// It will be carried into other entity, hour, for example.
		/// </summary>
		internal override DateTimeEntity CarryEntity
		{
			get
			{
				// Minutes carry into the 24-hour entity when there is one, and otherwise into the
				// 12-hour entity, which may be null.
				if (Owner.GetSingletonEntity(HourEntity._TypeId) != null)
				{
					return Owner.GetSingletonEntity(HourEntity._TypeId);
				}
				return Owner.GetSingletonEntity(ShortHourEntity._TypeId);
			}
		}
		#endregion
	}
}
