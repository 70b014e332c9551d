using System;

namespace Valtatia.FormulaEval
{
    /// <summary>
    /// Efficient math operator executor
    /// </summary>
    internal abstract class MathExecutor
    {
        /// <summary>
        /// Private constructor on an abstract class means no instance can ever exist; all members
        /// are static.
        /// </summary>
        private MathExecutor()
        {
        }

        #region  Executor Methods 

        /// <summary>
        /// Performs an addition operation on the two passed objects
        /// </summary>
        /// <param name="objLeft"></param>
        /// <param name="objRight"></param>
        public static object Add(object objLeft, object objRight)
        {
            // Verify passed parameters
            VerifyOperands("addition", objLeft, objRight);

            // Check for date/time combinations first
            if (objLeft.GetType() == typeof(DateTime) && objRight.GetType() == typeof(TimeSpan))
            {
                // First param is date, so add the number to the representative number of
                // days and return the date
                return (DateTime)objLeft + (TimeSpan)objRight;
            }
            else if (objLeft.GetType() == typeof(TimeSpan) && objRight.GetType() == typeof(DateTime))
            {
                // Second param is date, so add the number to the representative number of
                // days and return the date
                return (DateTime)objRight + (TimeSpan)objLeft;
            }
            else if (objLeft.GetType() == typeof(TimeSpan) && objRight.GetType() == typeof(TimeSpan))
            {
                // Add the number of days that each time span is representative of and
                // return the end time
                return (TimeSpan)objLeft + (TimeSpan)objRight;
            }

            // If either operand is a string, concatenate both operands as strings;
            // otherwise determine common data type between the two operands
            Type opToDataType;
            // Any string operand turns + into concatenation, e.g. "a" + 1 gives "a1" and 1 + "a"
            // gives "1a".
            if (objLeft.GetType() == typeof(string) | objRight.GetType() == typeof(string))
            {
                opToDataType = typeof(string);
            }
            else
            {
                // Determine common data type between the two operands
                opToDataType = DataConverter.GetOperandConversion("+", objLeft.GetType(), objRight.GetType());
            }

            // Convert both operands to common data type
            object rconvOpLeft = DataConverter.ConvertParamDataType(objLeft, opToDataType);
            // Both sides are converted to the common type, so each cast in the switch below
            // matches its boxed type exactly.
            object rconvOpRight = DataConverter.ConvertParamDataType(objRight, opToDataType);

            // Add the values
            switch (opToDataType.FullName)
            {
                // The switch compares type full names, so only the listed types are supported; any
                // other common type falls to the default error.
                case var @case when @case == typeof(string).FullName:
                    {
                        return (string)rconvOpLeft + Convert.ToString(rconvOpRight);
                    }

                case var case1 when case1 == typeof(decimal).FullName:
                    {
                        return decimal.Add((decimal)rconvOpLeft, (decimal)rconvOpRight);
                    }

                case var case2 when case2 == typeof(float).FullName:
                    {
                        return (float)rconvOpLeft + (float)rconvOpRight;
                    }

                case var case3 when case3 == typeof(byte).FullName:
                    {
                        // byte and short arithmetic promotes to int, so the narrowing cast is
                        // checked: 200 + 100 throws OverflowException instead of wrapping to 44.
                        return checked((byte)((byte)rconvOpLeft + (byte)rconvOpRight));
                    }

                case var case4 when case4 == typeof(short).FullName:
                    {
                        return checked((short)((short)rconvOpLeft + (short)rconvOpRight));
                    }

                case var case5 when case5 == typeof(int).FullName:
                    {
                        // Overflow throws instead of wrapping, e.g. int.MaxValue + 1 raises
                        // OverflowException.
                        return checked((int)rconvOpLeft + (int)rconvOpRight);
                    }

                case var case6 when case6 == typeof(long).FullName:
                    {
                        return checked((long)rconvOpLeft + (long)rconvOpRight);
                    }

                case var case7 when case7 == typeof(double).FullName:
                    {
                        return (double)rconvOpLeft + (double)rconvOpRight;
                    }

                default:
                    {
                        // The message names the original operand types, not the converted common
                        // type.
                        throw new InvalidCastException(string.Format("Operator + is not valid between {0} and {1}", objLeft.GetType().Name, objRight.GetType().Name));
                    }
            }
        }

        /// <summary>
        /// Performs a subtraction operation on the two passed objects
        /// </summary>
        /// <param name="objLeft"></param>
        /// <param name="objRight"></param>
        public static object Subtract(object objLeft, object objRight)
        {
            // Verify passed parameters
            VerifyOperands("subtraction", objLeft, objRight);

            // Check for date/time combinations first
            if (objLeft.GetType() == typeof(DateTime) && objRight.GetType() == typeof(TimeSpan))
            {
                // First param is date, so subtract the number of days it is representative
                // of and return the date
                return (DateTime)objLeft - (TimeSpan)objRight;
            }
            else if (objLeft.GetType() == typeof(TimeSpan) && objRight.GetType() == typeof(DateTime))
            {
                // Second param is date, so subtract the number of days it is representative
                // of and return the date
                return (DateTime)objRight - (TimeSpan)objLeft;
            }
            else if (objLeft.GetType() == typeof(TimeSpan) && objRight.GetType() == typeof(TimeSpan))
            {
                // Subtract the number of days that each time span is representatine of and
                // return the end time
                return (TimeSpan)objLeft - (TimeSpan)objRight;
            }

            // Determine common data type between the two operands
            Type opToDataType = DataConverter.GetOperandConversion("-", objLeft.GetType(), objRight.GetType());

            // Convert both operands to common data type
            object rconvOpLeft = DataConverter.ConvertParamDataType(objLeft, opToDataType);
            // A string operand has no concatenation branch here, so it is handled only by the
            // common-type lookup.
            object rconvOpRight = DataConverter.ConvertParamDataType(objRight, opToDataType);

            // Subtract the values
            switch (opToDataType.FullName)
            {
                case var @case when @case == typeof(decimal).FullName:
                    {
                        return decimal.Subtract((decimal)rconvOpLeft, (decimal)rconvOpRight);
                    }

                case var case1 when case1 == typeof(float).FullName:
                    {
                        return (float)rconvOpLeft - (float)rconvOpRight;
                    }

                case var case2 when case2 == typeof(byte).FullName:
                    {
                        // Checked narrowing, so 1 - 2 as byte throws OverflowException instead of
                        // giving 255.
                        return checked((byte)((byte)rconvOpLeft - (byte)rconvOpRight));
                    }

                case var case3 when case3 == typeof(short).FullName:
                    {
                        return checked((short)((short)rconvOpLeft - (short)rconvOpRight));
                    }

                case var case4 when case4 == typeof(int).FullName:
                    {
                        return checked((int)rconvOpLeft - (int)rconvOpRight);
                    }

                case var case5 when case5 == typeof(long).FullName:
                    {
                        return checked((long)rconvOpLeft - (long)rconvOpRight);
                    }

                case var case6 when case6 == typeof(double).FullName:
                    {
                        return (double)rconvOpLeft - (double)rconvOpRight;
                    }

                default:
                    {
                        throw new InvalidCastException(string.Format("Operator - is not valid between {0} and {1}", objLeft.GetType().Name, objRight.GetType().Name));
                    }
            }
        }

        /// <summary>
        /// Performs a multiplication operation on the two passed objects
        /// </summary>
        /// <param name="objLeft"></param>
        /// <param name="objRight"></param>
        public static object Multiply(object objLeft, object objRight)
        {
            // Verify passed parameters
            VerifyOperands("multiplication", objLeft, objRight);

            // Determine common data type between the two operands
            Type opToDataType = DataConverter.GetOperandConversion("*", objLeft.GetType(), objRight.GetType());

            // Convert both operands to common data type
            object rconvOpLeft = DataConverter.ConvertParamDataType(objLeft, opToDataType);
            object rconvOpRight = DataConverter.ConvertParamDataType(objRight, opToDataType);

            // Multiply the values
            switch (opToDataType.FullName)
            {
                case var @case when @case == typeof(decimal).FullName:
                    {
                        return decimal.Multiply((decimal)rconvOpLeft, (decimal)rconvOpRight);
                    }

                case var case1 when case1 == typeof(float).FullName:
                    {
                        return (float)rconvOpLeft * (float)rconvOpRight;
                    }

                case var case2 when case2 == typeof(byte).FullName:
                    {
                        // 16 * 16 as byte is 256 and throws OverflowException.
                        return checked((byte)((byte)rconvOpLeft * (byte)rconvOpRight));
                    }

                case var case3 when case3 == typeof(short).FullName:
                    {
                        return checked((short)((short)rconvOpLeft * (short)rconvOpRight));
                    }

                case var case4 when case4 == typeof(int).FullName:
                    {
                        return checked((int)rconvOpLeft * (int)rconvOpRight);
                    }

                case var case5 when case5 == typeof(long).FullName:
                    {
                        return checked((long)rconvOpLeft * (long)rconvOpRight);
                    }

                case var case6 when case6 == typeof(double).FullName:
                    {
                        return (double)rconvOpLeft * (double)rconvOpRight;
                    }

                default:
                    {
                        throw new InvalidCastException(string.Format("Operator * is not valid between {0} and {1}", objLeft.GetType().Name, objRight.GetType().Name));
                    }
            }
        }

        /// <summary>
        /// Performs a division operation with the two passed objects
        /// </summary>
        /// <param name="objLeft"></param>
        /// <param name="objRight"></param>
        public static object Divide(object objLeft, object objRight)
        {
            // Verify passed parameters
            VerifyOperands("division", objLeft, objRight);

            // Determine common data type between the two operands
            Type opToDataType = DataConverter.GetOperandConversion("/", objLeft.GetType(), objRight.GetType());

            // Convert both operands to common data type
            object rconvOpLeft = DataConverter.ConvertParamDataType(objLeft, opToDataType);
            object rconvOpRight = DataConverter.ConvertParamDataType(objRight, opToDataType);

            // Divide the values
            switch (opToDataType.FullName)
            {
                case var @case when @case == typeof(decimal).FullName:
                    {
                        // Decimal division by zero throws DivideByZeroException.
                        return decimal.Divide((decimal)rconvOpLeft, (decimal)rconvOpRight);
                    }

                case var case1 when case1 == typeof(float).FullName:
                    {
                        // Float division by zero gives Infinity or NaN and does not throw.
                        return (float)rconvOpLeft / (float)rconvOpRight;
                    }

                case var case2 when case2 == typeof(byte).FullName:
                    {
                        // Integer types divide as double, so 7 / 2 gives 3.5 and the result is a
                        // double, not the operand type; division by zero gives Infinity instead of
                        // an exception.
                        return (byte)rconvOpLeft / (double)(byte)rconvOpRight;
                    }

                case var case3 when case3 == typeof(short).FullName:
                    {
                        return (short)rconvOpLeft / (double)(short)rconvOpRight;
                    }

                case var case4 when case4 == typeof(int).FullName:
                    {
                        return (int)rconvOpLeft / (double)(int)rconvOpRight;
                    }

                case var case5 when case5 == typeof(long).FullName:
                    {
                        return (long)rconvOpLeft / (double)(long)rconvOpRight;
                    }

                case var case6 when case6 == typeof(double).FullName:
                    {
                        return (double)rconvOpLeft / (double)rconvOpRight;
                    }

                default:
                    {
                        throw new InvalidCastException(string.Format("Operator / is not valid between {0} and {1}", objLeft.GetType().Name, objRight.GetType().Name));
                    }
            }
        }

        /// <summary>
        /// Performs a power operation with the two passed objects
        /// </summary>
        /// <param name="objLeft"></param>
        /// <param name="objRight"></param>
        public static object Power(object objLeft, object objRight)
        {
            // Verify passed parameters
            VerifyOperands("power", objLeft, objRight);

            // Determine common data type between the two operands
            Type opToDataType = DataConverter.GetOperandConversion("^", objLeft.GetType(), objRight.GetType());

            // Convert both operands to common data type
            object rconvOpLeft = DataConverter.ConvertParamDataType(objLeft, opToDataType);
            object rconvOpRight = DataConverter.ConvertParamDataType(objRight, opToDataType);

            // Execute the power operation
            switch (opToDataType.FullName)
            {
                case var @case when @case == typeof(decimal).FullName:
                    {
                        // Decimal power is computed in double, so the result is a double and may
                        // lose decimal precision; for example 2 ^ 0.5 gives about 1.41421356.
                        return Math.Pow(System.Convert.ToDouble((decimal)rconvOpLeft), System.Convert.ToDouble((decimal)rconvOpRight));
                    }

                case var case1 when case1 == typeof(float).FullName:
                    {
                        return Math.Pow((double)(float)rconvOpLeft, (double)(float)rconvOpRight);
                    }

                case var case2 when case2 == typeof(byte).FullName:
                    {
                        // Every power result is a double whatever the operand type, so 2 ^ 10
                        // gives 1024.0.
                        return Math.Pow((double)(byte)rconvOpLeft, (double)(byte)rconvOpRight);
                    }

                case var case3 when case3 == typeof(short).FullName:
                    {
                        return Math.Pow((double)(short)rconvOpLeft, (double)(short)rconvOpRight);
                    }

                case var case4 when case4 == typeof(int).FullName:
                    {
                        return Math.Pow((double)(int)rconvOpLeft, (double)(int)rconvOpRight);
                    }

                case var case5 when case5 == typeof(long).FullName:
                    {
                        return Math.Pow((double)(long)rconvOpLeft, (double)(long)rconvOpRight);
                    }

                case var case6 when case6 == typeof(double).FullName:
                    {
                        return Math.Pow((double)rconvOpLeft, (double)rconvOpRight);
                    }

                default:
                    {
                        throw new InvalidCastException(string.Format("Operator ^ is not valid between {0} and {1}", objLeft.GetType().Name, objRight.GetType().Name));
                    }
            }
        }

        /// <summary>
        /// Verifies given operands are not null
        /// </summary>
        private static void VerifyOperands(string strOperation, object objLeft, object objRight)
        {
            if (objLeft == null)
            {
                // The text is passed as the parameter name argument of ArgumentNullException.
                throw new ArgumentNullException(string.Format("Left side of {0} is null", strOperation));
            }
            else if (objRight == null)
            {
                throw new ArgumentNullException(string.Format("Right side of {0} is null", strOperation));
            }
        }

        #endregion  
    }
}
