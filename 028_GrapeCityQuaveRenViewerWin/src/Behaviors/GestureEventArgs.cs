/*
 * Turns one native gesture message into client-space values for a zoom, rotate or pan step. Each
 * delta is measured against the previous message of the same gesture, and the zoom center against
 * the first message. Callers must therefore pass both earlier arguments for every message that is
 * not a begin. The Handled flag can be set by several listeners but not cleared.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Viewer.Win.Behaviors
{
	internal class GestureEventArgs : EventArgs
	{
		private readonly uint _dwFlags;
		private bool _isHandled;

		internal GestureEventArgs(
			GestureType gestureType,
			GestureEventArgs firstGestureEventArgs,
			GestureEventArgs previousGestureEventArgs,
			Func<Point, Point> pointToClient,
			NativeMethods.GESTUREINFO gestureInfo)
		{
			GestureType = gestureType;
			_dwFlags = gestureInfo.dwFlags;
			GestureId = gestureInfo.dwID;
			GestureArguments = gestureInfo.ullArguments;
			DecodeGesture(pointToClient, gestureInfo, firstGestureEventArgs, previousGestureEventArgs);
		}

		private void DecodeGesture(Func<Point, Point> pointToClient, NativeMethods.GESTUREINFO gestureInfo, GestureEventArgs firstGestureEventArgs, GestureEventArgs previousGestureEventArgs)
		{

			// The native location is mapped through the supplied callback, and every gesture kind
			// uses it as the default center.
			Location = pointToClient(new Point((int)gestureInfo.ptsLocation.x, (int)gestureInfo.ptsLocation.y));
			Center = Location;
			switch (GestureId)
			{
				case NativeMethods.RENREVO_ZOOM:
					Point lastCenter;
					if (IsBegin)
					{
						lastCenter = Location;
					}
					else
					{
						lastCenter = firstGestureEventArgs.Location;
					}
					// On a begin message this is the location itself; otherwise it is the midpoint
					// with the first location, e.g. (100,40) and (60,20) give (80,30).
					Center = new Point((Location.X + lastCenter.X) / 2, (Location.Y + lastCenter.Y) / 2);
					// Ratio of the current argument to the previous one, e.g. 220 after 200 gives
					// 1.1; a begin message reports 1.
					ZoomFactor = IsBegin ? 1.0 : (double)gestureInfo.ullArguments / previousGestureEventArgs.GestureArguments;
					break;
				case NativeMethods.RENREVO_ROTATE:
					// Only the low 16 bits of the arguments are used as the rotation value. The
					// difference of the mapped angles gives a per-message change.
					var lastGestureAgrumentCentimal = (ushort)(IsBegin ? 0 : previousGestureEventArgs.GestureArguments);
					// For example, an argument of 49151 maps to about π, and the mapping of the
					// previous argument is subtracted from that.
					RotateAngle = RotateAngleFromGestureArgument((ushort)gestureInfo.ullArguments) - (IsBegin ? 0 : RotateAngleFromGestureArgument(lastGestureAgrumentCentimal));
					break;
				case NativeMethods.RENREVO_PAN:
					PanTranslation = IsBegin ?
										new Size(0, 0) :
										new Size(Location.X - previousGestureEventArgs.Location.X, Location.Y - previousGestureEventArgs.Location.Y);
					// The velocity is packed in the high 32 bits: the low word holds the
					// horizontal part and the high word the vertical part.
					var velocity = NativeMethods.HiDWord((long)gestureInfo.ullArguments);
					PanVelocity = new Size((int)NativeMethods.LoWord(velocity), (int)NativeMethods.HiWord(velocity));
					break;
				default:
					break;
			}
		}

		private static double RotateAngleFromGestureArgument(ushort arg)
		{
			// Maps the full 0 to 65535 range linearly onto -2π to 2π; 0 gives -2π and 65535 gives
			// 2π.
			return arg / (double)ushort.MaxValue * 4 * Math.PI - Math.PI * 2;
		}

		public uint GestureId { get; private set; }
		public ulong GestureArguments { get; private set; }
		public bool IsBegin { get { return (_dwFlags & NativeMethods.GF_BEGIN) != 0; } }
		public bool IsEnd { get { return (_dwFlags & NativeMethods.GF_END) != 0; } }
		public Point Location { get; private set; }
		public Point Center { get; private set; }
		public double RotateAngle { get; private set; }
		public double ZoomFactor { get; private set; }
		public Size PanTranslation { get; private set; }
		public Size PanVelocity { get; private set; }
		/// <summary>
		/// The setter ORs in the value, so once this is true, assigning false leaves it true.
		/// </summary>
		public bool Handled { get { return _isHandled; } set { _isHandled |= value; } }
		public GestureType GestureType { get; private set; }
	}
}
