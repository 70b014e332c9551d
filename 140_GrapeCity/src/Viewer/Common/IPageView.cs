using System.Drawing.Drawing2D;
using GrapeCity.Viewer.Common.Model.PageSetup;
using GrapeCity.Viewer.Common.Implementation;

namespace GrapeCity.Viewer.Common
{
}
