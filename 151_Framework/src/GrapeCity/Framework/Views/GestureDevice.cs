using GrapeCity.Framework;

namespace GrapeCity.Framework.Views 
{
    /// <summary>
    /// Represents a gesture device.
    /// </summary>
    /// <remarks>
    /// This class can interpret low-level input events into the pan, rotate and zoom
    /// information. Pan movement is an
    /// amount of change to the UI positional coordinates due to a manipulation. Rotation
    /// movement is an amount of change to
    /// the rotation of an element as a result of a manipulation. Zoom movement is an amount
    /// of change to the X and Y scaling properties
    /// of an element as a result of a manipulation.
    /// </remarks>
    internal abstract class GestureDevice : InputDeviceBase 
    {
        #region Fields

        //Gestures.
        /// <summary>
        /// The message of gesture notify.
        /// </summary>
        public static readonly ElementMessage GestureNotifyMessage;
        
        /// <summary>
        /// The message of gesture begin.
        /// </summary>
        public static readonly ElementMessage GestureBeginMessage;
        
        /// <summary>
        /// The message of gesture end.
        /// </summary>
        public static readonly ElementMessage GestureEndMessage;
        
        /// <summary>
        /// The message of pan begin.
        /// </summary>
        public static readonly ElementMessage PanBeginMessage;
        
        /// <summary>
        /// The message of pan.
        /// </summary>
        public static readonly ElementMessage PanMessage;
        
        /// <summary>
        /// The message of pan end.
        /// </summary>
        public static readonly ElementMessage PanEndMessage;
        
        /// <summary>
        /// The message of press and tap.
        /// </summary>
        public static readonly ElementMessage PressAndTapMessage;
        
        /// <summary>
        /// The message of rotate begin.
        /// </summary>
        public static readonly ElementMessage RotateBeginMessage;
        
        /// <summary>
        /// The message of rotate.
        /// </summary>
        public static readonly ElementMessage RotateMessage;
        
        /// <summary>
        /// The message of rotate end.
        /// </summary>
        public static readonly ElementMessage RotateEndMessage;
        
        /// <summary>
        /// The message of two finger tap.
        /// </summary>
        public static readonly ElementMessage TwoFingerTapMessage;
        
        /// <summary>
        /// The message of zoom begin.
        /// </summary>
        public static readonly ElementMessage ZoomBeginMessage;
        
        /// <summary>
        /// The message of zoom.
        /// </summary>
        public static readonly ElementMessage ZoomMessage;
        
        /// <summary>
        /// The message of zoom end.
        /// </summary>
        public static readonly ElementMessage ZoomEndMessage;

        /// <summary> 
        /// The min value of gesture message id.
        /// </summary>
        private static uint _minMessageId;

        /// <summary>
        /// The max value of gesture message id.
        /// </summary>
        private static uint _maxMessageId;

        #endregion
        #region Constructors

        /// <summary>
        /// Registers the gesture messages.
        /// </summary>
        static GestureDevice()
        {
            //Create messages.
            GestureNotifyMessage = SharedEvents.Events.Register("GestureNotify", typeof(GestureEventArgs), new InputMessageTranslator());
            // The gesture messages are registered one after another in the same registry, so their
            // ids are consecutive. IsGestureMessage relies on this: GestureNotify must stay first
            // and ZoomEnd last, and a message added here must go between them.
            GestureBeginMessage = SharedEvents.Events.Register("GestureBegin", typeof(GestureEventArgs), new InputMessageTranslator());
            GestureEndMessage = SharedEvents.Events.Register("GestureEnd", typeof(GestureEventArgs), new InputMessageTranslator());
            PanBeginMessage = SharedEvents.Events.Register("PanBegin", typeof(GestureEventArgs), new InputMessageTranslator());
            PanMessage = SharedEvents.Events.Register("Pan", typeof(GestureEventArgs), new InputMessageTranslator());
            PanEndMessage = SharedEvents.Events.Register("PanEnd", typeof(GestureEventArgs), new InputMessageTranslator());
            PressAndTapMessage = SharedEvents.Events.Register("PressAndTap", typeof(GestureEventArgs), new InputMessageTranslator());
            RotateBeginMessage = SharedEvents.Events.Register("RotateBegin", typeof(GestureEventArgs), new InputMessageTranslator());
            RotateMessage = SharedEvents.Events.Register("Rotate", typeof(GestureEventArgs), new InputMessageTranslator());
            RotateEndMessage = SharedEvents.Events.Register("RotateEnd", typeof(GestureEventArgs), new InputMessageTranslator());
            TwoFingerTapMessage = SharedEvents.Events.Register("TwoFingerTap", typeof(GestureEventArgs), new InputMessageTranslator());
            ZoomBeginMessage = SharedEvents.Events.Register("ZoomBegin", typeof(GestureEventArgs), new InputMessageTranslator());
            ZoomMessage = SharedEvents.Events.Register("Zoom", typeof(GestureEventArgs), new InputMessageTranslator());
            ZoomEndMessage = SharedEvents.Events.Register("ZoomEnd", typeof(GestureEventArgs), new InputMessageTranslator());

            // These two bounds define the closed id range that counts as a gesture message.
            _minMessageId = GestureNotifyMessage.Id;
            _maxMessageId = ZoomEndMessage.Id;
        }
        
        /// <summary>
        /// Create a new instance of gesture device.
        /// </summary>
        /// <param name="owner">
        /// Target element.
        /// </param>
        internal GestureDevice(IElementContainer owner) : base(owner)
		{         
		}
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the value that indicates whether the gesture device is enabled.
        /// </summary>
        public abstract bool Enabled
        {
            get;
            set;
        }
        
        /// <summary>
        /// Gets the arguments of the last begin gesture.
        /// </summary>
        public abstract GestureEventArgs LastBeginEventArgs
        {
            get;
        }
        
        /// <summary>
        /// Gets the arguments of the last gesture.
        /// </summary>
        public abstract GestureEventArgs LastEventArgs
        {
            get;
        }
        
        /// <summary>
        /// Gets the target element in the last begin gesture.
        /// </summary>
        public abstract IElement Target
        {
            get;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns whether the specify message is gesture message.
        /// </summary>
        /// <param name="message">
        /// The specified message.
        /// </param>
        /// <returns>
        /// True if the specified message is gesture message, otherwise false.
        /// </returns>
        public static bool IsGestureMessage(ElementMessage message)
        {
            // Checks the id range only; a message from another registry whose id falls in the same
            // range would also match.
            return message.Id >= _minMessageId && message.Id <= _maxMessageId;
        }
        #endregion
    }
}
