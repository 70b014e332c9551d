namespace GrapeCity.CompoundDocument
{
    /// <summary>
    /// Represents copmound document (storage) type.
    /// </summary>
    internal enum StorageType
    {
        /// <summary>
        /// The managed compound document writer (Managed.Storage); the default.
        /// </summary>
        Managed,

        /// <summary>
        /// Same as <see cref="Managed"/>.
        /// </summary>
        Default = Managed,

        /// <summary>
        /// Takes all structure as ordinary storage with named streams.
        /// </summary>
        ContentOnly,

        /// <summary>
        /// Takes all structure as data space for "EncryptionPackage".
        /// </summary>
        EncryptionOnly,

        /// <summary>
        /// Takes some known structures as specific object.
        /// </summary>
        NativeContent
    }
}
