using Microsoft.VisualBasic.CompilerServices;
using System.Diagnostics;

namespace Valtatia.FormulaEval
{
    /// <summary>
    /// The debugger shows the token as type -&gt; value.
    /// </summary>
    [DebuggerDisplay("{TokenType} -> {Value}")]
    internal class RpnToken
    {
        private RpnTokenType _TokenType;

        // The text value of the token
        private string _Value;

        // The constant value of the token
        private object _ConstValue;
        /// <summary>
        /// Gets the type of the tokem
        /// </summary>
        public RpnTokenType TokenType
        {
            get
            {
                return _TokenType;
            }
            set
            {
                _TokenType = value;
            }
        }

        /// <summary>
        /// Gets the value of the token
        /// </summary>
        public string Value
        {
            get
            {
                return _Value;
            }
            set
            {
                _Value = value;
            }
        }

        /// <summary>
        /// Gets the constant value of the token
        /// </summary>
        public object ConstValue
        {
            get
            {
                return _ConstValue;
            }
            set
            {
                _ConstValue = value;
            }
        }

        /// <summary>
        /// Gets the paramenter count for a function
        /// </summary>
        public int ParamCount
        {
            get
            {
                return _ParamCount;
            }
            set
            {
                _ParamCount = value;
            }
        }

        // The number of parameters if the token type is a function
        private int _ParamCount;
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="strValue">A string that represents the value of the token</param>
        public RpnToken(RpnTokenType rttTokenType, string strValue)
        {
            this.TokenType = rttTokenType;
            this.Value = strValue;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="objConstValue">An object that represnets the constant value</param>
        private RpnToken(RpnTokenType rttTokenType, string strValue, object objConstValue, int intParamCount)
        {
            this.TokenType = rttTokenType;
            this.Value = strValue;
            this.ConstValue = objConstValue;
            // Used only by FromConst, which always sets the parameter count to 0.
            this.ParamCount = intParamCount;
        }

        /// <summary>
        /// Returns a textual representation of the token
        /// </summary>
        public override string ToString()
        {
            if (this.TokenType == RpnTokenType.TokenFunction)
            {
                // Only function tokens show the parameter count.
                return this.TokenType.ToString() + " -> " + this.Value + " (" + Conversions.ToString(this.ParamCount) + " params)";
            }
            else
            {
                return this.TokenType.ToString() + " -> " + this.Value;
            }
        }

        /// <summary>
        /// Creates a constant token from the given value
        /// </summary>
        /// <param name="objConstValue"></param>
        public static RpnToken FromConst(object objConstValue)
        {
            // A null value throws NullReferenceException here; Value holds the ToString text of
            // the constant, and ConstValue keeps the typed value.
            return new RpnToken(RpnTokenType.TokenConstant, objConstValue.ToString(), objConstValue, 0);
        }
    }
}
