using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    /// <summary>
    /// Defines the <see cref="Integer" />
    /// </summary>
    internal class Integer
    {
        #region Enums

        /// <summary>
        /// Defines the NumericError
        /// </summary>
        public enum NumericError
        {
            Overflow = 1
        }

        #endregion

        #region Definitions

        /// <summary>
        /// Defines the <see cref="Defines" />
        /// </summary>
        public class Defines
        {
            #region Declarations

            /// <summary>
            /// Defines the MessageList
            /// </summary>
            public static NumericErrMessage[] MessageList = new NumericErrMessage[] { new NumericErrMessage(NumericError.Overflow, "Overflow") };

            #endregion
            #region Sub classes

            /// <summary>
            /// Defines the <see cref="NumericErrMessage" />
            /// </summary>
            public class NumericErrMessage
            {
                #region Constructors

                /// <summary>
                /// Initializes a new instance of the <see cref="NumericErrMessage"/> class.
                /// </summary>
                /// <param name="code">The code<see cref="NumericError"/></param>
                /// <param name="message">The message<see cref="string"/></param>
                internal NumericErrMessage(NumericError code, string message)
                {
                    cd = code;
                    Message = message;
                }

                #endregion

                #region Fields

                /// <summary>
                /// Defines the cd
                /// </summary>
                internal NumericError cd;

                /// <summary>
                /// Defines the Message
                /// </summary>
                internal string Message;

                #endregion
            }

            #endregion
        }

        #endregion

        #region Class
        #region Declarations

        /// <summary>
        /// Defines the m_Signed
        /// </summary>
        protected bool m_Signed = false;

        /// <summary>
        /// Defines the MaxDigits
        /// </summary>
        protected const int MaxDigits = 10000;

        /// <summary>
        /// Defines the m_Vals
        /// </summary>
        protected List<int> m_Vals = new List<int>();

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="Integer"/> class.
        /// </summary>
        public Integer()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Integer"/> class.
        /// </summary>
        /// <param name="val">The val<see cref="string"/></param>
        public Integer(string val)
        {
            SetValue(val);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Integer"/> class.
        /// </summary>
        /// <param name="val">The val<see cref="long"/></param>
        public Integer(long val)
        {
            // The value is stored as little-endian base-10000 limbs, so m_Vals[0] holds the lowest
            // four decimal digits; for example 123456789 becomes [6789, 2345, 1].
            m_Vals.Clear();
            m_Signed = val < 0;
            if (m_Signed)
            {
                // Negating long.MinValue leaves it negative, so the limbs would come out negative
                // for that one input.
                val = -val;
            }
            // A do-while is used so that zero still gets one limb, [0], rather than an empty list.
            do
            {
                m_Vals.Add((int)(val % MaxDigits));
                val /= MaxDigits;
            } while (val != 0);
        }

        #endregion

        #region Operator

        /// <summary>
        /// The Clone
        /// </summary>
        /// <returns>The <see cref="object"/></returns>
        public virtual object Clone()
        {
            return new Integer
            {
                m_Signed = m_Signed,
                m_Vals = new List<int>(m_Vals)
            };
        }

        /// <summary>
        /// The ToString
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public override string ToString()
        {
            string Ret = "";
            // An empty limb list is treated as zero; SetValue can produce this for a string with
            // no digits.
            if (m_Vals.Count == 0)
            {
                Ret = "0";
            }
            else
            {
                int i = 0;
                for (; i < m_Vals.Count - 1; i++)
                {
                    // Every limb except the most significant one is padded to four digits, so [5,
                    // 3] prints as "30005" and not "35".
                    Ret = m_Vals[i].ToString
                                       ("d4",
                                        System.Globalization.CultureInfo.CurrentCulture) +
                          Ret;
                }
                // The top limb is printed without padding, so no leading zeros appear.
                Ret = m_Vals[i].ToString(System.Globalization.CultureInfo.CurrentCulture) +
                    Ret;
            }
            if (m_Signed)
            {
                Ret = "-" + Ret;
            }
            return Ret;
        }

        /// <summary>
        /// The operator +
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator +(Integer a, string b)
        {
            return a + new Integer(b);
        }

        /// <summary>
        /// The operator +
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator +(Integer a, long b)
        {
            return a + new Integer(b);
        }

        /// <summary>
        /// The operator +
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator +(Integer a, Integer b)
        {
            // Mixed signs turn addition into a subtraction of magnitudes, and the larger magnitude
            // always goes first because Subtract expects its first argument to be at least as
            // large as its second.
            if (!a.m_Signed && b.m_Signed)
            {
                // Comp with flg false compares magnitudes only, ignoring sign.
                if (Comp(a, b, false) >= 0)
                {
                    return Subtract(a, b);
                }
                Integer tmp = Subtract(b, a);
                tmp.m_Signed = true;
                return tmp;
            }
            if (a.m_Signed && !b.m_Signed)
            {
                // In this branch a is negative, so a sum that is not below zero needs b's
                // magnitude to be at least a's.
                if (Comp(a, b, false) <= 0)
                {
                    return Subtract(b, a);
                }
                Integer tmp = Subtract(a, b);
                tmp.m_Signed = true;
                return tmp;
            }
            // With equal signs the magnitudes add and the result keeps the shared sign.
            Integer Ret = Add(a, b);
            Ret.m_Signed = a.m_Signed;
            return Ret;
        }

        /// <summary>
        /// The operator ++
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator ++(Integer a)
        {
            return a + new Integer(1);
        }

        /// <summary>
        /// The operator -
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator -(Integer a, string b)
        {
            return a - new Integer(b);
        }

        /// <summary>
        /// The operator -
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator -(Integer a, long b)
        {
            return a - new Integer(b);
        }

        /// <summary>
        /// The operator -
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator -(Integer a, Integer b)
        {
            Integer Ret;
            // Subtracting a positive from a negative adds the magnitudes and keeps the negative
            // sign; for example -5 - 3 gives -(5 + 3).
            if (a.m_Signed && !b.m_Signed)
            {
                Ret = Add(a, b);
                Ret.m_Signed = true;
                return Ret;
            }
            if (!a.m_Signed && b.m_Signed)
            {
                return Add(a, b);
            }
            // With equal signs the result is the magnitude difference; when b's magnitude is
            // larger the sign flips, so 3 - 5 gives -(5 - 3).
            int CompFlg = Comp(a, b, false);
            if (CompFlg == 0)
            {
                // A fresh zero is returned so the result is never a signed zero.
                return new Integer(0);
            }
            if (CompFlg < 0)
            {
                Ret = Subtract(b, a);
                Ret.m_Signed = !a.m_Signed;
            }
            else
            {
                Ret = Subtract(a, b);
                Ret.m_Signed = a.m_Signed;
            }
            return Ret;
        }

        /// <summary>
        /// The operator --
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator --(Integer a)
        {
            return a - new Integer(1);
        }

        /// <summary>
        /// The operator *
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator *(Integer a, string b)
        {
            return a * new Integer(b);
        }

        /// <summary>
        /// The operator *
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator *(Integer a, long b)
        {
            return a * new Integer(b);
        }

        /// <summary>
        /// The operator *
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator *(Integer a, Integer b)
        {
            int LenA = a.m_Vals.Count;
            int LenB = b.m_Vals.Count;
            int LenT = LenA + LenB;
            Integer Ret = new Integer();
            // A product of LenA and LenB limbs fits in LenA + LenB limbs, so the buffer is sized
            // up front and zero-filled for indexed accumulation.
            Ret.m_Vals = new List<int>(LenT);
            Ret.m_Vals.AddRange(Enumerable.Repeat(0, LenT));
            int j = 0;
            for (; j < LenB; j++)
            {
                for (int i = 0; i < LenA; i++)
                {
                    // Each limb is below 10000, so a single limb product stays below 10^8 and fits
                    // in an int.
                    int itmp = b.m_Vals[j] * a.m_Vals[i];
                    if (itmp < MaxDigits)
                    {
                        Ret.m_Vals[j + i] = Ret.m_Vals[j + i] + itmp;
                    }
                    else
                    {
                        // The high part of the product is carried into the next limb straight
                        // away; any limb that still reaches 10000 is normalised in the loop below.
                        Ret.m_Vals[j + i + 1] = Ret.m_Vals[j + i + 1] + itmp / MaxDigits;
                        Ret.m_Vals[j + i] = Ret.m_Vals[j + i] + itmp % MaxDigits;
                    }
                }
            }
            j = 0;
            // This pass carries overflow upward in one sweep from the lowest limb to the highest.
            for (; j < LenT; j++)
            {
                if (Ret.m_Vals[j] >= MaxDigits)
                {
                    Ret.m_Vals[j + 1] = Ret.m_Vals[j + 1] + Ret.m_Vals[j] / MaxDigits;
                    Ret.m_Vals[j] = Ret.m_Vals[j] % MaxDigits;
                }
            }
            j = LenT - 1;
            // Leading zero limbs are trimmed so Comp, which compares limb counts first, sees a
            // canonical length; a zero product keeps one zero limb.
            while (j > 0 && Ret.m_Vals[j] == 0)
            {
                j--;
                LenT--;
            }
            if (Ret.m_Vals.Count != LenT)
            {
                Ret.m_Vals.RemoveRange(LenT, Ret.m_Vals.Count - LenT);
            }
            // The sign is negative only when the operand signs differ and the product is not zero.
            Ret.m_Signed = (a.m_Signed == b.m_Signed ? false : true) && LenT > 0 && Ret.m_Vals[LenT - 1] != 0;
            return Ret;
        }

        /// <summary>
        /// The operator /
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator /(Integer a, string b)
        {
            return a / new Integer(b);
        }

        /// <summary>
        /// The operator /
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator /(Integer a, long b)
        {
            return a / new Integer(b);
        }

        /// <summary>
        /// The operator /
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator /(Integer a, Integer b)
        {
            return Divide(a, b, true);
        }

        /// <summary>
        /// The operator %
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator %(Integer a, string b)
        {
            return a % new Integer(b);
        }

        /// <summary>
        /// The operator %
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator %(Integer a, long b)
        {
            return a % new Integer(b);
        }

        /// <summary>
        /// The operator %
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static Integer operator %(Integer a, Integer b)
        {
            return Divide(a, b, false);
        }

        /// <summary>
        /// The operator !=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator !=(Integer a, string b)
        {
            return a != new Integer(b);
        }

        /// <summary>
        /// The operator !=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator !=(Integer a, long b)
        {
            return a != new Integer(b);
        }

        /// <summary>
        /// The operator !=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator !=(Integer a, Integer b)
        {
            return Comp(a, b, true) == 0 ? false : true;
        }

        /// <summary>
        /// The operator ==
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator ==(Integer a, string b)
        {
            return a == new Integer(b);
        }

        /// <summary>
        /// The operator ==
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator ==(Integer a, long b)
        {
            return a == new Integer(b);
        }

        /// <summary>
        /// The operator ==
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator ==(Integer a, Integer b)
        {
            return Comp(a, b, true) != 0 ? false : true;
        }

        /// <summary>
        /// The operator &gt;=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator >=(Integer a, string b)
        {
            return a >= new Integer(b);
        }

        /// <summary>
        /// The operator &gt;=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator >=(Integer a, long b)
        {
            return a >= new Integer(b);
        }

        /// <summary>
        /// The operator &gt;=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator >=(Integer a, Integer b)
        {
            return Comp(a, b, true) >= 0;
        }

        /// <summary>
        /// The operator &lt;=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator <=(Integer a, string b)
        {
            return a <= new Integer(b);
        }

        /// <summary>
        /// The operator &lt;=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator <=(Integer a, long b)
        {
            return a <= new Integer(b);
        }

        /// <summary>
        /// The operator &lt;=
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator <=(Integer a, Integer b)
        {
            return Comp(a, b, true) <= 0;
        }

        /// <summary>
        /// The operator &gt;
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator >(Integer a, string b)
        {
            return a > new Integer(b);
        }

        /// <summary>
        /// The operator &gt;
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator >(Integer a, long b)
        {
            return a > new Integer(b);
        }

        /// <summary>
        /// The operator &gt;
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator >(Integer a, Integer b)
        {
            return Comp(a, b, true) > 0;
        }

        /// <summary>
        /// The operator &lt;
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="string"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator <(Integer a, string b)
        {
            return a < new Integer(b);
        }

        /// <summary>
        /// The operator &lt;
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="long"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator <(Integer a, long b)
        {
            return a < new Integer(b);
        }

        /// <summary>
        /// The operator &lt;
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public static bool operator <(Integer a, Integer b)
        {
            return Comp(a, b, true) < 0;
        }

        /// <summary>
        /// The operator implicit Integer
        /// </summary>
        /// <param name="val">The val<see cref="long"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static implicit operator Integer(long val)
        {
            return new Integer(val);
        }

        /// <summary>
        /// The operator implicit Integer
        /// </summary>
        /// <param name="val">The val<see cref="string"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        public static implicit operator Integer(string val)
        {
            return new Integer(val);
        }

        /// <summary>
        /// The operator implicit string
        /// </summary>
        /// <param name="val">The val<see cref="Integer"/></param>
        /// <returns>The <see cref="string"/></returns>
        public static implicit operator string(Integer val)
        {
            return val.ToString();
        }

        /// <summary>
        /// The operator explicit long
        /// </summary>
        /// <param name="val">The val<see cref="Integer"/></param>
        /// <returns>The <see cref="long"/></returns>
        public static explicit operator long(Integer val)
        {
            long Ret = 0;
            // Limbs are folded from the most significant down: Ret = Ret * 10000 + limb.
            for (int i = val.m_Vals.Count - 1; i >= 0; i--)
            {
                long over = Ret;
                Ret *= MaxDigits;
                // Multiplication overflow is detected when dividing back no longer gives the
                // previous value.
                if (over != (Ret / MaxDigits))
                {
                    throw new NumericException(NumericError.Overflow);
                }
                Ret += val.m_Vals[i];
                // A wrap past long.MaxValue during the addition shows up as a negative total.
                if (Ret < 0)
                {
                    throw new NumericException(NumericError.Overflow);
                }
            }
            if (val.m_Signed)
            {
                Ret = -Ret;
            }
            return Ret;
        }

        /// <summary>
        /// The Equals
        /// </summary>
        /// <param name="obj">The obj<see cref="object"/></param>
        /// <returns>The <see cref="bool"/></returns>
        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        /// <summary>
        /// The GetHashCode
        /// </summary>
        /// <returns>The <see cref="int"/></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// The SetValue
        /// </summary>
        /// <param name="val">The val<see cref="string"/></param>
        protected void SetValue(string val)
        {
            m_Vals.Clear();
            int len = val.Length;
            int max = MaxDigits / 10;
            if (len > 0)
            {
                // A leading '-' sets the sign, and the leading zeros after it are skipped so they
                // never create extra limbs.
                int i = val[0] == '-' ? 1 : 0;
                if (i == 1) m_Signed = true;
                for (; i < len && val[i] == '0'; i++)
                {
                }
                int j = val.Length - 1;
                int itmp = 0;
                int d = 1;
                // Digits are read from the right end, and every four digits close one limb; max is
                // 1000, so a fifth digit starts a new limb.
                for (; j >= i; j--)
                {
                    char c = val[j];
                    if (c >= '0' && c <= '9')
                    {
                        if (d > max)
                        {
                            m_Vals.Add(itmp);
                            d = 1;
                            itmp = 0;
                        }
                        itmp += ((int)c - (int)'0') * d;
                        d *= 10;
                        continue;
                    }
                    // Any non-digit character throws away every limb collected so far, so only the
                    // digits to the right of the last non-digit are kept.
                    m_Vals.Clear();
                    d = 1;
                    itmp = 0;
                }
                // The final, possibly partial, limb is always added, so "0" or "-" yields [0].
                m_Vals.Add(itmp);
            }
        }

        #endregion

        #region Static Methods

        /// <summary>
        /// The Comp
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <param name="flg">The flg<see cref="bool"/></param>
        /// <returns>The <see cref="int"/></returns>
        protected static int Comp(Integer a, Integer b, bool flg)
        {
            bool Ret = false;
            // With flg true the signs decide the order first; when both signs are negative, a
            // larger magnitude means a smaller value, so every magnitude result is inverted.
            if (flg)
            {
                Ret = a.m_Signed;
                if (a.m_Signed && !b.m_Signed)
                {
                    return -1;
                }
                if (!a.m_Signed && b.m_Signed)
                {
                    return 1;
                }
            }
            int ln = a.m_Vals.Count;
            int lt = b.m_Vals.Count;
            // A limb count is only a valid measure of size when no leading zero limbs are present.
            if (ln > lt)
            {
                if (!Ret)
                {
                    return 1;
                }
                return -1;
            }
            if (ln < lt)
            {
                if (!Ret)
                {
                    return -1;
                }
                return 1;
            }
            for (int i = ln - 1; i >= 0; i--)
            {
                if (a.m_Vals[i] > b.m_Vals[i])
                {
                    if (!Ret)
                    {
                        return 1;
                    }
                    return -1;
                }
                if (a.m_Vals[i] < b.m_Vals[i])
                {
                    if (!Ret)
                    {
                        return -1;
                    }
                    return 1;
                }
            }
            return 0;
        }

        /// <summary>
        /// The Add
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        protected static Integer Add(Integer a, Integer b)
        {
            int i = 0;
            int C = 0;
            int n = a.m_Vals.Count;
            int N = b.m_Vals.Count;
            Integer Ret = new Integer();
            int k;
            // The loop keeps running while either operand has limbs or a carry is still pending,
            // so 9999 + 1 gives [0, 1].
            for (k = 0; k < n || (k < N || C != 0); k++)
            {
                i = C;
                C = 0;
                if (k < n)
                {
                    i += a.m_Vals[k];
                }
                if (k < N)
                {
                    i += b.m_Vals[k];
                }
                if (i >= MaxDigits)
                {
                    C = i / MaxDigits;
                    i %= MaxDigits;
                }
                Ret.m_Vals.Add(i);
            }
            return Ret;
        }

        /// <summary>
        /// The Subtract
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        private static Integer Subtract(Integer a, Integer b)
        {
            // The caller must ensure that the magnitude of a is at least the magnitude of b;
            // otherwise the borrow runs past the top limb.
            Integer Ret = (Integer)a.Clone();
            int i;
            int n = a.m_Vals.Count;
            int N = b.m_Vals.Count;
            i = 0;
            for (; i < n || i < N; i++)
            {
                // A limb already driven negative by an earlier borrow is reset to 9999, and the
                // borrow moves up one more limb.
                if (Ret.m_Vals[i] < 0)
                {
                    Ret.m_Vals[i] = MaxDigits - 1;
                    Ret.m_Vals[i + 1] = Ret.m_Vals[i + 1] - 1;
                }
                if (i >= N)
                {
                    continue;
                }
                if (Ret.m_Vals[i] < b.m_Vals[i])
                {
                    Ret.m_Vals[i + 1] = Ret.m_Vals[i + 1] - 1;
                    Ret.m_Vals[i] = Ret.m_Vals[i] + MaxDigits;
                }
                Ret.m_Vals[i] = Ret.m_Vals[i] - b.m_Vals[i];
            }
            i = n - 1;
            // Zero limbs at the top are trimmed; a zero result keeps one zero limb.
            while (i > 0 && Ret.m_Vals[i] == 0)
            {
                i--;
                n--;
            }
            if (Ret.m_Vals.Count != n)
            {
                Ret.m_Vals.RemoveRange(n, Ret.m_Vals.Count - n);
            }
            return Ret;
        }

        /// <summary>
        /// The Divide
        /// </summary>
        /// <param name="a">The a<see cref="Integer"/></param>
        /// <param name="b">The b<see cref="Integer"/></param>
        /// <param name="flg">The flg<see cref="bool"/></param>
        /// <returns>The <see cref="Integer"/></returns>
        private static Integer Divide(Integer a, Integer b, bool flg)
        {
            Integer Ret = new Integer(0);
            Integer tmp = (Integer)a.Clone();
            int cnt = b.m_Vals.Count;
            int i = cnt - 1;
            int count = 0;
            long lngbuff = 0,
                lngb = 0;
            // The divisor's top two limbs, up to eight digits, are gathered into a long to
            // estimate each quotient chunk.
            for (; i >= 0 && count < 2; count++)
            {
                lngb = lngb * MaxDigits + ((long)b.m_Vals[i]);
                i--;
            }
            // restB counts the divisor's remaining lower limbs that the estimate leaves out.
            int restB = i + 1;
            while (Comp(b, tmp, false) <= 0)
            {
                int r = tmp.m_Vals.Count;
                count = 0;
                i = r - 1;
                lngbuff = 0;
                // Limbs are taken from the remainder's top until the value reaches the divisor
                // estimate.
                while (i >= 0 && lngbuff < lngb)
                {
                    lngbuff *= MaxDigits;
                    lngbuff += ((long)tmp.m_Vals[i]);
                    i--;
                    count++;
                }
                int l = i + 1;
                lngbuff /= lngb;
                Integer I;
                if (l > restB)
                {
                    // The estimated quotient chunk is shifted into place with four zero decimal
                    // digits per limb of offset.
                    I = new Integer(lngbuff.ToString() + new string('0', (l - restB) * 4));
                }
                else
                {
                    I = new Integer(lngbuff);
                }
                // An estimate that is too large is decremented until the product fits within the
                // remainder.
                while (Comp(tmp, (I * b), false) < 0)
                {
                    I--;
                }
                tmp = Subtract(tmp, (I * b));
                Ret = Add(Ret, I);
            }
            // The same routine serves both / and %; the flag selects the quotient or the
            // remainder.
            Ret = flg ? Ret : tmp;
            Ret.m_Signed = (flg ? a.m_Signed != b.m_Signed : a.m_Signed) && Comp(Ret, new Integer(0), false) != 0;

            return Ret;
        }

        #endregion
        #endregion

        #region Classes

        /// <summary>
        /// Defines the <see cref="NumericException" />
        /// </summary>
        [Serializable()]
        public class NumericException : ApplicationException
        {
            #region Constructors

            /// <summary>
            /// Initializes a new instance of the <see cref="NumericException"/> class.
            /// </summary>
            public NumericException()
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="NumericException"/> class.
            /// </summary>
            /// <param name="message">The message<see cref="string"/></param>
            public NumericException(string message) : base(message)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="NumericException"/> class.
            /// </summary>
            /// <param name="message">The message<see cref="string"/></param>
            /// <param name="innerException">The innerException<see cref="Exception"/></param>
            public NumericException(string message, Exception innerException)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="NumericException"/> class.
            /// </summary>
            /// <param name="info">The info<see cref="SerializationInfo"/></param>
            /// <param name="context">The context<see cref="StreamingContext"/></param>
            protected NumericException(SerializationInfo info, StreamingContext context)
            {
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="NumericException"/> class.
            /// </summary>
            /// <param name="cd">The cd<see cref="NumericError"/></param>
            public NumericException(NumericError cd)
            {
                int i = 0;
                for (; i < Defines.MessageList.Length; i++)
                {
                    if (Defines.MessageList[i].cd == cd)
                    {
                        break;
                    }
                }
                // A code with no entry in MessageList falls back to a message built from the enum
                // name.
                if (i < Defines.MessageList.Length)
                {
                    m_Message = Defines.MessageList[i].Message;
                    return;
                }
                m_Message = "Error = " + cd.ToString();
            }

            #endregion

            #region Fields

            /// <summary>
            /// Defines the m_Message
            /// </summary>
            internal string m_Message;

            #endregion

            #region Properties

            public override string Message => m_Message;

            #endregion
        }
        #endregion
    }
}
