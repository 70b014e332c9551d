using System.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Document.Drawing.Gdi;
using GrapeCity.QuaveRen.Core.Document.Rendering;
using GrapeCity.QuaveRen.Core.Drawing.Gc;
using GrapeCity.QuaveRen.Core.Drawing.Gdi;

namespace GrapeCity.QuaveRen.Document
{
}
