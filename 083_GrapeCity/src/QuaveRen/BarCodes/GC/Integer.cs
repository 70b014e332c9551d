using System;
using System.Collections;
using System.Globalization;
using System.Runtime.Serialization;

namespace GrapeCity.QuaveRen.BarCodes.GC
{
    /// <summary>
    /// Sign-magnitude whole number. The magnitude is a list of base-10000 limbs, least significant
    /// first, and the sign is a separate flag, so 123456789 is stored as [6789, 2345, 1]. Comp
    /// decides by limb count first, so every operation that can shrink a value trims its high zero
    /// limbs.
    /// </summary>
    internal class Integer
    {
        /// <summary>
        /// Limb base: each limb holds four decimal digits, 0 to 9999. ToString pads with "d4" and
        /// SetValue closes a limb after weight 1000, so both must change together with this value.
        /// </summary>
        protected const int MaxDigits = 10000;

        protected bool m_Signed;
        /// <summary>
        /// An empty list prints as "0". SetValue leaves it empty for an empty string.
        /// </summary>
        protected ArrayList m_Vals = new ArrayList();

        /// <summary>
        ///  Class constructor
        /// </summary>
        public Integer()
        {

        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="val"></param>
        public Integer(string val)
        {
            SetValue(val);
        }

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="val"></param>
        public Integer(long val)
        {
            m_Vals.Clear();
            m_Signed = val < 0;
            if (m_Signed)
            {
                val = -val;
            }

            // A do-while is used so that zero still gets one limb, [0].
            do
            {
                m_Vals.Add((int)(val % MaxDigits));
                val /= MaxDigits;
            } while (val != 0);
        }

        /// <summary>
        /// Clone instance
        /// </summary>
        /// <returns></returns>
        public virtual object Clone()
        {
            Integer n = new Integer();
            n.m_Signed = m_Signed;
            // The list is copied so limb changes on the clone leave this instance untouched.
            // Subtract and Divide rely on this.
            n.m_Vals = (ArrayList)m_Vals.Clone();
            return n;
        }

        /// <summary>
        /// Convert to string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            var val = "";
            if (m_Vals.Count == 0)
            {
                val = "0";
            }
            else
            {
                int i;
                // Every limb below the top one is zero-padded to four digits. The top limb is not,
                // so no leading zeros appear: limbs [6789, 45, 1] give "100456789".
                for (i = 0; i < m_Vals.Count - 1; i++)
                {
                    val = ((int)m_Vals[i]).ToString("d4", CultureInfo.CurrentCulture) + val;
                }

                val = ((int)m_Vals[i]).ToString(CultureInfo.CurrentCulture) + val;
            }

            if (m_Signed)
            {
                val = "-" + val;
            }

            return val;
        }


        // operators

        /// <summary>
        /// Addition operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator +(Integer a, string b)
        {
            return a + new Integer(b);
        }

        /// <summary>
        /// Addition operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator +(Integer a, long b)
        {
            return a + new Integer(b);
        }

        /// <summary>
        /// Addition operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator +(Integer a, Integer b)
        {
            Integer val;
            // Mixed signs become a subtraction of magnitudes, and Comp with false ignores signs.
            // The larger magnitude is always passed first, since Subtract requires it, and its
            // sign decides the result's. For 3 + (-5), |3| < |5|, so 5 - 3 = 2 is marked negative.
            if (!a.m_Signed && b.m_Signed)
            {
                if (Comp(a, b, false) >= 0)
                {
                    return Subtract(a, b);
                }

                val = Subtract(b, a);
                val.m_Signed = true;
                return val;
            }

            if (a.m_Signed && !b.m_Signed)
            {
                if (Comp(a, b, false) <= 0)
                {
                    return Subtract(b, a);
                }

                val = Subtract(a, b);
                val.m_Signed = true;
                return val;
            }

            // Equal signs: the magnitudes add and the result takes the common sign. Add always
            // returns an unsigned value, so the sign must be set here.
            val = Add(a, b);
            val.m_Signed = a.m_Signed;
            return val;
        }

        /// <summary>
        /// Addition operator (+1)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static Integer operator ++(Integer a)
        {
            // Returns a new object. The operand keeps its value and only the variable is
            // reassigned.
            return a + new Integer(1);
        }

        /// <summary>
        /// Subtraction operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator -(Integer a, string b)
        {
            return a - new Integer(b);
        }

        /// <summary>
        /// Subtraction operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator -(Integer a, long b)
        {
            return a - new Integer(b);
        }

        /// <summary>
        /// Subtraction operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator -(Integer a, Integer b)
        {
            // Opposite signs add magnitudes: -3 - 5 = -(3 + 5), and 3 - (-5) = 3 + 5.
            if (a.m_Signed && !b.m_Signed)
            {
                var val = Add(a, b);
                val.m_Signed = true;
                return val;
            }

            if (!a.m_Signed && b.m_Signed)
            {
                return Add(a, b);
            }

            var i = Comp(a, b, false);
            // Equal values give a fresh zero rather than a possibly negative empty result.
            if (i == 0)
            {
                return new Integer(0);
            }

            Integer n;
            // Same signs: the smaller magnitude is subtracted from the larger. When b is larger,
            // the sign flips from a's: 3 - 5 = -2, and -3 - (-5) = 2.
            if (i < 0)
            {
                n = Subtract(b, a);
                n.m_Signed = !a.m_Signed;
            }
            else
            {
                n = Subtract(a, b);
                n.m_Signed = a.m_Signed;
            }

            return n;
        }

        /// <summary>
        /// Subtraction operator (-1)
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public static Integer operator --(Integer a)
        {
            return a - new Integer(1);
        }

        /// <summary>
        /// Multiplication operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator *(Integer a, string b)
        {
            return a * new Integer(b);
        }

        /// <summary>
        /// Multiplication operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator *(Integer a, long b)
        {
            return a * new Integer(b);
        }

        /// <summary>
        /// Multiplication operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator *(Integer a, Integer b)
        {
            Integer n;
            var a_size = a.m_Vals.Count;
            var b_size = b.m_Vals.Count;
            var size = a_size + b_size;
            var val = n = new Integer();

            // The product has at most a_size + b_size limbs, so that many zeros are preallocated.
            n.m_Vals = ArrayList.Repeat(0, size);

            for (var i = 0; i < b_size; i++)
            {
                for (var j = 0; j < a_size; j++)
                {
                    // Each limb product is below 10^8 and fits in an int. Partial sums are left
                    // uncarried here and normalised by the pass below.
                    var tmp = (int)b.m_Vals[i] * (int)a.m_Vals[j];
                    if (tmp < MaxDigits)
                    {
                        val.m_Vals[i + j] = (int)val.m_Vals[i + j] + tmp;
                    }
                    else
                    {
                        val.m_Vals[i + j + 1] = (int)val.m_Vals[i + j + 1] + (tmp / MaxDigits);
                        val.m_Vals[i + j] = (int)val.m_Vals[i + j] + (tmp % MaxDigits);
                    }
                }
            }

            // Carry pass from the low end up. Afterwards each limb is below MaxDigits.
            for (var i = 0; i < size; i++)
            {
                if ((int)val.m_Vals[i] >= MaxDigits)
                {
                    val.m_Vals[i + 1] = (int)val.m_Vals[i + 1] + ((int)val.m_Vals[i] / MaxDigits);
                    val.m_Vals[i] = (int)val.m_Vals[i] % MaxDigits;
                }
            }

            {
                // High zero limbs are dropped so Comp can compare by length. A zero product keeps
                // one zero limb.
                var i = size - 1;
                while (i > 0 && (int)val.m_Vals[i] == 0)
                {
                    size--; i--;
                }
                if (val.m_Vals.Count != size)
                {
                    val.m_Vals.RemoveRange(size, val.m_Vals.Count - size);
                }
            }

            {
                // The result is negative exactly when the operand signs differ and it is not zero.
                val.m_Signed = !(a.m_Signed == b.m_Signed) && size > 0 && (int)val.m_Vals[size - 1] != 0;
            }

            return val;
        }

        /// <summary>
        /// Division operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator /(Integer a, string b)
        {
            return a / new Integer(b);
        }

        /// <summary>
        /// Division operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator /(Integer a, long b)
        {
            return a / new Integer(b);
        }

        /// <summary>
        /// Division operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator /(Integer a, Integer b)
        {
            return Divide(a, b, true);
        }

        /// <summary>
        /// Remainder operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator %(Integer a, string b)
        {
            return a % new Integer(b);
        }

        /// <summary>
        /// Remainder operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator %(Integer a, long b)
        {
            return a % new Integer(b);
        }

        /// <summary>
        /// Remainder operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static Integer operator %(Integer a, Integer b)
        {
            return Divide(a, b, false);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(Integer a, string b)
        {
            return a != new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(Integer a, long b)
        {
            return a != new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator !=(Integer a, Integer b)
        {
            return !(Comp(a, b, true) == 0);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(Integer a, string b)
        {
            return a == new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(Integer a, long b)
        {
            return a == new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator ==(Integer a, Integer b)
        {
            return Comp(a, b, true) == 0;
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(Integer a, string b)
        {
            return a >= new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(Integer a, long b)
        {
            return a >= new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >=(Integer a, Integer b)
        {
            return Comp(a, b, true) >= 0;
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(Integer a, string b)
        {
            return a <= new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(Integer a, long b)
        {
            return a <= new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <=(Integer a, Integer b)
        {
            return Comp(a, b, true) <= 0;
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(Integer a, string b)
        {
            return a > new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(Integer a, long b)
        {
            return a > new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator >(Integer a, Integer b)
        {
            return Comp(a, b, true) > 0;
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(Integer a, string b)
        {
            return a < new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(Integer a, long b)
        {
            return a < new Integer(b);
        }

        /// <summary>
        /// Comparison operator
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        /// <returns></returns>
        public static bool operator <(Integer a, Integer b)
        {
            return Comp(a, b, true) < 0;
        }


        /// <summary>
        /// Implicit type conversion operator
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static implicit operator Integer(long val)
        {
            return new Integer(val);
        }

        /// <summary>
        /// Implicit type conversion operator
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static implicit operator Integer(string val)
        {
            return new Integer(val);
        }

        /// <summary>
        /// Implicit type conversion operator
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static implicit operator string(Integer val)
        {
            return val.ToString();
        }

        /// <summary>
        /// Explicit type conversion operator
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public static explicit operator long(Integer val)
        {
            // The value is rebuilt from the top limb down, as n = n * 10000 + limb. Dividing back
            // after the multiply, and then checking for a negative sum, catches wrap-around;
            // either case throws NumericException with Overflow. The sign is applied last, so the
            // magnitude must fit in a positive long.
            long n = 0;
            long o;

            for (var i = val.m_Vals.Count - 1; i >= 0; i--)
            {
                o = n;
                n *= MaxDigits;
                if (o != n / MaxDigits)
                {
                    throw new NumericException(NumericError.Overflow);
                }
                n += (int)val.m_Vals[i];
                if (n < 0)
                {
                    throw new NumericException(NumericError.Overflow);
                }
            }
            if (val.m_Signed)
            {
                n = -n;
            }

            return n;
        }
        /// <summary> See 
        /// <see cref="Object.Equals(Object)"/>
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Equals and GetHashCode stay reference-based, while == compares values. Two equal
            // values are therefore distinct keys in a hash-based collection.
            return base.Equals(obj);
        }
        /// <summary> See 
        /// <see cref="Object.GetHashCode"/>
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Sets the value from its decimal string form
        /// </summary>
        /// <param name="val"></param>
        protected void SetValue(string val)
        {
            // Only a leading '-' is read as a sign, and m_Signed is never cleared here. Leading
            // zeros are skipped, so "000" yields a single zero limb and "" yields no limbs.
            m_Vals.Clear();
            var length = val.Length;
            var limit = 1000;
            if (length > 0)
            {
                var start = val[0] == '-' ? 1 : 0;
                if (start == 1)
                {
                    m_Signed = true;
                }

                while (start < length && val[start] == '0')
                {
                    start++;
                }

                var part = 0;
                var factor = 1;
                // Digits are read right to left, four per limb. The factor runs 1, 10, 100, 1000,
                // and once it passes limit the limb is stored. "123456789" gives [6789, 2345, 1].
                for (var i = val.Length - 1; i >= start; i--)
                {
                    var c = val[i];
                    if (c >= '0' && c <= '9')
                    {
                        if (factor > limit)
                        {
                            m_Vals.Add(part);
                            factor = 1;
                            part = 0;
                        }
                        part += (c - 48) * factor;
                        factor *= 10;
                    }
                    else
                    {
                        // A non-digit discards everything collected to its right and starts over.
                        // Only digits left of the leftmost non-digit count, so "12a34" reads as
                        // 12.
                        m_Vals.Clear();
                        factor = 1;
                        part = 0;
                    }
                }
                // The last partial limb is always added, even when it is zero, so zero keeps one
                // limb.
                m_Vals.Add(part);
            }
        }

        #region define
        /// <summary>
        /// Numeric error defines
        /// </summary>
        public enum NumericError
        {
            /// <summary>Overflow</summary>
            Overflow = 1
        };

        public class Defines
        {
            /// <summary>
            /// Error messages
            /// </summary>
            public class NumericErrMessage
            {
                internal NumericError cd;
                internal string Message;
                internal NumericErrMessage(NumericError code, string message)
                {
                    cd = code;
                    Message = message;
                }
            }
            /// <summary>
            /// Message strings. 
            /// Change message if needed.
            /// </summary>
            public static NumericErrMessage[] MessageList =
        {
            new NumericErrMessage(NumericError.Overflow, "Overflow"),
        };
        }
        #endregion

        #region Exception
        /// <summary>
        /// Exceptions on operation with <see cref="Integer"/> type.
        /// </summary>
        [Serializable()]
        public class NumericException : ApplicationException
        {
            internal string m_Message;

            /// <summary>
            /// Class constructor.
            /// </summary>
            public NumericException() { }

            /// <summary>
            /// Class constructor.
            /// </summary>
            /// <param name="message"></param>
            public NumericException(string message)
                : base(message)
            { }

            /// <summary>
            /// Class constructor.
            /// </summary>
            /// <param name="message"></param>
            /// <param name="innerException"></param>
            public NumericException(string message, Exception innerException)
            {
            }

            /// <summary>
            /// Class constructor for serialization
            /// </summary>
            /// <param name="info"></param>
            /// <param name="context"></param>
            protected NumericException(SerializationInfo info, StreamingContext context)
            {
            }

            /// <summary>
            /// Class constructor.
            /// <para>m_Message is set given <c>NumericError</c></para>
            /// </summary>
            /// <param name="cd"></param>
            public NumericException(NumericError cd)
            {
                // The message is looked up by code in Defines.MessageList. A code missing from the
                // table falls back to "Error = " plus the code's name.
                var i = 0;
                for (; i < Defines.MessageList.Length; i++)
                {
                    if (Defines.MessageList[i].cd == cd)
                    {
                        break;
                    }
                }

                if (i < Defines.MessageList.Length)
                {
                    m_Message = Defines.MessageList[i].Message;
                }
                else
                {
                    m_Message = "Error = " + cd;
                }
            }

            /// <summary> See 
            /// <see cref="Exception.Message"/>
            /// <para>m_Message contains error messages.</para>
            /// </summary>
            public override string Message
            {
                get { return m_Message; }
            }
        }
        #endregion

        #region Private Static Functions

        /// <summary>
        /// Returns -1, 0 or 1. With flg true it compares signed values; with false it compares
        /// magnitudes only. When both values are negative the larger magnitude is the smaller
        /// value, so the results flip. Limb count decides before any limb does, which holds only
        /// when there are no high zero limbs.
        /// </summary>
        protected static int Comp(Integer a, Integer b, bool flg)
        {
            bool sign = false;
            if (flg)
            {
                sign = a.m_Signed;
                if (a.m_Signed && !b.m_Signed)
                {
                    return -1;
                }

                if (!a.m_Signed && b.m_Signed)
                {
                    return 1;
                }
            }

            var a_size = a.m_Vals.Count;
            var b_size = b.m_Vals.Count;

            if (a_size > b_size)
            {
                return sign ? -1 : 1;
            }

            if (a_size < b_size)
            {
                return sign ? 1 : -1;
            }

            for (var i = a_size - 1; i >= 0; i--)
            {
                if ((int)a.m_Vals[i] > (int)b.m_Vals[i])
                {
                    return sign ? -1 : 1;
                }

                if ((int)a.m_Vals[i] < (int)b.m_Vals[i])
                {
                    return sign ? 1 : -1;
                }
            }
            return 0;
        }

        /// <summary>
        /// Adds magnitudes and returns an unsigned result. The loop runs on while a carry remains,
        /// so [9999] + [1] grows to [0, 1].
        /// </summary>
        protected static Integer Add(Integer a, Integer b)
        {
            int i, tmp;
            var overflow = 0;
            var a_size = a.m_Vals.Count;
            var b_size = b.m_Vals.Count;

            var val = new Integer();

            for (i = 0; i < a_size || i < b_size || overflow != 0; i++)
            {
                tmp = overflow;
                overflow = 0;
                if (i < a_size)
                {
                    tmp += (int)a.m_Vals[i];
                }

                if (i < b_size)
                {
                    tmp += (int)b.m_Vals[i];
                }

                if (tmp >= MaxDigits)
                {
                    overflow = tmp / MaxDigits;
                    tmp %= MaxDigits;
                }
                val.m_Vals.Add(tmp);
            }
            return val;
        }

        /// <summary>
        /// Subtracts magnitude b from magnitude a and requires |a| &gt;= |b|. The result keeps a's
        /// sign from the clone. For 10000 - 1, [0, 1] minus [1] borrows to give [9999, 0], trimmed
        /// to [9999].
        /// </summary>
        private static Integer Subtract(Integer a, Integer b)
        {
            int i;
            var val = (Integer)a.Clone();
            var a_size = a.m_Vals.Count;
            var b_size = b.m_Vals.Count;

            for (i = 0; i < a_size || i < b_size; i++)
            {
                // A limb driven to -1 by an earlier borrow becomes 9999 and passes the borrow
                // upward. So [0, 0, 1] minus [1] gives [9999, 9999].
                if ((int)val.m_Vals[i] < 0)
                {
                    val.m_Vals[i] = MaxDigits - 1;
                    val.m_Vals[i + 1] = (int)val.m_Vals[i + 1] - 1;
                }

                if (i < b_size)
                {
                    if ((int)val.m_Vals[i] < (int)b.m_Vals[i])
                    {
                        val.m_Vals[i + 1] = (int)val.m_Vals[i + 1] - 1;
                        val.m_Vals[i] = (int)val.m_Vals[i] + MaxDigits;
                    }

                    val.m_Vals[i] = (int)val.m_Vals[i] - (int)b.m_Vals[i];
                }
            }

            // High zero limbs are trimmed. Equal magnitudes leave a single zero limb.
            i = a_size - 1;
            while (i > 0 && (int)val.m_Vals[i] == 0)
            {
                a_size--; i--;
            }
            if (val.m_Vals.Count != a_size)
            {
                val.m_Vals.RemoveRange(a_size, val.m_Vals.Count - a_size);
            }

            return val;
        }

        /// <summary>
        /// Long division that returns the quotient when flg is true and the remainder otherwise. d
        /// holds the divisor's top one or two limbs, and tmp2 counts the limbs below them.
        /// </summary>
        private static Integer Divide(Integer a, Integer b, bool flg)
        {
            int a_size, b_size;
            int i, j;
            long tmp = 0, d;
            int k;
            var tmp2 = 0;
            Integer result = new Integer(0);
            Integer a1 = (Integer)a.Clone();
            Integer val, n;

            b_size = b.m_Vals.Count;

            {
                j = 0; i = b_size - 1;
                d = 0;
                for (; i >= 0 && j < 2; j++)
                {
                    d = d * MaxDigits + (int)b.m_Vals[i--];
                }

                tmp2 = i + 1;
            }

            // Each round takes the remainder's leading limbs until they reach d and divides to
            // estimate a quotient part. The estimate is then shifted up by k - tmp2 limbs by
            // appending four zeros per limb to its decimal form. For 123456789 / 1000: d = 1000
            // and tmp2 = 0. Round one reads 12345 with k = 1, giving 12 shifted to 120000 and
            // leaving 3456789. Round two gives 3456 and leaves 789. The quotient is 123456 and the
            // remainder 789.
            while (Comp(b, a1, false) <= 0)
            {
                a_size = a1.m_Vals.Count;
                j = 0;
                i = a_size - 1;
                tmp = 0;

                for (; i >= 0 && tmp < d; j++)
                {
                    tmp = tmp * MaxDigits + (int)a1.m_Vals[i--];
                }

                k = i + 1;
                tmp /= d;
                if (k > tmp2)
                {
                    val = new Integer(tmp + new string('0', (k - tmp2) * 4));
                }
                else
                {
                    val = new Integer(tmp);
                }

                // An estimate that is too high is lowered until val * b fits in the remainder. One
                // that is too low is made up by further rounds, since the outer loop runs while b
                // <= remainder.
                while (Comp(a1, n = val * b, false) < 0)
                {
                    --val;
                }

                a1 = Subtract(a1, n);
                // Add yields an unsigned sum; the sign is set once after the loop.
                result = Add(result, val);
            }
            val = flg ? result : a1;
            val.m_Signed = (flg ? !(a.m_Signed == b.m_Signed) : a.m_Signed) && Comp(val, new Integer(0), false) != 0;
            return val;
        }

        #endregion
    }
}
