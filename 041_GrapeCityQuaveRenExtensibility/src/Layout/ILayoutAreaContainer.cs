namespace GrapeCity.QuaveRen.Extensibility.Layout
{
}
