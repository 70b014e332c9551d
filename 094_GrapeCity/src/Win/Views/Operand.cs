/*
 * Holds a calculator value with a status of Empty, Normal or Error, plus an error text. The
 * parameterless constructor gives Empty with value 0, the decimal one gives Normal, and the string
 * one gives Error with value 0. Clone copies all three fields into a new instance.
 */
using System;

namespace GrapeCity.Win.Views
{
	internal class Operand : ICloneable
	{
		public decimal Value
		{
			get
			{
				return this._value;
			}
			set
			{
				this._value = value;
			}
		}
		public OperandStatus Status
		{
			get
			{
				return this._status;
			}
			set
			{
				this._status = value;
			}
		}
		/// <summary>
		/// An error operand carries its message here; for other operands it stays empty unless set.
		/// </summary>
		public string ErrorMessge
		{
			get
			{
				return this._errorMessage;
			}
			set
			{
				this._errorMessage = value;
			}
		}
		private decimal _value;
		private OperandStatus _status = OperandStatus.Empty;
		private string _errorMessage = string.Empty;
		public Operand()
		{
		}
		public Operand(decimal value)
		{
			this._value = value;
			this._status = OperandStatus.Normal;
		}
		public Operand(string errorMessage)
		{
			this._errorMessage = errorMessage;
			this._value = default(decimal);
			this._status = OperandStatus.Error;
		}
		public Operand(decimal value, OperandStatus status)
		{
			this._value = value;
			this._status = status;
		}
		public Operand(decimal value, OperandStatus status, string errorMessage)
		{
			this._value = value;
			this._status = status;
			this._errorMessage = errorMessage;
		}
		public virtual object Clone()
		{
			return new Operand(this._value, this._status, this._errorMessage);
		}
	}
}
