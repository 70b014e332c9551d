using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    /// <summary>
    /// The workbook's table of user objects held in cells (values that are neither number, text
    /// nor logical): cells keep an index into it, and each index counts the cells that hold it.
    /// </summary>
    internal class UserTable
    {
        private readonly List<object> objects = new List<object>();
        private readonly List<int> counts = new List<int>();
        private readonly Dictionary<object, int> indexByObject = new Dictionary<object, int>();

        public int Count => this.objects.Count;

        public object GetObject(int id)
        {
            return id >= 0 && id < this.objects.Count ? this.objects[id] : null;
        }

        /// <summary>Returns the index of the object, adding it when new, and counts it
        /// <paramref name="count"/> more times.</summary>
        public int Add(object value, int count)
        {
            int id;
            if (value == null || !this.indexByObject.TryGetValue(value, out id))
            {
                id = this.objects.Count;
                this.objects.Add(value);
                this.counts.Add(0);
                if (value != null)
                    this.indexByObject[value] = id;
            }
            this.counts[id] += count;
            return id;
        }
    }
}
