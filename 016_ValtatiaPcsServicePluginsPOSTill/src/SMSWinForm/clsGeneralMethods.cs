namespace Valtatia.Plugins
{
    using global::System;

    public static class clsGeneralMethods
    {
        /// <summary>
        /// "True" or "False" text in any case gives its value; null, DBNull and any other text
        /// give the default.
        /// </summary>
        public static bool ParseBoolean(object objValue, bool blnDefault)
        {
            return objValue != null && objValue != DBNull.Value && bool.TryParse(objValue.ToString().Trim(), out bool blnValue) ? blnValue : blnDefault;
        }
    }
}
