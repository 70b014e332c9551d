/*
 * Holds the product version string as a compile-time constant.
 */
using GrapeCity.QuaveRen.Chart.Core.Runtime;
using System;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal static class ProductInfo
    {
        public const string Version = "18.0.4.0";
    }
}
