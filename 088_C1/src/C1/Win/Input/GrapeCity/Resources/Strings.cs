/*
 * Serves as the type argument in SR<Strings> error-message lookups.
 */
namespace C1.Win.Input.GrapeCity.Resources
{
    class Strings
    {
        public Strings() { }
    }
}
