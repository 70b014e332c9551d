using GrapeCity.QuaveRen.Expressions.Remote.GlobalDataTypes;

namespace GrapeCity.QuaveRen.Expressions
{
    /// <summary>
    /// Provides methods and properties to manipulate with report theme
    /// </summary>
    public interface ITheme
    {
        /// <summary>
        /// Provides predefined theme URI
        /// </summary>
        string ThemeUri { get; }

        /// <summary>
        /// Constructs two-dimensional string array applicable for building different colors / graphics on the report
        /// </summary>
        /// <returns></returns>
        string[][] GetColors();

        /// <summary>
        /// Creates the theme from the specified uri
        /// </summary>
        /// <param name="uri">The uri of the theme</param>
        void CreateTheme(string uri);
        
        /// <summary>
        /// Provides access to the root theme properties
        /// </summary>
        Theme Theme { get; }
        
        /// <summary>
        /// Specifies whether theme has been attached to this report or not
        /// </summary>
        bool ThemeAttached { get; }
    }
}
