namespace GrapeCity.QuaveRen.Viewer.Common.Internal
{
}
