using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Valtatia.FormulaEval
{
    /// <summary>
    /// Provides a means of storing and accessing variables used by formulas
    /// </summary>
    public class VariableManager
    {
        /// <summary>
        /// Keys are stored in lower case, so every lookup is case-insensitive as long as it goes
        /// through ToLower.
        /// </summary>
        private Dictionary<string, object> m_dicVariables;

        /// <summary>
        /// Default constructor
        /// </summary>
        public VariableManager()
        {
            m_dicVariables = new Dictionary<string, object>();
        }

        /// <summary>
        /// Gets the value of a variable
        /// </summary>
        /// <param name="strName">The name of the variable</param>
        [System.Runtime.CompilerServices.IndexerName("Item")]
        public object this[string strName]
        {
            get
            {
                // An unknown name throws KeyNotFoundException; a null name throws
                // NullReferenceException when ToLower is called.
                return m_dicVariables[strName.ToLower()];
            }
            set
            {
                // The setter adds a new variable or overwrites an existing one, unlike Add.
                m_dicVariables[strName.ToLower()] = value;
            }
        }

        /// <summary>
        /// Adds a variable definition
        /// </summary>
        /// <param name="strName">The name of the variable</param>
        /// <param name="objValue">The value of the variable</param>
        public void Add(string strName, object objValue)
        {
            // A duplicate name, even with different case, throws ArgumentException.
            m_dicVariables.Add(strName.ToLower(), RuntimeHelpers.GetObjectValue(objValue));
        }

        /// <summary>
        /// Removes a variable from the manager
        /// </summary>
        /// <param name="strName">The name of the variable</param>
        public void Remove(string strName)
        {
            // Removing a name that is not present does nothing.
            m_dicVariables.Remove(strName.ToLower());
        }

        /// <summary>
        /// Removes all variable definitions from the manager
        /// </summary>
        public void Clear()
        {
            m_dicVariables.Clear();
        }

        /// <summary>
        /// Checks to see if the given variable name exists in the manager
        /// </summary>
        /// <param name="strName">The name of the variable</param>
        public bool HasVariable(string strName)
        {
            return m_dicVariables.ContainsKey(strName.ToLower());
        }
    }
}
