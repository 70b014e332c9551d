/// <summary>
/// create ignores its view and always returns null.
/// </summary>
internal class RequestAnimationFrameFactory {

public static GrapeCity.DataVisualization.Chart.IRequestAnimationFrame create (GrapeCity.DataVisualization.Chart.IDvView view) {
return null;
}
}
