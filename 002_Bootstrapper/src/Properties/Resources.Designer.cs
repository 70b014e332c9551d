using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

namespace Bootstrapper.Properties
{
	/// <summary>
	///  Класс ресурса со строгим типом для поиска локализованных строк и пр.
	/// </summary>
	// Этот класс создан автоматически классом StronglyTypedResourceBuilder
	// с помощью такого средства, как ResGen или Visual Studio.
	// Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
	// с параметром /str или перестройте свой проект VS.
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0"), DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		private static CultureInfo resourceCulture;
		// ReSharper disable once EmptyConstructor
		// ReSharper disable once RedundantNameQualifier
		internal Resources()
		{
		}

		/// <summary>
		///  Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					var temp = new ResourceManager("Bootstrapper.Properties.Resources", typeof (Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		/// <summary>
		///  Перезаписывает свойство CurrentUICulture текущего потока для всех
		///  обращений к ресурсу с помощью этого класса ресурса со строгим типом.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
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

		/// <summary>
		///  Ищет локализованную строку, похожую на The software was not able to copy log file to installation folder. Install log will be stored in temp installation folder..
		/// </summary>
		internal static string ErrorCannotCopyLog
		{
			get
			{
				return ResourceManager.GetString("ErrorCannotCopyLog", resourceCulture);
			}
		}

		/// <summary>
		///  Ищет локализованную строку, похожую на Previous version detected in the system.
		///Selecting Yes will remove this version and continue with the installation.
		///Selecting No will terminate the installation..
		/// </summary>
		internal static string MessageRemoveOldVersion
		{
			get
			{
				return ResourceManager.GetString("MessageRemoveOldVersion", resourceCulture);
			}
		}

		/// <summary>
		///  Ищет локализованную строку, похожую на A more recent version of this product has already been installed on your system. Please use the Programs and Features control panel to remove the version you require..
		/// </summary>
		internal static string MessageResentVersionInstalled
		{
			get
			{
				return ResourceManager.GetString("MessageResentVersionInstalled", resourceCulture);
			}
		}
		
		/// <summary>
		///  Looks up a localized string similar to QuaveRen Server.
		/// </summary>
		internal static string ProductName {
			get {
				return ResourceManager.GetString("ProductName", resourceCulture);
			}
		}
	}
}
