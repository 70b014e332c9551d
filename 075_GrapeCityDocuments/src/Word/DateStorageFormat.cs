/*
 * Codes how a date value is stored. Zero, the default, is Text.
 */
using System;

namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum DateStorageFormat
    {
        Text = 0,
        Date = 1,
        DateTime = 2,
    }
#pragma warning restore 1591
}
