 /*
  * Declares an empty internal class whose only member is a public parameterless constructor.
  */
 using System.Reflection;

namespace GrapeCity.Win.Resources.ja
{
     [Obfuscation(Exclude = true)]
    class Strings
    {
        public Strings()
        {
        }
    }
}
