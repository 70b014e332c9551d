/*
 * Describes one run of formatted text: its string, a RunFormat, an optional size and index, and
 * nested child runs of the same type, forming a tree. SharedStringItem.ConvertRun walks this tree
 * and copies Text, Size, Index and Children into the library's run objects.
 */
namespace GrapeCity.Documents.Excel.AutoIo.SharedStrings
{
    internal class RichTextRun
    {
        public string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }
        public RunFormat Properties
        {
            get
            {
                return this.properties;
            }
            set
            {
                this.properties = value;
            }
        }
        public double? Size
        {
            get
            {
                return this.size;
            }
            set
            {
                this.size = value;
            }
        }
        public int? Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }
        /// <summary>
        /// Child runs of the same type; ConvertRuns turns a null list into an empty one and
        /// converts each child the same way as its parent.
        /// </summary>
        public System.Collections.Generic.IReadOnlyList<RichTextRun> Children
        {
            get
            {
                return children;
            }
            set
            {
                children = value;
            }
        }

        private string text;

        private RunFormat properties;

        private double? size;

        private int? index;

        private System.Collections.Generic.IReadOnlyList<RichTextRun> children;

    }
}
