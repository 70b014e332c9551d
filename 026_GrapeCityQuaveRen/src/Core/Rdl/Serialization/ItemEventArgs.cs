/*
 * Carries one collection item together with its position. Both values are set by the constructor
 * and cannot be changed afterwards. ItemCollection raises these arguments when items are added,
 * set or removed.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed class ItemEventArgs<T>
    {
        private T _value;
        private int _index;

        public ItemEventArgs(int index, T value)
        {
            this.Index = index;
            this.Value = value;
        }

        public T Value
        {
            get { return this._value; }
            private set { this._value = value; }
        }

        public int Index
        {
            get { return this._index; }
            private set { this._index = value; }
        }
    }
}
