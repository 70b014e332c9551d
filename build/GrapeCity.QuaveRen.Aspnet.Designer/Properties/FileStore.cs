// 034's file store (Aspnetcore/Designer/Licensing/FileResourcesService.cs), built here for the OWIN designer,
// names the designer's exceptions, reference resolver and report converter, which this assembly holds in
// the OWIN designer's namespaces (044), so the designer's error middleware answers for them.
global using ImageNotFoundException = GrapeCity.QuaveRen.Aspnet.Designer.ImageNotFoundException;
global using ReportNotFoundException = GrapeCity.QuaveRen.Aspnet.Designer.ReportNotFoundException;
global using ThemeNotFoundException = GrapeCity.QuaveRen.Aspnet.Designer.ThemeNotFoundException;
global using InvalidReportContentException = GrapeCity.QuaveRen.Aspnet.Designer.InvalidReportContentException;
global using InvalidThemeContentException = GrapeCity.QuaveRen.Aspnet.Designer.InvalidThemeContentException;
global using ReferenceResolver = GrapeCity.QuaveRen.Aspnet.Designer.Internal.ReferenceResolver;
global using Utilities = GrapeCity.QuaveRen.Aspnet.Designer.Utilities;
