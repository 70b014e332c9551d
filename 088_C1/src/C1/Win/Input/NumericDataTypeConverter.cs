namespace C1.Win.Input
{
	/// <summary>
	/// Converts a numeric return-types into string
	/// and passes them up as a collection.
	/// </summary>
	internal class NumericDataTypeConverter : DataTypeConverter
	{
		/// <summary>
		/// Initializes a new instance of the class.
		/// </summary>
		public NumericDataTypeConverter() : base(
			new object[,] {
				{typeof(byte), "Byte"}, {typeof(decimal), "Decimal"}, {typeof(double), "Double"},
				{typeof(short), "Int16"}, {typeof(int), "Int32"}, {typeof(long), "Int64"}, {typeof(float), "Single"}
			})
		{}
	}
}
