namespace GrapeCity.QuaveRen.Layout
{
	/// <summary>
	/// How far a <see cref="PageInfoResult"/> can be trusted: final, not available, depending on
	/// pages not laid out yet (a page count before the last page), incomplete while a streaming
	/// renderer runs, or pending (the caller shows a placeholder and fills it in later).
	/// </summary>
	public enum PageInfoStatus
	{
		Valid,
		Invalid,
		Dependent,
		Incomplete,
		Pending
	}
}
