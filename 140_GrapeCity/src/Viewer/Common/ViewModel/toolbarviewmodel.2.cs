using GrapeCity.Viewer.Common.Model;
using GrapeCity.Viewer.Common.ViewModel.Commands;
using GrapeCity.Viewer.Common.ViewModel.Services;

namespace GrapeCity.Viewer.Common.ViewModel
{
}
