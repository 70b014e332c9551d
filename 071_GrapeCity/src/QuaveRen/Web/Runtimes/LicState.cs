/*
 * Licensed is 0; the other two values name the license level required.
 */
namespace GrapeCity.QuaveRen.Web.Runtimes
{
    internal enum LicState
    {
        Licensed, RequiresStdLic, RequiresProLic,
    }
}
