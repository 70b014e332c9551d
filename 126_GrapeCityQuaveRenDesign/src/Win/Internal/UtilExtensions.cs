/*
 * Holds small helper checks for the Windows designer: one tests whether a license level is
 * professional or evaluation, and one tests whether a string is an expression.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    internal static class UtilExtensions
    {
        internal static bool IsProfessionalOrTrial(this LicenseLevel licenseLevel)
        {
            return licenseLevel == LicenseLevel.ProfessionalEdition || licenseLevel == LicenseLevel.EvaluationVersion;
        }

        /// <summary>
        /// Leading whitespace is ignored, so "  =Sum(x)" is true and "x=1" is false. The value must
        /// not be null.
        /// </summary>
        internal static bool IsExpression(this string value) => value.TrimStart().StartsWith("=");
    }
}
