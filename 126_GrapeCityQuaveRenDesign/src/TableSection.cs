/*
 * The three parts of a table: header, details, and footer.
 */
namespace GrapeCity.QuaveRen.Design
{
    internal enum TableSection
    {
        Header,
        Details,
        Footer
    }
}
