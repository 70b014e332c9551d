namespace GrapeCity.Documents.Word
{
    public abstract class ContentCollection<T> : IContentList<T>, System.Collections.Generic.IReadOnlyList<T> where T : class
    {
        private RangeBase range;

        abstract internal Core.ContentSource<T> CreateCursor();

        public T this[int index]
        {
            get
            {
                int num = 0;
                foreach (var value in this)
                {
                    if (num == index)
                        return value;
                    num++;
                }
                throw new System.ArgumentOutOfRangeException();
            }
        }

        public virtual int Count
        {
            get
            {
                int num = 0;
                foreach (var value in this)
                    num++;
                return num;
            }
        }

        [Core.Navigation]
        public virtual T First
        {
            get
            {
                var cursor = CreateCursor();
                if (cursor.RestartForward())
                    return cursor.Current;
                return null;
            }
        }

        [Core.Navigation]
        public virtual T Last
        {
            get
            {
                var cursor = CreateCursor();
                if (cursor.RestartBackward())
                    return cursor.Current;
                return null;
            }
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return CreateCursor();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return CreateCursor();
        }

        protected internal RangeBase Range
        {
            get
            {
                return range;
            }
            set
            {
                range = value;
            }
        }

        internal ContentCollection(RangeBase range)
        {
            Range = range;
        }

        public virtual string Print()
        {
            System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
            stringBuilder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "=== {0} Collection", typeof(T).Name));
            stringBuilder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Count: {0}", Count));
            stringBuilder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "First: {0}", First));
            stringBuilder.AppendLine(string.Format(System.Globalization.CultureInfo.InvariantCulture, "Last: {0}", Last));
            stringBuilder.AppendLine("---");
            foreach (var value in this)
                stringBuilder.AppendLine(value.ToString());
            return stringBuilder.ToString();
        }

        public virtual void DebugPrint()
        {
#if DEBUG
            System.Diagnostics.Debug.Write(Print());
#endif
        }
    }
}
