/*
 * Abstract base for date fields, adding nothing to Field itself.
 */
namespace GrapeCity.Win.Views
{
    internal abstract class DateField : Field
    {
        protected DateField()
        {
        }
    }
}
