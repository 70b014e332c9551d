/// <summary>
/// Holds compile-time string constants for assembly metadata, designer type-name prefixes and
/// assembly-qualified name suffixes. Every member is const, so each value is copied into the code
/// that uses it at compile time. The designer assembly suffix places AssemblyVersion between fixed
/// fragments, so changing AssemblyVersion also changes that suffix.
/// </summary>
class VersionInfoResource
{
public const string ProductNamespace = "GrapeCity.Win.PlusPak.Calendar";
public const string AssemblyDescription = "SOLDENIX PlusPak Calendar Class Library";
public const string Copyright = "©\uFE0F SOLDENIX inc. All rights reserved.";
public const string Trademark = "";
public const string CompanyName = "SOLDENIX inc.";
public const string ProductName = "PlusPak for Windows Forms";
public const string FileVersion = "12.0.4801.2017";
public const string AssemblyVersion = "12.0.4801.2017";
public const string DesignerPrefix = "GrapeCity.Win.Calendar.Design";
public const string DesignerAssemblyFullNamePostfix = ", GrapeCity.Win.PlusPak.Calendar.Design.Net.v120, Version="
       + AssemblyVersion
       + ", Culture=neutral, PublicKeyToken=63a9ba12b6923243";
public const string DesignerClientPostfix = "GrapeCity.Win.Calendar.Design.Client.";
public const string SystemDesignPrefix = "System.ComponentModel.Design.";
public const string SystemDesignAssemblyPostfix = ",System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a";
}
