namespace GrapeCity.QuaveRen.BarCodes.Resources {
    using System;
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и пр.
    /// </summary>
    // Этот класс был автоматически создан системой StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить в этот класс условие или изменить его, измените файл .ResX и перезапустите 
    // ResGen с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.BarCodes.Resources.Resources", typeof(Resources).Assembly);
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
        ///   Ищет локализованную строку, похожую на Некорректное значение!.
        /// </summary>
        internal static string Error_BadValue {
            get {
                return ResourceManager.GetString("Error_BadValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Некорректное значение селектора для Code128A!.
        /// </summary>
        internal static string Error_Code128Selector {
            get {
                return ResourceManager.GetString("Error_Code128Selector", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Номер группы должен быть в диапазоне 0..8!.
        /// </summary>
        internal static string Error_Code49GroupNo {
            get {
                return ResourceManager.GetString("Error_Code49GroupNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File Identifier должен быть в диапазоне 1..899999910!.
        /// </summary>
        internal static string Error_DataMatrixFileIdentifier {
            get {
                return ResourceManager.GetString("Error_DataMatrixFileIdentifier", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Structure Number должен быть в диапазоне 1в..1679в!.
        /// </summary>
        internal static string Error_DataMatrixStructureNumber {
            get {
                return ResourceManager.GetString("Error_DataMatrixStructureNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Нету значения!.
        /// </summary>
        internal static string Error_HaveNoValue {
            get {
                return ResourceManager.GetString("Error_HaveNoValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина значения должна быть - {0}!.
        /// </summary>
        internal static string Error_IncorrectValueLength {
            get {
                return ResourceManager.GetString("Error_IncorrectValueLength", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Режим компакции для MicroPDF417 должен быть в диапазоне 0..3!.
        /// </summary>
        internal static string Error_MicroPDF417CompactionMode {
            get {
                return ResourceManager.GetString("Error_MicroPDF417CompactionMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на File Identifier должен быть в диапазоне 0..899!.
        /// </summary>
        internal static string Error_MicroPDF417FileID {
            get {
                return ResourceManager.GetString("Error_MicroPDF417FileID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Segment Count должен быть в диапазоне 1..99999!.
        /// </summary>
        internal static string Error_MicroPDF417SegmentCount {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Segment Index должен быть в диапазоне 0..99998!.
        /// </summary>
        internal static string Error_MicroPDF417SegmentIndex {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Количество сегментов не равно заданному!.
        /// </summary>
        internal static string Error_MicroPDF417SegmentIndexCount {
            get {
                return ResourceManager.GetString("Error_MicroPDF417SegmentIndexCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на “Нету подключения!.
        /// </summary>
        internal static string Error_NoMoreConnection {
            get {
                return ResourceManager.GetString("Error_NoMoreConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Группы закончились!.
        /// </summary>
        internal static string Error_NoMoreGroup {
            get {
                return ResourceManager.GetString("Error_NoMoreGroup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Комбинированный штрихкод не может содержать более одного кода связи!.
        /// </summary>
        internal static string Error_OverConnection {
            get {
                return ResourceManager.GetString("Error_OverConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Не заданы параметры данных!.
        /// </summary>
        internal static string Error_ParameterError {
            get {
                return ResourceManager.GetString("Error_ParameterError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Число столбцов в символе PDF417 должно быть в диапазоне 1..30!.
        /// </summary>
        internal static string Error_PDF417Col {
            get {
                return ResourceManager.GetString("Error_PDF417Col", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уровень защиты PDF417 должен быть в диапазоне 0..8!.
        /// </summary>
        internal static string Error_PDF417ErrorLevel {
            get {
                return ResourceManager.GetString("Error_PDF417ErrorLevel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Число строк в символе PDF417 должно быть в диапазоне 3..90!.
        /// </summary>
        internal static string Error_PDF417Row {
            get {
                return ResourceManager.GetString("Error_PDF417Row", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Structured Number должен быть в диапазоне 1..16!.
        /// </summary>
        internal static string Error_QRCodeConnectionNo {
            get {
                return ResourceManager.GetString("Error_QRCodeConnectionNo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия QRCode 2 модели должна быть в диапазоне 1..14!.
        /// </summary>
        internal static string Error_QRCodeModel1Version {
            get {
                return ResourceManager.GetString("Error_QRCodeModel1Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Версия QRCode 2 модели должна быть в диапазоне 1..40!.
        /// </summary>
        internal static string Error_QRCodeModel2Version {
            get {
                return ResourceManager.GetString("Error_QRCodeModel2Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Число стэков в символе должно быть в диапазоне 1..10!.
        /// </summary>
        internal static string Error_RSSExpandedStackedCount {
            get {
                return ResourceManager.GetString("Error_RSSExpandedStackedCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Слишком большое значение!.
        /// </summary>
        internal static string Error_TooBigValue {
            get {
                return ResourceManager.GetString("Error_TooBigValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Force EAN 13 Barcode Checksum.
        /// </summary>
        internal static string ForceEan13BarcodeChecksumCaption {
            get {
                return ResourceManager.GetString("ForceEan13BarcodeChecksumCaption", resourceCulture);
            }
        }
    }
}
