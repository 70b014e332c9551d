/*
 * Kinds of value for IValueOption. Many spellings share a few values: px, pixel and PIXEL all
 * equal Pixel, value, number and _Number equal Number, and percent equals Percentage. Pixel_star
 * and Star remain separate members.
 */
using System;

namespace GrapeCity.DataVisualization.Options
{
    public enum ValueOptionType
    {
        Number,
        Date,
        Percentage,
        Pixel,
        Enum,
        Available,
        Pixel_star,
        Star,
        measured,
        @string,
        Auto,
        PERCENTAGE = Percentage,
        PIXEL = Pixel,
        _Number = Number,
        auto = Auto,
        date = Date,
        number = Number,
        percent = Percentage,
        percentage = Percentage,
        pixel = Pixel,
        px = Pixel,
        value = Number
    }
}
