namespace GrapeCity.QuaveRen.Design.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс был автоматически создан классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class MapWizard {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MapWizard() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Design.Resources.MapWizard", typeof(MapWizard).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Byte[].
        /// </summary>
        internal static byte[] EmbeddedMap {
            get {
                object obj = ResourceManager.GetObject("EmbeddedMap", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Файлы Esri (*.shp)|*.shp.
        /// </summary>
        internal static string EsriFilesFilter {
            get {
                return ResourceManager.GetString("EsriFilesFilter", resourceCulture);
            }
        }
        
        internal static System.Drawing.Bitmap MapTemplateImageEmbeddedMap {
            get {
                object obj = ResourceManager.GetObject("MapTemplateImageEmbeddedMap", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MapTemplateImageEmpty {
            get {
                object obj = ResourceManager.GetObject("MapTemplateImageEmpty", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        internal static System.Drawing.Bitmap MapTemplateImageEsriFile {
            get {
                object obj = ResourceManager.GetObject("MapTemplateImageEsriFile", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на MAP TYPE.
        /// </summary>
        internal static string MapTemplateSelectorTitle {
            get {
                return ResourceManager.GetString("MapTemplateSelectorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Embed a base map.
        /// </summary>
        internal static string MapTemplateTitleEmbeddedMap {
            get {
                return ResourceManager.GetString("MapTemplateTitleEmbeddedMap", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Empty map.
        /// </summary>
        internal static string MapTemplateTitleEmpty {
            get {
                return ResourceManager.GetString("MapTemplateTitleEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Load a base map from an Esri file.
        /// </summary>
        internal static string MapTemplateTitleEsriFile {
            get {
                return ResourceManager.GetString("MapTemplateTitleEsriFile", resourceCulture);
            }
        }
    }
}
