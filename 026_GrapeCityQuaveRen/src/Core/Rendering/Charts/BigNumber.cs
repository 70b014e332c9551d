using System;
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	/// <summary>
	/// 任倍長精度整数クラス
	/// </summary>
	class BigNumber
	{
		/// <summary>
		/// 符号
		/// </summary>
		protected bool IsNegative;
		/// <summary>
		/// １桁の限界値
		/// </summary>
		protected const int GroupBase = 10000;
		/// <summary>
		/// 数値を保持する配列
		/// </summary>
		protected List<int> Groups = new List<int>();

		#region コンストラクタ
		/// <summary>
		/// デフォルトコンストラクタ
		/// </summary>
		public BigNumber()
		{
		}
		/// <summary>
		/// 文字列を使用してBigNumberインスタンスを初期化します
		/// </summary>
		/// <param name="val">初期化に使用する値が入った文字列</param>
		public BigNumber(string val)
			: this()
		{
			// Digits are read from the right in groups of four; a leading minus sign makes the
			// value negative and leading zeros are skipped.
			ParseString(val);
		}

		/// <summary>
		/// 基本型で初期化するコンストラクタ
		/// </summary>
		/// <param name="val">初期化に使用する値</param>
		public BigNumber(long val)
		{
			// Groups holds base-10000 digits, least significant first, so 123456789 is stored as
			// [6789, 2345, 1].
			Groups.Clear();
			IsNegative = (val < 0);
			// Negating long.MinValue overflows and leaves it negative, so that one value gives
			// negative groups.
			if (IsNegative) val = -val;
			// The do-while always stores at least one group, so zero becomes [0] rather than an
			// empty list.
			do
			{
				Groups.Add((int)(val % GroupBase));
				val = val / GroupBase;
			} while (val != 0);
		}
		#endregion

		#region クローン生成
		/// <summary>
		/// BigNumberのクローンを作成します
		/// </summary>
		/// <returns>BigNumberクラスのオブジェクトのクローン</returns>
		public virtual object Clone()
		{
			BigNumber n = new BigNumber();
			n.IsNegative = IsNegative;
			// The group list is copied, so changing the clone's digits does not change this
			// instance.
			n.Groups = new List<int>(Groups);
			return n;
		}
		#endregion

		#region その他メソッド
		/// <summary>
		/// BigNumberクラスをストリングに変換します
		/// </summary>
		/// <returns>String型に変換されたBigNumber型の値</returns>
		public override string ToString()
		{
			string ans = "";
			if (Groups.Count == 0)
			{
				ans = "0";
			}
			else
			{
				// Every group below the top one is padded to four digits, so [5, 3] prints as
				// "30005" and not "35".
				for (int j = 0; j < Groups.Count - 1; j++)
				{
                    var value = Groups[j];
                    ans = value.ToString("d4", System.Globalization.CultureInfo.CurrentCulture) + ans;
				}
				int val = Groups[Groups.Count - 1];
				ans = val.ToString(System.Globalization.CultureInfo.CurrentCulture) + ans;
			}
			if (IsNegative == true) ans = "-" + ans;
			return ans;
		}
		#endregion

		#region BigNumberとBigNumberの演算

		/// <summary>
		/// 足し算オペレータ重複定義
		/// </summary>
		/// <param name="a">加算される数値（左辺値）</param>
		/// <param name="b">加算する数値（右辺値）</param>
		/// <returns>足し算された結果</returns>
		public static BigNumber operator +(BigNumber a, string b)
		{
			return a + new BigNumber(b);
		}

		/// <summary>
		/// 足し算オペレータ重複定義
		/// </summary>
		/// <param name="a">加算される数値（左辺値）</param>
		/// <param name="b">加算する数値（右辺値）</param>
		/// <returns>足し算された結果</returns>
		public static BigNumber operator +(BigNumber a, long b)
		{
			return a + new BigNumber(b);
		}

		/// <summary>
		/// 足し算オペレータ重複定義
		/// </summary>
		/// <param name="a">加算される数値（左辺値）</param>
		/// <param name="b">加算する数値（右辺値）</param>
		/// <returns>足し算された結果</returns>
		public static BigNumber operator +(BigNumber a, BigNumber b)
		{
			if (a.IsNegative == false && b.IsNegative == true)//+a-b
			{
				// For a positive a and a negative b, the larger magnitude goes first into
				// Subtract, and the result takes the sign of that operand.
				if (CompareMagnitude(a, b, false) < 0)
				{
					BigNumber d = Subtract(b, a);
					d.IsNegative = true;
					return d;
				}
				return Subtract(a, b);
			}
			else if (a.IsNegative == true && b.IsNegative == false)//-a+b
			{
				BigNumber d;
				if (CompareMagnitude(a, b, false) > 0)
				{
					d = Subtract(a, b);
                    d.IsNegative = true;
					return d;
				}
				else
				{
					return Subtract(b, a);
				}
			}
			else//+a+b & -a-b
			{
				// When both signs match, the magnitudes are added and the result keeps the shared
				// sign.
				BigNumber d = AddMagnitudes(a, b);
				d.IsNegative = a.IsNegative;
				return d;
			}
		}

		/// <summary>
		/// インクリメント
		/// </summary>
		/// <param name="a">増加させる対象</param>
		/// <returns>増加した結果の値</returns>
		public static BigNumber operator ++(BigNumber a)
		{
			return a + new BigNumber(1L);
		}
		
		/// <summary>
		/// 引き算オペレータ重複定義
		/// </summary>
		/// <param name="a">減算される数値（左辺値）</param>
		/// <param name="b">減算する数値（右辺値）</param>
		/// <returns>引き算された結果</returns>
		public static BigNumber operator -(BigNumber a, string b)
		{
			return a - new BigNumber(b);
		}

		/// <summary>
		/// 引き算オペレータ重複定義
		/// </summary>
		/// <param name="a">減算される数値（左辺値）</param>
		/// <param name="b">減算する数値（右辺値）</param>
		/// <returns>引き算された結果</returns>
		public static BigNumber operator -(BigNumber a, long b)
		{
			return a - new BigNumber(b);
		}

		/// <summary>
		/// 引き算オペレータ重複定義
		/// </summary>
		/// <param name="a">減算される数値（左辺値）</param>
		/// <param name="b">減算する数値（右辺値）</param>
		/// <returns>引き算された結果</returns>
		public static BigNumber operator -(BigNumber a, BigNumber b)
		{
			// Equal magnitudes return a fresh zero, so the result is never a zero with a negative
			// sign.
			if (a.IsNegative == false && b.IsNegative == false)//+a-b
			{
				if (CompareMagnitude(a, b, false) == 0)
				{
					return new BigNumber(0L);
				}
				else if (CompareMagnitude(a, b, false) < 0)
				{
					BigNumber d = Subtract(b, a);
					d.IsNegative = true;
					return d;
				}
				BigNumber c = Subtract(a, b);
				c.IsNegative = false;
				return c;
			}
			else if (a.IsNegative == true && b.IsNegative == true)//-a+b
			{
				if (CompareMagnitude(a, b, false) == 0)
				{
					return new BigNumber(0L);
				}
				else if (CompareMagnitude(a, b, false) > 0)
				{
					BigNumber d = Subtract(a, b);
					d.IsNegative = true;
					return d;
				}
				BigNumber c = Subtract(b, a);
				c.IsNegative = false;
				return c;
			}
			else if(a.IsNegative == false && b.IsNegative == true)
			{
				// a minus a negative b is the sum of their magnitudes, and the result is positive.
				return AddMagnitudes(a, b);
			}
			else
			{
				BigNumber d = AddMagnitudes(a, b);
				d.IsNegative = true;
				return d;
			}
		}

		/// <summary>
		/// デクリメント
		/// </summary>
		/// <param name="a">減少させる対象</param>
		/// <returns>減少した結果の値</returns>
		public static BigNumber operator --(BigNumber a)
		{
			return a - new BigNumber(1L);
		}

		/// <summary>
		/// 掛け算オペレータ重複定義
		/// </summary>
		/// <param name="a">掛け算される数値（左辺値）</param>
		/// <param name="b">掛けられる数値（右辺値）</param>
		/// <returns>掛け算された結果</returns>
		public static BigNumber operator *(BigNumber a, string b)
		{
			return a * new BigNumber(b);
		}

		/// <summary>
		/// 掛け算オペレータ重複定義
		/// </summary>
		/// <param name="a">掛け算される数値（左辺値）</param>
		/// <param name="b">掛けられる数値（右辺値）</param>
		/// <returns>掛け算された結果</returns>
		public static BigNumber operator *(BigNumber a, long b)
		{
			return a * new BigNumber(b);
		}

		/// <summary>
		/// 掛け算オペレータ重複定義
		/// </summary>
		/// <param name="a">乗算される数値（左辺値）</param>
		/// <param name="b">乗算する数値（右辺値）</param>
		/// <returns>乗算された結果</returns>
		public static BigNumber operator *(BigNumber a, BigNumber b)
		{
			int m = a.Groups.Count;				//左辺値の桁数
			int n = b.Groups.Count;				//右辺値の桁数
			// The product of an m-group number and an n-group number needs at most m+n groups, for
			// example 9999 × 9999 = 99980001, which is two groups.
			int l = m + n;							//計算結果の桁数予測値（正確には１桁少ないか、そのまま）
			BigNumber d = new BigNumber();
			d.Groups = new List<int>(l);			//使われる桁数で計算結果の桁数予測値分の配列を用意
			d.Groups.AddRange(Enumerable.Repeat(0, l));//一旦全部０で初期化

			for (int i = 0; i < n; ++i)				//左辺値の桁数分掛け算する
			{
				for (int j = 0; j < m; ++j)
				{
					int e;
					// A single group product is at most 9999 × 9999, which fits in an int; it is
					// split into a carry and a remainder at index i+j.
					if ((e = b.Groups[i] * a.Groups[j]) < GroupBase)
					{
						d.Groups[i + j] += e;
					}
					else
					{
						// Accumulated groups may go past GroupBase here; the carry pass below
						// brings them back into range.
						d.Groups[i + j + 1] += e / GroupBase;
						d.Groups[i + j] += e % GroupBase;
					}
				}
			}
			for (int i = 0; i < l; ++i)			//繰り上がりの解消
			{
				if (d.Groups[i] >= GroupBase)
				{
					d.Groups[i + 1] += d.Groups[i] / GroupBase;
					d.Groups[i] = d.Groups[i] % GroupBase;
				}
			}
			// Zero groups at the top are trimmed. If the product is zero, one zero group is kept.
			for (int i = l - 1; i > 0 && d.Groups[i] == 0; --i, --l);//桁数を工夫（位が０の数を無視する）
			if (d.Groups.Count == l){}
			else
				d.Groups.RemoveRange(l, d.Groups.Count - l);//桁数が減った部分だけ配列を修正

			// The result is negative only when the two operand signs differ and the product is not
			// zero.
			d.IsNegative = !(a.IsNegative == b.IsNegative) && d.Groups.Any(g => g != 0);//左辺値と右辺値の符号が一致した時だけ答えの符号が＋になる。
			return d;
		}

		/// <summary>
		/// 割り算オペレータ重複定義
		/// </summary>
		/// <param name="a">割り算される数値（左辺値）</param>
		/// <param name="b">割る数値（右辺値）</param>
		/// <returns>割り算された結果</returns>
		public static BigNumber operator /(BigNumber a, string b)
		{
			return a / new BigNumber(b);
		}

		/// <summary>
		/// 割り算オペレータ重複定義
		/// </summary>
		/// <param name="a">割り算される数値（左辺値）</param>
		/// <param name="b">割る数値（右辺値）</param>
		/// <returns>割り算された結果</returns>
		public static BigNumber operator /(BigNumber a, long b)
		{
			return a / new BigNumber(b);
		}

		/// <summary>
		/// 割り算オペレータ重複定義
		/// </summary>
		/// <param name="a">割り算される数値（左辺値）</param>
		/// <param name="b">割る数値（右辺値）</param>
		/// <returns>割り算された結果</returns>
		public static BigNumber operator /(BigNumber a, BigNumber b)
		{
			return Div(a, b, true);
		}

		/// <summary>
		/// 剰余オペレータ重複定義
		/// </summary>
		/// <param name="a">剰余が求められる数値（左辺値）</param>
		/// <param name="b">剰余で割る数値（右辺値）</param>
		/// <returns>剰余された結果</returns>
		public static BigNumber operator %(BigNumber a, string b)
		{
			return a % new BigNumber(b);
		}

		/// <summary>
		/// 剰余オペレータ重複定義
		/// </summary>
		/// <param name="a">剰余が求められる数値（左辺値）</param>
		/// <param name="b">剰余で割る数値（右辺値）</param>
		/// <returns>剰余された結果</returns>
		public static BigNumber operator %(BigNumber a, long b)
		{
			return a % new BigNumber(b);
		}

		/// <summary>
		/// 剰余オペレータ重複定義
		/// </summary>
		/// <param name="a">剰余が求められる数値（左辺値）</param>
		/// <param name="b">剰余で割る数値（右辺値）</param>
		/// <returns>剰余された結果</returns>
		public static BigNumber operator %(BigNumber a, BigNumber b)
		{
			return Div(a, b, false);
		}
		#endregion

		#region BigNumberとBigNumberの比較
		/// <summary>
		/// 等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>左辺と右辺の値が異なっていたら、trueが返ってくる。</returns>
		public static bool operator !=(BigNumber a, string b)
		{
			return (a != new BigNumber(b));
		}

		/// <summary>
		/// 等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>左辺と右辺の値が異なっていたら、trueが返ってくる。</returns>
		public static bool operator !=(BigNumber a, long b)
		{
			return (a != new BigNumber(b));
		}

		/// <summary>
		/// 等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>左辺と右辺の値が異なっていたら、trueが返ってくる。</returns>
		public static bool operator !=(BigNumber a, BigNumber b)
		{
			// Comparisons take signs into account, so -5 < 3 and -5 < -3.
			return (CompareMagnitude(a, b, true) != 0);
		}

		/// <summary>
		/// 等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>左辺と右辺の代入値が同じであったら、trueが返ってくる。</returns>
		public static bool operator ==(BigNumber a, string b)
		{
			return (a == new BigNumber(b));
		}

		/// <summary>
		/// 等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>左辺と右辺の代入値が同じであったら、trueが返ってくる。</returns>
		public static bool operator ==(BigNumber a, long b)
		{
			return (a == new BigNumber(b));
		}

		/// <summary>
		/// 等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>左辺と右辺の代入値が同じであったら、trueが返ってくる。</returns>
		public static bool operator ==(BigNumber a, BigNumber b)
		{
			return (CompareMagnitude(a, b, true) == 0);
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator >=(BigNumber a, string b)
		{
			return (a >= new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator >=(BigNumber a, long b)
		{
			return (a >= new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator >=(BigNumber a, BigNumber b)
		{
			return (CompareMagnitude(a, b, true) >= 0);
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator <=(BigNumber a, string b)
		{
			return (a <= new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator <=(BigNumber a, long b)
		{
			return (a <= new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator <=(BigNumber a, BigNumber b)
		{
			return (CompareMagnitude(a, b, true) <= 0);
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator >(BigNumber a, string b)
		{
			return (a > new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator >(BigNumber a, long b)
		{
			return (a > new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator >(BigNumber a, BigNumber b)
		{
			return (CompareMagnitude(a, b, true) > 0);
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator <(BigNumber a, string b)
		{
			return (a < new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator <(BigNumber a, long b)
		{
			return (a < new BigNumber(b));
		}

		/// <summary>
		/// 不等号比較オペレータ重複定義
		/// </summary>
		/// <param name="a">比較する数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <returns>比較結果</returns>
		public static bool operator <(BigNumber a, BigNumber b)
		{
			return (CompareMagnitude(a, b, true) < 0);
		}
		#endregion

		#region BigNumberとの型変換オペレータの定義
		/// <summary>
		/// long型をBigNumber型に暗黙のキャスト変換定義
		/// </summary>
		/// <param name="val">long型の数値</param>
		/// <returns>BigNumber型の数値</returns>
		public static implicit operator BigNumber(long val)
		{
			return new BigNumber(val);
		}

		/// <summary>
		/// string型をBigNumber型に暗黙のキャスト変換定義
		/// </summary>
		/// <param name="val">数値が入った文字列</param>
		/// <returns>BigNumber型の数値</returns>
		public static implicit operator BigNumber(string val)
		{
			return new BigNumber(val);
		}

		/// <summary>
		/// BigNumber型をstring型に暗黙のキャスト変換定義
		/// </summary>
		/// <param name="val">BigNumber型の数値</param>
		/// <returns>string型に変換された値</returns>
		public static implicit operator string(BigNumber val)
		{
			return val.ToString();
		}

		/// <summary>
		/// BigNumber型をlong型にキャストで変換定義
		/// </summary>
		/// <param name="val">BigNumber型の数値</param>
		/// <returns>long型に変換された値</returns>
		public static explicit operator long(BigNumber val)
		{
			long Ans = 0L;

			for (int i = val.Groups.Count - 1; i >= 0; --i)
			{
				long w = Ans;
				Ans *= GroupBase;
				// If dividing again does not give back the previous value, the multiply overflowed
				// the long, and an overflow is thrown.
				if (w != Ans / GroupBase)	//ここでオーバーフローしているかを確認している
					throw new NumericException(NumericError.Overflow);
				long w2 = Ans + val.Groups[i];
				Ans = w2;
				// If adding a group wraps past long.MaxValue the result turns negative, and that
				// is reported as overflow.
				if (Ans < 0)
					throw new NumericException(NumericError.Overflow);
			}
			if (val.IsNegative)
				Ans = -Ans;
			return Ans;
		}
		#endregion

		#region Object メソッド
		/// <summary>
		/// 指定したオブジェクトが現在のオブジェクトと等しいかどうかを判断します。
		/// </summary>
		/// <param name="obj">his.GetType() と同じ型を持ち、このインスタンスと同じ値をもつ Object。それ以外の場合は、false を返す。指定したオブジェクトが null の場合も、false を返す。</param>
		/// <returns>obj と this のパラメータが同じ値を持つ場合は true。</returns>
		public override bool Equals(object obj)
		{
			// Equality here is reference equality, not value equality; the == operator compares
			// values.
			return base.Equals(obj);
		}

		/// <summary>
		/// 現在のObject のハッシュ コードを返します。
		/// </summary>
		/// <returns>現在のオブジェクトの int 表現です。</returns>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}
		#endregion

		#region メンバ関数
		/// <summary>
		/// ストリング型の値で初期化する関数
		/// </summary>
		/// <param name="val">初期化に使用する値が入った文字列</param>
		protected void ParseString(string val)
		{
			List<int> v = Groups;
			v.Clear();
			int l = val.Length;

			// Once four digits have been gathered (tmp has passed 1000), the group is closed and a
			// new one begins.
			const int wk = 1000;

			int n = l;
			if (n <= 0)
			{
				n = 0;
			}
			else
			{
				int plus = (val[0] == '-' ? 1 : 0);
				if (plus == 1)		//-符号があれば負の値へ
					IsNegative = true;

				// Leading zeros are skipped so they do not create extra high groups; an all-zero
				// string ends up as [0].
				while (plus < n && val[plus] == '0')
				{
					plus++;
				}

				int i = val.Length - 1;
				int l2 = 0;
				int tmp = 1;
				for (; i >= plus; --i)
				{
					int c = val[i];
					if (c >= '0' && c <= '9')
					{
						if (tmp > wk)
						{
							Groups.Add(l2);
							tmp = 1;
							l2 = 0;
						}
						l2 += (c - '0') * tmp;
						tmp *= 10;
					}
					else
					{
						// A character that is not a digit throws away the groups gathered so far,
						// so only the digits to the right of the last such character are kept.
						Groups.Clear();
						tmp = 1;
						l2 = 0;
					}
				}
				Groups.Add(l2);
			}
		}

		/// <summary>
		/// 大小比較メソッド
		/// </summary>
		/// <param name="a">比較対象数値（左辺値）</param>
		/// <param name="b">比較対象数値（右辺値）</param>
		/// <param name="flg">符号を見るか見ないか（フラグが真の場合、符号も比較する）</param>
		/// <returns>左辺が大きければ正、小さければ負、等しければ０が返ってくる。</returns>
		protected static int CompareMagnitude(BigNumber a, BigNumber b, bool flg)
		{
			bool reverse = false;
			if (flg == true)
			{
				// When signs are compared and both are negative, the magnitude result is reversed,
				// because the larger magnitude is the smaller value.
				reverse = a.IsNegative;
				if (a.IsNegative == true && b.IsNegative == false)
				{
					return -1;
				}
				else if (a.IsNegative == false && b.IsNegative == true)
				{
					return 1;
				}
			}

			int n1 = a.Groups.Count;
			int n2 = b.Groups.Count;
			// A count comparison is only valid if neither side has zero groups at the top; the
			// arithmetic methods trim them for that reason.
			if (n1 > n2)
			{
				if (reverse == false)
					return 1;
				return -1;
			}
			else if (n1 < n2)
			{
				if (reverse == false)
					return -1;
				return 1;
			}

			for (int i = n1 - 1; i >= 0; --i)
			{
				if (a.Groups[i] > b.Groups[i])
				{
					if (reverse == false)
						return 1;
					return -1;
				}
				else if(a.Groups[i] < b.Groups[i])
				{
					if (reverse == false)
						return -1;
					return 1;
				}
			}

			return 0;
		}

		/// <summary>
		/// 足し算メソッド
		/// </summary>
		/// <param name="a">足される数値（左辺値）</param>
		/// <param name="b">足す数値（右辺値）</param>
		/// <returns>足され結果の値</returns>
		protected static BigNumber AddMagnitudes(BigNumber a, BigNumber b)
		{
			int c = 0;
			int len = a.Groups.Count;
			int len2 = b.Groups.Count;
			BigNumber d = new BigNumber();

			// The loop runs while either operand has groups left or a carry is pending, so 9999 +
			// 1 gives [0, 1].
			for(int i =0; i < len || i < len2 || c != 0; ++i)
			{
				int tmp = c;
				c = 0;
				if (i < len)
				{
					tmp += a.Groups[i];
				}
				if (i < len2)
				{
					tmp += b.Groups[i];
				}
				if (tmp >= GroupBase)
				{
					c = tmp / GroupBase;
					tmp = tmp % GroupBase;
				}
				d.Groups.Add(tmp);
			}
			return d;
		}

		/// <summary>
		/// 引き算メソッド
		/// </summary>
		/// <param name="a">引かれる数値（左辺値）</param>
		/// <param name="b">引く数値（右辺値）</param>
		/// <returns>引かれ結果の値</returns>
		private static BigNumber Subtract(BigNumber a, BigNumber b)
		{
			// Subtract expects |a| >= |b|; callers check this with CompareMagnitude before
			// calling.
			BigNumber c = (BigNumber)a.Clone();

			int a1 = a.Groups.Count;
			int a2 = b.Groups.Count;

			for (int i = 0; i < a1 || i < a2; ++i)
			{
				// A group driven below zero by an earlier borrow is set to 9999 and the borrow
				// moves up to the next group.
				if (c.Groups[i] < 0)
				{
					c.Groups[i] = GroupBase - 1;
					c.Groups[i + 1] = c.Groups[i + 1] - 1;
				}
				if (i < a2)
				{
					// Borrowing adds GroupBase to this group and takes one from the next group up,
					// as in long subtraction on paper.
					if (c.Groups[i] < b.Groups[i])
					{
						c.Groups[i + 1] = c.Groups[i + 1] - 1;
						c.Groups[i] = c.Groups[i] + GroupBase;
					}
					c.Groups[i] = c.Groups[i] - b.Groups[i];
				}
			}
			// High zero groups left after subtracting are removed so the magnitude comparisons
			// stay correct.
			for (int i = a1 - 1; i > 0 && c.Groups[i] == 0; --i, --a1);
				if (c.Groups.Count == a1)
				{
				}
				else
					c.Groups.RemoveRange(a1, c.Groups.Count - a1);
			return c;
		}

		/// <summary>
		/// 割り算メソッド
		/// </summary>
		/// <param name="a">割られる数値（左辺値）</param>
		/// <param name="b">割る数値（右辺値）</param>
		/// <param name="flg">答えか剰余か（フラグが偽の場合、剰余を求めるというメソッド）</param>
		/// <returns>割られ結果の値</returns>
		private static BigNumber Div(BigNumber a, BigNumber b, bool flg)
		{
			BigNumber Ans = new BigNumber(0L);
            BigNumber c = (BigNumber)a.Clone();

			//割る数の上位２桁を取り出す
			int n = 0;
			// top holds the divisor's two highest groups, so 123456789 gives top = 12345 and bLow
			// = 1.
			int i = b.Groups.Count - 1;
			long top = 0L;
			for (; i >= 0 && n < 2; ++n)
			{
				top = top * GroupBase + b.Groups[i--];
			}
			int bLow = i + 1;

			// Whole multiples of b are taken from the remainder until it is smaller than |b|.
			while (CompareMagnitude(b, c, false) <= 0)
			{
				//割られる数の上位から、割る数の上位以上になるまで取り出す
                int cLen = c.Groups.Count;
				long j = 0L;
				// High groups of the remainder are collected until they reach top, and j / top
				// then estimates the next quotient piece.
				for (i = cLen - 1; i >= 0 && j < top; )
				{
					j = j * GroupBase + c.Groups[i--];
				}
				int cLow = i + 1;
				j /= top;
				BigNumber e;
				if (cLow > bLow)
				{
					// The estimate is shifted up by the difference in group position, four decimal
					// digits for each group.
					e = new BigNumber(j.ToString() + new string('0', (cLow - bLow) * 4));
				}
				else
					e = new BigNumber(j);
				BigNumber f;
				// The estimate may be too large, so it is lowered until e × b fits inside the
				// remainder.
				while (CompareMagnitude(c, f = e * b, false) < 0)
				{
					--e;
				}
				c = Subtract(c, f);
				Ans = AddMagnitudes(Ans, e);
			}

			BigNumber d = flg ? Ans : c;
			// The quotient takes the sign from the two operands' signs differing, the remainder
			// takes the dividend's sign, and a zero result is never negative.
			d.IsNegative = (flg ? !(a.IsNegative == b.IsNegative) : a.IsNegative) && d.Groups.Any(g => g != 0);
			return d;
		}
		#endregion

		#region 定数定義
		/// <summary>
		/// NumericError定数定義
		/// </summary>
		public enum NumericError
		{
			Overflow = 1,
		};
		/// <summary>
		/// エラー番号とメッセージ定義
		/// </summary>
		public class Defines
		{
			public static NumericErrMessage[] MessageList = {
				new NumericErrMessage(NumericError.Overflow,
				"Overflow"),	//オーバーフロー
			};
			public class NumericErrMessage
			{
				internal NumericError Code;
				internal string Message;
				internal NumericErrMessage(NumericError code, string message)
				{
					Code = code;
					Message = message;
				}
			};
		};
		#endregion

		#region エラークラス
		/// <summary>
		/// 数値エラークラス
		/// </summary>
		[Serializable]
		public class NumericException : System.ApplicationException
		{
			internal string m_Message;

			#region コンストラクタ
            public NumericException()
            {
            }
            public NumericException(string message)
            : base(message)
            {
			}
			public NumericException(string message, Exception innerException)
			{
			}
			protected NumericException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			{
			}
			/// <summary>
			/// The message comes from MessageList; a code with no entry becomes "Error = " followed
			/// by the enum name.
			/// </summary>
			public NumericException(NumericError cd)
			{
				int i;
				for (i = 0; i < Defines.MessageList.Length; ++i)
				{
					if (Defines.MessageList[i].Code == cd)	//指定エラーに対応する
						break;
				}
				if (i < Defines.MessageList.Length)
				{
					m_Message = Defines.MessageList[i].Message;	//エラーメッセージ
					return;
				}
				//指定エラー位対応でない場合は文字だけのメッセージを設定
				m_Message = "Error = " + cd.ToString();
			}
			#endregion

			#region プロパティ
			/// <summary>
			/// オブジェクトのメッセージを返す
			/// </summary>
			public override string Message
			{
				get
				{
					return m_Message;
				}
			}
			#endregion
		};
		#endregion
	}

}
