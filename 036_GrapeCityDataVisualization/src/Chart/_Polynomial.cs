/*
 * Holds a polynomial in x as a coefficient list in which the entry at index i multiplies x to the
 * power i; y evaluates it for one x. setCoefficients replaces the list, putting a fixed intercept
 * in front when one is set. matrixX and matrixY build the row-per-power input and the target row
 * that a fitting step needs. scaleX, translateX, scaleY and translateY rewrite the coefficients in
 * place, and expression renders the current list as a formula.
 */
using System;
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
	public class _Polynomial : IEquation, IFunction
	{
		private List<double> coefficients;

		private double? orderValue;

		private double? interceptValue;

		/// <summary>
		/// The setter ignores any value that fails the type test or the comparison, so the previous
		/// order stays in place.
		/// </summary>
		public double? order
		{
			get
			{
				return orderValue;
			}
			set
			{
				if (TypeScript.Functions.TypeOf(value) == cz.j("", 61739))
				{
					double? num1 = value;
					double num2 = cy.d(0);
					if (num1.GetValueOrDefault() > num2 & num1.HasValue)
					{
						orderValue = value;
					}
				}
			}
		}

		public double? intercept
		{
			get
			{
				return interceptValue;
			}
			set
			{
				// A value that fails the type test leaves the current intercept unchanged.
				if (TypeScript.Functions.TypeOf(value) == cz.j("", 59834))
				{
					interceptValue = value;
				}
			}
		}

		/// <summary>
		/// Both arguments go through the property setters, so their filtering also applies here.
		/// </summary>
		public _Polynomial(double? order = null, double? intercept = null)
		{
			coefficients = new List<double>();
			this.order = order;
			this.intercept = intercept;
		}

		public string type()
		{
			return cz.j("", 59915);
		}

		/// <summary>
		/// Returns null for a non-number, NaN or an empty list; otherwise it starts from the first
		/// coefficient and adds each later coefficient times x raised to its index.
		/// </summary>
		public double? y(double? x)
		{
			if (TypeScript.Functions.TypeOf(x) != cz.j("", 62462) || TypeScript.Functions.isNaN(x) || coefficients.Count == 0)
			{
				return null;
			}
			double num = coefficients[cy.a(0)];
			for (int i = cy.a(1); i < coefficients.Count; i += cy.a(1))
			{
				num += coefficients[i] * TypeScript.Math.pow(x, i);
			}
			return num;
		}

		/// <summary>
		/// With an intercept set, the intercept is unshifted onto the front of coef, so it becomes
		/// the constant term. The list is then stored as a slice only if it is non-empty. The
		/// result reports whether anything was stored.
		/// </summary>
		public bool setCoefficients(List<double> coef)
		{
			if (coef != null)
			{
				if (intercept != null)
				{
					List<double> list = coef;
					double[] array = new double[cy.a(1)];
					array[cy.a(0)] = intercept.Value;
					TypeScript.ArrayExtension.unshift<double>(list, array);
				}
				if (coef.Count > cy.a(0))
				{
					coefficients = TypeScript.ArrayExtension.slice<double>(coef);
					return cy.a(1) != 0;
				}
				return cy.a(0) != 0;
			}
			return cy.a(0) != 0;
		}

		public List<List<double>> matrixX(List<double?> xs)
		{
			List<List<double>> list = new List<List<double>>();
			// The order is read before the clamp below, so the clamped order affects only later
			// calls.
			double? num3 = order;
			double? num4 = intercept;
			if (num3.HasValue)
			{
				double?[] bounds = new double?[cy.a(3)];
				bounds[cy.a(0)] = xs.Count - cy.a(1);
				bounds[cy.a(1)] = order;
				order = TypeScript.Math.min(bounds);
			}
			double num8 = cy.a(1);
			if (!num3.HasValue || num3.GetValueOrDefault() < num8)
			{
				num3 = cy.a(1);
			}
			if (num4 == null)
			{
				// Without an intercept, a row of constants gives the fit a free constant term.
				List<double>[] array = new List<double>[cy.a(1)];
				array[cy.a(0)] = TypeScript.ArrayExtension.map<double, double?>(xs, x => cy.d(1));
				TypeScript.ArrayExtension.push<List<double>>(list, array);
			}
			List<double>[] array2 = new List<double>[cy.a(1)];
			// A null x counts as the default value in this row.
			array2[cy.a(0)] = TypeScript.ArrayExtension.map<double, double?>(xs, x => x.HasValue ? x.Value : cy.d(0));
			TypeScript.ArrayExtension.push<List<double>>(list, array2);
			for (int num12 = cy.a(3); num12 <= num3; num12 += cy.a(1))
			{
				List<double> list6 = new List<double>();
				foreach (double? current in xs)
				{
					double[] array3 = new double[cy.a(1)];
					array3[cy.a(0)] = TypeScript.Math.pow(current, num12);
					TypeScript.ArrayExtension.push<double>(list6, array3);
				}
				List<double>[] array4 = new List<double>[cy.a(1)];
				array4[cy.a(0)] = list6;
				TypeScript.ArrayExtension.push<List<double>>(list, array4);
			}
			return list;
		}

		/// <summary>
		/// Returns one row of targets, with null values replaced by a default.
		/// </summary>
		public List<List<double>> matrixY(List<double?> ys)
		{
			List<List<double>> list = new List<List<double>>();
			if (intercept == null)
			{
				List<double>[] array = new List<double>[cy.a(1)];
				array[cy.a(0)] = TypeScript.ArrayExtension.map<double, double?>(ys, value => value.HasValue ? value.Value : cy.d(0));
				TypeScript.ArrayExtension.push<List<double>>(list, array);
				return list;
			}
			List<double>[] array2 = new List<double>[cy.a(1)];
			// A fixed intercept is taken out of each target, so the fit only solves for the
			// remaining terms.
			array2[cy.a(0)] = TypeScript.ArrayExtension.map<double, double?>(ys, SubtractIntercept);
			TypeScript.ArrayExtension.push<List<double>>(list, array2);
			return list;
		}

		public void scaleX(double sx)
		{
			double num = coefficients.Count;
			for (int i = cy.a(0); i < num; i += cy.a(1))
			{
				// Multiplying the coefficient of x^i by sx^i substitutes sx·x for x. For example,
				// 2x with sx 3 becomes 6x.
				coefficients[i] *= Math.Pow(sx, i);
			}
		}

		/// <summary>
		/// Expands each c_i·(x+dx)^i binomially into lower powers. Outer indices rise and writes
		/// touch only lower indices, so each c_i is still unchanged when it is read.
		/// </summary>
		public void translateX(double dx)
		{
			int num = coefficients.Count;
			for (int i = cy.a(1); i < num; i += cy.a(1))
			{
				for (int num2 = cy.a(0); num2 < i; num2 += cy.a(1))
				{
					// Example: for 1+2x with dx 3, c0 gains C(1,0)·3·2 = 6, giving 7+2x =
					// 1+2(x+3).
					coefficients[num2] += Binomial(i, num2) * Math.Pow(dx, i - num2) * coefficients[i];
				}
			}
		}

		public void scaleY(double sy)
		{
			double num = coefficients.Count;
			for (int i = cy.a(0); i < num; i += cy.a(1))
			{
				coefficients[i] *= sy;
			}
		}

		public void translateY(double dy)
		{
			// Shifting the graph up only changes the constant term, so the list must not be empty.
			TypeScript.ArrayExtension.set<double>(coefficients, cy.a(0), TypeScript.ArrayExtension.get<double>(coefficients, cy.a(0)) + dy);
		}

		private double Binomial(double n, double k)
		{
			// Computed from three factorials, so large n can overflow a double.
			return Factorial(n, cy.d(1)) / (Factorial(k, cy.d(1)) * Factorial(n - k, cy.d(1)));
		}

		/// <summary>
		/// Tail-recursive: the running product is passed down and returned once n reaches the
		/// threshold.
		/// </summary>
		private double Factorial(double n, double product = 1.0)
		{
			if (n <= cy.d(1))
			{
				return product;
			}
			product *= n;
			return Factorial(n - cy.d(1), product);
		}

		public _Polynomial clone()
		{
			// order and intercept go through the constructor filters again, and the coefficients
			// are copied through setCoefficients.
			_Polynomial obj = new _Polynomial(order, intercept);
			obj.setCoefficients(coefficients);
			return obj;
		}

		/// <summary>
		/// Appends terms from the highest power downwards to the chain that starts at expression,
		/// then returns that head. The constant term is added only when it is non-zero.
		/// </summary>
		public Expression expression()
		{
			Expression expression = Expression._fx();
			int count = coefficients.Count;
			Expression expression2 = expression.append(Expression._eq());
			if (count > cy.a(1))
			{
				expression2 = expression2
					.append(Expression._multiplyNum(TypeScript.ArrayExtension.get<double>(coefficients, count - cy.a(1)), System.Math.Min(count, cy.a(21)), cy.a(1) != 0))
					.join(Expression._var(cz.j("", 62182)))
					.raise(Expression._multiplyNum(count - cy.a(1), cy.d(0), cy.a(1) != 0));
			}
			for (int num5 = count - cy.a(3); num5 > cy.a(0); num5 -= cy.a(1))
			{
				expression2 = expression2
					.append(Expression._addNum(TypeScript.ArrayExtension.get<double>(coefficients, num5), System.Math.Min(num5 + cy.a(1), cy.a(21)), cy.a(1) != 0))
					.join(Expression._var(cz.j("", 62182)).raise(Expression._multiplyNum(num5, cy.d(0), cy.a(1) != 0)));
			}
			if (TypeScript.ArrayExtension.get<double>(coefficients, cy.a(0)) != cy.d(0))
			{
				expression2.append(Expression._addNum(TypeScript.ArrayExtension.get<double>(coefficients, cy.a(0)), cy.d(1), cy.a(0) != 0));
			}
			return expression;
		}

		private double SubtractIntercept(double? value)
		{
			double x = value.HasValue ? value.Value : cy.d(0);
			// Requires a set intercept and is used only from that branch of matrixY.
			return x - intercept.Value;
		}
	}
}
