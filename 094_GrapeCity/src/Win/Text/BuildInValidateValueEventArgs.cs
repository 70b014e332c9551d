/*
 * Carries one OperationResult from a built-in validation to the event handlers, which may set it.
 */
using System;

namespace GrapeCity.Win.Text
{
	/// <summary>表示事件处理程序中的事件和事件类。。</summary>
	internal class BuildInValidateValueEventArgs : System.EventArgs
	{
		/// <summary>指示验证结果</summary>
		/// <value>验证结果</value>
		private OperationResult _validateResult;
		public OperationResult ValidateResult
		{
			get { return _validateResult; }
			set { _validateResult = value; }
		}
	}
}
