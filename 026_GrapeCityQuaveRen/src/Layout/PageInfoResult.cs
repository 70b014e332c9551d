namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// Evaluation result information.
	/// </summary>
	public struct PageInfoResult
	{
		/// <summary>
		/// Provides "empty" instance of the structure.
		/// </summary>
		public static readonly PageInfoResult Invalid = new PageInfoResult(null, PageInfoStatus.Invalid, false);

		/// <summary>
		/// Creates instance of the structure.
		/// </summary>
		/// <param name="value">Resulting value.</param>
		/// <param name="status">Status (valid or not).</param>
		/// <param name="hasValue">Indicates whether there is valid value.</param>
		public PageInfoResult(object value, PageInfoStatus status, bool hasValue)
		{
			Value = value;
			Status = status;
			HasValue = hasValue;
		}

		/// <summary>
		/// Gets resulting value.
		/// </summary>
		public object Value { get; private set; }

		/// <summary>
		/// Gets resulting status.
		/// </summary>
		public PageInfoStatus Status { get; private set; }

		/// <summary>
		/// Gets value indicating whether <see cref="Value"/> has valid value.
		/// </summary>
		public bool HasValue { get; private set; }

		/// <summary>
		/// Gets value indicating whether there is valid result value that can be used safely.
		/// </summary>
		public bool ValueIsValid => HasValue && Status == PageInfoStatus.Valid;
	}
}
