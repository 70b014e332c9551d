/*
 * Holds an optional ShapeFormat for a flag-tracking chart node, creating it on first read of
 * Format and discarding it when ApplyFormat receives null options. Subclasses supply CreateFormat;
 * ApplyFormat and ExtractFormat copy settings from and to the options model, and the setter moves
 * children and parent from a replaced format onto the new one.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal abstract class ChartFormatHolder<TFlag> : FlagNode<TFlag>
    {
        protected ShapeFormat format;

        public ChartFormatHolder(FlagNode<TFlag> parent) : base(parent)
        {

        }

        /// <summary>
        /// Tests for a format without the lazy creation that reading Format performs.
        /// </summary>
        public bool HasFormat { get => format != null; }

        public ShapeFormat Format
        {
            get
            {
                if (format == null)
                {
                    format = CreateDefaultFormat();
                }

                return format;
            }
            // The old format's children go to the new one via ReparentChildren, and the new format
            // then takes the old one's parent, so it occupies the same place in the hierarchy.
            internal set
            {
               if(format != null)
                {
                    format.ReparentChildren(value);
                }

                var previous = format;
                format = value;

                if(previous != null)
                {
                    format.Parent = previous.Parent;
                }
            }
        }

        protected abstract ShapeFormat CreateFormat();

        protected virtual ShapeFormat CreateDefaultFormat()
        {
            return CreateFormat();
        }

        protected void ApplyFormat(ChartOptions3 options, WorkbookContext3 context)
        {
            // Null options release the format and detach its children; otherwise an existing
            // format is updated in place or a new one created first.
            if (options != null)
            {
                if(format == null)
                {
                    format = CreateFormat();
                }
                format.Apply(options, context);
            }
            else { ReleaseFormat(); }
        }

        /// <summary>
        /// Returns null when no format exists, so a node that was never read or applied writes no
        /// format options.
        /// </summary>
        protected ChartOptions3 ExtractFormat(WorkbookContext3 context, bool reuse = true)
        {
            if (format == null)
                return null;
            return format.Create(context, reuse);
        }

        /// <summary>
        /// Only detaches the format from its parent; unlike ReleaseFormat, the field and the
        /// format's children stay as they are.
        /// </summary>
        public virtual void Delete()
        {
            if (format != null)
            {
                format.Parent = null;
            }
        }

        private void ReleaseFormat()
        {
            if (format != null)
            {
                format.ReparentChildren(null);
                format.Parent = null;
                format = null;
            }
        }
    }
}
