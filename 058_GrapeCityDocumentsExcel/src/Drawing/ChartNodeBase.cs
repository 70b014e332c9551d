/*
 * Gives a chart node a lazily created ShapeFormat with the same create, apply, extract and release
 * cycle as ChartFormatHolder, but on a ChartObjectHolder base. Its Extension property returns that
 * ShapeFormat and, sharing a name with the base class's ExtensionFactory property, hides it for
 * code typed as ChartNodeBase.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal abstract class ChartNodeBase : ChartObjectHolder
    {
        protected ShapeFormat cachedFormat;

        protected abstract ShapeFormat CreateFormat();

        public ShapeFormat Extension
        {
            get
            {
                if (cachedFormat == null)
                {
                    cachedFormat = CreateDefaultFormat();
                }

                return cachedFormat;
            }
        }

        protected virtual ShapeFormat CreateDefaultFormat()
        {
            return CreateFormat();
        }

        /// <summary>
        /// Null options release the cached format and detach its children; non-null options create
        /// it when needed and apply onto it.
        /// </summary>
        protected void ApplyFormat(ChartOptions3 options, WorkbookContext3 context)
        {
            if(options != null)
            {
                if (cachedFormat == null)
                {
                    cachedFormat = CreateFormat();
                }
                cachedFormat.Apply(options, context);
            }
            else { ReleaseFormat(); }
        }

        /// <summary>
        /// Returns null while no format is cached.
        /// </summary>
        protected ChartOptions3 ExtractFormat ( WorkbookContext3 context , bool reuse = true)
        {
            if (cachedFormat == null)
                return null;
            return cachedFormat.Create (context , reuse);
        }

        /// <summary>
        /// Detaches the cached format from its parent but keeps it cached; ReleaseFormat also
        /// clears its children and the field.
        /// </summary>
        public virtual void Delete()
        {
            if(cachedFormat != null)
            {
                cachedFormat.Parent = null;
            }
        }

        protected void ReleaseFormat()
        {
            if(cachedFormat != null)
            {
                cachedFormat.ReparentChildren(null);
                cachedFormat.Parent = null;
                cachedFormat = null;
            }
        }
    }
}
