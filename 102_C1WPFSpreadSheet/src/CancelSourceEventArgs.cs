using System.ComponentModel;

namespace C1.WPF.SpreadSheet
{
	/// <summary>
	/// Provides data for cancelable events.
	/// </summary>
	public class CancelSourceEventArgs : CancelEventArgs
	{
        /// <summary>
        /// Source may be null; Cancel comes from CancelEventArgs and starts false, so handlers opt
        /// in.
        /// </summary>
        private object _source;
        /// <summary>
        /// Gets or sets the source.
        /// </summary>
        public object Source { get => _source; set => _source = value; }
    }
}
