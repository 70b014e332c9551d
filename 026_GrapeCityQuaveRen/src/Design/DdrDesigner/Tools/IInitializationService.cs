namespace GrapeCity.QuaveRen.Design.DdrDesigner.Tools
{
    /// <summary>
    /// Interface defines a single contract to be imlemented by classes that has to be initialized.
    /// </summary>
    internal interface IInitializationService
    {
        /// <summary>
        /// Initializes the object.
        /// </summary>
        void Initialize();
    }
}
