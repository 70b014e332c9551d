/*
 * Abstract IME device for an element container. Subclasses supply mode, sentence mode, position,
 * work area and font as read/write values, text conversion and reconversion requests, and
 * read-only Enable and Opened state. The owner is passed through to DeviceBase.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Framework.Drawing.Gdi;
using GrapeCity.Framework;

namespace GrapeCity.Framework.Views
{	
	
	/// <summary>
	/// The ImeDevice class.
	/// </summary>
	internal abstract class ImeDevice : DeviceBase 
	{
        
        #region Properties
        public abstract ImeMode ImeMode 
		{
            get;
            set;
        }

        public abstract GrapeCity.Framework.Input.ImeSentenceMode ImeSentenceMode 
		{
            get;
            set;
        }
        
        public abstract Point Position 
		{
            get;
            set;
        }
        
        public abstract Rectangle WorkArea 
		{
            get;
            set;
        }
        
        public abstract FontBuilder Font 
		{
            get;
            set;
        }
		#endregion
		
		#region Constructor
		public ImeDevice(IElementContainer owner) : base(owner) 
		{  
		}
		#endregion

        #region Methods
        public abstract void Convert(string inputString, GrapeCity.Framework.Input.ConvertMode convertMode);
        
        public abstract void ReConvert(string inputStirng);
        #endregion
        
        #region Properties
        public abstract bool Enable 
		{
            get;
        }
        
        /// <summary>
        /// Implementations decide how openness follows from the mode; the default one consults the
        /// parent container for Inherit.
        /// </summary>
        public abstract bool Opened 
		{
            get;
        }
        #endregion
	}
}
