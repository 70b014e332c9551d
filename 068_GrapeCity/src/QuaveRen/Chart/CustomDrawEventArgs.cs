using System;
namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// Provides data for a custom draw event.
	/// </summary>	
	public sealed class CustomDrawEventArgs : EventArgs	
	{
		/// <summary>
		/// Initializes a new instance of the CustomDrawEventArgs class.
		/// </summary>
		public CustomDrawEventArgs(){}
	}
}
