/*
 * Turns raw gesture input into routed element messages. GestureDevice registers fourteen gesture
 * messages with the view system's message manager and records the first and last ids, so
 * IsGestureMessage can test membership by range. ElementGestureDevice hooks five stages of its
 * owner's message pipe and acts only on gesture messages. In pre-process it hit-tests the gesture
 * location to pick a target element. It adds begin and end messages so each target sees a complete
 * sequence, and points the message's destination at that target. Post-process updates or clears
 * the tracked state, pre-notify computes the route, and notify delivers along it.
 */
using System;
using System.ComponentModel;
using System.Drawing;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views {
	internal abstract class GestureDevice : InputDevice {
		// static structure---------------------------------

		public static readonly ElementMessage GestureNotifyMessage;
		public static readonly ElementMessage GestureBeginMessage;
		public static readonly ElementMessage GestureEndMessage;

		public static readonly ElementMessage PanBeginMessage;
		public static readonly ElementMessage PanMessage;
		public static readonly ElementMessage PanEndMessage;

		public static readonly ElementMessage PressAndTapMessage;

		public static readonly ElementMessage RotateBeginMessage;
		public static readonly ElementMessage RotateMessage;
		public static readonly ElementMessage RotateEndMessage;

		public static readonly ElementMessage TwoFingerTapMessage;

		public static readonly ElementMessage ZoomBeginMessage;
		public static readonly ElementMessage ZoomMessage;
		public static readonly ElementMessage ZoomEndMessage;

		private static uint _minMessageId;
		private static uint _maxMessageId;

		/// <summary>
		/// The range test in IsGestureMessage only works if these fourteen registrations produce
		/// ids between GestureNotify's and ZoomEnd's, with no other message id in between.
		/// </summary>
		static GestureDevice() {
			GestureNotifyMessage = ViewSystem.ElementMessageManager.Register("GestureNotify",	typeof(GestureEventArgs), new InputElementMessageTranslator());
			GestureBeginMessage	 = ViewSystem.ElementMessageManager.Register("GestureBegin",	typeof(GestureEventArgs), new InputElementMessageTranslator());
			GestureEndMessage	 = ViewSystem.ElementMessageManager.Register("GestureEnd",		typeof(GestureEventArgs), new InputElementMessageTranslator());
			PanBeginMessage		 = ViewSystem.ElementMessageManager.Register("PanBegin",		typeof(GestureEventArgs), new InputElementMessageTranslator());
			PanMessage			 = ViewSystem.ElementMessageManager.Register("Pan",				typeof(GestureEventArgs), new InputElementMessageTranslator());
			PanEndMessage		 = ViewSystem.ElementMessageManager.Register("PanEnd",			typeof(GestureEventArgs), new InputElementMessageTranslator());
			PressAndTapMessage	 = ViewSystem.ElementMessageManager.Register("PressAndTap",		typeof(GestureEventArgs), new InputElementMessageTranslator());
			RotateBeginMessage	 = ViewSystem.ElementMessageManager.Register("RotateBegin",		typeof(GestureEventArgs), new InputElementMessageTranslator());
			RotateMessage		 = ViewSystem.ElementMessageManager.Register("Rotate",			typeof(GestureEventArgs), new InputElementMessageTranslator());
			RotateEndMessage	 = ViewSystem.ElementMessageManager.Register("RotateEnd",		typeof(GestureEventArgs), new InputElementMessageTranslator());
			TwoFingerTapMessage	 = ViewSystem.ElementMessageManager.Register("TwoFingerTap",	typeof(GestureEventArgs), new InputElementMessageTranslator());
			ZoomBeginMessage	 = ViewSystem.ElementMessageManager.Register("ZoomBegin",		typeof(GestureEventArgs), new InputElementMessageTranslator());
			ZoomMessage			 = ViewSystem.ElementMessageManager.Register("Zoom",			typeof(GestureEventArgs), new InputElementMessageTranslator());
			ZoomEndMessage		 = ViewSystem.ElementMessageManager.Register("ZoomEnd",			typeof(GestureEventArgs), new InputElementMessageTranslator());

			_minMessageId = GestureNotifyMessage.Id;
			_maxMessageId = ZoomEndMessage.Id;
		}
		
		internal GestureDevice(IElementContainer owner)
			: base(owner) {
		}

		public static bool IsGestureMessage(ElementMessage message) {
			// A message counts as a gesture message when its id falls in the inclusive range
			// recorded by the static constructor.
			return _minMessageId <= message.Id && message.Id <= _maxMessageId;
		}

		public abstract bool Enabled { get; set; }
		public abstract GestureEventArgs LastBeginEventArgs { get; }
		public abstract GestureEventArgs LastEventArgs { get; }
		public abstract IElement Target { get; }
	}

	internal class ElementGestureDevice : GestureDevice {
		private bool _enabled;
		private GestureEventArgs _lastEventArgs;
		private GestureEventArgs _lastBeginEventArgs;
		private IElement _target;

		internal ElementGestureDevice(IElementContainer owner)
			: base(owner) {

			// Subscribes to the owner's pipe stages in the constructor, so every message through
			// that pipe reaches these handlers for the whole life of the device.
			DispatchingElementMessagePipe pipe = Owner.MessagePipe;
			
			pipe.ProcessFilter.Filter			+= new CancelDispatchingElementMessageProcessEventHandler(ProcessFilter_Filter);
			
			pipe.Processor.PreProcess			+= new CancelDispatchingElementMessageProcessEventHandler(Processor_PreProcess);
			pipe.Processor.PostProcess			+= new DispatchingElementMessageProcessEventHandler(Processor_PostProcess);
			
			pipe.Notifier.PreNotify				+= new CancelDispatchingElementMessageProcessEventHandler(Notifier_PreNotify);
																										   			  
			pipe.Notifier.Notify				+= new DispatchingElementMessageProcessEventHandler(Notifier_Notify);
		}

		public override bool Enabled {
			get {
				return _enabled;
			}
			set {
				_enabled = value;
			}
		}
		public override GestureEventArgs LastBeginEventArgs {
			get {
				return _lastBeginEventArgs;
			}
		}
		public override GestureEventArgs LastEventArgs {
			get {
				return _lastEventArgs;
			}
		}
		public override IElement Target {
			get {
				return _target;
			}
		}

		private void ProcessFilter_Filter(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option) {
			if (IsGestureMessage(m.Message)) {
				FilterGestureMessage(unit, m, option);
			}
		}
		private void Processor_PreProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option) {
			if (IsGestureMessage(m.Message)) {
				PreProcessGestureMessage(unit, m, option);
			}
		}
		private void Processor_PostProcess(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m) {
			if (IsGestureMessage(m.Message)) {
				PostProcessGestureMessage(unit, m);
			}
		}
		private void Notifier_PreNotify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option) {
			// Pre-notify work runs only when both ends of the route are known, since the route is
			// computed from source to destination.
			if (IsGestureMessage(m.Message) && m.Context.Source != null && m.Context.Destination != null) {
				PreNotifyGestureMessage(unit, m, option);
			}
		}
		private void Notifier_Notify(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m) {
			// A null Route means pre-notify did not build one, for example because the source or
			// destination was missing, so nothing is delivered.
			if (m.Route != null && IsGestureMessage(m.Message)) {
				NotifyGestureMessage(unit, m);
			}
		}

		protected virtual void FilterGestureMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option) {
			GestureEventArgs args = m.Arguments as GestureEventArgs;
			if (args != null) {
				if (args.Type == GestureType.END || args.IsEnd) {
					IElement target = Target;
				}
			}
		}
		protected virtual void PreProcessGestureMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option) {
			// A message that arrives with a destination already set passes through unchanged: no
			// hit test, no target change and no args recorded.
			if (m.Context.Destination != null) {
				return;
			}

			GestureEventArgs args = m.Arguments as GestureEventArgs;
			// Here the arguments must be GestureEventArgs, because args is used without a null
			// check.
			IElement hitTested = Visual.HitTest(Owner, args.Location);

			// Notify messages are only aimed at whatever lies under the point. They do not change
			// the target or the recorded args.
			if (m.Message == GestureNotifyMessage) {
				m.Context.Destination = hitTested;
				return;
			} else if (m.Message == GestureBeginMessage) {
				// A new gesture while an old target is still held first closes the old one. If the
				// last gesture never ended, it sends a synthesized PanEnd, RotateEnd or ZoomEnd
				// built from the saved begin args, and then sends GestureEnd.
				if (Target != null) {
					if (_lastEventArgs != null && !_lastEventArgs.IsEnd) {
						ElementMessage message = null;
						GestureEventArgs newArgs = null;
						if (BuildFakeMessage(false, _lastBeginEventArgs, ref message, ref newArgs)) {
							Target.Dispatcher.SynchronouslyDispatch(message, newArgs);
						}
					}
					Target.Dispatcher.SynchronouslyDispatch(GestureEndMessage, new GestureEventArgs(this, (uint)InputNotificationType.END, 0, 0, new Point()));
				}
				// The new target may be null when nothing was hit, and then the destination falls
				// back to the source below.
				_target = hitTested;
			} else if (m.Message != GestureEndMessage && !args.IsEnd && Target == null && hitTested != null) {
				hitTested.Dispatcher.SynchronouslyDispatch(GestureBeginMessage, new GestureEventArgs(this, (uint)InputNotificationType.BEGIN, 0, 0, args.Location));
				_target = hitTested;

				ElementMessage message = null;
				GestureEventArgs newArgs = null;
				if (BuildFakeMessage(true, args, ref message, ref newArgs)) {
					Target.Dispatcher.SynchronouslyDispatch(message, newArgs);
				}
			}

			// Once a target is held, every later gesture message goes to it even if the location
			// moves off it.
			if (Target != null) {
				m.Context.Destination = Target;
			} else {
				m.Context.Destination = m.Context.Source;
			}

			// Only begin-flagged args are saved here. Post-process updates the last args for every
			// message other than GestureBegin and GestureEnd.
			if (args.IsBegin) {
				_lastBeginEventArgs = args;
				_lastEventArgs = args;
			}
		}
		private bool BuildFakeMessage(bool isBeginMessage,
                                      GestureEventArgs originalArgs,
		                              ref ElementMessage message,
                                      ref GestureEventArgs newArgs)
        {
			bool ret = false;

			uint type = (uint)originalArgs.Type;
			// Only pan, rotate and zoom gestures have begin and end messages to synthesize. Any
			// other type returns false and leaves message and newArgs as they were. Each case
			// copies the fields that belong to that gesture, such as translation and velocity for
			// pan, angle for rotate, and center and factor for zoom.
			switch (originalArgs.Type) {
			case GestureType.PAN:
				ret = true;
				message = isBeginMessage ? PanBeginMessage : PanEndMessage;
				newArgs = new GestureEventArgs(this,
					(uint)InputNotificationType.BEGIN, type, originalArgs.GestureArguments,
					originalArgs.Location, originalArgs.PanTranslation, originalArgs.PanVelocity,
					originalArgs.OverPan, originalArgs.DistanceBetweenFingers);
				break;
			case GestureType.ROTATE:
				ret = true;
				message = isBeginMessage ? RotateBeginMessage : RotateEndMessage;
				newArgs = new GestureEventArgs(this,
					(uint)InputNotificationType.BEGIN, type, originalArgs.GestureArguments,
					originalArgs.Location, originalArgs.RotateAngle);
				break;
			case GestureType.ZOOM:
				ret = true;
				message = isBeginMessage ? ZoomBeginMessage : ZoomEndMessage;
				newArgs = new GestureEventArgs(this,
					(uint)InputNotificationType.BEGIN, type, originalArgs.GestureArguments,
					originalArgs.Location, originalArgs.Center, originalArgs.ZoomFactor,
					originalArgs.DistanceBetweenFingers);
				break;
			}
			return ret;
		}
		protected virtual void PostProcessGestureMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m) {
			// GestureEnd clears the target and saved args, so the next gesture message picks a new
			// target by hit test.
			if (m.Message == GestureEndMessage) {
				_target = null;
				_lastBeginEventArgs = null;
				_lastEventArgs = null;
			} else if (m.Message != GestureBeginMessage) {
				// The "as" cast stores null when the arguments are not GestureEventArgs.
				_lastEventArgs = m.Arguments as GestureEventArgs;
			}
		}
		
		protected virtual void PreNotifyGestureMessage(	DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m, CancelEventArgs option) {
			// An existing route is kept. Only a missing one is computed, with the Fall policy from
			// source to destination.
			if (m.Route == null) {
				m.Route = Windows.MessageRoutePolicy.Fall.GetRoute(m.Context.Source, m.Context.Destination);
			}
		}
		protected virtual void NotifyGestureMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m) {
			IElement[] route = m.Route;
			for (int i = 0; i < route.Length; i++) {
				// The first container on the route, other than the owner already running this
				// pipe, receives the whole message through its own dispatcher as
				// ReDispatchMessage. Delivery then stops here, and that container handles the
				// rest.
				if (route[i] != Owner) {
					IElementContainer container = route[i] as IElementContainer;
					if (container != null) {
						container.Dispatcher.SynchronouslyDispatch(ElementContainer.ReDispatchMessage, m);
						return;
					}
				}

				// Each element is given the message's own arguments through its processor if it
				// has one. Otherwise the message's default translator receives the message and the
				// element.
				IElementMessageProcessor processor = ((IChaos)route[i]).Query<IElementMessageProcessor>();
				if (processor != null) {
					processor.Process(m.Message, m.Arguments, m.Context);
				} else {
					m.Message.DefaultTranslator.Translate(m, route[i]);
				}
			}
		}
	}

}
