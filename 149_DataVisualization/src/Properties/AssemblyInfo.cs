using System.Runtime.CompilerServices;

// The report engine's data visualization chart renderer (026 Rendering/Components/DV/ChartRenderer.cs) reads
// the engine's stock point models to build the clickable areas of candles and wicks.
[assembly: InternalsVisibleTo("GrapeCity.QuaveRen")]
