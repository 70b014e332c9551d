using FluentResults;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// A success kept for the run's log (a step skipped on purpose, e.g. an order imported before).
	/// </summary>
	public class Debug : Success
	{
		public Debug(string strReason) : base(strReason) { }
	}

	/// <summary>
	/// A success that tells of a record the run created.
	/// </summary>
	public class ProductCreated : Success
	{
		public ProductCreated(string strReason) : base(strReason) { }
	}

	/// <summary>
	/// A customer was saved, but part of its address could not be mapped and needs a look.
	/// </summary>
	public class CustomerHasInvalidAddress : Success
	{
		public CustomerHasInvalidAddress(string strReason) : base(strReason) { }
	}
}
