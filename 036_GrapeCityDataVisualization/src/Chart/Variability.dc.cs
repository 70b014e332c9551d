/*
 * Holds a plus range, a minus range and an optional join point for one data point, normalising
 * unusable input as it is stored. Instances come from the protected constructor, reached through
 * _from for real values or _illegal for skipped points. Both range setters map null or NaN to
 * ILLEGAL_VALUE, while the join setter ignores null or NaN, so a stored join can be replaced but
 * not cleared through the property.
 */
#pragma warning disable 1591

namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    
    /// <summary>
    /// `IVariability` 的默认实现，实现了联动精度范围相关的逻辑。
    /// </summary>
    public partial class Variability : IVariability
    {
        
        private double _plus;
        
        private double _minus;
        
        private double? _join;
        
        /// <summary>
        /// 从数值的源。
        /// </summary>
        public static IVariability _from(double? plus, double? minus, double join)
        {
            // A NaN join yields null instead of an instance, so callers may receive null rather
            // than an illegal Variability.
            if (Functions.isNaN(join))
            {
                return null;
            }
            return new Variability(plus, minus, join);
        }
        
        /// <summary>
        /// 表示数据无效，绘制是应当跳过。
        /// </summary>
        public static IVariability _illegal()
        {
            // Both ranges get ILLEGAL_VALUE and the join stays null, the only factory path here
            // that produces a null join.
            return new Variability(Variability.ILLEGAL_VALUE, Variability.ILLEGAL_VALUE, null);
        }
        
        /// <inheritdoc/>
        public double plus
        {
            get
            {
                return this._plus;
            }
        }
        
        /// <inheritdoc/>
        public void setPlus(double? value)
        {
            // Null or NaN stores ILLEGAL_VALUE instead of throwing; any other value, including a
            // negative one, is stored as given.
            if (value == null || Functions.isNaN(value))
            {
                this._plus = Variability.ILLEGAL_VALUE;
                return;
            }
            this._plus = value.Value;
        }
        
        /// <inheritdoc/>
        public double minus
        {
            get
            {
                return this._minus;
            }
        }
        
        /// <inheritdoc/>
        public void setMinus(double? value)
        {
            if (value == null || Functions.isNaN(value))
            {
                this._minus = Variability.ILLEGAL_VALUE;
                return;
            }
            this._minus = value.Value;
        }
        
        /// <inheritdoc/>
        public double? join
        {
            get
            {
                return this._join;
            }
            set
            {
                if (value != null && (Functions.isNaN(value) == false))
                {
                    this._join = value;
                }
            }
        }
        
        /// <summary>
        /// 创建`Variability`类。
        /// </summary>
        /// <param name="plus">正向范围</param>
        /// <param name="minus">负向范围</param>
        /// <param name="join">联动点</param>
        protected Variability(double? plus, double? minus, double? join)
        {
            // The setters are used here so that null or NaN ranges passed to _from are normalised
            // the same way as later updates.
            this.setPlus(plus);
            this.setMinus(minus);
            // Assigned directly rather than through the join setter, so the null join from
            // _illegal is kept.
            this._join = join;
        }
    }
    
    /// <summary>
    /// 可变范围。
    /// </summary>
    public partial interface IVariability
    {
        /// <summary>
        /// 联动点。即包含此点的任意可变范围都将呈现出联动状态。
        /// </summary>
        double? join
        {
            get;
            set;
        }
        
        /// <summary>
        /// 正向范围，即从联动点 -> 联动点 + <see cref="IVariability.plus"/>
        /// </summary>
        double plus
        {
            get;
        }
        
        /// <summary>
        /// 设置正向范围，应在 > 0。
        /// </summary>
        void setPlus(double? value);
        
        /// <summary>
        /// 负向范围，即从联动点 -> 联动点 - <see cref="IVariability.minus"/>
        /// </summary>
        double minus
        {
            get;
        }
        
        /// <summary>
        /// 设置负向范围，应在 > 0。
        /// </summary>
        void setMinus(double? value);
    }
}

#pragma warning restore 1591
