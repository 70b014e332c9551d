using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Rendering
{
    
    /// <summary>
    /// defines some class as a graphics renderer
    /// </summary>
    public interface IGraphicsRenderer
    {
        
        /// <summary>
        /// renders current graphics content to the given graphics
        /// </summary>
        /// <param name="graphics">render destination</param>
        void Render(Graphics graphics);
    }

}
