/*
 * Holds an amount as three decimals (ex-tax, tax and inc-tax) with value semantics: component-wise
 * arithmetic, equality, a tolerance-based zero test and banker's rounding to cents. The struct
 * never reconciles the three parts, so callers must keep IncTax equal to ExTax plus Tax
 * themselves.
 */
using System;

namespace Valtatia.PcsServicePlugins.PosXeroSalesUpload.Internal
{
	internal readonly struct Money
	{
		public static readonly Money Zero = new Money(0m, 0m, 0m);

		public readonly decimal ExTax;
		public readonly decimal Tax;
		public readonly decimal IncTax;

		/// <summary>
		/// True when every component lies strictly within half a cent of zero, so each would round
		/// to 0.00; for example 0.004 passes and 0.005 does not.
		/// </summary>
		public bool IsZero =>
			ExTax > -0.005m &&
			ExTax < 0.005m &&
			Tax > -0.005m &&
			Tax < 0.005m &&
			IncTax > -0.005m &&
			IncTax < 0.005m;

		/// <summary>
		/// Unlike IsZero, any leftover fraction such as 0.001 makes this false.
		/// </summary>
		public bool IsExactlyZero =>
			ExTax == 0m &&
			Tax == 0m &&
			IncTax == 0m;

		public Money(decimal decExTax, decimal decTax, decimal decIncTax)
		{
			ExTax = decExTax;
			Tax = decTax;
			IncTax = decIncTax;
		}

		public override string ToString() =>
			string.Format("{0:C2} + {1:C2} = {2:C2}", ExTax, Tax, IncTax);

		public string ToExactString() =>
			$"{ExTax} + {Tax} = {IncTax}";

		/// <summary>
		/// Each part is rounded on its own, so the sum can break. For example, 1.005 + 0.105 = 1.11
		/// becomes 1.00 + 0.10 against 1.11.
		/// </summary>
		public Money RoundToWholeCents()
		{
			return new Money(
				RoundMoneyToWholeCents(ExTax),
				RoundMoneyToWholeCents(Tax),
				RoundMoneyToWholeCents(IncTax)
			);
		}

		public static Money operator +(Money mLeft, Money mRight) =>
			new Money(mLeft.ExTax + mRight.ExTax, mLeft.Tax + mRight.Tax, mLeft.IncTax + mRight.IncTax);
		public static Money operator -(Money mRight) =>
			new Money(-mRight.ExTax, -mRight.Tax, -mRight.IncTax);
		public static Money operator -(Money mLeft, Money mRight) =>
			new Money(mLeft.ExTax - mRight.ExTax, mLeft.Tax - mRight.Tax, mLeft.IncTax - mRight.IncTax);
		public static Money operator *(Money mLeft, decimal decScalar) =>
			new Money(mLeft.ExTax * decScalar, mLeft.Tax * decScalar, mLeft.IncTax * decScalar);
		/// <summary>
		/// A zero divisor throws DivideByZeroException, as decimal division does.
		/// </summary>
		public static Money operator /(Money mLeft, decimal decDivisor) =>
			new Money(mLeft.ExTax / decDivisor, mLeft.Tax / decDivisor, mLeft.IncTax / decDivisor);
		public static bool operator ==(Money mLeft, Money mRight) =>
			mLeft.ExTax == mRight.ExTax && mLeft.Tax == mRight.Tax && mLeft.IncTax == mRight.IncTax;
		public static bool operator !=(Money mLeft, Money mRight) =>
			mLeft.ExTax != mRight.ExTax || mLeft.Tax != mRight.Tax || mLeft.IncTax != mRight.IncTax;

		/// <summary>
		/// Compares IncTax only. Min returns mRight on a tie and Max returns mLeft, so equal
		/// inc-tax values with different splits are not interchangeable.
		/// </summary>
		public static Money Min(Money mLeft, Money mRight) => (mLeft.IncTax < mRight.IncTax) ? mLeft : mRight;
		public static Money Max(Money mLeft, Money mRight) => (mLeft.IncTax >= mRight.IncTax) ? mLeft : mRight;

		// Bankers rounding to 2dp happens automatically
		private static decimal RoundMoneyToWholeCents(decimal value) => Math.Round(value, 2, MidpointRounding.ToEven);

#pragma warning disable CS0659, CS0661
		public override bool Equals(object obj) =>
			obj is Money other &&
			ExTax == other.ExTax &&
			Tax == other.Tax &&
			IncTax == other.IncTax;

		/// <summary>
		/// Hashes the same three fields Equals compares, so equal values give equal hashes.
		/// </summary>
		public override int GetHashCode() =>
			unchecked(((17 * 23 + this.ExTax.GetHashCode()) * 23 + this.Tax.GetHashCode()) * 23 + this.IncTax.GetHashCode());
#pragma warning restore CS0659, CS0661
	}
}
