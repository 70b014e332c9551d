namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
    /// <summary>
    /// Defines toggle receiver that can be hidden/shown by its controller.
    /// </summary>
	public interface IToggleReceiver
	{
        /// <summary>
        /// Asks the controller to change its visibility 'to the opposite" state.
        /// </summary>
		void ChangeVisibility();

        /// <summary>
        /// Asks the controller to change its visibility.
        /// </summary>
        /// <param name="flipOriginalState">
        /// Whether to evaluate 'hidden' property again and change visibility 'to the opposite" state.
        /// </param>
	    void SetVisibility(bool flipOriginalState);

	    /// <summary>
	    /// Gets/sets the controller for the receiver.
	    /// </summary>
        IToggleController ToggleInstance { get; set;}

        /// <summary>
        /// Gets the 'toggle' item instance.
        /// </summary>
		string ToggleItem { get;}

        /// <summary>
        /// Gets the original visibility.
        /// </summary>
		bool Hidden { get;} 

        /// <summary>
        /// Subscribes <see cref="IToggleController"/> for the report item in its originaly defined scope.
        /// </summary>
        void Subscribe();
    }
}
