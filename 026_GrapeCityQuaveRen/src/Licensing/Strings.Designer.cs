namespace GrapeCity.QuaveRen.Licensing
{
	/// <summary>
	///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
	/// </summary>
	// Этот класс был автоматически создан при помощи StronglyTypedResourceBuilder
	// с помощью такого средства, как ResGen или Visual Studio.
	// Чтобы добавить или удалить член, измените файл .ResX, а затем перезапустите ResGen
	// с параметром /str или перестройте свой проект VS.
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
	[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
	internal class Strings {
		
		private static global::System.Resources.ResourceManager resourceMan;
		
		private static global::System.Globalization.CultureInfo resourceCulture;
		
		[global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		internal Strings() {
		}
		
		/// <summary>
		///   Возврат кэшированного экземпляра ResourceManager, используемого этим классом.
		/// </summary>
		[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static global::System.Resources.ResourceManager ResourceManager {
			get {
				if (object.ReferenceEquals(resourceMan, null)) {
					global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GrapeCity.QuaveRen.Licensing.Strings", typeof(Strings).Assembly);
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
		///   Ищет локализованную строку, похожую на Если Вам требуется подробная информация о лицензии или Вы считаете, что возникла ошибка, 
		///обратитесь в нашу службу технической поддержки и сообщите код ошибки &quot;{0}&quot;..
		/// </summary>
		internal static string ErrorCodeMessage {
			get {
				return ResourceManager.GetString("ErrorCodeMessage", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на Срок действия лицензии истек..
		/// </summary>
		internal static string Exception_LicenseExpired {
			get {
				return ResourceManager.GetString("Exception_LicenseExpired", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на Файл лицензии поврежден..
		/// </summary>
		internal static string Exception_LicenseInvalid {
			get {
				return ResourceManager.GetString("Exception_LicenseInvalid", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на Файл лицензии отсутствует..
		/// </summary>
		internal static string Exception_LicenseNotExist {
			get {
				return ResourceManager.GetString("Exception_LicenseNotExist", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на Не установлена лицензия..
		/// </summary>
		internal static string Exception_NoLicense {
			get {
				return ResourceManager.GetString("Exception_NoLicense", resourceCulture);
			}
		}
		
		/// <summary>
		///   Ищет локализованную строку, похожую на Отсутствует действительная лицензия для неизвестного домена..
		/// </summary>
		internal static string Exception_WebLicenseMessage {
			get {
				return ResourceManager.GetString("Exception_WebLicenseMessage", resourceCulture);
			}
		}
	}
}
