/*
 * Carries one gesture sample: the device, flag bits, gesture id, raw arguments and location, plus
 * the pan, rotate or zoom values for that gesture type. Each constructor sets the common fields
 * through the base constructor, then one type's extras. Fields not set stay zero or empty.
 * TransformArgs rebuilds a copy shifted by an offset.
 */
using System.Drawing;
using System.Security.Permissions;
using GrapeCity.Framework;

namespace GrapeCity.Framework.Views
{	
	
	/// <summary>
	///	A class that inherits from EventArgs.
	/// </summary>
    internal class GestureEventArgs : System.EventArgs
    {
        #region Constants

        /// <summary>
        /// The flags are bits that can be combined. For example, flags 5 = BEGIN | END makes both
        /// IsBegin and IsEnd true while IsInertia stays false.
        /// </summary>
        internal const uint BEGIN = 1;

        internal const uint INERTIA = 2;

        internal const uint END = 4;
        #endregion
        
        #region Private Fields

        private GestureDevice _device;
        
        private readonly uint _dwFlags;
        
        private uint _gestureID;
        
        /// <summary>
        /// Stored and passed on as an opaque value; nothing here interprets it.
        /// </summary>
        private ulong _gestureArguments;
        private Point _location;
        
        private Point _center;
        
        private double _rotateAngle;
        
        private double _zoomFactor;
        
        private Size _panTranslation;
        
        private Size _panVelocity;
        
        private uint _distanceBetweenFingers;
        
        private Size _overPan;
        #endregion
        #region Constructors
        /// <summary>
        /// Center starts equal to Location, so non-zoom arguments report the gesture location as
        /// their center.
        /// </summary>
        internal GestureEventArgs(
			GestureDevice device, 
			uint dwFlags,
			uint gestureID,
			ulong gestureArguments,
			Point location) 
		{
            _device = device;
            _dwFlags = dwFlags;
            _gestureID = gestureID;
            _gestureArguments = gestureArguments;
            _location = location;
            _center = location;
        } 

        /// <summary>
        /// Pan form: translation, velocity, over-pan and finger distance; Center stays equal to
        /// Location.
        /// </summary>
        internal GestureEventArgs(
			GestureDevice device,
			uint dwFlags,
			uint gestureID,
			ulong gestureArguments,
			Point location,
			Size panTranslation,
			Size panVelocity,
			Size overPan,
			uint distanceBetweenFingers) 
			: this(device, dwFlags, gestureID, gestureArguments, location) 
		{
            _panTranslation = panTranslation;
            _panVelocity = panVelocity;
            _overPan = overPan;
            _distanceBetweenFingers = distanceBetweenFingers;
        }
        
        /// <summary>
        /// Zoom form: replaces the default center and adds the zoom factor and finger distance.
        /// </summary>
        internal GestureEventArgs(
			GestureDevice device, 
			uint dwFlags,
			uint gestureID,
			ulong gestureArguments, 
			Point location,
			Point center,
			double zoomFactor,
			uint distanceBetweenFingers) 
			: this(device, dwFlags, gestureID, gestureArguments, location) 
		{           
            _center = center;
            _zoomFactor = zoomFactor;
            _distanceBetweenFingers = distanceBetweenFingers;
        }
        
        /// <summary>
        /// Rotate form: adds only the angle; pan and zoom fields stay at zero.
        /// </summary>
        internal GestureEventArgs(
			GestureDevice device,
			uint dwFlags,
			uint gestureID,
			ulong gestureArguments,
			Point location,
			double rotateAngle)
			: this(device, dwFlags, gestureID, gestureArguments, location) 
		{
            _rotateAngle = rotateAngle;
        }
        #endregion
        #region Properties
        public GestureType Type
        {
            get 
			{
                // An unchecked cast. An id with no matching GestureType member falls into the
                // default branches of switches on Type.
                return (GestureType)_gestureID;
            }
        }
        
        public GestureDevice Device 
		{
            get 
			{
                return _device;
            }
        }
        
        public uint Flags 
		{
            get 
			{
                return _dwFlags;
            }
        }
        
        public ulong GestureArguments 
		{
            get 
			{
                return _gestureArguments;
            }
        }
        
        public Point Location 
		{
            get 
			{
                return _location;
            }
        }
        
        public bool IsBegin 
		{
            get 
			{
                return (_dwFlags & BEGIN) != 0;
            }
        }
        
        public bool IsEnd 
		{
            get 
			{
                return (_dwFlags & END) != 0;
            }
        }
        
        public bool IsInertia 
		{
            get 
			{
                return (_dwFlags & INERTIA) != 0;
            }
        }
        
        public double RotateAngle 
		{
            get 
			{
                return _rotateAngle;
            }
        }
        
        public Point Center 
		{
            get 
			{
                return _center;
            }
        }
        
        public double ZoomFactor 
		{
            get 
			{
                return _zoomFactor;
            }
        }
        
        public Size PanTranslation 
		{
            get 
			{
                return _panTranslation;
            }
        }
        
        public Size PanVelocity 
		{
            get 
			{
                return _panVelocity;
            }
        }
        
        public uint DistanceBetweenFingers 
		{
            get 
			{
                return _distanceBetweenFingers;
            }
        }
        
        public Size OverPan 
		{
            get 
			{
                return _overPan;
            }
            // The only property with a setter; every other value is fixed at construction.
            set 
			{
                _overPan = value;
            }
        }
        #endregion
        
        #region Methods

        /// <summary>
        /// Returns new arguments with Location shifted by adding transform, keeping the device,
        /// flags, id and raw arguments. For example, Location (10,20) with transform (-5,3) becomes
        /// (5,23). For PAN and ROTATE, Center follows the shifted Location through the base
        /// constructor. Any other type keeps only the common fields.
        /// </summary>
        public static GestureEventArgs TransformArgs(GestureEventArgs gestureArguments, Point transform) 
		{
            uint messageId = (uint) gestureArguments.Type;
            Point originalPoint = 
			    new Point(gestureArguments.Location.X + transform.X, gestureArguments.Location.Y + transform.Y);
            
            switch(gestureArguments.Type) {
                case GestureType.PAN:
                    return new GestureEventArgs(
					       gestureArguments.Device,
					       gestureArguments.Flags,
					       messageId,
					       gestureArguments.GestureArguments,
					       originalPoint,
					       gestureArguments.PanTranslation,
					       gestureArguments.PanVelocity,
					       gestureArguments.OverPan,
					       gestureArguments.DistanceBetweenFingers);
                    
                case GestureType.ROTATE:
                    return new GestureEventArgs(
					       gestureArguments.Device,
					       gestureArguments.Flags,
					       messageId,
					       gestureArguments.GestureArguments,
					       originalPoint,
					       gestureArguments.RotateAngle);
                    
                case GestureType.ZOOM:
                    // Zoom keeps its own center, so that center is shifted by the same offset
                    // rather than reset to the location.
                    Point translatedCenterPoint = 
					    new Point(
					        gestureArguments.Center.X + transform.X, 
					        gestureArguments.Center.Y + transform.Y);
                    
                    return new GestureEventArgs(
					       gestureArguments.Device,
					       gestureArguments.Flags,
					       messageId,
					       gestureArguments.GestureArguments,
					       originalPoint,
					       translatedCenterPoint,
					       gestureArguments.ZoomFactor,
					       gestureArguments.DistanceBetweenFingers);
                default:
                    return new GestureEventArgs(
					       gestureArguments.Device,
					       gestureArguments.Flags,
					       messageId,
					       gestureArguments.GestureArguments,
					       originalPoint);
            }
        }
        #endregion
    }
}
