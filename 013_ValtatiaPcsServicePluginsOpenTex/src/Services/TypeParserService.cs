/*
 * Converts loosely typed values, such as database cells, to bool and decimal, and falls back to a
 * default value instead of throwing.
 */
using System;

namespace Valtatia.PcsServicePlugins.OpenText.Services;

public interface ITypeParserService
{
    bool ParseBoolean(object objValue);
    decimal ParseDecimal(object value, int decimalPlaces = -1, decimal defaultValue = 0);
    
}
    public class TypeParserService : ITypeParserService
{
    public bool ParseBoolean(object objValue)
    {
        if (objValue == null || objValue == DBNull.Value)
        {
					return false;
        }
					
        // Boolean text is tried first and integer text second. "True" gives true, "0" gives false,
        // and "5" or "-1" give true; text such as "yes" gives false.
        if (bool.TryParse(objValue.ToString(), out var result))
        {
					return result;
        }
					
        if (int.TryParse(objValue.ToString(), out var i))
        {
					return i != 0;
        }
					
        return false;
    }
       
    public decimal ParseDecimal(object value, int decimalPlaces = -1, decimal defaultValue = 0)
    {
        decimal result;

        try
        {
            // Unparsable text gives defaultValue, and a null value throws on ToString, which the
            // catch also turns into defaultValue.
            if(!decimal.TryParse(value.ToString(), out result))
            {
                result = defaultValue;
            }

            // A value of -1 means no rounding. Otherwise 2.345 with two places becomes 2.35,
            // because midpoints round away from zero.
            if (decimalPlaces != -1)
            {
                result = Math.Round(result, decimalPlaces, MidpointRounding.AwayFromZero);
            }
        }
        catch (Exception)
        {
            result = defaultValue;
        }
        return result;
    }
}
