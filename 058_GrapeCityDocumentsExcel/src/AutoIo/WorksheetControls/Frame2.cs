/*
 * Holds text, a tag, a list of Choice entries, and a Placement2 whose Anchor and Caption it
 * exposes. The placement is created on the first write of either property and then shared, while
 * reads return null without creating it.
 */
namespace GrapeCity.Documents.Excel.AutoIo.WorksheetControls
{
    using System.Collections.Generic;
    class Frame2
    {
        private Placement2 placement;
        private string text;
        private IReadOnlyList<Choice> choices;
        /// <summary>
        /// Tag is Frame2's own field, not the Tag on the wrapped Placement2, so setting one leaves
        /// the other unchanged. The placement's Id, Tag and Children are not exposed here.
        /// </summary>
        private string tag;

        /// <summary>
        /// Anchor is typed IntegerValue, so a ClientAnchor can also be assigned here.
        /// </summary>
        public IntegerValue Anchor
        {
            get
            {
                return this.placement?.Anchor;
            }

            set
            {
                this.placement ??= new();
                this.placement.Anchor = value;
            }
        }

        public string Caption
        {
            get
            {
                return this.placement?.Caption;
            }

            set
            {
                this.placement ??= new();
                this.placement.Caption = value;
            }
        }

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

        public IReadOnlyList<Choice> Choices
        {
            get
            {
                return this.choices;
            }

            set
            {
                this.choices = value;
            }
        }

        public string Tag
        {
            get
            {
                return this.tag;
            }

            set
            {
                this.tag = value;
            }
        }
    }
}
