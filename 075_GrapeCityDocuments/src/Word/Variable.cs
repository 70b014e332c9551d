using System;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Represents a document variable name-and-value pair.
    /// </summary>
    public class Variable
    {
        private string _name;
        private string _value;

        /// <summary>
        /// Both values go through the property setters, so a null name or value throws here too.
        /// </summary>
        internal Variable(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Specifies the name of the document variable.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // Null is rejected, but an empty string is accepted.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                _name = value;
            }
        }

        /// <summary>
        /// Specifies the value of the document variable.
        /// </summary>
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                if(value==null)
                {
                    throw new ArgumentNullException();
                }
                _value = value;
            }
        }
    }
}
