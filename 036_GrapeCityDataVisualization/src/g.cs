using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Chart;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

internal interface g
{
    bool a { get; set; }
    bool e { get; set; }
    IXyLocation f { get; set; }
}
