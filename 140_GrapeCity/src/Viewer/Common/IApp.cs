namespace GrapeCity.Viewer.Common
{
}
