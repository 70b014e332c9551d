using System.Text;

namespace GrapeCity.QuaveRen.Chart.Win.Internal
{
    /// <summary>
    /// Die Ressourcensystemklasse der stark typisierten Finde bietet B. Zugriff auf Zeichenfolgen anlegt.
    /// </summary>
    // Diese Klasse wurde von der StronglyTypedResourceBuilder, automatisch als Reaktion auf eine Änderung 
    // erstellt. Um diese Klasse frühzeitig zu aktualisieren, führen Sie ResGen mit der/dem 
    // Datei aus .RESX oder löschen Sie und erstellen Sie Visual Studio Ihr Projekt neu..
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ControlTemplates
    {
        /// <summary>
        /// The manager is created on first use; two threads at once may each build one, and the
        /// last one set is kept.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ControlTemplates()
        {
        }

        /// <summary>
        /// Gibt die zwischengespeicherte ResourceManager-instance zurück, die von dieser Klasse verwendet wird.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((resourceMan == null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Chart.Win.Internal.ControlTemplates", typeof(ControlTemplates).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///    Überschreibt die CurrentUICulture-Eigenschaft des current thread für alle
        ///    Fundressourcen stark typisiert.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        // The name the 068 control uses for the template.
        internal static string LocalizedText => TemplateText;

        internal static string TemplateText
        {
            get
            {
                // Uses the culture override when set; when it is null the thread's UI culture is
                // used.
                return ResourceManager.GetString("DefaultTemplate", resourceCulture);
            }
        }
    }
}
