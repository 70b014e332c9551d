namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	/// <summary>
	/// The touch gestures a view tells its behaviors about (the system's gesture identifiers).
	/// </summary>
	internal enum GestureType
	{
		Begin,
		End,
		Zoom,
		Pan,
		Rotate,
		TwoFingerTap,
		PressAndTap
	}
}
