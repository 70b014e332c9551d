namespace GrapeCity.QuaveRen.Chart
{
	internal sealed class ConstantDataProvider : DataProvider
	{
		private object _value;

		private ConstantDataProvider()
			: base()
		{
			// nobody needs it
		}

		public ConstantDataProvider(object value)
			: base()
		{
			_value = value;
		}

		public int Count
		{
			get { return 1; } // constant is for all points
		}

		public object this[int index]
		{
			get { return _value; }
		}
	}
}
