namespace GrapeCity.QuaveRen.Diagnostics
{
	/// <summary>
	/// Null-object context: every message is dropped, while the formatting overloads inherited from
	/// DiagContext still run String.Format before the empty call.
	/// </summary>
	class EmptyDiagContext : DiagContext
	{
		#region Ctor
		public EmptyDiagContext()
		{
		}
		#endregion Ctor

		#region Basic diag

		/// <summary>
		/// Do nothing.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		public override void TraceError(string message)
		{
		}

		/// <summary>
		/// Do nothing.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		public override void TraceWarning(string message)
		{
		}

		/// <summary>
		/// Do nothing.
		/// </summary>
		/// <param name="message">Message to trace.</param>
		public override void TraceInformation(string message)
		{
		}

		/// <summary>
		/// Do nothing.
		/// </summary>
		/// <param name="message">Message to sent.</param>
		public override void TraceVerbose(string message)
		{
		}

		/// <summary>
		///  Do nothing.
		/// </summary>
		public override void Assert(bool condition, string message)
		{
		}

		/// <summary>
		///  Do nothing.
		/// </summary>
		public override void Fail(string message)
		{
		}
		#endregion Basic diag
	}
}
