/*
 * Describes one function argument slot: its expected ArgumentValueFlags kind, an optional stored
 * value, and whether the slot is optional or a default. Value supplies a per-kind fallback when
 * nothing is stored.
 */
using System;
namespace GrapeCity.Documents.Excel
{
	internal class Operand
	{
		private readonly object value;

		private ArgumentValueFlags type;

		private bool isOptional;

		private bool isDefault;

		public ArgumentValueFlags Type
		{
			get
			{
				return type;
			}
			private set
			{
				type = value;
			}
		}

		public object Value
		{
			get
			{
				// With nothing stored, a default is chosen by kind: 0.0 for numbers, false for
				// logicals, CalcError.None for errors, an empty CalcValue for elements, and null
				// otherwise.
				if (value != null)
				{
					return value;
				}
				switch (Type)
				{
				case ArgumentValueFlags.Number:
					return 0.0;
				case ArgumentValueFlags.Logical:
					return false;
				case ArgumentValueFlags.Error:
					return CalcError.None;
				case ArgumentValueFlags.Element:
					return default(CalcValue);
				default:
					return null;
				}
			}
		}

		public bool IsOptional
		{
			get
			{
				return isOptional;
			}
			private set
			{
				isOptional = value;
			}
		}

		public bool IsDefault
		{
			get
			{
				return isDefault;
			}
			private set
			{
				isDefault = value;
			}
		}

		public Operand(ArgumentValueFlags type)
		{
			Type = type;
		}

		public Operand(ArgumentValueFlags type, object value, bool isOptional = false, bool isDefault = false)
		{
			Type = type;
			IsOptional = isOptional;
			IsDefault = isDefault;
			if (value != null)
			{
				if (type == ArgumentValueFlags.Number)
				{
					this.value = Convert.ToDouble(value);
				}
				else
				{
					this.value = value;
				}
			}
		}
	}
}
