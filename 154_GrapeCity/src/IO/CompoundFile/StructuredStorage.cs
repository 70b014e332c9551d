using GrapeCity.Native;
using GrapeCity.IO.Packaging;

namespace GrapeCity.IO.CompoundFile
{
}
