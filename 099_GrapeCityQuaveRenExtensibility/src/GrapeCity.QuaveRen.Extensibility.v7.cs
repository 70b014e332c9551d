/*
 * Defines the types an extension uses to look up resources, plus localized strings for this
 * assembly. A caller builds a ResourceInfo that holds a name and passes it to a ResourceLocator
 * subclass. The subclass's GetResource returns a Resource that pairs a content Stream with a
 * parent Uri, so resources defined relative to that one can be resolved. ResourceLocator also
 * holds a service provider and a base Uri; the base Uri cannot be set to null. The internal
 * Resources class reads strings from the embedded resource table through one ResourceManager that
 * is created lazily and shared by every accessor, using an optional culture override.
 */
namespace GrapeCity.QuaveRen.Extensibility
{
    using System;
    using System.Resources;
    using System.IO;
    using System.Text;

    /// <summary>
    /// This structure is used to get contents of the resource.
    /// </summary>
    public struct Resource
    {
        /// <summary>
        /// Backing field for Value. Resource is a struct, so default(Resource) or new Resource()
        /// leaves this null, and consumers cannot assume a stream is present.
        /// </summary>
        private Stream _value;
        /// <summary>
        /// Returns the resource content in the form of Stream.
        /// </summary>
        public Stream Value { get { return _value; } }
        /// <summary>
        /// Stored exactly as passed, with no check, so ParentUri may be null.
        /// ResourceLocator.BaseUri, by contrast, rejects null.
        /// </summary>
        private Uri _parentUri;
        /// <summary>
        /// Returns the URI that is required to support resources defined relative to existing resources.
        /// </summary>
        public Uri ParentUri { get { return _parentUri; } }

        /// <summary>
        /// Resource structure constructor used to initalize Value and ParentUri properties.
        /// </summary>
        /// <param name="stream">Stream that contains resource data.</param>
        /// <param name="parentUri">Base URI for resource.</param>
        public Resource(Stream stream, Uri parentUri)
        {
            // Only the Stream reference is stored. Whoever reads Value works on the same Stream
            // object, and its position and lifetime are shared with the creator. The struct never
            // disposes it.
            _value = stream;
            _parentUri = parentUri;
        }
    }

    #region ResourceInfo

    /// <summary>
    /// This structure is used to specify the resource that will be retrieved.
    /// </summary>
    public struct ResourceInfo
    {
        /// <summary>
        /// Not validated by the constructor, so a null or empty name reaches GetResource unchanged.
        /// default(ResourceInfo) also yields a null Name.
        /// </summary>
        private string _name;

        /// <summary>
        /// Name of the resource that will be found by ResourceLocator.
        /// </summary>
        public string Name { get { return _name; } }

        /// <summary>
        /// Structure constructor used to initialize Name property.
        /// </summary>
        /// <param name="name"></param>
        public ResourceInfo(string name)
        {
            _name = name;
        }
    }

    #endregion

    /// <summary>
    /// The base class for all resource locators.
    /// </summary>
    public abstract class ResourceLocator
    {
        /// <summary>
        /// Plain get/set with no check, so it may be null. Nothing in this class reads it; it is
        /// carried for derived locators, which can query services from it inside GetResource.
        /// </summary>
        private IServiceProvider _serviceProvider;
        /// <summary>
        /// Returns the container of service objects.
        /// </summary>
        public IServiceProvider ServiceProvider { get { return _serviceProvider; } set { _serviceProvider = value; } }

        /// <summary>
        /// Null until the BaseUri setter runs. The setter blocks later nulls, but the getter can
        /// still return null on a locator whose BaseUri was never assigned.
        /// </summary>
        private Uri _baseUri;
        /// <summary>
        /// A relative path to resource used to initialize ResourceLocator.
        /// </summary>
        public Uri BaseUri
        {
            get
            {
                return _baseUri;
            }
            set
            {
                // The guard means that once BaseUri has been assigned it can never return to null.
                // Passing null throws ArgumentException with parameter name "value", and the
                // previously stored Uri stays in place.
                if (value == null)
                {
                    throw new ArgumentException("Base Uri can not be null", "value");
                }
                _baseUri = value;
            }
        }

        /// <summary>
        /// Returns Resource structure obtained via external, custom routine from the resource described by resourceInfo structure.
        /// </summary>
        /// <param name="resourceInfo">Contains the name of the resource to get.</param>
        /// <returns>Resource structure containing a resource.</returns>
        public abstract Resource GetResource(ResourceInfo resourceInfo);
    }

    /// <summary>
    /// Gives typed access to the strings in the embedded resource table named in ResourceManager
    /// below. Each string property looks up the key spelled the same as its own name, and every
    /// lookup goes through the single shared ResourceManager and the Culture override.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        /// <summary>
        /// Cached ResourceManager shared by all accessors. It stays null until ResourceManager is
        /// first read, and after that the same instance is reused for every lookup.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture override used by every accessor. It is null by default, and passing null to
        /// ResourceManager.GetString makes the lookup use the current thread's UI culture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Lazy creation means the resource table is only located when the first string is
                // requested. Reading Culture or setting it does not trigger it.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the manifest name of the embedded .resources file.
                    // Binding to typeof(Resources).Assembly makes lookups search this assembly and
                    // its satellite assemblies. If the name does not match, the error appears at
                    // the first GetString call as MissingManifestResourceException, not here.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Extensibility.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever was last assigned, possibly null; it is not resolved to the
                // thread's UI culture here.
                return resourceCulture;
            }
            set {
                // Assigning a culture changes the lookup for every subsequent property read in
                // this class, because each getter passes resourceCulture. It is static, so it
                // affects all callers in the process, not one thread.
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Looks up key "A2" for the effective culture. With Culture set to fr-FR, ResourceManager
        /// tries the fr-FR satellite, then fr, then the neutral resources. If no level holds the
        /// key, GetString returns null rather than throwing.
        /// </summary>
        internal static string A2 {
            get {
                return ResourceManager.GetString("A2", resourceCulture);
            }
        }
        
        internal static string A3 {
            get {
                return ResourceManager.GetString("A3", resourceCulture);
            }
        }
        
        internal static string A3Extra {
            get {
                return ResourceManager.GetString("A3Extra", resourceCulture);
            }
        }
        
        internal static string A3ExtraTransverse {
            get {
                return ResourceManager.GetString("A3ExtraTransverse", resourceCulture);
            }
        }
        
        internal static string A3Rotated {
            get {
                return ResourceManager.GetString("A3Rotated", resourceCulture);
            }
        }
        
        internal static string A3Transverse {
            get {
                return ResourceManager.GetString("A3Transverse", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal, not the property name, drives the lookup. Renaming the property alone
        /// keeps working, but editing the string makes the getter return null unless a matching
        /// entry exists.
        /// </summary>
        internal static string A4 {
            get {
                return ResourceManager.GetString("A4", resourceCulture);
            }
        }
        
        internal static string A4Extra {
            get {
                return ResourceManager.GetString("A4Extra", resourceCulture);
            }
        }
        
        internal static string A4Plus {
            get {
                return ResourceManager.GetString("A4Plus", resourceCulture);
            }
        }
        
        internal static string A4Small {
            get {
                return ResourceManager.GetString("A4Small", resourceCulture);
            }
        }
        
        internal static string A4Transverse {
            get {
                return ResourceManager.GetString("A4Transverse", resourceCulture);
            }
        }
        
        internal static string A5 {
            get {
                return ResourceManager.GetString("A5", resourceCulture);
            }
        }
        
        internal static string A5Extra {
            get {
                return ResourceManager.GetString("A5Extra", resourceCulture);
            }
        }
        
        internal static string A5Rotated {
            get {
                return ResourceManager.GetString("A5Rotated", resourceCulture);
            }
        }
        
        internal static string A5Transverse {
            get {
                return ResourceManager.GetString("A5Transverse", resourceCulture);
            }
        }
        
        internal static string A6 {
            get {
                return ResourceManager.GetString("A6", resourceCulture);
            }
        }
        
        internal static string A6Rotated {
            get {
                return ResourceManager.GetString("A6Rotated", resourceCulture);
            }
        }
        
        internal static string APlus {
            get {
                return ResourceManager.GetString("APlus", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lookup is case-sensitive because the default ResourceManager has IgnoreCase false, so an
        /// entry stored as "b4" would not satisfy this "B4" request.
        /// </summary>
        internal static string B4 {
            get {
                return ResourceManager.GetString("B4", resourceCulture);
            }
        }
        
        internal static string B4Envelope {
            get {
                return ResourceManager.GetString("B4Envelope", resourceCulture);
            }
        }
        
        internal static string B4JisRotated {
            get {
                return ResourceManager.GetString("B4JisRotated", resourceCulture);
            }
        }
        
        internal static string B5 {
            get {
                return ResourceManager.GetString("B5", resourceCulture);
            }
        }
        
        internal static string B5Envelope {
            get {
                return ResourceManager.GetString("B5Envelope", resourceCulture);
            }
        }
        
        internal static string B5Extra {
            get {
                return ResourceManager.GetString("B5Extra", resourceCulture);
            }
        }
        
        internal static string B5JisRotated {
            get {
                return ResourceManager.GetString("B5JisRotated", resourceCulture);
            }
        }
        
        internal static string B5Transverse {
            get {
                return ResourceManager.GetString("B5Transverse", resourceCulture);
            }
        }
        
        internal static string B6Envelope {
            get {
                return ResourceManager.GetString("B6Envelope", resourceCulture);
            }
        }
        
        internal static string B6Jis {
            get {
                return ResourceManager.GetString("B6Jis", resourceCulture);
            }
        }
        
        internal static string B6JisRotated {
            get {
                return ResourceManager.GetString("B6JisRotated", resourceCulture);
            }
        }
        
        internal static string BPlus {
            get {
                return ResourceManager.GetString("BPlus", resourceCulture);
            }
        }
        
        internal static string C3Envelope {
            get {
                return ResourceManager.GetString("C3Envelope", resourceCulture);
            }
        }
        
        internal static string C4Envelope {
            get {
                return ResourceManager.GetString("C4Envelope", resourceCulture);
            }
        }
        
        internal static string C5Envelope {
            get {
                return ResourceManager.GetString("C5Envelope", resourceCulture);
            }
        }
        
        internal static string C65Envelope {
            get {
                return ResourceManager.GetString("C65Envelope", resourceCulture);
            }
        }
        
        internal static string C6Envelope {
            get {
                return ResourceManager.GetString("C6Envelope", resourceCulture);
            }
        }
        
        internal static string CSheet {
            get {
                return ResourceManager.GetString("CSheet", resourceCulture);
            }
        }
        
        /// <summary>
        /// Every getter calls GetString on each read and caches nothing itself. Any caching happens
        /// inside ResourceManager's per-culture resource sets.
        /// </summary>
        internal static string DLEnvelope {
            get {
                return ResourceManager.GetString("DLEnvelope", resourceCulture);
            }
        }
        
        internal static string DSheet {
            get {
                return ResourceManager.GetString("DSheet", resourceCulture);
            }
        }
        
        internal static string Envelope6 {
            get {
                return ResourceManager.GetString("Envelope6", resourceCulture);
            }
        }
        
        internal static string Envelope65 {
            get {
                return ResourceManager.GetString("Envelope65", resourceCulture);
            }
        }
        
        internal static string ESheet {
            get {
                return ResourceManager.GetString("ESheet", resourceCulture);
            }
        }
        
        internal static string Executive {
            get {
                return ResourceManager.GetString("Executive", resourceCulture);
            }
        }
        
        internal static string Folio {
            get {
                return ResourceManager.GetString("Folio", resourceCulture);
            }
        }
        
        internal static string GermanLegalFanfold {
            get {
                return ResourceManager.GetString("GermanLegalFanfold", resourceCulture);
            }
        }
        
        internal static string GermanStandardFanfold {
            get {
                return ResourceManager.GetString("GermanStandardFanfold", resourceCulture);
            }
        }
        
        internal static string InviteEnvelope {
            get {
                return ResourceManager.GetString("InviteEnvelope", resourceCulture);
            }
        }
        
        internal static string IsoB4 {
            get {
                return ResourceManager.GetString("IsoB4", resourceCulture);
            }
        }
        
        internal static string ItalyEnvelope {
            get {
                return ResourceManager.GetString("ItalyEnvelope", resourceCulture);
            }
        }
        
        internal static string JapanesePostcard {
            get {
                return ResourceManager.GetString("JapanesePostcard", resourceCulture);
            }
        }
        
        internal static string JapanesePostcardRotated {
            get {
                return ResourceManager.GetString("JapanesePostcardRotated", resourceCulture);
            }
        }
        
        internal static string Ledger {
            get {
                return ResourceManager.GetString("Ledger", resourceCulture);
            }
        }
        
        internal static string Legal {
            get {
                return ResourceManager.GetString("Legal", resourceCulture);
            }
        }
        
        internal static string LegalExtra {
            get {
                return ResourceManager.GetString("LegalExtra", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the other accessors, the result depends on the static Culture at the moment of the
        /// read. A string read before Culture is changed keeps the text of the earlier culture.
        /// </summary>
        internal static string Letter {
            get {
                return ResourceManager.GetString("Letter", resourceCulture);
            }
        }
        
        internal static string LetterExtra {
            get {
                return ResourceManager.GetString("LetterExtra", resourceCulture);
            }
        }
        
        internal static string LetterExtraTransverse {
            get {
                return ResourceManager.GetString("LetterExtraTransverse", resourceCulture);
            }
        }
        
        internal static string LetterPlus {
            get {
                return ResourceManager.GetString("LetterPlus", resourceCulture);
            }
        }
        
        internal static string LetterSmall {
            get {
                return ResourceManager.GetString("LetterSmall", resourceCulture);
            }
        }
        
        internal static string LetterTransverse {
            get {
                return ResourceManager.GetString("LetterTransverse", resourceCulture);
            }
        }
        
        internal static string MonarchEnvelope {
            get {
                return ResourceManager.GetString("MonarchEnvelope", resourceCulture);
            }
        }
        
        internal static string Note {
            get {
                return ResourceManager.GetString("Note", resourceCulture);
            }
        }
        
        internal static string Number10Envelope {
            get {
                return ResourceManager.GetString("Number10Envelope", resourceCulture);
            }
        }
        
        internal static string Number11Envelope {
            get {
                return ResourceManager.GetString("Number11Envelope", resourceCulture);
            }
        }
        
        internal static string Number12Envelope {
            get {
                return ResourceManager.GetString("Number12Envelope", resourceCulture);
            }
        }
        
        internal static string Number14Envelope {
            get {
                return ResourceManager.GetString("Number14Envelope", resourceCulture);
            }
        }
        
        internal static string Number9Envelope {
            get {
                return ResourceManager.GetString("Number9Envelope", resourceCulture);
            }
        }
        
        internal static string PersonalEnvelope {
            get {
                return ResourceManager.GetString("PersonalEnvelope", resourceCulture);
            }
        }
        
        internal static string Quarto {
            get {
                return ResourceManager.GetString("Quarto", resourceCulture);
            }
        }
        
        /// <summary>
        /// Keys may contain digits, as here. The property name and the key literal are still kept
        /// identical so that the accessor and the resource entry stay matched.
        /// </summary>
        internal static string Standard10x11 {
            get {
                return ResourceManager.GetString("Standard10x11", resourceCulture);
            }
        }
        
        internal static string Standard10x14 {
            get {
                return ResourceManager.GetString("Standard10x14", resourceCulture);
            }
        }
        
        internal static string Standard11x17 {
            get {
                return ResourceManager.GetString("Standard11x17", resourceCulture);
            }
        }
        
        internal static string Standard12x11 {
            get {
                return ResourceManager.GetString("Standard12x11", resourceCulture);
            }
        }
        
        internal static string Standard15x11 {
            get {
                return ResourceManager.GetString("Standard15x11", resourceCulture);
            }
        }
        
        internal static string Standard9x11 {
            get {
                return ResourceManager.GetString("Standard9x11", resourceCulture);
            }
        }
        
        internal static string Statement {
            get {
                return ResourceManager.GetString("Statement", resourceCulture);
            }
        }
        
        internal static string Tabloid {
            get {
                return ResourceManager.GetString("Tabloid", resourceCulture);
            }
        }
        
        internal static string TabloidExtra {
            get {
                return ResourceManager.GetString("TabloidExtra", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last accessor of the table. Adding a new entry to the resource file needs a matching
        /// property like this one before code in the assembly can read it by name instead of
        /// calling ResourceManager.GetString directly.
        /// </summary>
        internal static string USStandardFanfold {
            get {
                return ResourceManager.GetString("USStandardFanfold", resourceCulture);
            }
        }
    }
}
