/*
 * Adds a typed GetSerializer<T> extension that asks the provider for typeof(T)'s serializer and
 * returns null when the result is not an IComponentSerializationService.
 */
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.Tools
{
    internal static class ComponentSerializationProviderExtension
    {
        public static IComponentSerializationService GetSerializer<T>(this IComponentSerializationProvider serializationProvider) where T : class =>
            (serializationProvider.GetSerializer(typeof(T)) as IComponentSerializationService);
    }
}
