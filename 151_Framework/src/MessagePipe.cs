/*
 * Connects an element container's message pipe to Windows Forms and Win32 services: context-menu
 * messages, repainting and scrolling, the system caret, and touch gestures. For a context-menu
 * message the dispatcher's handlers run in pipe order: a filter can cancel it, the processor picks
 * a destination, the notifier builds a route with RouteResolver, and after notification the route
 * is walked element by element. The caret controller creates, moves and destroys the native caret
 * as focus, face and position change, and owns the caret bitmap it creates. The panning handler
 * turns WM_GESTURE data into event arguments through GestureEventFactory, pushes gesture
 * configuration to the window when it changes, and drives the panning feedback animation.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.ComponentModel;
using GrapeCity.Framework.Views;
using GrapeCity.Framework;
using BrushCreationException = GrapeCity.Framework.Spread.InputMan.CellType.SystemErrorException;

	/// <summary>
	/// Each instance subscribes to four stages of its owner's message pipe; for the same message,
	/// the filter, processor, notifier and post-notify handlers run in that order, and each later
	/// step relies on what the earlier one set.
	/// </summary>
	internal sealed class ContextMenuDispatcher : DeviceBase
	{
		// Fields
		public static readonly ElementMessage ContextMenuMessage;

		/// <summary>
		/// Messages are matched by Id, so any message object carrying the registered id is treated
		/// as a context-menu message.
		/// </summary>
		public static bool IsContextMenuMessage(ElementMessage msg)
		{
			return (msg.Id == ContextMenuMessage.Id);
		}

		// Methods

		static ContextMenuDispatcher()
		{
			 // Registered once per process in the static constructor, so the shared message exists
			 // before any dispatcher instance compares against it.
			 ContextMenuMessage = SharedEvents.Events.Register("ContextMenuPopup", typeof(ContextMenuEventArgs), new ContextMenuMessageTranslator());
		}

		public ContextMenuDispatcher(IElementContainer owner) : base(owner)
		{
			DispatchingElementMessagePipe pipe = this.Owner.MessagePipe;
			pipe.ProcessFilter.Processed += new MessageFilterHandler(this.HandleProcessFilter);
			pipe.Processor.Processed += new MessageFilterHandler(this.HandleProcess);
			pipe.Notifier.Processed += new MessageFilterHandler(this.HandleBeforeNotify);
			pipe.Notifier.PostNotifying += new MessageHandler(this.HandleAfterNotify);
		}

		private void HandleProcessFilter(DispatchStage sender, MessageEventArgs context, System.ComponentModel.CancelEventArgs e)
		{
			if (IsContextMenuMessage(context.Message))
			{
				// A message that started on an ElementFrame but whose current source is not one is
				// passed through untouched.
				if (context.Context.OriginalSource is ElementFrame && !(context.Context.Source is ElementFrame)) { return; }
				// The `as` cast gives null for other argument types, and the check below would
				// then fail on the null.
				ContextMenuEventArgs args = context.Arguments as ContextMenuEventArgs;
				// A mouse-activated menu is cancelled when nothing holds the mouse capture and the
				// hot element is not the element under the menu location; keyboard-activated menus
				// are never cancelled here.
				if (args.IsKeyBoardActivated == false && Owner.Mouse.Capture == false && Owner.Mouse.CapturedElement == null && Owner.Mouse.HotElement != VisualElement.HitTest(Owner, args.Location))
				{
					e.Cancel = true;
				}
			}
		}

		private void HandleProcess(DispatchStage sender, MessageEventArgs context, System.ComponentModel.CancelEventArgs e)
		{
			// Determine Destination
			if (context.Context.Destination == null && IsContextMenuMessage(context.Message))
			{
				// We default the destination to the last element to recieve a mouse event, or the focused element
				if (((ContextMenuEventArgs)context.Arguments).IsKeyBoardActivated == false)
				{
					// An explicitly set destination is kept; only a missing one is filled in here,
					// so the notifier stage finds a destination to route to.
					context.Context.Destination = Owner.Mouse.HotElement;
				}
				else
				{
					context.Context.Destination = Owner.Keyboard.FocusedElement;
				}
			}
		}

		private void HandleBeforeNotify(DispatchStage sender, MessageEventArgs context, System.ComponentModel.CancelEventArgs e)
		{
			// Determine Route
			if (IsContextMenuMessage(context.Message) && context.Context.Source != null && context.Context.Destination != null && context.Route == null)
			{
				// Runs only when both ends are known and no route was supplied; a null result
				// leaves Route null, and the post-notify walk then does nothing.
				context.Route = RouteResolver.Default.GetRoute(context.Context.Source, context.Context.Destination);
			}
		}

		/// <summary>
		/// Walks the route from the element nearest the source down to the destination, handing
		/// each element the message in turn.
		/// </summary>
		private void HandleAfterNotify(DispatchStage sender, MessageEventArgs context)
		{
			if (context.Route != null && (IsContextMenuMessage(context.Message)))
			{
				IElement[] route = context.Route;
				for (int i = 0; i < route.Length; i++)
				{
					IElement el = route[i];
					// The owner container is never re-dispatched to itself, which would loop; it
					// falls through to its own processor or translator.
					if (el != Owner)
					{
						IElementContainer container = el as IElementContainer;
						if (container != null)
						{
							// The first nested container takes over the rest of the delivery
							// through its own dispatcher, so the walk stops there and deeper route
							// elements are reached through that container.
							container.Dispatcher.SynchronouslyDispatch(DispatchTargets.ReDispatchMessage, context);
							return;
						}
					}
					// An element that exposes a message processor handles the message itself;
					// otherwise the message's default translator is applied to it.
					IElementMessageProcessor processor = ((IChaos)route[i]).Query<IElementMessageProcessor>();
					if (processor != null)
					{
						processor.Process(context.Message, context.Arguments, context.Context);
						continue;
					}
					context.Message.DefaultTranslator.Translate(context, route[i]);
				}
			}
		}
	}

    /// <summary>
    /// Carries the menu location and how it was raised; Handled is the only mutable part.
    /// </summary>
    internal class ContextMenuEventArgs : System.EventArgs
    {
        private Point location;
        private bool isKeyBoardActivated;
        private bool handled;

        public ContextMenuEventArgs(Point location)
        {
            this.location = location;
        }
        /// <summary>
        /// Location is used for hit-testing in the process filter only when the menu was not raised
        /// from the keyboard.
        /// </summary>
        public ContextMenuEventArgs(Point location, bool isKeyBoardActivated)
            : this(location)
        {
            this.isKeyBoardActivated = isKeyBoardActivated;
        }

        public Point Location
        {
            get { return this.location; }
        }

        public bool IsKeyBoardActivated
        {
            get { return this.isKeyBoardActivated; }
        }

        public bool Handled
        {
            get { return this.handled; }
            set { this.handled = value; }
        }
    }

internal class ControlRedrawer : ContainerDisplayDevice
	{
		// Methods
		public ControlRedrawer(IElementContainer owner) : base(owner)
		{
		}

		/// <summary>
		/// Passing true also invalidates child controls under the rectangle.
		/// </summary>
		public override void Invalidate(System.Drawing.Rectangle rect)
		{
			(this.Owner as System.Windows.Forms.Control).Invalidate(rect, true);
		}

		/// <summary>
		/// Forces the control to paint any invalid areas now.
		/// </summary>
		public override void Update()
		{
			(this.Owner as System.Windows.Forms.Control).Update();
		}

		/// <summary>
		/// Uses a fixed combination of invalidation hints for the public scroll path.
		/// </summary>
		public override void Scroll(int dx, int dy, System.Drawing.Rectangle scrollRect, System.Drawing.Rectangle clipRect)
		{
			ScrollInvalidationHint hints = ScrollInvalidationHint.NullDevice | ScrollInvalidationHint.TrackNonCommonInvalidation | ScrollInvalidationHint.ScrollOperation;
			Scroll(dx, dy, scrollRect, clipRect, hints);
		}

		/// <summary>Scrolls the control's window contents; the uncovered part is invalidated as the hints say.</summary>
		protected void Scroll(int dx, int dy, System.Drawing.Rectangle scrollRect, System.Drawing.Rectangle clipRect, ScrollInvalidationHint hints)
		{
			System.Windows.Forms.Control control = this.Owner as System.Windows.Forms.Control;
			// Without a window handle there is nothing to scroll, so the call is silently skipped.
			if (control == null || !control.IsHandleCreated)
				return;
			NativeTypes.NativeRect scroll = new NativeTypes.NativeRect(scrollRect);
			NativeTypes.NativeRect clip = new NativeTypes.NativeRect(clipRect);
			// The hint flags go to ScrollWindowEx unchanged as its flags argument.
			NativeMethods.ScrollWindowEx(control.Handle, dx, dy, ref scroll, ref clip, IntPtr.Zero, IntPtr.Zero, (int)hints);
		}
	}

/// <summary>
/// A route lists the elements a message visits on its way from a source to a destination; Default
/// is the resolver used by the context-menu dispatcher.
/// </summary>
internal abstract class RouteResolver
	{
		// Fields
		public static readonly RouteResolver Default;

		// Methods
		static RouteResolver()
		{
			Default = new DefaultRouteResolver();
		}

		public abstract IElement[] GetRoute(IElement src, IElement dest);

		// Nested Types
		private class DefaultRouteResolver : RouteResolver
		{
			// Methods
			public override IElement[] GetRoute(IElement src, IElement dest)
			{
				// The route is built backwards from dest and excludes src itself; for example,
				// with D's parent chain C, B, A and src A, the result is [B, C, D].
				List<IElement> route = new List<IElement>();
				route.Add(dest);
				// When dest is src, or dest has no parent, the route is just [dest].
				if (dest != src)
				{
					IElement parentElement = dest.Parent;
					while (parentElement != src && parentElement != null)
					{
						route.Insert(0, parentElement);
						parentElement = parentElement.Parent;
						// If the parent chain ends without reaching src, src is not an ancestor
						// and there is no route, so null is returned.
						if (parentElement == null) { return null; }
					}
				}
				return route.ToArray();
			}
		}
	}

/// <summary>
/// Mirrors the caret model of the base class onto the single Win32 caret, which exists only while
/// the owner has keyboard focus and a face is set.
/// </summary>
internal sealed class CaretController : CaretBase
	{
		// Methods
		public CaretController(IElementContainer owner) : base(owner)
		{
			// Hooks the processor stage so focus messages are seen as they are processed.
			Owner.MessagePipe.Processor.Processed += new MessageFilterHandler(this.HandleProcess);
		}

		private void HandleProcess(DispatchStage sender, MessageEventArgs context, CancelEventArgs e)
		{
			if (context.Message == KeyboardDevice.GotFocusMessage)
			{
				if (Owner.Keyboard.Focused)
				{
					if (this.Face != null)
					{
						// The order matters: the caret must exist before SetCaretPos and ShowCaret
						// can succeed.
						this.SystemCreateCaret();
						this.__NativePosition = this.Position;
						this.SystemShowCaret();
					}
				}
			}
			else if (context.Message == KeyboardDevice.LostFocusMessage)
			{
				if (Owner.Keyboard.Focused == false)
				{
					// Destroying the caret also releases the bitmap this controller created for
					// it.
					this.SystemDestroyCaret();
				}
			}
		}

		/// <summary>
		/// Reads and writes the native caret position in client coordinates; either direction
		/// throws if the Win32 call fails.
		/// </summary>
		private Point __NativePosition
		{
			get
			{
				NativeTypes.NativePoint point = new NativeTypes.NativePoint();
				if (!NativeMethods.GetCaretPos(ref point))
				{
					throw new BrushCreationException();
				}
				return new Point(point.X, point.Y);
			}
			set
			{
				if (!NativeMethods.SetCaretPos(value.X, value.Y))
				{
					throw new BrushCreationException();
				}
			}
		}

		private TimeSpan __NativeBlinkTime
		{
			get
			{
				// The native blink time is in milliseconds; for example, 530 gives a TimeSpan of
				// 0.53 s.
				return new TimeSpan(0, 0, 0, 0, (int)NativeMethods.GetCaretBlinkTime());
			}
			set
			{
				// Fractional milliseconds are truncated by the uint cast.
				if (NativeMethods.SetCaretBlinkTime((uint)value.TotalMilliseconds) == false)
				{
					throw new BrushCreationException();
				}
			}
		}

		internal void SystemCreateCaret()
		{
			if (this.Face is BitmapCaretFace)
			{
				BitmapCaretFace myFace = this.Face as BitmapCaretFace;
				// A non-Bitmap image is first copied into a new Bitmap, so LockBits can read its
				// pixels.
				System.Drawing.Bitmap bmp = (myFace.Image is System.Drawing.Bitmap) ? myFace.Image as System.Drawing.Bitmap : new System.Drawing.Bitmap(myFace.Image);
				int bitsPerPixel;
				// The bit depth passed to CreateBitmap is derived from the pixel format; unlisted
				// formats are treated as 32 bits per pixel.
				switch (bmp.PixelFormat)
				{
					case System.Drawing.Imaging.PixelFormat.Format1bppIndexed: bitsPerPixel = 1; break;
					case System.Drawing.Imaging.PixelFormat.Format4bppIndexed: bitsPerPixel = 4; break;
					case System.Drawing.Imaging.PixelFormat.Format8bppIndexed: bitsPerPixel = 8; break;
					case System.Drawing.Imaging.PixelFormat.Format16bppArgb1555: bitsPerPixel = 16; break;
					case System.Drawing.Imaging.PixelFormat.Format16bppGrayScale: bitsPerPixel = 16; break;
					case System.Drawing.Imaging.PixelFormat.Format16bppRgb555: bitsPerPixel = 16; break;
					case System.Drawing.Imaging.PixelFormat.Format16bppRgb565: bitsPerPixel = 16; break;
					case System.Drawing.Imaging.PixelFormat.Format24bppRgb: bitsPerPixel = 24; break;
					case System.Drawing.Imaging.PixelFormat.Format32bppArgb: bitsPerPixel = 32; break;
					case System.Drawing.Imaging.PixelFormat.Format32bppPArgb: bitsPerPixel = 32; break;
					case System.Drawing.Imaging.PixelFormat.Format32bppRgb: bitsPerPixel = 32; break;
					case System.Drawing.Imaging.PixelFormat.Format48bppRgb: bitsPerPixel = 48; break;
					case System.Drawing.Imaging.PixelFormat.Format64bppArgb: bitsPerPixel = 64; break;
					case System.Drawing.Imaging.PixelFormat.Format64bppPArgb: bitsPerPixel = 64; break;
					case System.Drawing.Imaging.PixelFormat.Max: bitsPerPixel = 64; break;
					default: bitsPerPixel = 32; break;
				}
				// Create a memory bitmap
				System.Drawing.Imaging.BitmapData data = bmp.LockBits(
				   new System.Drawing.Rectangle(System.Drawing.Point.Empty, myFace.Image.Size),
				   System.Drawing.Imaging.ImageLockMode.ReadOnly, bmp.PixelFormat);
				IntPtr ptr = data.Scan0;
				// Rows are copied one by one, each padded to whole 16-bit words; for example a 2×20
				// image at 1 bpp gives 20 rows of 2 bytes = 40 bytes.
				int rowLength = (bmp.Width * bitsPerPixel + 15) / 16 * 2;
				int size = rowLength * bmp.Height;
				byte[] dataBuffer = new byte[size];
				for (int y = 0; y < bmp.Height; y++)
				{
					// Source rows are reached through the locked Stride, while the destination
					// rows are packed at rowLength, so only rowLength bytes of each source row are
					// copied.
					System.Runtime.InteropServices.Marshal.Copy(new IntPtr(ptr.ToInt64() + (long)y * data.Stride), dataBuffer, y * rowLength, rowLength);
				}
				bmp.UnlockBits(data);
				// One plane at the computed depth; the buffer layout must match the row length
				// computed above.
				IntPtr bmpHandle = NativeMethods.CreateBitmap(bmp.Width, bmp.Height, 1, bitsPerPixel, dataBuffer);
				if (!NativeMethods.CreateCaret((this.Owner as System.Windows.Forms.Control).Handle, bmpHandle, 0, 0))
				{
					// On failure the new bitmap is deleted at once, because it never reaches
					// caretBitmap and nothing else would free it.
					NativeMethods.DeleteObject(bmpHandle);
					throw new BrushCreationException();
				}
				// From here the controller owns the bitmap and frees it on the next replace or
				// destroy.
				ReplaceCaretBitmap(bmpHandle);
			}
			else
			{
				CaretShape myFace = this.Face as CaretShape;
				// A handle value of 1 asks Win32 for a gray caret, and zero for a solid one, sized
				// by the face.
				if (!NativeMethods.CreateCaret((this.Owner as System.Windows.Forms.Control).Handle, myFace.IsGray ? new IntPtr(1) : IntPtr.Zero, myFace.Width, myFace.Height))
				{
					throw new BrushCreationException();
				}
				// A shape caret uses no bitmap, so any bitmap from an earlier face is released.
				ReplaceCaretBitmap(IntPtr.Zero);
			}
		}
		/// <summary>
		/// The GDI bitmap behind the current bitmap caret, or zero when there is none.
		/// </summary>
		private IntPtr caretBitmap = IntPtr.Zero;
		/// <summary>
		/// Deletes the previous bitmap before storing the new one, so at most one caret bitmap is
		/// held at a time.
		/// </summary>
		private void ReplaceCaretBitmap(IntPtr newBitmap)
		{
			if (caretBitmap != IntPtr.Zero)
			{
				NativeMethods.DeleteObject(caretBitmap);
			}
			caretBitmap = newBitmap;
		}
		internal void SystemDestroyCaret()
		{
			NativeMethods.DestroyCaret();
			ReplaceCaretBitmap(IntPtr.Zero);
		}
		internal void SystemShowCaret()
		{
			// ShowCaret failure is reported by throwing; HideCaret failure below is ignored.
			if (!NativeMethods.ShowCaret((this.Owner as System.Windows.Forms.Control).Handle))
			{
				throw new BrushCreationException();
			}
		}
		public void SystemHideCaret()
		{
			NativeMethods.HideCaret((this.Owner as System.Windows.Forms.Control).Handle);
		}

		private bool HasFocus
		{
			get { return Owner.Keyboard.Focused; }
		}

		public override TimeSpan BlinkTime
		{
			get { return base.BlinkTime; }
			// The stored value always changes; the native blink time is set only while a native
			// caret exists.
			set
			{
				base.BlinkTime = value;
				if (this.HasFocus && base.Face != null)
				{
					this.__NativeBlinkTime = value;
				}
			}
		}

		public override CaretFace Face
		{
			get { return base.Face; }
			set
			{
				// The old caret is hidden first; the create call that follows replaces it with one
				// built from the new face.
				if (this.HasFocus && base.Face != null)
				{
					this.SystemHideCaret();
				}
				base.Face = value;
				// Setting Face to null while focused leaves the old caret hidden but not
				// destroyed.
				if (this.HasFocus && base.Face != null)
				{
					this.SystemCreateCaret();
					this.__NativePosition = this.Position;
					this.SystemShowCaret();
				}
			}
		}

		public override Point Position
		{
			get { return base.Position; }
			set
			{
				// The native caret is moved only while it exists; otherwise the position is
				// applied at the next create.
				base.Position = value;
				if (this.HasFocus && base.Face != null)
				{
					this.__NativePosition = this.Position;
				}
			}
		}
	}

/// <summary>
/// Handles WM_GESTURENOTIFY and WM_GESTURE for its owner control and manages panning feedback for
/// gestures that start on the owner itself.
/// </summary>
internal class PanningGestureHandler : DefaultGestureDevice
	{
		// Fields
		private Size __NativeOverPan;
		/// <summary>
		/// A null or empty list disables every gesture in the window's configuration.
		/// </summary>
		private GestureType[] __SupportedGestures;
		/// <summary>
		/// Used as the want flags for the PAN entry only; other gestures get a want value of 1.
		/// </summary>
		private uint __FlagPanWant;
		private uint __FlagPanBlock;
		/// <summary>
		/// True between a successful begin of panning feedback and a successful end.
		/// </summary>
		private bool __NativePanStarted;
		/// <summary>
		/// The configuration last compared; null until the first snapshot is stored.
		/// </summary>
		private GestureConfigSnapshot last_gesture_config;
		private bool _enablePanningFeedback = true;

		// Methods
		internal PanningGestureHandler(IElementContainer owner) : base(owner)
		{

		}

		/// <summary>パンニング状態を読み取ります。</summary>
		public bool EnablePanningFeedback
		{
			get { return this._enablePanningFeedback; }
			set { this._enablePanningFeedback = value; }
		}

		internal Size OverPan
		{
			get { return this.__NativeOverPan; }
		}

		/// <summary>ジェスチャーを取得または設定します。</summary>
		public GestureType[] SupportedGestures
		{
			get { return this.__SupportedGestures; }
			set { this.__SupportedGestures = value; }
		}

		/// <summary>認識機能を取得または設定します。</summary>
		public uint FlagPanWant
		{
			get { return this.__FlagPanWant; }
			set { this.__FlagPanWant = value; }
		}

		/// <summary>認識機能を取得または設定します。</summary>
		public uint FlagPanBlock
		{
			get { return this.__FlagPanBlock; }
			set { this.__FlagPanBlock = value; }
		}

		internal GestureEventArgs CreateGestureEventArgs(ref NativeTypes.NativeGestureInfo gi)
		{
			return GestureEventFactory.CreateGestureEventArgs(this, ref gi);
		}

		private void __SetGestureConfig()
		{
			System.Windows.Forms.Control control = this.Owner as System.Windows.Forms.Control;

			if (control == null || control.IsHandleCreated == false || control.IsDisposed)
			{
				return;
			}

			// MTLで無効化できない為に、ダミー無効化データを指定しています
			bool enabled = this.Enabled;
			// An empty gesture list is treated like disabled, which sends the single blocking
			// entry built below instead of an empty array.
			if (this.__SupportedGestures == null || this.__SupportedGestures.Length == 0)
			{
				// gestureにを空を指定でエラーになるので。
				enabled = false;
			}

			NativeTypes.NativeGestureConfig[] ggc;
			if (enabled)
			{
				ggc = new NativeTypes.NativeGestureConfig[this.__SupportedGestures.Length];

				for (int i = 0; i < this.__SupportedGestures.Length; i++)
				{
					GestureType item = this.__SupportedGestures[i];
					NativeTypes.NativeGestureConfig gc = new NativeTypes.NativeGestureConfig();
					gc.dwID = (uint)item;
					// Non-PAN gestures are fully wanted and block nothing; PAN takes its flags
					// from the two properties.
					gc.dwWant = (uint)((item == GestureType.PAN) ? this.__FlagPanWant : (uint)1);
					gc.dwBlock = (uint)((item == GestureType.PAN) ? this.__FlagPanBlock : (uint)0);
					ggc[i] = gc;
				}
			}
			else
			{
				NativeTypes.NativeGestureConfig item = new NativeTypes.NativeGestureConfig();
				item.dwID = 0;
				item.dwWant = 0;
				// The single entry with ID 0, want 0 and block 1 is what the disabled state sends.
				item.dwBlock = (uint)1;
				// BEGINなら有効だが実数の使われないフラグで殺す
				ggc = new NativeTypes.NativeGestureConfig[] { item };
			}

			// The last argument is the marshalled size of one config entry, which the Win32 call
			// needs to step through the array.
			NativeMethods.SetGestureConfig(control.Handle, 0, (uint)ggc.Length, ggc, (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeTypes.NativeGestureConfig)));
		}

		internal bool ProcessMessage(ref System.Windows.Forms.Message msg, out GestureEventArgs ges)
		{
			ges = null;
			// For GestureNotify message (mainly global settings).
			if (msg.Msg == 0x011A)  // WM_GESTURENOTIFY
			{
				NativeTypes.NativeGestureNotify gns = (NativeTypes.NativeGestureNotify)System.Runtime.InteropServices.Marshal.PtrToStructure(msg.LParam, typeof(NativeTypes.NativeGestureNotify));
				// The arguments may be null when the owner has no live handle.
				ges = GestureEventFactory.CreateGestureEventArgs(this, ref gns);
					
				// １つしか使わないなので常に未使用を返す
				return false;
			}
			// For Gesture messages.
			else if (this.Enabled && msg.Msg == 0x0119)  // WM_GESTURE
			{
				// cbSize must be set before GetGestureInfo fills the structure.
				NativeTypes.NativeGestureInfo gi = new NativeTypes.NativeGestureInfo();
				gi.cbSize = (uint)System.Runtime.InteropServices.Marshal.SizeOf(typeof(NativeTypes.NativeGestureInfo));

				if (NativeMethods.GetGestureInfo(msg.LParam, ref gi))
				{
					// The message counts as handled whenever GetGestureInfo succeeds, even if the
					// factory returns null for an unsupported gesture.
					ges = GestureEventFactory.CreateGestureEventArgs(this, ref gi);

					// とりあえず全て処理したことにして返す
					return true;
				}
			}
			return false;
		}

		protected override void PreProcessGestureMessage(DispatchStage sender, MessageEventArgs message, System.ComponentModel.CancelEventArgs e)
		{
			base.PreProcessGestureMessage(sender, message, e);

			GestureEventArgs ev = message.Arguments as GestureEventArgs;
			if (ev != null)
			{
				if (ev.Type == GestureType.BEGIN)
				{
					// Each new gesture sequence starts with zero overpan.
					this.__NativeOverPan = new Size(0, 0);
				}
				else if (ev.Type == GestureType.PAN && ev.IsBegin && this.CanPanFeedback(message))
				{
					// Feedback is marked as started only when the begin call succeeds.
					this.__NativePanStarted = GestureEventFactory.BeginPanningFeedback(this);
				}
			}
		}

		protected override void PostProcessGestureMessage(DispatchStage sender, MessageEventArgs message)
		{
			base.PostProcessGestureMessage(sender, message);

			GestureEventArgs ev = message.Arguments as GestureEventArgs;
			if (ev != null)
			{
				// Arguments whose Type is the default value trigger a comparison with the last
				// snapshot; the window configuration is reapplied only when the effective settings
				// differ.
				if (ev.Type == default(GestureType)) 
				{
					GestureConfigSnapshot current = new GestureConfigSnapshot(this);
					if (!current.FunctionallyEquals(this.last_gesture_config))
					{
						// レイヤーに対する Change ジェスチャーの監視状態の変更は、
						// アプリケーションが他のウィンドウ要素に対する Begin ジェスチャーメッセージを
						// 受信する直前までに行ってください (See MSDN)
						this.__SetGestureConfig();
					}

					// Stored on every pass, so the next comparison is against the latest settings.
					this.last_gesture_config = current;
				}
				else if (ev.Type == GestureType.END)
				{
					this.TerminatePanningFeedBack();
				}
				else if (ev.Type == GestureType.PAN && this.CanPanFeedback(message) && this.__NativePanStarted)
				{
					// The feedback animation is updated only when the overpan actually changes.
					if (ev.OverPan != this.__NativeOverPan)
					{
						this.__NativeOverPan = ev.OverPan;
						GestureEventFactory.UpdatePanningFeedback(this, this.__NativeOverPan, ev.IsInertia);
					}
					if (ev.IsEnd)
					{
						// On successful call, this function will return TRUE. -MSDN
						this.__NativePanStarted = !GestureEventFactory.EndPanningFeedback(this);
					}
				}
			}
		}

		/// <summary>
		/// パンニングフィードバック表示を使用できるのかのみを判定します。
		/// </summary>
		private bool CanPanFeedback(MessageEventArgs message)
		{
			GestureEventArgs ev = message.Arguments as GestureEventArgs;

			// Feedback needs the handler and the feedback option to be enabled, a PAN gesture, and
			// a message whose original source is the owner itself, not a child element.
			return (this.Enabled && this.EnablePanningFeedback &&
					ev != null &&
					ev.Type == GestureType.PAN &&
					message.Context.OriginalSource == this.Owner);
		}

		/// <summary>
		/// Safe to call repeatedly; it does nothing unless feedback is running.
		/// </summary>
		public void TerminatePanningFeedBack()
		{
			if (__NativePanStarted)
			{
				// On successful call, this function will return TRUE. -MSDN
				this.__NativePanStarted = !GestureEventFactory.EndPanningFeedback(this);
			}
		}

		/// <summary>
		/// 直近の設定値を比較用に保存
		/// </summary>
		private class GestureConfigSnapshot
		{
			/// <summary>生のデータはチェックが大変なので変数化。</summary>
			bool isEnabled;
			/// <summary>
			/// One bit per gesture type value, built by GetFlagsFrom.
			/// </summary>
			uint gestures;
			uint panWant;
			uint panBlock;

			/// <summary>有効状態</summary>
			public bool IsEnabled
			{
				get { return isEnabled; }
			}

			/// <summary>
			/// Gestureを取得または設定します。
			/// 無効時の意義は不明
			/// </summary>
			public uint SupportedGestures
			{
				get { return gestures; }
			}

			/// <summary>認識機能を取得または設定します。</summary>
			public uint PanWant
			{
				get { return panWant; }
			}

			/// <summary>認識機能を取得または設定します。</summary>
			public uint PanBlock
			{
				get { return panBlock; }
			}

			/// <summary>
			/// コンストラクタ
			/// </summary>
			public GestureConfigSnapshot(PanningGestureHandler t)
			{
				this.isEnabled = t.Enabled;
				this.gestures = GetFlagsFrom(t.SupportedGestures);
				this.panWant = t.FlagPanWant;
				this.panBlock = t.FlagPanBlock;
			}

			/// <summary>
			///他のデータの実効値を比較
			/// </summary>
			public bool FunctionallyEquals(GestureConfigSnapshot item)
			{
				// With no earlier snapshot, the two count as equal only when this one is disabled,
				// so the first enabled state always pushes a configuration.
				if (item == null) { return !this.IsEnabled; }
				// Two disabled snapshots are always equal; enabled ones must match gesture bits,
				// and the pan flags are compared only when the pan bit is set.
				return (this.IsEnabled == item.IsEnabled) &&
					(!this.IsEnabled || (
					   (this.SupportedGestures == item.SupportedGestures) &&
					   (!IsEnabledGestureFlagPan(this.SupportedGestures) || ((this.PanWant == item.PanWant) && (this.PanBlock == item.PanBlock)))));
			}

			/// <summary>
			/// ジェスチャータイプから使用する値に替える
			/// </summary>
			private uint GetFlagsFrom(GestureType[] flag)
			{
				uint ret = 0;
				if (flag != null && flag.Length > 0)
				{
					for (int i = 0; i < flag.Length; i++)
					{
						// Each type sets bit (1 << value); for example, types with values 3 and 4
						// give 0x18, which includes the pan bit tested below.
						ret |= ((uint)1) << (int)flag[i];
					}
				}
				return ret;
			}

			/// <summary>
			/// 有効化フラグかを取得します
			/// ",0x00000010 : GC_PAN Enables all forms of pan gesture recognition."
			/// </summary>
			private bool IsEnabledGestureFlagPan(uint Flag)
			{
				return (Flag & 0x00000010) != 0;
			}
		}
	}

internal static class GestureEventFactory
	{
		// Methods
		public static GestureEventArgs CreateGestureEventArgs(PanningGestureHandler gd, ref NativeTypes.NativeGestureNotify gns)
		{
			System.Windows.Forms.Control targ = gd.Owner as System.Windows.Forms.Control;
			if (targ == null || targ.IsHandleCreated == false || targ.IsDisposed) { return null; }

			// Gesture coordinates arrive in screen pixels and are converted to the owner's client
			// coordinates.
			Point location = targ.PointToClient(new Point((int)gns.ptsLocation.x, (int)gns.ptsLocation.y));

			// Notify arguments carry only a location, with flags, ID and arguments all zero.
			return new GestureEventArgs(gd, 0, 0, 0, location);
		}

		public static GestureEventArgs CreateGestureEventArgs(PanningGestureHandler gd, ref NativeTypes.NativeGestureInfo gi)
		{
			if (!IsSupportedGesture(gd, gi)) { return null; }

			System.Windows.Forms.Control targ = gd.Owner as System.Windows.Forms.Control;
			if (targ == null || targ.IsHandleCreated == false || targ.IsDisposed) { return null; }

			// Bit 1 of the flags marks the first message of a gesture.
			bool isBegin = (gi.dwFlags & 0x00000001) != 0;
			GestureEventArgs last = gd.LastEventArgs;
			GestureEventArgs begin = gd.LastBeginEventArgs;
			// Without any earlier gesture arguments from the handler, no relative values can be
			// computed, so nothing is produced.
			if (last == null && begin == null) { return null; }

			Point location = targ.PointToClient(new Point((int)gi.ptsLocation.x, (int)gi.ptsLocation.y));

			switch (gi.dwID)
			{
				default:
				{
					return new GestureEventArgs(gd, gi.dwFlags, gi.dwID, gi.ullArguments, location);
				}
				case (uint)GestureType.PAN:
				{
					// Delta is movement since the last event; on the first message it is zero,
					// e.g. last (10,10) and now (14,7) give (4,-3).
					Size dlt = (isBegin) ? new Size(0, 0) : new Size(location.X - last.Location.X, location.Y - last.Location.Y);
					// The high 32 bits hold a packed velocity read through the signed overloads,
					// e.g. 0xFFFF0005 gives velocity (5, -1).
					int args = GestureEventFactory.HiDWord((long)gi.ullArguments);
					Size vel = new Size(GestureEventFactory.LoWord(args), GestureEventFactory.HiWord(args));
					return new GestureEventArgs(gd, gi.dwFlags, gi.dwID, gi.ullArguments, location, dlt, vel, gd.OverPan, GestureEventFactory.LoDWord(gi.ullArguments));
				}
				case (uint)GestureType.ZOOM:
				{
					// The zoom center is the midpoint between the start point and the current
					// point, e.g. start (10,10) and now (30,50) give (20,30).
					Point sloc = (isBegin) ? location : (begin != null) ? begin.Location : last.Location;
					Point cent = new Point((location.X + sloc.X) / 2, (location.Y + sloc.Y) / 2);
					// Scale is the ratio of the current to the last argument, e.g. 150 after 100
					// gives 1.5; the first message is 1.
					double sca = (isBegin) ? 1d : (double)gi.ullArguments / (double)last.GestureArguments;
					return new GestureEventArgs(gd, gi.dwFlags, gi.dwID, gi.ullArguments, location, cent, sca, GestureEventFactory.LoDWord(gi.ullArguments));
				}
				case (uint)GestureType.ROTATE:
				{
					ushort last_args = (ushort)((isBegin) ? (ushort)0 : last.GestureArguments);
					// The ushort difference wraps modulo 65536, then maps linearly onto -2π to 2π,
					// so 0 gives -2π and 65535 gives 2π.
					double ang = RENREVO_ROTATE_ANGLE_FROM_ARGUMENT((ushort)(gi.ullArguments - last_args));
					return new GestureEventArgs(gd, gi.dwFlags, gi.dwID, gi.ullArguments, location, ang);
				}
			}
		}

		private static bool IsSupportedGesture(PanningGestureHandler gd, NativeTypes.NativeGestureInfo gi)
		{
			// A null or empty supported list rejects every gesture.
			if (gd.SupportedGestures == null || gd.SupportedGestures.Length == 0) { return false; }
			foreach (GestureType item in gd.SupportedGestures)
			{
				if ((uint)item == gi.dwID) { return true; }
			}
			return false;
		}

		/// <summary>Starts the panning feedback animation.</summary>
		public static bool BeginPanningFeedback(PanningGestureHandler device)
		{
			System.Windows.Forms.Control target = device.Owner as System.Windows.Forms.Control;
			if (target == null || target.IsHandleCreated == false || target.IsDisposed) { return false; }

			// Access violations from the native call are swallowed and reported as false.
			try
			{
				NativeMethods.BeginPanningFeedback(target.Handle);
				return true;
			}
			catch (AccessViolationException)
			{
				// マウス操作時にエラーメッセージが表示されるとスクロール連動でこのメソッドが呼ばれてしまう
				// PCごとの個体差もあり未解決の状態で色々問題あるので例外無視で回避するようにする
				return false;
			}
		}

		/// <summary>Shuts down the panning feedback animation.</summary>
		public static bool EndPanningFeedback(PanningGestureHandler device)
		{
			System.Windows.Forms.Control target = device.Owner as System.Windows.Forms.Control;
			if (target == null || target.IsHandleCreated == false || target.IsDisposed) { return false; }

			try
			{
				NativeMethods.EndPanningFeedback(target.Handle, true);
				return true;
			}
			catch (AccessViolationException)
			{
				// マウス操作時にエラーメッセージが表示されるとスクロール連動でこのメソッドが呼ばれてしまう
				// PCごとの個体差もあり未解決の状態で色々問題あるので例外無視で回避するようにする
				return false;
			}
		}

		/// <summary>Updates the panning feedback animation.</summary>
		public static bool UpdatePanningFeedback(PanningGestureHandler device, Size overpan, bool isInertia)
		{
			System.Windows.Forms.Control target = device.Owner as System.Windows.Forms.Control;
			if (target == null || target.IsHandleCreated == false || target.IsDisposed) { return false; }

			try
			{
				// Unlike begin and end, this returns the native call's own result.
				return NativeMethods.UpdatePanningFeedback(target.Handle, overpan.Width, overpan.Height, isInertia);
			}
			catch (AccessViolationException)
			{
				// マウス操作時にエラーメッセージが表示されるとスクロール連動でこのメソッドが呼ばれてしまう
				// PCごとの個体差もあり未解決の状態で色々問題あるので例外無視で回避するようにする
				return false;
			}
		}

		/// <summary>A macro to pack rotation argument to ushort.</summary>
		public static ushort RENREVO_ROTATE_ANGLE_TO_ARGUMENT(ushort _arg_)
		{
			// Inverse of the mapping below: an angle of 0 gives 32767.
			return (ushort)(((_arg_ + 6.2831853) / 12.5663706) * 65535.0);
		}

		/// <summary>A macro to unpack rotation argument to ushort.</summary>
		public static double RENREVO_ROTATE_ANGLE_FROM_ARGUMENT(ushort _arg_)
		{
			return (((double)_arg_) / 65535.0) * 4.0 * 3.14159265 - 6.2831853;
		}

		/// <summary>
		/// The unsigned overloads mask the bits; the signed overloads below keep the sign through
		/// narrowing casts.
		/// </summary>
		public static ushort LoWord(uint value)
		{
			return (ushort)(value & UInt16.MaxValue);
		}
		public static ushort HiWord(uint value)
		{
			return (ushort)((value >> 16) & UInt16.MaxValue);
		}
		public static uint LoDWord(ulong value)
		{
			return (uint)(value & UInt32.MaxValue);
		}
		public static uint HiDWord(ulong value)
		{
			return (uint)((value >> 32) & UInt32.MaxValue);
		}
		public static short LoWord(int value)
		{
			return (short)value;
		}
		public static short HiWord(int value)
		{
			// The arithmetic shift keeps the sign, so 0xFFFF0005 as an int gives -1.
			return (short)(value >> 16);
		}
		public static int LoDWord(long value)
		{
			return (int)value;
		}
		public static int HiDWord(long value)
		{
			// Same for the high 32 bits of a long.
			return (int)(value >> 32);
		}
	}
