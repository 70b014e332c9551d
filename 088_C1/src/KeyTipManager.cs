/// <summary>
/// The key tip mode of one ribbon, as the ribbon, its overlay and its host form drive it: Alt and F10 handling, typed
/// letters matched against the shown key tips, and the scopes shown. KeyTipManager2 (en.cs) does the work.
/// </summary>
internal interface KeyTipManager : System.IDisposable
{
	bool HasActiveScopes { get; }

	ValidationTrigger Mode { get; set; }

	bool IsHidingOverlay { get; }

	void SetTimerInterval(int delay);

	void ResetKeyTips();

	void MarkMouseDown();

	void HandleAltKeyUp();

	bool HandleAltKeyDown();

	void CancelPendingActivation();

	void ClearMode();

	void HandleMouseRelease();

	void HideScopes();

	void StopTimer();

	void ExitKeyTipMode(bool activate, bool closeDropDown);

	void ProcessKeyChar(char key);

	void ClearOverlay();

	bool TryHandleAltKeyChar(char key);
}
