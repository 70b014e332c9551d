/*
 * A list that holds only Box objects, built on CollectionBase. The indexer and Add, Insert and
 * Remove go through List, so OnValidate checks every value stored. Sort works on InnerList and
 * uses each box's own ordering. The AddRange overloads copy boxes in from another collection, from
 * an array or from a set of line boxes.
 */
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;

namespace GrapeCity.QuaveRen.FormattedText.Layout
{
    internal class BoxCollection : System.Collections.CollectionBase
    {
        public Box this[int index]
        {
            get
            {
                return ((Box)List[index]);
            }
            set
            {
                List[index] = value;
            }
        }
        
        public int Add(Box value)
        {
            return List.Add(value);
        }
        
        public int IndexOf(Box value)
        {
            return List.IndexOf((object) value);
        }
        
        public void Insert(int index, Box value)
        {
            List.Insert(index,value);
        }
        
        public void Remove(Box value)
        {
            List.Remove(value);
        }
        
        public bool Contains(Box value)
        {
            return List.Contains((object) value);
        }
        
        /// <summary>
        /// CollectionBase calls this before any insert or set made through List. Anything that is
        /// not a Box throws ArgumentException, and that includes null, because null is not Box.
        /// </summary>
        protected override void OnValidate(object value)
        {
            if(! (value is Box))
                throw new System.ArgumentException("value must be of type Box.","value");
        }

        /// <summary>
        /// This is ArrayList.Sort with the default comparer, so the boxes must implement
        /// IComparable or the sort throws InvalidOperationException.
        /// </summary>
        public void Sort()
        {
            InnerList.Sort();
        }

        public void AddRange(BoxCollection boxes)
        {
            if (boxes == null) return;
            foreach (Box block in boxes)
                List.Add(block);
        }

        /// <summary>
        /// If the first line starts with an inline marker box that implements IPaged, only the
        /// first box of each line is taken, and lines whose first box is not IPaged are skipped.
        /// Otherwise the line boxes themselves are added.
        /// </summary>
        public void AddRange(LineBoxCollection lineBoxes)
        {
            if (lineBoxes.Count > 0 && lineBoxes[0].Boxes.Count > 0 && lineBoxes[0].Boxes[0].Type == BoxType.InlineMarkerBox && lineBoxes[0].Boxes[0] is IPaged)
            {
                foreach (LineBox lineBox in lineBoxes)
                    if (lineBox.Boxes.Count > 0 && lineBox.Boxes[0] is IPaged)
                        Add(lineBox.Boxes[0]);
            }
            else
                foreach (Box lineBox in lineBoxes)
                    List.Add(lineBox);
        }

        public void AddRange(Box[] boxes)
        {
            foreach (Box block in boxes)
                List.Add(block);
        }
    }
}
