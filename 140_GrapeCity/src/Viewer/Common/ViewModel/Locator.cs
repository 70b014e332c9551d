using GrapeCity.Viewer.Common;
using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.Model.Annotations;
using GrapeCity.Viewer.Common.Model.Search;
using GrapeCity.Viewer.Common.ViewModel.Services;

namespace GrapeCity.Viewer.Common.ViewModel
{
}
