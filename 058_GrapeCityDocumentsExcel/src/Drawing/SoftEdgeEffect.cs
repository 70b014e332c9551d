/*
 * Holds a soft-edge model stored by Apply and hands it back from Create: the stored instance when
 * useCached is true, a Clone otherwise, and null when nothing has been applied.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class SoftEdgeEffect : FlagNode<SoftEdgeChangeFlags>, ISoftEdgeFormat, IConverter<PositionOffset>
    {
        private PositionOffset _softEdgeModel;

        /// <summary>
        /// Keeps no state besides the stored model; the base flag node receives null.
        /// </summary>
        public SoftEdgeEffect() :base(null)
        {
        }

        #region IConverter 实现

        public void Apply(PositionOffset softEdgeModel, WorkbookContext3 context)
        {
            _softEdgeModel = softEdgeModel;
        }

        public PositionOffset Create(WorkbookContext3 context, bool useCached = true)
        {
            if (_softEdgeModel != null)
            {
                return useCached ? _softEdgeModel : _softEdgeModel.Clone();
            }
            else
            {
                return null;
            }
        }
        #endregion

    }
}
