/*
 * Holds an image item entirely in memory: the caller sets its value, source, MIME type and sizing.
 * Alignment defaults to left and top, it provides no services, and it grows or shrinks only when
 * sizing is AutoSize.
 */
using System;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rendering.Components.Interfaces;

namespace GrapeCity.QuaveRen.Rendering.Components
{
	public sealed class MemoryImage : MemoryReportItem, IImage
	{
		private object _value;

		public MemoryImage()
		{
			HorizontalAlignment = "Left";
			VerticalAlignment = "Top";
		}

		public override object GetService(System.Type serviceType) => null;

		public object Value
		{
			get => _value;
			set => _value = value;
		}

		public ImageSource Source { get; set; }
		public string MimeType { get; set; }
		public ImageSizing Sizing { get; set; }

		public string HorizontalAlignment { get; set; }
		public string VerticalAlignment { get; set; }

		public bool CanGrow => Sizing == ImageSizing.AutoSize;
		public bool CanShrink => Sizing == ImageSizing.AutoSize;
	}
}
