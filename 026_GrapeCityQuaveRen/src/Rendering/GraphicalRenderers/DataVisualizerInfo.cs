// Moved unchanged out of DataVisualizerRenderer.cs (the renderers there are not built yet): the snapshot serializer names this class.
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Layout;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components;
using GrapeCity.QuaveRen.Rendering.Tools;
using Action = System.Action;

namespace GrapeCity.QuaveRen.Rendering.GraphicalRenderers
{
	/// <summary>
	/// Argument list for an in-cell visualizer, held as an image value. ResourceLocator is left out
	/// of serialization.
	/// </summary>
	public sealed class DataVisualizerInfo
	{
		[System.Runtime.Serialization.DataMember]
		public DataVisualizerType DataVisualizerType { get; }

		[System.Runtime.Serialization.DataMember]
		public object[] DataVisualizerArgs { get; }

		[System.Runtime.Serialization.IgnoreDataMember]
		public ResourceLocator ResourceLocator { get; }

		public DataVisualizerInfo(DataVisualizerType dataVisualizerType, object[] dataVisualizerArgs, ResourceLocator resourceLocator = null)
		{
			DataVisualizerType = dataVisualizerType;
			DataVisualizerArgs = dataVisualizerArgs;
			ResourceLocator = resourceLocator;
		}

		/// <summary>
		/// The key is the type plus each argument's ToString joined by "_". A null argument appends
		/// nothing, so arguments whose text matches give the same key.
		/// </summary>
		public string ComputeHash()
		{
			System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder(DataVisualizerType.ToString());
			if (DataVisualizerArgs != null)
			{
				for (int i = 0; i < DataVisualizerArgs.Length; i++)
				{
					object value = DataVisualizerArgs[i];
					stringBuilder.Append("_");
					stringBuilder.Append(value);
				}
			}
			return stringBuilder.ToString();
		}
	}
}
