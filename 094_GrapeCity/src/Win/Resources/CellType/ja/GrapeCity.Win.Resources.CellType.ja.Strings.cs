/*
 * Declares an internal class named Strings that has no members.
 */
using System.Resources;
namespace GrapeCity.Win.Resources.CellType.ja
{
    internal class Strings
    {

    }
}
