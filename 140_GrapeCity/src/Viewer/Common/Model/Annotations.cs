namespace GrapeCity.Viewer.Common.Model
{
}
