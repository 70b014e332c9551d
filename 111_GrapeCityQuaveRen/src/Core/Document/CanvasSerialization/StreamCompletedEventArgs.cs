/*
 * Event data that carries a stream and a flag saying whether it is finished; both are set only
 * through the two-argument constructor and are read-only afterwards.
 */
namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	using System;
	using System.IO;
	
	internal	class StreamCompletedEventArgs:EventArgs
	{
		private Stream _stream;
		private bool _finished;
		public StreamCompletedEventArgs()
		{
		}
		public StreamCompletedEventArgs(Stream stream,bool finished)
		{
			_stream = stream;
			_finished = finished;
		}
		public Stream Stream
		{
			get
			{
				return _stream;
			}
		}
		public bool Finished
		{
			get
			{
				return _finished;
			}
		}
	}
}
