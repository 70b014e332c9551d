using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.Services
{
    /// <summary>
    /// Defines a contract that gets color editor used to get color from user in the application.
    /// </summary>
    internal interface IColorEditorService
    {
        /// <summary>
        /// Gets color editor.
        /// </summary>
        ColorEditor Editor { get; }
    }
}
