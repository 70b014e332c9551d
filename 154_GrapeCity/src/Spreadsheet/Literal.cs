namespace GrapeCity.Spreadsheet
{
    /// <summary>
    /// Element, attribute and value names of the picture-effect (a14:imgProps) and cell-metadata parts, each
    /// spelled as in its schema.
    /// </summary>
    internal static class Literal
    {
        internal const string artisticBlur = "artisticBlur";
        internal const string artisticCement = "artisticCement";
        internal const string artisticChalkSketch = "artisticChalkSketch";
        internal const string artisticCrisscrossEtching = "artisticCrisscrossEtching";
        internal const string artisticCutout = "artisticCutout";
        internal const string artisticFilmGrain = "artisticFilmGrain";
        internal const string artisticGlass = "artisticGlass";
        internal const string artisticGlowDiffused = "artisticGlowDiffused";
        internal const string artisticGlowEdges = "artisticGlowEdges";
        internal const string artisticLightScreen = "artisticLightScreen";
        internal const string artisticLineDrawing = "artisticLineDrawing";
        internal const string artisticMarker = "artisticMarker";
        internal const string artisticMosiaicBubbles = "artisticMosiaicBubbles";
        internal const string artisticPaintBrush = "artisticPaintBrush";
        internal const string artisticPaintStrokes = "artisticPaintStrokes";
        internal const string artisticPastelsSmooth = "artisticPastelsSmooth";
        internal const string artisticPencilGrayscale = "artisticPencilGrayscale";
        internal const string artisticPencilSketch = "artisticPencilSketch";
        internal const string artisticPhotocopy = "artisticPhotocopy";
        internal const string artisticPlasticWrap = "artisticPlasticWrap";
        internal const string artisticTexturizer = "artisticTexturizer";
        internal const string artisticWatercolorSponge = "artisticWatercolorSponge";
        internal const string backgroundRemoval = "backgroundRemoval";
        internal const string brightnessContrast = "brightnessContrast";
        internal const string brushSize = "brushSize";
        internal const string colorTemperature = "colorTemperature";
        internal const string crackSpacing = "crackSpacing";
        internal const string detail = "detail";
        internal const string embed = "embed";
        internal const string grainSize = "grainSize";
        internal const string gridSize = "gridSize";
        internal const string imgEffect = "imgEffect";
        internal const string intensity = "intensity";
        internal const string numberOfShades = "numberOfShades";
        internal const string pencilSize = "pencilSize";
        internal const string pressure = "pressure";
        internal const string radius = "radius";
        internal const string rv = "rv";
        internal const string s = "s";
        internal const string saturation = "saturation";
        internal const string scaling = "scaling";
        internal const string sharpenSoften = "sharpenSoften";
        internal const string size = "size";
        internal const string smoothness = "smoothness";
        internal const string trans = "trans";
        internal const string v = "v";
        internal const string visible = "visible";
    }
}
