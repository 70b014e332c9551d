using System.Linq;

namespace GrapeCity.QuaveRen.VisualStudio.Converter
{
    internal static class StringTools
    {
        /// <summary>
        /// Compares at most the first three dot-separated parts, and a non-numeric part counts as
        /// 0. For example, "1.2.10" beats "1.2.9". Ties return version1.
        /// </summary>
        public static string TakeHighest(string version1, string version2)
        {
            var v1 = version1.Split('.').Take(3).Select(number =>
            {
                int.TryParse(number, out var n);
                return n;
            }).ToList();
            var v2 = version2.Split('.').Take(3).Select(number =>
            {
                int.TryParse(number, out var n);
                return n;
            }).ToList();

            for (int i = 0; i < v1.Count() && i < v2.Count(); i++)
            {
                if (v1[i] < v2[i])
                    return version2;

                if (v1[i] > v2[i])
                    return version1;
            }
            return version1;

        }
    }

}
