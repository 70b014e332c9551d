namespace GrapeCity.QuaveRen.PageReportModel
{
    using System;

    /// <summary>
    /// Specifies how to order query results.
    /// </summary>
    [Serializable]
    public sealed class OrderBy : ICloneable
    {
        private OrderByCondition _condition;
        private OrderByDirection _direction;

        /// <summary>
        /// Initializes a new instance of the <see cref="OrderBy"/> class.
        /// </summary>
        public OrderBy()
        {
        }

        /// <summary>
        /// Gets or sets on which value this ordering is based.
        /// </summary>
        public OrderByCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                // Rejects values that are not defined members of OrderByCondition, so a cast
                // integer cannot be stored here.
                GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.ValidateEnum(value, typeof(OrderByCondition));
                _condition = value;
            }
        }

        /// <summary>
        /// Gets or sets the direction of ordering.
        /// </summary>
        /// <value>The direction of ordering.</value>
        public OrderByDirection Direction
        {
            get
            {
                return _direction;
            }
            set
            {
                // Same enum check as Condition; an undefined OrderByDirection value never reaches
                // the field.
                GrapeCity.QuaveRen.Core.Rdl.Serialization.ArgumentValidator.ValidateEnum(value, typeof(OrderByDirection));
                _direction = value;
            }
        }

        /// <summary>
        /// Creates a new object that is a copy of the current instance.
        /// </summary>
        /// <returns>A new object that is a copy of this instance.</returns>
        public OrderBy Clone()
        {
            // Both members are enums, so this shallow copy is already independent of the source;
            // assigning through the properties reruns their validation.
            return new OrderBy
            {
                Condition = this.Condition,
                Direction = this.Direction
            };
        }

        /// <summary>
        /// The explicit interface member forwards to the typed Clone so both paths produce the same
        /// copy.
        /// </summary>
        object ICloneable.Clone()
        {
            return this.Clone();
        }
    }
}
