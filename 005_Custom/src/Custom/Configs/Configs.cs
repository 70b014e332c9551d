namespace Custom.Configs
{
	/// <summary>
	/// The shipped configuration files that PatchConfigs merges into the installed ones. The
	/// product's own files are not in the sources; these hold, empty, each section that the patch
	/// steps copy from them, and httpRuntime with the framework's default values.
	/// </summary>
	internal static class Configs
	{
		internal const string WebConfig = @"<configuration>
  <configSections />
  <appSettings />
  <connectionStrings />
  <quaveRen.server><dataModel><dataProviders /></dataModel></quaveRen.server>
  <system.web>
    <httpRuntime requestValidationMode=""4.0"" relaxedUrlToFileSystemMapping=""false"" maxRequestLength=""4096"" executionTimeout=""110"" />
    <compilation><assemblies /></compilation>
    <httpHandlers />
    <authentication />
  </system.web>
  <system.webServer>
    <handlers />
    <modules />
    <security />
    <httpErrors />
  </system.webServer>
  <system.serviceModel>
    <services><service><endpoint address=""json"" /></service></services>
    <behaviors><endpointBehaviors><behavior name=""JsonBehavior"" /></endpointBehaviors></behaviors>
    <bindings><webHttpBinding><binding name=""ReportServiceJsonBinding"" /></webHttpBinding></bindings>
  </system.serviceModel>
  <runtime><assemblyBinding xmlns=""urn:schemas-microsoft-com:asm.v1"" /></runtime>
</configuration>";

		internal const string AgentConfig = @"<configuration>
  <configSections />
  <quaveRen.server><dataModel><dataProviders /></dataModel></quaveRen.server>
  <akka><hocon><![CDATA[]]></hocon></akka>
  <runtime><assemblyBinding xmlns=""urn:schemas-microsoft-com:asm.v1"" /></runtime>
</configuration>";

		internal const string HostConfig = @"<configuration>
  <configSections />
  <akka><hocon><![CDATA[]]></hocon></akka>
  <runtime><assemblyBinding xmlns=""urn:schemas-microsoft-com:asm.v1"" /></runtime>
  <system.data><DbProviderFactories /></system.data>
  <entityFramework />
</configuration>";
	}
}
