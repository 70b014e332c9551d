/*
 * Keeps a shape's reflection settings (blur, offset, size, transparency) and passes a stored
 * reflection model through for saving. Each getter returns its local field when TryAdd reports the
 * matching ShadowChangeFlags value or there is no parent, and otherwise reads the parent's
 * property. Apply only stores the model, and Create returns it or a clone, never rebuilding it
 * from the properties.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ReflectionEffect : FlagNode<ShadowChangeFlags>, IReflectionFormat, IConverter<ChartTextOptions>
    {
        private readonly IShapeInfo _shapeInfo;
        /// <summary>
        /// Fallback format for properties this instance does not answer; null ends the chain.
        /// </summary>
        private readonly ReflectionEffect _parentFormat;
        private float _blur;
        private float _offset;
        private float _transparency;
        private const float cDefOffset = -6f;
        private ChartTextOptions _reflectionModel;
        /// <summary>
        /// Starts at 100, so a reflection with no parent and no size set reports 100.
        /// </summary>
        private float _size = 100f;

        public ReflectionEffect(IShapeInfo shapeInfo, ReflectionEffect parentFormat = null) : base(null)
        {
            _shapeInfo = shapeInfo;
            _parentFormat = parentFormat;
        }

        #region implement IReflectionFormat

        public float Blur
        {
            get => this.TryAdd(ShadowChangeFlags.Blur, false) || _parentFormat == null ? _blur : _parentFormat.Blur;
            set
            {
                _blur = value;
                this.Insert(ShadowChangeFlags.Blur, true);
            }
        }

        public float Offset
        {
            get => this.TryAdd(ShadowChangeFlags.Offset, false) || _parentFormat == null ? _offset : _parentFormat.Offset;
            set
            {
                _offset = value;
                this.Insert(ShadowChangeFlags.Offset, true);
            }
        }

        public float Size
        {
            get => this.TryAdd(ShadowChangeFlags.Size, false) || _parentFormat == null ? _size : _parentFormat.Size;
            set
            {
                _size = value;
                this.Insert(ShadowChangeFlags.Size, true);
            }
        }

        public float Transparency
        {
            get => this.TryAdd(ShadowChangeFlags.Transparency, false) || _parentFormat == null ? _transparency : _parentFormat.Transparency;
            set
            {
                _transparency = value;
                this.Insert(ShadowChangeFlags.Transparency, true);
            }
        }

        #endregion

        #region IConverter 实现

        public void Apply(ChartTextOptions reflectionModel, WorkbookContext3 context)
        {
            _reflectionModel = reflectionModel;
        }

        public ChartTextOptions Create(WorkbookContext3 context, bool useCached = true)
        {
            if (_reflectionModel != null)
            {
                // With useCached the caller gets the stored instance itself, otherwise a Clone;
                // null when Apply never stored a model.
                return useCached ? _reflectionModel : _reflectionModel.Clone();
            }
            else
            {
                return null;
            }
        }
        #endregion

        private void ResetDefaults()
        {
            // Writes the fields directly without calling Insert, so no flags change.
            _blur = 5f;
            _offset = -6f;
            _size = 100f;
            _transparency = 0.5f;
        }
    }
}
