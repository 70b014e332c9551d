/*
 * Title, Header and Default all share zero and compare equal, so LeftArrow is 1 and ZoomOutButton
 * is 6.
 */
namespace GrapeCity.Win.Views
{
    internal enum RectangleFlags
    {
        Title,
        Header = Title,
        Default = Title,
        LeftArrow,
        Rightarrow,
        Lines,
        All,
        ZoomInButton,
        ZoomOutButton,
    }
}
