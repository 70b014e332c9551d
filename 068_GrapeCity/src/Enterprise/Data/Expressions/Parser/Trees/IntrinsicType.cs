namespace GrapeCity.Enterprise.Data.Expressions.Parser.Trees {
    /// <summary>
    /// Specifies a Visual Basic intrinsic type.
    /// </summary>
    public enum IntrinsicType {
        /// <summary>
        /// Specifies a Boolean intrinsic type.
        /// </summary>
        Boolean,
        /// <summary>
        /// Specifies a byte integer intrinsic type.
        /// </summary>
        Byte,
        /// <summary>
        /// Specifies a short integer intrinsic type.
        /// </summary>
        Short,
        /// <summary>
        /// Specifies an integer intrinsic type.
        /// </summary>
        Integer,
        /// <summary>
        /// Specifies a long integer intrinsic type.
        /// </summary>
        Long,
        /// <summary>
        /// Specifies a decimal intrinsic type.
        /// </summary>
        Decimal,
        /// <summary>
        /// Specifies a floating-point (float) intrinsic type.
        /// </summary>
        Single,
        /// <summary>
        /// Specifies a floating-point (double) intrinsic type.
        /// </summary>
        Double,
        /// <summary>
        /// Specifies a date intrinsic type.
        /// </summary>
        Date,
        /// <summary>
        /// Specifies a character intrinsic type.
        /// </summary>
        Char,
        /// <summary>
        /// Specifies a string intrinsic type.
        /// </summary>
        String,
        /// <summary>
        /// Specifies an object intrinsic type.
        /// </summary>
        Object,
    }
}
