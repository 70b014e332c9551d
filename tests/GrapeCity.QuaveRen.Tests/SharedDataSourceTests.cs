using System.Collections.Generic;
using System.IO;
using System.Text;
using GrapeCity.QuaveRen.Rendering.Tools;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	public class SharedDataSourceTests
	{
		private sealed class MemoryLocator : ResourceLocator
		{
			public readonly Dictionary<string, string> Files = new Dictionary<string, string>();

			public override Resource GetResource(ResourceInfo resourceInfo) =>
				new Resource(Files.TryGetValue(resourceInfo.Name, out var text) ? new MemoryStream(Encoding.UTF8.GetBytes(text)) : null, null);
		}

		[Fact]
		public void SharedDataSourceIsFoundUnderItsRdsName()
		{
			var locator = new MemoryLocator();
			locator.Files["Orders.rds"] = "<RptDataSource><Name>Orders</Name><ConnectionProperties><Extension>CSV</Extension>"
				+ "<ConnectString>Path=orders.csv</ConnectString></ConnectionProperties><Transaction>true</Transaction></RptDataSource>";

			var dataSource = DataSourceTools.LoadSharedDataSource(locator, "Orders");

			Assert.Equal("Orders", dataSource.Name);
			Assert.Equal("CSV", dataSource.ConnectionProperties.DataProvider);
			Assert.Equal("Path=orders.csv", dataSource.ConnectionProperties.ConnectString.Expression);
			Assert.True(dataSource.Transaction);
			Assert.Null(DataSourceTools.LoadSharedDataSource(locator, "Missing"));
		}

		[Fact]
		public void SharedDataSourceWithoutConnectStringIsRefused()
		{
			var locator = new MemoryLocator();
			locator.Files["Orders.rdsx"] = "<RptDataSource><Name>Orders</Name><ConnectionProperties><DataProvider>XML</DataProvider></ConnectionProperties></RptDataSource>";

			var error = Assert.Throws<SharedDataSourceLoadException>(() => DataSourceTools.LoadSharedDataSource(locator, "Orders.rdsx"));
			Assert.Equal(SharedDataSourceLoadException.ErrorCodes.MissingElement, error.ErrorCode);
		}
	}
}
