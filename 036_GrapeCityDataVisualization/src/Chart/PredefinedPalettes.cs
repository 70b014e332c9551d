using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The names of the palettes the palette utility knows.
    /// </summary>
    public enum PredefinedPalettes
    {
        Additive,
        Agate,
        Apex,
        Arbor,
        Aspect,
        Camel,
        Carbon,
        Centric,
        Circus,
        Clarity,
        Cocoa,
        Cody,
        Contemporary,
        Droplet,
        Dub,
        Dusk,
        Elemental,
        Essos,
        Founder,
        Frost,
        Geothermal,
        Gray,
        Heatwave,
        Horizon,
        Humanistic,
        Lavender,
        Lightning,
        Materia,
        Metro,
        Minimal,
        MissionControl,
        Monotone,
        Neptune,
        Nova,
        Oblivion,
        Observatory,
        Office,
        Olympic,
        OpalFalls
    }
}
