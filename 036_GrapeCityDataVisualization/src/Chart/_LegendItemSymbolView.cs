/*
 * Represents the symbol part of a legend item. Its shape and its hit area both come from the
 * owning legend item's symbol rectangle, not from this view's own layout. Hit-testing returns null
 * on a z-level mismatch or when the prediction rejects a hit inside the symbol rectangle. Any
 * other case is left to the base bordered-rectangle hit test.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    class _LegendItemSymbolView :
        _BorderedRectangleView<_LegendItemView>,
        ILegendItemSymbolModel
    {
        public _LegendItemSymbolView(_LegendItemView ownerView) : base(ownerView)
        {
        }

        public Options.ElementType type
        {
            get => (GrapeCity.DataVisualization.Options.ElementType)cy.a(60);
        }

        public IViewModel parent
        {
            get => this._legendItemView();
        }

        #region IShapeModel
        /// <summary>
        /// Each read builds a new list holding a freshly created shape.
        /// </summary>
        public List<IShape> shapes
        {
            get => new List<IShape>() { this._symbolShape() };
        }
        #endregion

        public ILegendItemView _legendItemView()
        {
            return _ownerView;
        }

        /// <summary>
        /// 符号形状.
        /// </summary>
        public IShape _symbolShape()
        {
            IRectangle r = this._legendItemView()._symbolRectangle();
            // Converts the symbol rectangle into a center-based shape of the same width and
            // height.
            return new _RectangleShape(r.center.x, r.center.y, r.width, r.height, cy.d(0));
        }

        #region IQueryInterface
        public override IQueryInterface queryInterface(string name)
        {
            if (name == cz.j(@"", 60410) || name == cz.j(@"", 63477))
            {
                return this;
            }

            return base.queryInterface(name);
        }
        #endregion

        #region 命中测试
        public override HitTestResult _hitTest(IPoint point, int currentZLevel, IPrediction<HitTestResult> prediction)
        {
            if (_zLevel != currentZLevel)
            {
                return null;
            }

            HitTestResult d = null;
            IRectangle e = this._legendItemView()._symbolRectangle();
            // A null symbol rectangle skips straight to the base hit test.
            if (e != null)
            {
                if (e.contains(point))
                {
                    d = new HitTestResult(point, this, this, (GrapeCity.DataVisualization.Options.ElementType)cy.a(60), null);
                    if (prediction != null)
                    {
                        // A rejected hit returns null rather than falling back to the base test.
                        if (!prediction.predicate(d))
                        {
                            return null;
                        }
                    }

                    return d;
                }
            }

            return base._hitTest(point, currentZLevel, prediction);
        }
        #endregion
    }
}
