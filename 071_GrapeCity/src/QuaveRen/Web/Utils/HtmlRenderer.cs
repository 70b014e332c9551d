using System.Collections.Concurrent;
using GrapeCity.QuaveRen.Web.Models;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Rendering.Text;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Image;

namespace GrapeCity.QuaveRen.Web.Utils
{
}
