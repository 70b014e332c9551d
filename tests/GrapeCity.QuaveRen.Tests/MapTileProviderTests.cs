using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.Expressions;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers.Map.TileProviders;
using Xunit;

namespace GrapeCity.QuaveRen.Tests
{
	// A map tile layer's tiles: the registered provider builds the tile URL from its UrlTemplate setting and downloads the
	// tile over HTTP (a listener on this machine serves it); without a template the tile request fails.
	public class MapTileProviderTests
	{
		private static IMapTile GetTile(IMapTileProvider provider, MapTileKey key, out Exception error)
		{
			IMapTile tile = null;
			Exception failure = null;
			using (var done = new ManualResetEventSlim())
			{
				provider.GetTile(key, t => { tile = t; done.Set(); }, e => { failure = e; done.Set(); });
				Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
			}
			error = failure;
			return tile;
		}

		[Fact]
		public void RegisteredProviderDownloadsTheTileFromItsUrlTemplate()
		{
			var listenerPort = new TcpListener(IPAddress.Loopback, 0);
			listenerPort.Start();
			int port = ((IPEndPoint)listenerPort.LocalEndpoint).Port;
			listenerPort.Stop();

			using (var listener = new HttpListener())
			{
				listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
				listener.Start();
				string path = null;
				listener.BeginGetContext(ar =>
				{
					var context = listener.EndGetContext(ar);
					path = context.Request.Url.AbsolutePath;
					context.Response.ContentType = "image/png";
					context.Response.OutputStream.Write(new byte[] { 1, 2, 3 }, 0, 3);
					context.Response.Close();
				}, null);

				var provider = new TileProvidersManager().CreateTileProvider("OpenStreetMap", false, MapTileStyle.Road, "en");
				Exception error;
				Assert.Null(GetTile(provider, new MapTileKey(1, 2, 3), out error));
				Assert.IsType<InvalidOperationException>(error);

				provider.Settings["UrlTemplate"] = "{protocol}://127.0.0.1:" + port + "/{z}/{x}/{y}.png";
				var tile = GetTile(provider, new MapTileKey(1, 2, 3), out error);

				Assert.Null(error);
				Assert.Equal("/3/1/2.png", path);
				Assert.Equal("image/png", tile.Image.MimeType);
				Assert.Equal(new byte[] { 1, 2, 3 }, ((MemoryStream)tile.Image.Stream).ToArray());
			}
		}

		/// <summary>The map's expression service as far as a rule asks: constants evaluate to their text.</summary>
		private sealed class ConstantEvaluator : IExpressionEvaluatorService
		{
			public object Evaluate(ExpressionInfo expression) => expression.IsConstant ? expression.Expression : null;
			public bool IsValid(ExpressionInfo expression) => expression.Validate().IsValid;
		}

		// A colour range rule of equal intervals over data whose values are all equal: the grouping gives a single bound,
		// one range in a colour.
		[Fact]
		public void ColorRangeRuleOverEqualValuesGivesOneColoredRange()
		{
			var model = new PageReportModel.MapColorRangeRule
			{
				DataValue = ExpressionInfo.FromString("=Fields!Sales.Value"),
				DistributionType = ExpressionInfo.FromString("EqualInterval")
			};
			var type = typeof(PageReportModel.MapColorRangeRule).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.RangeColorRule", true);
			var rule = Activator.CreateInstance(type, model, new object[] { 7.0, 7.0, 7.0 }, new ConstantEvaluator());

			var range = Assert.Single(((System.Collections.IEnumerable)type.GetProperty("Ranges").GetValue(rule)).Cast<object>());
			Assert.NotNull(range.GetType().GetProperty("Value").GetValue(range));
		}

		// A map grid line's length over a straight stretch, sampled at nine inner points: the samples reach the stretch's end.
		[Fact]
		public void GridLineLengthOfAStraightStretchReachesItsEnd()
		{
			var sampler = typeof(PageReportModel.MapColorRangeRule).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.FunctionSampler", true);
			var length = sampler.GetMethod("Length", new[] { typeof(Func<float, PointF>), typeof(float), typeof(float), typeof(int) })
				.Invoke(null, new object[] { (Func<float, PointF>)(x => new PointF(x, 0)), 0f, 1f, 9 });

			Assert.Equal(1f, (float)length, 4);
		}

		/// <summary>A zoom-based tile layer whose zoom range holds every zoom.</summary>
		private sealed class ZoomBasedTileLayer : IMapTileLayer
		{
			public string Name => "Tiles";
			public double MinZoom => 0;
			public double MaxZoom => 1000;
			public double Transparency => 0;
			public MapVisibilityMode VisibilityMode => MapVisibilityMode.ZoomBased;
			public string TileLanguage => "en";
			public MapTileStyle TileStyle => MapTileStyle.Road;
			public string Provider => "OpenStreetMap";
			public bool UseSecureConnection => false;
			public System.Collections.Generic.IEnumerable<IEmbeddedMapTile> EmbeddedTiles => null;
		}

		// A zoom-based tile layer in its zoom range is shown under the Mercator projection, the tiles' own, and under no other.
		[Fact]
		public void ZoomBasedTileLayerIsShownOnlyUnderMercator()
		{
			var type = typeof(PageReportModel.MapColorRangeRule).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.MapRenderer2", true);
			var renderer = System.Runtime.Serialization.FormatterServices.GetUninitializedObject(type);
			type.GetProperty("Projection").SetValue(renderer, MapProjection.Mercator);
			Assert.True((bool)type.GetMethod("IsLayerVisible").Invoke(renderer, new object[] { new ZoomBasedTileLayer() }));
			type.GetProperty("Projection").SetValue(renderer, MapProjection.Equirectangular);
			Assert.False((bool)type.GetMethod("IsLayerVisible").Invoke(renderer, new object[] { new ZoomBasedTileLayer() }));
		}

		// A map's SQL Server spatial value cut short inside its points is malformed data, which the SQL reader gives as no shape.
		[Fact]
		public void SpatialValueCutShortInsideItsPointsIsMalformed()
		{
			var type = typeof(PageReportModel.MapColorRangeRule).Assembly.GetType("GrapeCity.QuaveRen.Core.Rendering.Charts.SpatialReader", true);
			// SRID 4326, version 1, no flags, one point: its X but not its Y.
			var data = new byte[] { 0xE6, 0x10, 0, 0, 1, 0, 1, 0, 0, 0 }.Concat(BitConverter.GetBytes(2.5)).ToArray();
			var geometry = Enum.ToObject(type.GetNestedType("SpatialDataType", System.Reflection.BindingFlags.NonPublic), 0);

			var error = Assert.Throws<System.Reflection.TargetInvocationException>(() => type.GetMethod("Decode").Invoke(null, new[] { geometry, data }));
			Assert.Equal("MalformedDataException", error.InnerException.GetType().Name);
		}
	}
}
