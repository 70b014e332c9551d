/*
 * Wraps one data-bar conditional-format rule and exposes its settings through four public
 * interfaces. For the border and negative-bar sub-objects it returns itself, so every view edits
 * the same rule. Each setter writes straight into the rule and then calls RefreshUI so the
 * affected cells repaint. Enum-valued properties are stored as booleans on the rule. The static
 * helpers hold the enum-to-flag mapping so it can be applied to a rule without a wrapper instance.
 * The minimum and maximum points are new value views over slots 0 and 1.
 */
namespace GrapeCity.Spreadsheet.API
{
	internal sealed class DatabarImpl : FormatConditionImpl, IDatabar, INegativeBarFormat, IDatabarBorder
	{
		private DatabarCfRule _dataBarCfRule;

		internal DatabarImpl(FormatConditionsImpl formatConditionsImpl, int index, WorkbookStyleStorage workbookStyleStorage)
			: base(formatConditionsImpl, index, workbookStyleStorage)
		{
			// FormatConditionsImpl builds this wrapper for entries whose rule type is Databar, so
			// this cast is expected to yield a DatabarCfRule.
			_dataBarCfRule = _conditions[_index]._item as DatabarCfRule;
		}
		
		Color IDatabar.AxisColor
		{
			get
			{
				return _dataBarCfRule.AxisColor;
			}
			set
			{
				_dataBarCfRule.AxisColor = value;
				this.RefreshUI();
			}
		}

		DatabarAxisPosition IDatabar.AxisPosition
		{
			get
			{
				return _dataBarCfRule.AxisPosition;
			}
			set
			{
				_dataBarCfRule.AxisPosition = value;
				this.RefreshUI();
			}
		}

		IDatabarBorder IDatabar.BarBorder
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The bar color is the rule's fill color; the negative bar keeps its own separate fill
		/// color.
		/// </summary>
		Color IDatabar.BarColor
		{
			get
			{
				return _dataBarCfRule.FillColor;
			}
			set
			{
				_dataBarCfRule.FillColor = value;
				this.RefreshUI();
			}
		}

		/// <summary>
		/// Any value other than Gradient, including values outside the enum, clears the gradient
		/// flag, so a later read reports Solid.
		/// </summary>
		internal static void SetBarFillTypeInternal(DatabarCfRule _dataBarCfRule, DatabarFillType value)
		{
			if (value == DatabarFillType.Gradient)
			{
				_dataBarCfRule.Gradient = true;
			}
			else
			{
				_dataBarCfRule.Gradient = false;
			}
		}

		DatabarFillType IDatabar.BarFillType
		{
			get
			{
				if (!_dataBarCfRule.Gradient)
				{
					return DatabarFillType.Solid;
				}
				return DatabarFillType.Gradient;
			}
			set
			{
				SetBarFillTypeInternal(_dataBarCfRule, value);
				this.RefreshUI();
			}
		}

		DatabarDirection IDatabar.Direction
		{
			get
			{
				return _dataBarCfRule.Direction;
			}
			set
			{
				_dataBarCfRule.Direction = value;
				this.RefreshUI();
			}
		}

		IConditionValue IDatabar.MaxPoint
		{
			get
			{
				// Slot 1 holds the maximum threshold. A new view is created on every read, but all
				// views edit the same rule slot.
				return new DatabarConditionValueImpl(this, 1);
			}
		}

		IConditionValue IDatabar.MinPoint
		{
			get
			{
				// Slot 0 holds the minimum threshold.
				return new DatabarConditionValueImpl(this, 0);
			}
		}
		
		INegativeBarFormat IDatabar.NegativeBarFormat
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// The value is handed to the rule's maximum length as is; this wrapper does no clamping.
		/// </summary>
		int IDatabar.PercentMax
		{
			get
			{
				return _dataBarCfRule.MaxLength;
			}
			set
			{
				_dataBarCfRule.MaxLength = value;
				this.RefreshUI();
			}
		}

		int IDatabar.PercentMin
		{
			get
			{
				return _dataBarCfRule.MinLength;
			}
			set
			{
				_dataBarCfRule.MinLength = value;
				this.RefreshUI();
			}
		}

		bool IDatabar.ShowValue
		{
			get
			{
				return _dataBarCfRule.ShowValue;
			}
			set
			{
				_dataBarCfRule.ShowValue = value;
				this.RefreshUI();
			}
		}
		
		/// <summary>
		/// Setting this color does not change BorderColorType; the color and the flag are stored
		/// separately.
		/// </summary>
		Color INegativeBarFormat.BorderColor
		{
			get
			{
				return _dataBarCfRule.NegativeBorderColor;
			}
			set
			{
				_dataBarCfRule.NegativeBorderColor = value;
				this.RefreshUI();
			}
		}

		/// <summary>
		/// Only SameAsPositive clears the flag. Color and any other value set it, so the getter
		/// reports every non-SameAsPositive input back as Color.
		/// </summary>
		internal static void SetNegativeBorderColorType(DatabarCfRule _dataBarCfRule, DatabarNegativeColorType value)
		{
			if (value == DatabarNegativeColorType.SameAsPositive)
			{
				_dataBarCfRule.UseNegativeBorderColor = false;
			}
			else
			{
				_dataBarCfRule.UseNegativeBorderColor = true;
			}
		}

		DatabarNegativeColorType INegativeBarFormat.BorderColorType
		{
			get
			{
				if (!_dataBarCfRule.UseNegativeBorderColor)
				{
					return DatabarNegativeColorType.SameAsPositive;
				}
				return DatabarNegativeColorType.Color;
			}
			set
			{
				SetNegativeBorderColorType(_dataBarCfRule, value);
				this.RefreshUI();
			}
		}

		Color INegativeBarFormat.Color
		{
			get
			{
				return _dataBarCfRule.NegativeFillColor;
			}
			set
			{
				_dataBarCfRule.NegativeFillColor = value;
				this.RefreshUI();
			}
		}

		/// <summary>
		/// This uses the same mapping as the border helper, applied to the negative fill-color flag
		/// instead.
		/// </summary>
		internal static void SetNegativeColorType(DatabarCfRule _dataBarCfRule, DatabarNegativeColorType value)
		{
			if (value == DatabarNegativeColorType.SameAsPositive)
			{
				_dataBarCfRule.UseNegativeFillColor = false;
			}
			else
			{
				_dataBarCfRule.UseNegativeFillColor = true;
			}
		}

		DatabarNegativeColorType INegativeBarFormat.ColorType
		{
			get
			{
				if (!_dataBarCfRule.UseNegativeFillColor)
				{
					return DatabarNegativeColorType.SameAsPositive;
				}
				return DatabarNegativeColorType.Color;
			}
			set
			{
				SetNegativeColorType(_dataBarCfRule, value);
				this.RefreshUI();
			}
		}

		Color IDatabarBorder.Color
		{
			get
			{
				return _dataBarCfRule.BorderColor;
			}
			set
			{
				_dataBarCfRule.BorderColor = value;
				this.RefreshUI();
			}
		}

		/// <summary>
		/// Only Solid shows the border. None or any other value hides it, and the getter then
		/// reports None.
		/// </summary>
		internal static void SetBorderType(DatabarCfRule _dataBarCfRule, DatabarBorderType value)
		{
			if (value == DatabarBorderType.Solid)
			{
				_dataBarCfRule.ShowBorder = true;
			}
			else
			{
				_dataBarCfRule.ShowBorder = false;
			}
		}

		DatabarBorderType IDatabarBorder.Type
		{
			get
			{
				if (!_dataBarCfRule.ShowBorder)
				{
					return DatabarBorderType.None;
				}
				return DatabarBorderType.Solid;
			}
			set
			{
				SetBorderType(_dataBarCfRule, value);
				this.RefreshUI();
			}
		}
	}
}
