namespace GrapeCity.Win.Spread.InputMan.CellType
{
	/// <summary>
	/// Represents a specialized dropdown control that displays date/time can be selected by user.
	/// </summary>
	#region [Hide members]
	public class DateTimeDropDown : DropDown
	{
		/// <summary>
		/// Calendar is the default; ShouldSerializeDropDownType and ResetDropDownType compare
		/// against it and restore it.
		/// </summary>
		private const DateDropDownType DEFAYLT_DATEDROPDOWNTYPE = DateDropDownType.Calendar;
		private DateDropDownType _dropDownType = DEFAYLT_DATEDROPDOWNTYPE;

		/// <summary>
		/// Initializes a new instance of the DateTimeDropDown class.
		/// </summary>
		public DateTimeDropDown()
		{
		}

		/// <summary>
		/// Gets or sets the drop down type of this dropdown.
		/// </summary>
		[SRDescription("DropDown.DropDownType")]
		public DateDropDownType DropDownType
		{
			get
			{
				return this._dropDownType;
			}
			set
			{
				// The change notice is raised only on a real change, so setting the same value
				// again sends nothing.
				if (this._dropDownType != value)
				{
					this._dropDownType = value;
					this.OnPropertyChanged("DateDropDownType");
				}
			}
		}

		internal override bool ShouldSerializeSelf()
		{
			// The drop-down is saved if either the base settings or the drop-down type differ from
			// their defaults.
			return base.ShouldSerializeSelf() || this.ShouldSerializeDropDownType();
		}

		internal override void ResetSelf()
		{
			// The base settings are reset first and then the drop-down type, so everything returns
			// to its default.
			base.ResetSelf();
			this.ResetDropDownType();
		}

		internal virtual bool ShouldSerializeDropDownType()
		{
			return this.DropDownType != DEFAYLT_DATEDROPDOWNTYPE;
		}

		internal virtual void ResetDropDownType()
		{
			this.DropDownType = DEFAYLT_DATEDROPDOWNTYPE;
		}
	}
	#endregion
}
