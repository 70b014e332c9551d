namespace GrapeCity.Viewer.Common.Model.Search
{
}
