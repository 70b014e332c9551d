using System.Reflection;
using System.Resources;

//===
// Info required to create the key.
//===
[assembly: DdlCompanyAttribute("GrapeCity")]
[assembly: DdlProductAttribute("QuaveRen")]
[assembly: DdlMajorVersion("15")]

//
// General Information about an assembly is controlled through the following 
// set of attributes. Change these attribute values to modify the information
// associated with an assembly.
//
[assembly: AssemblyConfigurationAttribute("")]
[assembly: NeutralResourcesLanguageAttribute("en")]
// make the internal classes of QuaveRen visible to the nUnit tests
[assembly: System.Runtime.CompilerServices.InternalsVisibleToAttribute("ARDesignerTests")]

internal static class AssemblyInfo
{
    public const string MajorVersion = "15";
    public const string ProductName = "QuaveRen";
    public const string CompanyName = "GrapeCity";
    public const string QuaveRenKey = @"GrapeCity\QuaveRen\v15";
    public const string SoftwareKeyPrefix = @"SOFTWARE\";
    public const string Software64KeyPrefix = @"SOFTWARE\Wow6432Node\";
}
