using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common.Model.Interactivity
{
}
