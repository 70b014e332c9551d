/*
 * Keeps a number list and an object list indexed by slot, growing each only as far as writes
 * reach, so a slot beyond a list's end reads as 0.0 or null. Inserting and removing edit both
 * lists at the same index, so a slot's number and object stay paired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
#nullable enable
namespace GrapeCity.Documents.Excel.Template
{
    class SlotStore
    {

        private List<double> numbers = new List<double>();
        private List<object> objects = new List<object>();

        public double GetNumber(int index)
        {
            if (index >= numbers.Count)
            {
                return 0.0;
            }
            return numbers[index];
        }

        public void SetNumber(int index, double value)
        {
            while (numbers.Count <= index)
            {
                numbers.Add(0.0);
            }
            // Padding makes the index exist; e.g. setting slot 3 on an empty list yields 0, 0, 0,
            // value.
            numbers[index] = value;
        }

        public object GetObject(int index)
        {
            if (index >= objects.Count)
            {
                return null;
            }
            return objects[index];
        }

        public void SetObject(int index, object value)
        {
            while (objects.Count <= index)
            {
                objects.Add(null);
            }
            objects[index] = value;
        }

        public SlotCursor GetCell(int index)
        {
            return new SlotCursor(this, index);
        }

        public void InsertSlots(int index, int count)
        {
            // Pads both lists past index so the insert position exists; e.g. InsertSlots(3, 2) on
            // empty lists leaves six entries, with new defaults at 3 and 4 and the padded slot
            // moved to 5.
            while (numbers.Count <= index)
            {
                numbers.Add(0.0);
            }
            while (objects.Count <= index)
            {
                objects.Add(null);
            }
            for (int i = 0; i < count; ++i)
            {
                numbers.Insert(index, 0.0);
                objects.Insert(index, null);
            }
        }

        /// <summary>
        /// Pads both lists to index + count first, so removing unset slots works and the lists stay in step.
        /// </summary>
        public void RemoveSlots(int index, int count)
        {
            while (numbers.Count < index + count)
            {
                numbers.Add(0.0);
            }
            while (objects.Count < index + count)
            {
                objects.Add(null);
            }
            // E.g. with 2 numbers stored, RemoveSlots(1, 3) pads to 4 entries and then leaves only
            // slot 0.
            numbers.RemoveRange(index, count);
            objects.RemoveRange(index, count);
        }
    }
}
