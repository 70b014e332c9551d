namespace GrapeCity.Win.Spread.InputMan.CellType.Fields
{
	using System;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using GrapeCity.Win.Spread.InputMan.CellType;
    using GrapeCity.Win.Spread.InputMan.CellType.Design;

	/// <summary>
	/// Represents and handles the AM ot PM designator of the Date field in the editing control.
	/// The DateAmPmField type supports the InputMan infrastracture and is not intended to be used directly from your code.
	/// </summary>
	/// <remarks>
	/// Use either the AmPmDesignator or AmPmAbbreviatedDesignator these values to display the AM
	/// or PM designator. When no designator is set, the designator of the current culture is used.
	/// </remarks>
	[Serializable]
	public class DateAmPmFieldInfo : DateInputFieldInfo
	{
		/// <summary>
		/// A null or empty designator means "use the current culture"; only a non-empty value
		/// counts as set, so ShouldSerialize and the Initialize methods test the raw field, not the
		/// property.
		/// </summary>
		private string _aMDesignator;
		private AmPmPattern _pattern;
		private string _pMDesignator;

		/// <summary>
		/// Initializes a new instance of the <see cref="DateAmPmFieldInfo" /> class.
		/// </summary>
		public DateAmPmFieldInfo()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateAmPmFieldInfo" /> class
		/// with a pattern to display AM or PM designator.
		/// </summary>
		/// <param name="pattern">AmPmPattern to use to display AM or PM designator</param>
		public DateAmPmFieldInfo(AmPmPattern pattern)
		{
			_pattern = pattern;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DateAmPmFieldInfo" /> class with the AM and PM designator.
		/// </summary>
		/// <param name="pattern">AmPmPattern to use to display AM or PM designator.</param>
		/// <param name="amDesignator">String that will be used to represent the AM designator.</param>
		/// <param name="pmDesignator">String that will be used to represent the PM designator.</param>
		public DateAmPmFieldInfo(AmPmPattern pattern, string amDesignator, string pmDesignator)
		{
			_pattern = pattern;
			_aMDesignator = amDesignator;
			_pMDesignator = pmDesignator;
		}

		/// <summary>
		/// Gets or sets the AM string which is presented to the end user.
		/// This property takes the String or string to be used to represent the AM designator.
		/// If it is null or empty, the AM designator of the current culture is returned.
		/// </summary>
		[SRDescription("DateAmPmField.AMDesignator")]
		public string AMDesignator
		{
			get
			{
				if (string.IsNullOrEmpty(_aMDesignator))
				{
                    // Read on every get, so the result follows the calling thread's culture at
                    // that moment rather than the culture when the object was built.
                    return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.AMDesignator;
				}
				return _aMDesignator;
			}
			set { _aMDesignator = value; }
		}

		/// <summary>
		/// Gets or sets pattern of the AM/PM designator.
		/// This property takes the value from the AmPmPattern enumerated type.
		/// </summary>
		[SRDescription("DateAmPmField.Pattern")]
		[DefaultValue(AmPmPattern.AmPmDesignator)]
		public AmPmPattern Pattern
		{
			get { return _pattern; }
			set { _pattern = value; }
		}

		/// <summary>
		/// Gets or sets the PM string which is presented to the end user.
		/// This property takes the String or string to be used to represent the PM designator.
		/// If it is null or empty, the PM designator of the current culture is returned.
		/// </summary>
		[SRDescription("DateAmPmField.PMDesignator")]
		public string PMDesignator
		{
			get
			{
				if (string.IsNullOrEmpty(_pMDesignator))
				{
                    return System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat.PMDesignator;
				}
				return _pMDesignator;
			}
			set { _pMDesignator = value; }
        }

		// for DesignTime serialize & deserialize methods

		/// <summary>
		/// Indicates whether the AMDesignator property should be persisted.
		/// </summary>
		/// <returns>true if the property value has changed from its default; otherwise, false.</returns>
		internal bool ShouldSerializeAMDesignator()
		{
			// Tests the backing field: the getter never returns empty while the culture supplies a
			// designator, so testing the property would persist the culture value.
			return !string.IsNullOrEmpty(_aMDesignator);
		}
		/// <summary>
		/// Resets the AMDesignator property to its default value.
		/// </summary>
		internal void ResetAMDesignator()
		{
			_aMDesignator = null;
		}
		/// <summary>
		/// Indicates whether the PMDesignator property should be persisted.
		/// </summary>
		/// <returns>true if the property value has changed from its default; otherwise, false.</returns>
		internal bool ShouldSerializePMDesignator()
		{
			return !string.IsNullOrEmpty(_pMDesignator);
		}
		/// <summary>
		/// Resets the PMDesignator property to its default value.
		/// </summary>
		internal void ResetPMDesignator()
		{
			_pMDesignator = null;
		}

		/// <summary>
		/// Copies the settings onto a freshly created editor field; an unset designator is reset
		/// explicitly so the field falls back to its own culture default.
		/// </summary>
		internal override void InitializeEditingControl(object dateAmPmFieldValue)
		{
			base.InitializeEditingControl(dateAmPmFieldValue);
			// The argument is expected to be a DateAmPmField; any other type gives null here and
			// the first member access throws.
			var field = dateAmPmFieldValue as DateAmPmField;
			if (ShouldSerializeAMDesignator())
			{
				field.AMDesignator = _aMDesignator;
			}
			else
			{
				field.ResetAMDesignator();
			}
			// Pattern is always copied because it has no unset state; its zero value is the
			// default.
			field.Pattern = _pattern;
			if (ShouldSerializePMDesignator())
			{
				field.PMDesignator = _pMDesignator;
			}
			else
			{
				field.ResetPMDesignator();
			}
        }

		/// <summary>
		/// The painter field may be reused across cells, so a designator left over from an earlier
		/// cell is reset only when that field reports one as set, which skips the reset call
		/// otherwise.
		/// </summary>
		internal override void InitializePaintHelper(object dateAmPmFieldValue, bool forText, bool isGrayScale)
		{
			base.InitializePaintHelper(dateAmPmFieldValue, forText, isGrayScale);
			var field = dateAmPmFieldValue as DateAmPmField;
			if (ShouldSerializeAMDesignator())
			{
				field.AMDesignator = _aMDesignator;
			}
			else if (field.ShouldSerializeAMDesignator())
			{
				field.ResetAMDesignator();
			}
			field.Pattern = _pattern;
			if (ShouldSerializePMDesignator())
			{
				field.PMDesignator = _pMDesignator;
			}
			else if (field.ShouldSerializePMDesignator())
			{
				field.ResetPMDesignator();
			}
        }

		internal override Field CreateEditingControlObject()
		{
			return new DateAmPmField();
		}
	}
}
