/*
 * Holds a constant two-dimensional array literal for a formula syntax tree and checks every
 * element before storing it. The constructor assigns through the Elements setter, so both paths
 * run ValidateElements, which checks the array as a whole and then passes each cell to
 * ValidateElement. Accept sends the node to the visitor's VisitArray, where cloning, comparing and
 * writing take place.
 */
using System;
using System.Globalization;
using GrapeCity.Documents.Excel.Resources;

namespace GrapeCity.Documents.Excel.Expressions
{
    public class ArrayNode : ConstNode
    {
        object[,] o;

        public object[,] Elements
        {
            get
            {
                return o;
            }

            set
            {
                // Validation runs before the field is assigned, so a rejected array throws and
                // leaves the previous value in place.
                ValidateElements(value);
                o = value;
            }
        }

        static void ValidateElements(object[,] value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            // Both dimensions must start at index 0, so the loops below can walk each dimension
            // from 0 to GetLength minus one.
            if (value.GetLowerBound(0) != 0 || value.GetLowerBound(1) != 0)
            {
                throw new ArgumentException(ResourceStrings.ExceptionLBound12);
            }

            // Length is rows times columns, so a 0-by-3 array is rejected here as empty, just as a
            // 0-by-0 array is.
            if (value.Length == 0)
            {
                throw new ArgumentException(ResourceStrings.ExceptionArrayEmpty2);
            }

            for (int i = 0; i < value.GetLength(0); i++)
            {
                for (int j = 0; j < value.GetLength(1); j++)
                {
                    ValidateElement(value[i, j]);
                }
            }
        }

        static void ValidateElement(object value)
        {
            if (value == null)
            {
                throw new ArgumentException(ResourceStrings.ExceptionElementNull2);
            }
            else if (value is CalcError)
            {
                // Error values are accepted, but their own checks are left to ValueValidator.
                ValueValidator.ValidateCalcError((CalcError)value);
            }
            else if (value is string || value is bool)
            {
            }
            else if (value is double)
            {
                ValueValidator.ValidateNumber((double)value);
            }
            else if (value is float)
            {
                ValueValidator.ValidateNumber((float)value);
            }
            else
            {
                // Any value not matched above must be an integer type or decimal. The TypeCode
                // range SByte..UInt64 covers exactly the eight signed and unsigned integer types,
                // so a char or DateTime falls outside and throws with its type name.
                var typeCode = Convert.GetTypeCode(value);
                if (typeCode >= TypeCode.SByte && typeCode <= TypeCode.UInt64 || typeCode == TypeCode.Decimal)
                {
                }
                else
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, ResourceStrings.ExceptionElementTypeError2, value.GetType().FullName));
                }
            }
        }

        /// <summary>
        /// Create <see cref="ArrayNode"/> from 2 dimension array of objects.
        /// </summary>
        /// <param name="elements">The two-dimensional array elements, e.g: {{1,2,3},{4,5,6}}. The type of the elements can be <see cref="CalcError"/>, <see cref="String"/>, <see cref="Boolean"/>, <see cref="Double"/>, <see cref="Single"/>, <see cref="Byte"/>, <see cref="SByte"/>, <see cref="Decimal"/>, <see cref="Int16"/>, <see cref="UInt16"/>, <see cref="Int32"/>, <see cref="UInt32"/>, <see cref="Int64"/> or <see cref="UInt64"/>.</param>
        public ArrayNode(object[,] elements)
        {
            // Assigning the property rather than the field makes construction run the same
            // validation as later assignments.
            this.Elements = elements;
        }

        internal override void Accept(ISyntaxVisitor visitor)
        {
            visitor.VisitArray(this);
        }
    }
}
