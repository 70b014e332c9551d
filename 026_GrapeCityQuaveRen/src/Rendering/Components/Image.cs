using System.Globalization;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;
using RdlImage = GrapeCity.QuaveRen.PageReportModel.Image;
using ImageSource = GrapeCity.QuaveRen.PageReportModel.ImageSource;
using ImageProgram = GrapeCity.QuaveRen.ReportsCore.Rendering.Components.ImageProgram;

namespace GrapeCity.QuaveRen.Rendering.Components
{
    internal sealed class Image : ReportItemBase<RdlImage, ImageProgram>, Extensibility.Rendering.Components.IImage
    {
        /// <summary>
        /// Creates a new instance of the Image class.
        /// </summary>
        /// <param name="program">The program that the item is based on.</param>
        /// <param name="dataScope">The data scope of the item.</param>
        public Image(ImageProgram program, IDataScopeInternal dataScope)
            : base(program, dataScope)
        {
        }

        /// <summary>
        /// A DataVisualizerInfo is returned as is. Otherwise, a database source yields a byte array
        /// and any other source a string, with null when the value has a different type.
        /// </summary>
        public object Value
        {
            get
            {
                var value = Program.Value.Invoke(this);
                if (value is DataVisualizerInfo)
                {
                    return value;
                }
                else if (Source == ImageSource.Database)
                {
                    return value as byte[];
                }
                else
                {
                    return value as string;
                }
            }
        }

        public ImageSource Source => Program.Source.Invoke(DataScope);

        public string MimeType => Program.MimeType.Invoke(DataScope);

        public string VerticalAlignment => Program.VerticalAlignment.Invoke(DataScope);

        public string HorizontalAlignment => Program.HorizontalAlignment.Invoke(DataScope);

        public ImageSizing Sizing => ReportItemDefinition.Sizing;

        /// <summary>
        /// Growing and shrinking are both tied only to AutoSize sizing, so every other mode is
        /// fixed.
        /// </summary>
        public bool CanGrow => ReportItemDefinition.Sizing == ImageSizing.AutoSize;

        public bool CanShrink => ReportItemDefinition.Sizing == ImageSizing.AutoSize;

        // The extension API's enums hold the model's values.
        Extensibility.Rendering.Components.ImageSource Extensibility.Rendering.Components.IImage.Source =>
            (Extensibility.Rendering.Components.ImageSource)Source;

        Extensibility.Definition.Components.ImageSizing Extensibility.Rendering.Components.IImage.Sizing =>
            (Extensibility.Definition.Components.ImageSizing)Sizing;

        public System.Drawing.Image GetDrawImageCopy() => ImageExtensions.DecodeImageCopy(this.GetImageData()?.Stream);

        private System.Drawing.SizeF? _resolution;

        public float HorizontalResolution => (_resolution ?? (_resolution = this.GetResolution())).Value.Width;

        public float VerticalResolution => (_resolution ?? (_resolution = this.GetResolution())).Value.Height;

        /// <summary>
        /// Handle a click on the item hyperlink or bookmark.
        /// </summary>
        /// <param name="reportItem">The report item that was clicked.</param>
        /// <param name="xPosition">X position of the item in twips.</param>
        /// <param name="yPosition">Y position of the item in twips.</param>
        /// <param name="imageMapId">Map id for a region within a shared image. Use .action for the default image map.</param>
        /// <param name="button">The MouseButton</param>
        /// <returns>The result of the click.</returns>
        public override ChangeResult OnClick(Extensibility.Rendering.Components.IReportItem reportItem, int xPosition, int yPosition, string imageMapId, MouseButton button)
        {
            // If this service chain or any of its parents has more than one theme, clicks are
            // ignored before the map id is even checked.
            var services = Program?.Services;
            while (services != null)
            {
                if (services.ThemeCount > 1)
                {
                    return ChangeResult.None;
                }
                services = services.Parent;
            }
            // The null check comes after the theme walk, so a null id does not throw when themes
            // short-circuit.
            if (imageMapId == null) 
            {
                throw new System.ArgumentNullException(nameof(imageMapId));
            }
            // The ".action" id is matched case-insensitively with invariant culture, so ".ACTION"
            // also returns the item's action.
            if (0 ==  string.Compare(imageMapId, ".action", true, CultureInfo.InvariantCulture))
            {
                return new ChangeResult(Action, ChangeType.Action);
            }
            return ChangeResult.None;
        }
    }
}
