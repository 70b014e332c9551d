/*
 * Represents one calculation step: an operator and the operand it applies to. Adding an item to
 * the running total applies the item's operator to the total and the item's value, giving the new
 * total with operator None. Clone also copies the operand, so recorded items stay unchanged when
 * the shared input item is reused.
 */
using System;

namespace GrapeCity.Win.Views
{
	internal class ExpressionItem : ICloneable
	{
		public static ExpressionItem EmptyItem
		{
			get
			{
				return new ExpressionItem(OperatorType.None, new Operand());
			}
		}
		public OperatorType OperatorType
		{
			get
			{
				return this._operatorType;
			}
			set
			{
				this._operatorType = value;
			}
		}
		public Operand Operand
		{
			get
			{
				return this._operand;
			}
			set
			{
				this._operand = value;
			}
		}
		private OperatorType _operatorType;
		private Operand _operand;
		public ExpressionItem(OperatorType operatorType, Operand operand)
		{
			this._operatorType = operatorType;
			this._operand = operand;
		}
		public virtual object Clone()
		{
			return new ExpressionItem(this._operatorType, (Operand)this._operand.Clone());
		}
		/// <summary>
		/// Equal and None just take the right value; 8 plus (Minus, 3) gives 5. Decimal division by
		/// zero and overflow throw, and the processor catches both.
		/// </summary>
		public static ExpressionItem operator +(ExpressionItem leftItem, ExpressionItem rightItem)
		{
			decimal result;
			result = default(decimal);
			switch (rightItem.OperatorType)
			{
			case OperatorType.Plus:
				result = leftItem.Operand.Value + rightItem.Operand.Value;
				break;
			case OperatorType.Minus:
				result = leftItem.Operand.Value - rightItem.Operand.Value;
				break;
			case OperatorType.Multiply:
				result = leftItem.Operand.Value * rightItem.Operand.Value;
				break;
			case OperatorType.Divide:
				result = leftItem.Operand.Value / rightItem.Operand.Value;
				break;
			case OperatorType.Equal:
			case OperatorType.None:
				result = rightItem.Operand.Value;
				break;
			}
			return new ExpressionItem(OperatorType.None, new Operand(result));
		}
	}
}
