/*
 * Pairs a parsed field path with the function scope it was found in and a leaf flag, for
 * validation and path formatting.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Core
{
    class FieldReference
    {
        private readonly ComparableExpression expression;
        private readonly string scopeName;
        private readonly bool isLeaf;


        internal FieldReference(ComparableExpression expression, string scopeName,bool isLeaf = true)
        {
            this.expression = expression;
            this.scopeName = scopeName;
            this.isLeaf = isLeaf;
        }

       

        public string ScopeName
        {
            get { return scopeName; }
        }

        public bool IsLeaf
        {
            get { return isLeaf; }
        }

        public List<KeyValuePair<string,int>> Path
        {
            get { return expression.ArgumentKeys; }
        }

        public void SetIndex(int position, int index)
        {
            // KeyValuePair is immutable, so the index is changed by writing a new pair with the
            // same key into ArgumentKeys at position.
            expression.ArgumentKeys[position] = new KeyValuePair<string,int>(expression.ArgumentKeys[position].Key, index);
        }

        public string GetPath(bool omitIndices = false)
        {
            return DataSourceManager.FormatPath(this.Path,omitIndices);
        }
    }
}
