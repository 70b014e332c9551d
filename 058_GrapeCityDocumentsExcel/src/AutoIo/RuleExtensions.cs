/*
 * Registers T with the single TypeRegistrationRule in the context's metadata; Single throws unless
 * exactly one exists.
 */
using System.Linq;

namespace GrapeCity.Documents.Excel.AutoIo
{
  internal static class RuleExtensions
  {
    public static void RegisterTypes<T>(this MemberListBuilder<T> builder)
    {
      builder.Context.Metadata.Definitions.OfType<TypeRegistrationRule>().Single<TypeRegistrationRule>().Register<T>();
    }
  }
}
