/*
 * Holds one DateTimeEntity per TypeId around a single DateTimeSet that stores the date itself. It
 * remembers the DateTimeKind of the last value and default assigned, so reads report that kind.
 * Changes to the value, the bounds and the validate mode are wrapped in BeginTransition and
 * EndTransition on every entity, with AttributeIsChangingValue set during the change. The
 * aggregate properties look only at entities that are not hidden and report whether the edited
 * fields are at minimum, at maximum, empty or full. Snap and Revert capture and restore the
 * bounds, calendar type, modes, each entity's own snapshot and the DateTimeSet snapshot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Framework.Spread.InputMan;
using GrapeCity.Win;
using GrapeCity.Win.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Value.Date
{
    using GrapeCity.Framework.Spread.InputMan.CellType;
	using CalendarHelper = GrapeCity.Win.Views.CalendarHelper;
	/// <summary>
	/// Provides a DateTime element set.
	/// </summary>
	internal class DateTimeEntitySet : ISnapable
	{
		#region Declare
		/// <summary>
		/// The AttributeIsChangingValue flag is true while this set is pushing a new value or new
		/// bounds into the DateTimeSet.
		/// </summary>
		internal FlagSet Attributes;
		internal const FlagSet.Flags AttributeIsChangingValue = FlagSet.Flags.Flag1;

		private DateTimeSet _dateTimeSet;
		private Type _currentCalendarType = typeof(GregorianCalendarEx);
		private DateTimeKind _currentDefaultValueKind = DateTimeKind.Local;
		private DateTimeKind _currentValueKind = DateTimeKind.Local;
		/// <summary>
		/// Keying by TypeId allows only one entity per type, and every loop below visits the
		/// entities in TypeId order.
		/// </summary>
		private SortedList<int, DateTimeEntity> _entities = new SortedList<int, DateTimeEntity>();
		#endregion Declare

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the DateTimeEntitySet class.
		/// </summary>
		public DateTimeEntitySet()
		{
			this._dateTimeSet = new DateTimeSet();
		}

		#endregion Constructors

		#region Events
		public event EventHandler ValueChanged
		{
			add { this.DateTimeSet.ValueChanged += value; }
			remove { this.DateTimeSet.ValueChanged -= value; }
		}

		#endregion Events

		#region Properties
		/// <summary>
		/// Gets or sets the Calendar of this instance.
		/// </summary>
		internal Type CurrentCalenderType
		{
			get { return this._currentCalendarType; }
			set
			{
				this._currentCalendarType = value;
			}
		}

		internal DateTimeSet DateTimeSet
		{
			get { return this._dateTimeSet; }
		}

		/// <summary>
		/// Gets the empty era date.
		/// </summary>
		public bool IsEmptyEra
		{
			get
			{
				return CheckIsEmptyEra(this.Value);
			}
		}

		internal DateTimeKind CurrentDefaultValueKind
		{
			get { return this._currentDefaultValueKind; }
		}

		public DateTime DefaultValue
		{
			get
			{
				DateTime date = this.DateTimeSet.DefaultValue;
				// SpecifyKind only relabels the value: the ticks stay the same and only the Kind
				// changes to the one last assigned.
				if (date.Kind != this._currentDefaultValueKind)
				{
					return DateTime.SpecifyKind(date, this._currentDefaultValueKind);
				}
				else
				{
					return date;
				}
			}
			set
			{
				this.DateTimeSet.DefaultValue = value;
				this._currentDefaultValueKind = value.Kind;
			}
		}

		internal DateTimeKind CurrentValueKind
		{
			get { return this._currentValueKind; }
		}

		/// <summary>
		/// Gets or sets the value of the entity set.
		/// </summary>
		public DateTime? Value
		{
			get
			{
				DateTime? value = this.DateTimeSet.Value;

				if (value.HasValue)
				{
					if (value.Value.Kind != this._currentValueKind)
					{
						return DateTime.SpecifyKind(value.Value, this._currentValueKind);
					}
				}
				return value;
			}
			set
			{
				// The order matters here. Entities enter a transition before the set changes.
				// EndTransition(false) skips a second normalize. The kind is recorded only for a
				// non-null value.
				this.Attributes[AttributeIsChangingValue] = true;
				this.BeginTransition();
				this.DateTimeSet.SetValue(value);
				// Under the Japanese calendar, a value outside MinValue and MaxValue forces every
				// element to be refreshed from null.
				if (this.CheckIsEmptyEra(value))
				{
					this.DateTimeSet.UpdateElementsValue(null, true);
				}

				this.EndTransition(false);
				this.Attributes[AttributeIsChangingValue] = false;

				if (value.HasValue)
				{
					this._currentValueKind = value.Value.Kind;
				}
			}
		}

		private DateTime _maxValue = DateTime.MaxValue;
		
		/// <summary>
		/// Gets or sets the end date.
		/// </summary>
		public DateTime MaxValue
		{
			get
			{
				return this._maxValue;
			}
			internal set
			{
				if (this._maxValue != value)
				{
					// The new maximum is checked against the current minimum before it is stored.
					// When raising both bounds past the old maximum, MaxValue must therefore be
					// set first.
					if (value < this.MinValue)
					{
						throw new ArgumentOutOfRangeException(
							"MaxValue",
							SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxValue", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(this.MinValue)));
					}

					this.Attributes[DateTimeEntitySet.AttributeIsChangingValue] = true;
					this.BeginTransition();

					this._maxValue = value;
					this.DateTimeSet.MaxValue = value;

					this.EndTransition(false);
					this.Attributes[DateTimeEntitySet.AttributeIsChangingValue] = false;
				}
			}
		}

		private DateTime _minValue = DateTime.MinValue;
		/// <summary>
		/// Gets or sets the minimum date.
		/// </summary>
		public DateTime MinValue
		{
			get
			{
				return this._minValue;
			}
			internal set
			{
				if (this._minValue != value)
				{
					// This is the mirror of the MaxValue check: to lower both bounds below the old
					// minimum, MinValue must be set first.
					if (value > this.MaxValue)
					{
						throw new ArgumentOutOfRangeException(
							"MinValue",
							SR.GetString("ArgumentOutOfRangeException.InvalidHighBoundArgument", "MinValue", CalendarHelper.GetDateTimeString(value), CalendarHelper.GetDateTimeString(this.MaxValue)));
					}

					this.Attributes[DateTimeEntitySet.AttributeIsChangingValue] = true;
					this.BeginTransition();

					this._minValue = value;
					this.DateTimeSet.MinValue = value;

					this.EndTransition(false);
					this.Attributes[DateTimeEntitySet.AttributeIsChangingValue] = false;
				}
			}
		}

		/// <summary>
		/// Gets IsMaxValue of the entity set.
		/// </summary>
		public bool IsMaxValue
		{
			get
			{
				bool ret = true;

				foreach (DateTimeEntity d in this._entities.Values)
				{
					if (!d.IsHide)
					{
						ShortHourEntity sh = d as ShortHourEntity;
						// A ShortHourEntity in Hour0As12 mode counts as at maximum at MaxValue-1,
						// not at MaxValue. A match skips the general comparison below.
						if (sh != null && sh.ValidateMode != ValidateModeEx.ValidateNone)
						{
							if (sh.Hour12Mode == Hour12Mode.Hour0As12)
							{
								if (sh.Value == sh.MaxValue - 1)
								{
									continue;
								}
								else
								{
									ret = false;
									break;
								}
							}
						}

						HourEntity h = d as HourEntity;
						if (h != null && h.ValidateMode != ValidateModeEx.ValidateNone)
						{
							if (h.MidnightAs24)
							{
								if (h.Value == h.MaxValue - 1)
								{
									continue;
								}
								else
								{
									ret = false;
									break;
								}
							}
						}

						YearEntity y = d as YearEntity;
						if (y != null && y.ValidateMode != ValidateModeEx.ValidateNone)
						{
							if (y.YearDigit == YearDigitType.TwoDigitYear)
							{
								// For a two-digit year, the maximum is the last two digits of
								// TwoDigitYearMax. For example, 2029 gives 29.
								if (y.Value == y.TwoDigitYearMax % 100)
								{
									continue;
								}
								else
								{
									ret = false;
									break;
								}
							}
						}

						// Entities with ValidateNone, or not in one of the special modes, fall
						// through to this plain comparison.
						if (d.Value != d.MaxValue)
						{
							ret = false;
							break;
						}
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Gets IsMinValue of the entity set.
		/// </summary>
		public bool IsMinValue
		{
			get
			{
				bool ret = true;

				foreach (DateTimeEntity d in this._entities.Values)
				{
					if (!d.IsHide)
					{
						ShortHourEntity sh = d as ShortHourEntity;
						if (sh != null && sh.ValidateMode != ValidateModeEx.ValidateNone)
						{
							if (sh.Hour12Mode == Hour12Mode.Hour0As12)
							{
								// In this mode, MaxValue counts as the minimum of a
								// ShortHourEntity.
								if (sh.Value == sh.MaxValue)
								{
									continue;
								}
								else
								{
									ret = false;
									break;
								}
							}
						}

						HourEntity h = d as HourEntity;
						if (h != null && h.ValidateMode != ValidateModeEx.ValidateNone)
						{
							if (h.MidnightAs24)
							{
								if (h.Value == h.MaxValue)
								{
									continue;
								}
								else
								{
									ret = false;
									break;
								}
							}
						}

						YearEntity y = d as YearEntity;
						if (y != null && y.ValidateMode != ValidateModeEx.ValidateNone)
						{
							if (y.YearDigit == YearDigitType.TwoDigitYear)
							{
								// The minimum two-digit year is the one after TwoDigitYearMax. For
								// example, 2029 gives (2029+1)%100 = 30.
								if (y.Value == (y.TwoDigitYearMax + 1) % 100)
								{
									continue;
								}
								else
								{
									ret = false;
									break;
								}
							}
						}

						if (d.Value != d.MinValue)
						{
							ret = false;
							break;
						}
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Gets IsEmptyValue of the entity set.
		/// </summary>
		public bool IsEmptyValue
		{
			get
			{
				bool ret = true;

				foreach (DateTimeEntity d in this._entities.Values)
				{
					if (!d.IsHide)
					{
						// An invalid value counts as not empty here.
						if (d.Value != DateTimeEntity.EmptyValue)
						{
							ret = false;
							break;
						}
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// Gets IsFullValue of the entity set.
		/// </summary>
		public bool IsFullValue
		{
			get
			{
				bool ret = true;

				foreach (DateTimeEntity d in this._entities.Values)
				{
					if (!d.IsHide)
					{
						// The set is full only when no visible entity is empty or invalid. Hidden
						// entities are ignored.
						if (d.Value == DateTimeEntity.EmptyValue || d.Value == DateTimeEntity.InvalidValue)
						{
							ret = false;
							break;
						}
					}
				}

				return ret;
			}
		}

		internal SortedList<int, DateTimeEntity> Entities
		{
			get { return this._entities; }
		}

		private ValidateModeEx _validateMode = ValidateModeEx.ValidateEx;

		public ValidateModeEx ValidateMode
		{
			get { return this._validateMode; }
			set
			{
				if (this._validateMode != value)
				{
					// The value is read before the transition and assigned again afterwards, so
					// the new mode is applied to it. A null value is not assigned again.
					var oldValue = this.Value;
					this.BeginTransition();
					this._validateMode = value;
					this.EndTransition();
					if (oldValue.HasValue)
					{
						this.Value = oldValue;
					}
				}
			}
		}

		private DateSpinMode _spinIncrementMode;

		public DateSpinMode SpinIncrementMode
		{
			get { return this._spinIncrementMode; }
			set
			{
				if (this._spinIncrementMode != value)
				{
					this._spinIncrementMode = value;
				}
			}
		}

		#endregion Properties

		#region Methods
		/// <summary>
		/// Adds specified DateTimeEntity in the DateTimeEntitySet.
		/// </summary>
		public bool RegisterSingletonEntity(DateTimeEntity instance)
		{
			if (instance == null)
			{
				return false;
			}
			
			// An entity with the same TypeId is replaced, and disposed, only when it is hidden. If
			// it is visible, the call returns false.
			if (this._entities.ContainsKey(instance.TypeId))
			{
				DateTimeEntity oldEntity = this._entities[instance.TypeId];
				if (oldEntity != null && oldEntity.IsHide)
				{
					this._entities[instance.TypeId] = instance;
					oldEntity.Dispose();
					return true;
				}
			}
			else
			{
				this._entities.Add(instance.TypeId, instance);
				return true;
			}

			return false;
		}
		
		/// <summary>
		/// Removes specified DateTimeEntity from the DateTimeEntitySet.
		/// </summary>
		public bool UnregisterSingletonEntity(DateTimeEntity instance)
		{
			if (instance == null)
			{
				return false;
			}
			// Removal is by TypeId, so a different instance that shares the TypeId is removed as
			// well.
			return this._entities.Remove(instance.TypeId);
		}
		
		/// <summary>
		/// Searches for the specified DateTimeEntity and returns that DateTimeEntity.
		/// </summary>
		public DateTimeEntity GetSingletonEntity(int typeId)
		{
			DateTimeEntity target = null;
			// The result is null when no entity has this TypeId.
			this._entities.TryGetValue(typeId, out target);
			return target;
		}

		internal void ResetToMinValue(bool synchronizeDateTime)
		{
			foreach (DateTimeEntity e in this._entities.Values)
			{
				// Visible entities are always reset. Hidden ones are reset only when they are
				// empty or invalid.
				if (!e.IsHide || e.Value == DateTimeEntity.EmptyValue || e.Value == DateTimeEntity.InvalidValue)
				{
					e.ResetToMinValue(false);
				}
			}

			if (synchronizeDateTime)
			{
				this.DateTimeSet.NormalizeValue();
			}
		}

		internal void ResetToMaxValue(bool synchronizeDateTime)
		{
			foreach (DateTimeEntity e in this._entities.Values)
			{
				if (!e.IsHide || e.Value == DateTimeEntity.EmptyValue || e.Value == DateTimeEntity.InvalidValue)
				{
					e.ResetToMaxValue(false);
				}
			}

			if (synchronizeDateTime)
			{
				this.DateTimeSet.NormalizeValue();
			}
		}

		internal void ResetToEmptyValue(bool synchronizeDateTime)
		{
			foreach (DateTimeEntity e in this._entities.Values)
			{
				// Every entity is cleared here, hidden ones included.
				e.ResetToEmptyValue(false);
			}

			if (synchronizeDateTime)
			{
				this.DateTimeSet.NormalizeValue();
			}
		}

		internal void CompleteToMaxValue(bool synchronizeDateTime)
		{
			foreach (DateTimeEntity e in this._entities.Values)
			{
				// Only entities that are empty or invalid are filled in. Values already entered
				// are kept.
				if (e.Value == DateTimeEntity.EmptyValue || e.Value == DateTimeEntity.InvalidValue)
				{
					e.CompleteToMaxValue(false);
				}
			}

			if (synchronizeDateTime)
			{ 
				this.DateTimeSet.NormalizeValue(); 
			}
		}

		internal void CompleteToMinValue(bool synchronizeDateTime)
		{
			foreach (DateTimeEntity e in this._entities.Values)
			{
				if (e.Value == DateTimeEntity.EmptyValue || e.Value == DateTimeEntity.InvalidValue)
				{
					e.CompleteToMinValue(false);
				}
			}
			
			if (synchronizeDateTime)
			{ 
				this.DateTimeSet.NormalizeValue(); 
			}
		}
		
		internal bool CheckIsEmptyEra(DateTime? dateTime)
		{
			// This check applies only when the current calendar type is JapaneseCalendarEx. Any
			// other calendar returns false.
			if (dateTime.HasValue && this.CurrentCalenderType == typeof(JapaneseCalendarEx))
			{
				if (dateTime.Value < this.MinValue || dateTime.Value > this.MaxValue)
				{ return true; }
			}

			return false;
		}
		#endregion Methods

		#region Value
		public void PerformValueSpin(TimeSpan increment, bool wrap)
		{
			this.Attributes[DateTimeEntitySet.AttributeIsChangingValue] = true;
			this.BeginTransition();

			if (this.Value == null)
			{
				// A full set with no value yet falls back to DefaultValue, without spinning.
				if (this.IsFullValue)
				{
					this.DateTimeSet.SetValue(this.DefaultValue);
				}
				else if (this.IsEmptyValue)
				{
					// For an empty set, a positive spin starts at MinValue. A zero or negative
					// spin starts at MaxValue.
					if (increment.Ticks > 0)
					{
						this.DateTimeSet.SetValue(this.MinValue);
					}
					else
					{
						this.DateTimeSet.SetValue(this.MaxValue);
					}
				}
				else
				{
					// A partly filled set gets only its missing fields filled in, toward the
					// minimum when spinning up and toward the maximum otherwise.
					if (increment.Ticks > 0)
					{
						this.CompleteToMinValue(true);
					}
					else
					{
						this.CompleteToMaxValue(true);
					}
				}
			}
			else
			{
				this.DateTimeSet.PerformValueSpin(increment, wrap);
			}

			// Unlike the Value setter, this path normalizes the DateTimeSet when the transition
			// ends.
			this.EndTransition();
			this.Attributes[DateTimeEntitySet.AttributeIsChangingValue] = false;
		}
		#endregion Value

		#region Transition
		public void BeginTransition()
		{
			for (int i = 0; i < this._entities.Values.Count; i++)
			{
				this._entities.Values[i].BeginTransition();
			}
		}

		public void EndTransition()
		{
			EndTransition(true);
		}

		public void EndTransition(bool normalizeValue)
		{
			// With no entities registered, nothing is ended and no normalize happens, even when
			// one is asked for.
			if (this._entities.Values.Count > 0)
			{
				for (int i = 0; i < this._entities.Values.Count; i++)
				{
					this._entities.Values[i].EndTransition();
				}

				if (normalizeValue)
				{ 
					this.DateTimeSet.NormalizeValue();
				}
			}
		}
		#endregion Transition

		#region SnapShot

		/// <summary>
		/// Retreives a snapPackage from this instance.
		/// </summary>
		/// <returns>An object acts as the source for this cloning and contains all values necessary to recover this instance.</returns>
		object ISnapable.Snap()
		{
			return new DateTimeEntitySetSnapPackage(this);
		}

		/// <summary>
		/// Restores this instance to the specified snapPackage.
		/// </summary>
		/// <param name="snapPackage">An object returned by Snap used to revert this instance.</param>
		void ISnapable.Revert(object snapPackage)
		{
			DateTimeEntitySetSnapPackage package = snapPackage as DateTimeEntitySetSnapPackage;

			if (package != null)
			{
				// Fields are restored directly, bypassing the setters, so no bounds check or
				// transition runs. The current value and default kinds are not part of the
				// snapshot.
				this._maxValue = package._maxValue;
				this._minValue = package._minValue;
				this._currentCalendarType = package._currentCalendarType;
				this._validateMode = package._validateMode;
				this._spinIncrementMode = package._spinIncrementMode;

				// Entities are reverted first and the DateTimeSet last. The entities are the
				// instances captured at snap time, even if they have since been unregistered.
				foreach (KeyValuePair<DateTimeEntity, object> pair in package._entitiesPackages)
				{
					pair.Key.Revert(pair.Value);
				}

				this.DateTimeSet.Revert(package._dateTimeSetPackages);
			}
		}

		protected class DateTimeEntitySetSnapPackage
		{
			/// <summary>
			/// Keyed by entity instance, so each snapshot goes back to the same object it came
			/// from.
			/// </summary>
			public Dictionary<DateTimeEntity, object> _entitiesPackages = new Dictionary<DateTimeEntity, object>();
			public object _dateTimeSetPackages;
			public DateTime _maxValue;
			public DateTime _minValue;
			public Type _currentCalendarType;
			public ValidateModeEx _validateMode;
			public DateSpinMode _spinIncrementMode;

			/// <summary>
			/// Initializes a new instance of the DateTimeEntitySetSnapPackage class.
			/// </summary>
			public DateTimeEntitySetSnapPackage (DateTimeEntitySet entitySet)
			{
				foreach (DateTimeEntity e in entitySet.Entities.Values)
				{
					this._entitiesPackages.Add(e, e.Snap());
				}

				this._dateTimeSetPackages = entitySet.DateTimeSet.Snap();
				this._maxValue = entitySet._maxValue;
				this._minValue = entitySet._minValue;
				this._currentCalendarType = entitySet._currentCalendarType;
				this._validateMode = entitySet._validateMode;
				this._spinIncrementMode = entitySet._spinIncrementMode;
			}
		}
		#endregion SnapShot
	}
}
