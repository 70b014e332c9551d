using System;

[assembly:System.Reflection.AssemblyProductAttribute(ProductConstants.ProductName)]
[assembly:System.Reflection.AssemblyCompanyAttribute(ProductConstants.CompanyName)]
[assembly:System.Reflection.AssemblyFileVersionAttribute(VersionInfo.Version)]
[assembly:System.Reflection.AssemblyVersionAttribute(VersionInfo.Version)]
[assembly:System.Reflection.AssemblyCopyrightAttribute(ProductConstants.Copyright)]
[assembly:System.Reflection.AssemblyTrademarkAttribute(ProductConstants.Trademark)]
