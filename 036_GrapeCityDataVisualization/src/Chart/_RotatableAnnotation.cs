/*
 * An annotation base that stores rotation angles, given in degrees, as radians and gates drawing
 * on a transform matrix. Each layout pass either creates the matrix transform info or clears the
 * matrix and reinitializes the existing info. A matrix must then arrive through _updateMatrix
 * before _render draws anything.
 */
namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;

    public abstract class _RotatableAnnotation : _Annotation<IMatrixTransformInfo>, IRotatableAnnotation, IAnnotation, IQueryInterface
    {
        /// <summary>
        /// y backs rotate and z backs relativeRotate; both hold radians.
        /// </summary>
        private double? y;
        private double? z;
        protected IMatrix _matrix;

        public _RotatableAnnotation(double? rotateAngle = new double?())
        {
            this.rotate = rotateAngle;
        }

        public IMatrixTransformInfo _getMatrixTransformInfo()
        {
            return (_transformInfo as IMatrixTransformInfo);
        }

        protected override void _beforeLayout(IRender render, IRenderContext context)
        {
            base._beforeLayout(render, context);
            // The first layout creates the transform info. Later passes reuse it and reset the
            // matrix, so any earlier matrix cannot be drawn until a new one is supplied.
            if (this._getMatrixTransformInfo() == null)
            {
                this._transformInfo = this._createTransformInfo();
            }
            else
            {
                this._matrix = null;
                this._getMatrixTransformInfo().init();
            }
        }

        protected virtual IMatrixTransformInfo _createTransformInfo() => 
            new _MatrixTransformInfo();

        public override void _render(IRender render, IRenderContext context)
        {
            // With no matrix set, nothing is drawn.
            if (this._matrix != null)
            {
                base._render(render, context);
            }
        }

        public void _updateMatrix(IMatrix matrix)
        {
            this._matrix = matrix;
        }

        public double? relativeRotate
        {
            get => 
                this.z;
            set
            {
                // A NaN value is ignored and keeps the previous angle. Other values are converted
                // from degrees as value·π/180, for example 90 becomes π/2, so the getter returns
                // radians rather than the value set.
                if (value == null)
                {
                    this.z = null;
                }
                else if (!Functions.isNaN(value))
                {
                    double? nullable = value;
                    double? nullable2 = (nullable != null) ? new double?(nullable.GetValueOrDefault() * Math.PI) : null;
                    nullable = (nullable2 != null) ? new double?(nullable2.GetValueOrDefault() / 180.0) : null;
                    this.z = nullable;
                }
            }
        }

        public double? rotate
        {
            get => 
                this.y;
            set
            {
                // Same conversion and NaN handling as relativeRotate: 180 is stored as π.
                if (value == null)
                {
                    this.y = null;
                }
                else if (!Functions.isNaN(value))
                {
                    double? nullable = value;
                    double? nullable2 = (nullable != null) ? new double?(nullable.GetValueOrDefault() * Math.PI) : null;
                    nullable = (nullable2 != null) ? new double?(nullable2.GetValueOrDefault() / 180.0) : null;
                    this.y = nullable;
                }
            }
        }
    }
}
