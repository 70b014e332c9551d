using FluentResults;

namespace Valtatia.PcsService.Common
{
	/// <summary>
	/// A success that the notification service reports as a warning.
	/// </summary>
	public class Warning : Success
	{
		public Warning(string strReason) : base(strReason) { }
	}
}
