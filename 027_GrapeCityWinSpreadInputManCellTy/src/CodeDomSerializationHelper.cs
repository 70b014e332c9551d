/*
 * Clones, saves, loads and renders components and plain objects through CodeDom serialization.
 * Each call builds a throwaway DesignSurface with the nested loader, uses the
 * ComponentSerializationService it provides, and disposes the surface when done. CloneComponent
 * and SaveComponent briefly replace the ITypeDescriptorFilterService on the component's site with
 * a wrapper that drops InheritanceAttribute from that component, then put the previous filter
 * back. The loader's Parse supplies an empty Form-derived root, and Write keeps the flushed unit
 * for GenerateCode to render. The nested type resolver searches assemblies in a fixed order and
 * caches each name it resolves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing.Design;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Windows.Forms;
using System.IO;
using Microsoft.CSharp;

namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
	/// <summary>
	/// コンポーネントのシリアライズとデシリアライズのために
	/// <see cref="System.ComponentModel.Design.DesignSurface" />を使用したヘルパークラスです。
	/// </summary>
	internal static class CodeDomSerializationHelper
	{
		// Methods

		/// <summary>
		/// 指定したコンポーネントのクローンを作成します。
		/// </summary>
		/// <param name="component">クローンをつくる対象となるコンポーネントです。</param>
		/// <returns>指定したコンポーネントのクローンである<see cref="System.ComponentModel.IComponent" />。</returns>
		public static IComponent CloneComponent(IComponent component)
		{
			if (component == null) throw new ArgumentNullException("component");

			IServiceContainer serviceContainer = null;
			ITypeDescriptorFilterService origTypeDescriptorFilterService = null;

			// Only a sited component whose site offers an IServiceContainer gets the filter swap;
			// otherwise the component is cloned with its descriptors left as they are.
			if (component.Site != null)
			{
				serviceContainer = (IServiceContainer)component.Site.GetService(typeof(IServiceContainer));
				if (serviceContainer != null)
				{
					origTypeDescriptorFilterService = serviceContainer.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
					if (origTypeDescriptorFilterService != null)
					{
						// The old filter is removed before the wrapper is registered, so the
						// service type is never registered twice. The wrapper keeps the old filter
						// and runs it first, so its filtering still applies.
						serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
					}
					serviceContainer.AddService(typeof(ITypeDescriptorFilterService),
						new DefaultTypeDescriptorFilterService(origTypeDescriptorFilterService, component));
				}
			}

			// The wrapper must be in place before this call because serialization reads the
			// component's attributes through its site. The as-cast yields null when nothing was
			// deserialized or the first object is not a component.
			IComponent target = CloneObject(component) as IComponent;

			if (serviceContainer != null)
			{
				// Our wrapper is removed; the original goes back only if there was one, leaving
				// the container as it was found.
				serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
				if (origTypeDescriptorFilterService != null)
				{
					serviceContainer.AddService(typeof(ITypeDescriptorFilterService), origTypeDescriptorFilterService);
				}
			}

			return target;
		}

		/// <summary>
		/// 指定した <see cref="System.IO.Stream" /> からコンポーネントをデシリアライズします。
		/// </summary>
		/// <param name="stream"><see cref="System.IO.Stream" />は指定したコンポーネントをデシリアライズする対象になります。</param>
		/// <returns>指定したコンポーネントのデシリアライズ結果である <see cref="System.ComponentModel.IComponent" />。</returns>
		public static IComponent LoadComponent(Stream stream)
		{
			// Null when the stream held no object or its first object is not an IComponent.
			return (LoadObject(stream) as IComponent);
		}

		/// <summary>
		/// 指定した<see cref="System.IO.Stream"/>にコンポーネントをシリアライズします。
		/// </summary>
		/// <param name="component"><see cref="System.IO.Stream" /> を指定したコンポーネントにシリアライズする対象となる<see cref="System.ComponentModel.IComponent" />。</param>
		/// <param name="stream">指定したコンポーネントをシリアライズする対象となる<see cref="System.IO.Stream" />。</param>
		public static void SaveComponent(IComponent component, Stream stream)
		{
			if (component == null) throw new ArgumentNullException("component");

			IServiceContainer serviceContainer = null;
			ITypeDescriptorFilterService origTypeDescriptorFilterService = null;

			if (component.Site != null)
			{
				serviceContainer = (IServiceContainer)component.Site.GetService(typeof(IServiceContainer));
				if (serviceContainer != null)
				{
					origTypeDescriptorFilterService = serviceContainer.GetService(typeof(ITypeDescriptorFilterService)) as ITypeDescriptorFilterService;
					if (origTypeDescriptorFilterService != null)
					{
						serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
					}
					serviceContainer.AddService(typeof(ITypeDescriptorFilterService),
						new DefaultTypeDescriptorFilterService(origTypeDescriptorFilterService, component));
				}
			}

			// Serialization runs while the wrapper is registered, so the saved data lacks the
			// inheritance attribute on this component.
			SaveObject(component, stream);

			if (serviceContainer != null)
			{
				// Same restore as in CloneComponent: drop the wrapper, then re-register the
				// original filter if one existed.
				serviceContainer.RemoveService(typeof(ITypeDescriptorFilterService));
				if (origTypeDescriptorFilterService != null)
				{
					serviceContainer.AddService(typeof(ITypeDescriptorFilterService), origTypeDescriptorFilterService);
				}
			}
		}

		/// <summary>
		/// 指定した値のクローンを作成します。
		/// </summary>
		/// <param name="value">クローンをつくる対象となるオブジェクトです。</param>
		/// <returns>指定したコンポーネントのクローンである<see cref="System.Object" />。</returns>
		public static object CloneObject(object value)
		{
			// A fresh surface per call keeps deserialized objects out of any shared container; the
			// using block disposes it on every exit path.
			using (DesignSurface designSurface = new DesignSurface())
			{
				// CodeDomDesignerLoader registers its ComponentSerializationService with the host
				// while loading, so the lookup below depends on BeginLoad running first.
				designSurface.BeginLoad(new DefaultCodeDomDesignerLoader());

				ComponentSerializationService service = designSurface.GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
				SerializationStore store = service.CreateStore();

				service.Serialize(store, value);

				// The store is closed to end the write phase before it is read back by
				// Deserialize.
				store.Close();
				ICollection objects = service.Deserialize(store);

				// Everything in the surface's container, the Form root included, is taken out
				// before the surface is disposed, so that disposal does not reach the returned
				// object.
				foreach (IComponent component in designSurface.ComponentContainer.Components)
				{
					designSurface.ComponentContainer.Remove(component);
				}

				// Only the first deserialized object is returned and any others are dropped. For a
				// single serialized value the collection holds one object; an empty collection
				// gives null.
				IEnumerator oEnum = objects.GetEnumerator();
				if (oEnum.MoveNext())
				{
					return oEnum.Current;
				}

				return null;
			}
		}

		/// <summary>
		/// 指定した<see cref="System.IO.Stream"/>からオブジェクトをデシリアライズします。
		/// </summary>
		/// <param name="stream"><see cref="System.IO.Stream" />は指定したオブジェクトをデシリアライズする対象になります。</param>
		/// <returns>指定したオブジェクトのデシリアライズ結果である <see cref="System.Object" />。</returns>
		public static object LoadObject(Stream stream)
		{
			if (stream == null) throw new ArgumentNullException("stream");

			using (DesignSurface designSurface = new DesignSurface())
			{
				designSurface.BeginLoad(new DefaultCodeDomDesignerLoader());

				ComponentSerializationService service = designSurface.GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
				// The stream must hold data in the format written by SaveObject's store.Save; the
				// store is read from the stream's current position.
				SerializationStore store = service.LoadStore(stream);
				ICollection objects = service.Deserialize(store);

				foreach (IComponent component in designSurface.ComponentContainer.Components)
				{
					designSurface.ComponentContainer.Remove(component);
				}

				IEnumerator oEnum = objects.GetEnumerator();
				if (oEnum.MoveNext())
				{
					return oEnum.Current;
				}

				return null;
			}
		}

		/// <summary>
		/// 指定した<see cref="System.IO.Stream"/>にオブジェクトをシリアライズします。
		/// </summary>
		/// <param name="value"><see cref="System.IO.Stream" /> を指定したオブジェクトにシリアライズする対象となる<see cref="System.Object" />。</param>
		/// <param name="stream">指定したオブジェクトをシリアライズする対象となる<see cref="System.IO.Stream" />。</param>
		public static void SaveObject(object value, Stream stream)
		{
			// Only the stream is checked; value goes to Serialize unchecked.
			if (stream == null) throw new ArgumentNullException("stream");

			using (DesignSurface designSurface = new DesignSurface())
			{
				designSurface.BeginLoad(new DefaultCodeDomDesignerLoader());

				ComponentSerializationService service = designSurface.GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
				SerializationStore store = service.CreateStore();
				// Serialize fills the store, and Save writes it to the stream, which stays open
				// for the caller.
				service.Serialize(store, value);
				store.Save(stream);
			}
		}

		/// <summary>
		/// 指定したコンポーネントのシリアライズで生成されるコードを取得します。
		/// </summary>
		/// <param name="component">生成されるシリアライズコードのソースとなる<see cref="System.ComponentModel.IComponent" />。</param>
		/// <returns>生成されたソースを含んでいる<see cref="string" />。</returns>
		public static string GetCode(IComponent component)
		{
			// A null provider makes the loader fall back to its own C# provider.
			return GetCode(component, null);
		}

		/// <summary>
		/// 指定したコンポーネントのシリアライズで生成されるコードを、指定した<see cref="System.CodeDom.Compiler.CodeDomProvider"/>を使用して取得します。
		/// </summary>
		/// <param name="component">生成されるシリアライズコードのソースとなる<see cref="System.ComponentModel.IComponent" />。</param>
		/// <param name="codeDomProvider">生成コードに使用する<see cref="System.CodeDom.Compiler.CodeDomProvider"/>。</param>
		/// <returns>生成されたソースを含んでいる<see cref="string" />。</returns>
		public static string GetCode(IComponent component, CodeDomProvider codeDomProvider)
		{
			if (component == null) throw new ArgumentNullException("component");

			using (DesignSurface designSurface = new DesignSurface())
			{
				// The loader is kept in a local because GenerateCode is called on it directly
				// rather than through the surface.
				DefaultCodeDomDesignerLoader designerLoader = new DefaultCodeDomDesignerLoader();
				designSurface.BeginLoad(designerLoader);

				ComponentSerializationService service = designSurface.GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
				// The component is placed in the surface's container only while code is generated,
				// and is removed again before the surface is disposed, then returned to its
				// original container, if it had one.
				IContainer origContainer = component.Site != null ? component.Site.Container : null;
				// The name is captured now because adding the component to another container
				// changes its site.
				string origName = component.Site != null ? component.Site.Name : null;
				// Container.Add takes a component out of the container it is sited in, which is
				// why the original container and name were saved above.
				designSurface.ComponentContainer.Add(component);
				string retString;
				try
				{
					// GenerateCode flushes the loader, which serializes the root and the component
					// just added into the unit it then renders.
					retString = designerLoader.GenerateCode(codeDomProvider);
				}
				finally
				{
					// The finally block detaches the component and re-adds it under its old name
					// even when code generation throws.
					designSurface.ComponentContainer.Remove(component);
					if (origContainer != null)
					{
						origContainer.Add(component, origName);
					}
				}

				return retString;
			}
		}

		// Types

		/// <summary>
		/// <see cref="CodeDomDesignerLoader" />を使用したサンプルクラスです。
		/// </summary>
		private class DefaultCodeDomDesignerLoader : CodeDomDesignerLoader
		{
			// Fields
			private CodeCompileUnit _codeCompileUnit;
			/// <summary>
			/// Created on first use by the CodeDomProvider property.
			/// </summary>
			private CodeDomProvider _codeDomProvider;
			private ITypeResolutionService _typeResolutionService;

			// Properties

			/// <summary>
			/// シリアライズデータを処理する<see cref="System.CodeDom.Compiler.CodeDomProvider" />を取得します。
			/// </summary>
			/// <returns><see cref="System.CodeDom.Compiler.CodeDomProvider" />。</returns>
			protected override CodeDomProvider CodeDomProvider
			{
				get
				{
					if (_codeDomProvider == null)
					{
						// C# is the default language whenever no provider is passed to
						// GenerateCode.
						_codeDomProvider = new CSharpCodeProvider();
					}
					return _codeDomProvider;
				}
			}

			/// <summary>
			/// コンポーネントの型を解決できる<see cref="System.ComponentModel.Design.ITypeResolutionService" />を取得します。
			/// </summary>
			/// <returns><see cref="System.ComponentModel.Design.ITypeResolutionService" />。</returns>
			protected override ITypeResolutionService TypeResolutionService
			{
				get 
				{
					if (_typeResolutionService == null)
					{
						// Created lazily because LoaderHost is only usable once the loader has
						// been started by BeginLoad.
						_typeResolutionService = new DefaultTypeResolutionService(this.LoaderHost);
					}
					return _typeResolutionService;
				}
			}

			// Methods

			/// <summary>
			/// サンプルの<see cref="System.CodeDom.CodeCompileUnit" />を処理して返します。
			/// </summary>
			/// <returns>解析が済んでいる<see cref="System.CodeDom.CodeCompileUnit" />。</returns>
			protected override CodeCompileUnit Parse()
			{
				// A minimal unit: one class deriving from Form inside one namespace, which gives
				// the surface a Form root. These fixed names appear in the code that GetCode
				// returns.
				CodeTypeDeclaration type1 = new CodeTypeDeclaration("AutoGeneratedClass");
				type1.BaseTypes.Add(typeof(Form));

				CodeNamespace namespace1 = new CodeNamespace("GrapeCity.AutoGeneratedCode");
				namespace1.Types.Add(type1);

				CodeCompileUnit unit1 = new CodeCompileUnit();
				unit1.Namespaces.Add(namespace1);

				return unit1;
			}

			/// <summary>
			/// シリアライズキュー<see cref="System.CodeDom.CodeCompileUnit" />をコードにレンダリングして書き込みます。
			/// </summary>
			/// <param name="unit">各シリアライザからの出力をドキュメントオブジェクト モデル (DOM) で格納する <see cref="System.CodeDom.CodeCompileUnit" />。</param>
			protected override void Write(CodeCompileUnit unit)
			{
				// Nothing is written out; the unit is only stored for GenerateCode, and each later
				// flush replaces it.
				this._codeCompileUnit = unit;
			}

			/// <summary>
			/// シリアライズの結果として出力されるコードを生成して、<see cref="System.String"/>で返します。
			/// </summary>
			/// <returns><see cref="System.String"/>。</returns>
			public string GenerateCode()
			{
				return GenerateCode(null);
			}

			/// <summary>
			/// シリアライズの結果として出力されるコードを処理して、<see cref="System.String"/>で返します。
			/// </summary>
			/// <param name="codeDomProvider">使用する<see cref="System.CodeDom.Compiler.CodeDomProvider" />。</param>
			/// <returns><see cref="System.String"/>。</returns>
			public string GenerateCode(CodeDomProvider codeDomProvider)
			{
				this.Flush();

				if (_codeCompileUnit != null)
				{
					CodeGeneratorOptions options = new CodeGeneratorOptions();
					// "C" bracing puts each opening brace on its own line.
					options.BracingStyle = "C";
					using (StringWriter writer1 = new StringWriter())
					{
						if (codeDomProvider == null)
						{
							// The CodeDomProvider property, lazily a CSharpCodeProvider, is used
							// when the caller gave none; otherwise the caller's provider decides
							// the language.
							CodeDomProvider.GenerateCodeFromCompileUnit(_codeCompileUnit, writer1, options);
						}
						else
						{
							codeDomProvider.GenerateCodeFromCompileUnit(_codeCompileUnit, writer1, options);
						}
						return writer1.ToString();
					}
				}
				return string.Empty;
			}

		}

		/// <summary>
		/// <see cref="System.ComponentModel.Design.Serialization.DesignerLoader" />で使用するアセンブリを解決する<see cref="System.ComponentModel.Design.ITypeResolutionService" />のサンプルクラスです。
		/// </summary>
		private class DefaultTypeResolutionService : ITypeResolutionService
		{
			// Fields
			private IDesignerLoaderHost _designerLoaderHost;
			/// <summary>
			/// Results are cached by the exact name string, and only hits are stored, so a name
			/// that fails repeats the whole search on every call.
			/// </summary>
			private Dictionary<string, Type> _typeCachePool = new Dictionary<string, Type>();

			// Constructors

			/// <summary>
			/// <see cref="CodeDomSerializationHelper.DefaultTypeResolutionService" /> 型の新しいインスタンスを初期化します。
			/// <param name="designerLoaderHost">
			/// 使用する<see cref="System.ComponentModel.Design.Serialization.IDesignerLoaderHost" />。
			/// </param>
			/// </summary>
			public DefaultTypeResolutionService(IDesignerLoaderHost designerLoaderHost)
			{
				if (designerLoaderHost == null)
				{
					throw new ArgumentNullException("designerLoaderHost");
				}
				_designerLoaderHost = designerLoaderHost;
			}

			// Methods

			/// <summary>
			/// 指定したアセンブリと関連付けられている<see cref='System.Reflection.Assembly' /> オブジェクトを返します。
			/// </summary>
			public Assembly GetAssembly(AssemblyName name, bool throwOnError)
			{
				// The assembly-related members are not supported and throw on every call; only
				// type lookup is implemented.
				throw new NotSupportedException();
			}

			/// <summary>
			/// 指定したアセンブリと関連付けられている <see cref='System.Reflection.Assembly' /> オブジェクトを返します。
			/// </summary>
			public Assembly GetAssembly(AssemblyName name)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// 指定したアセンブリが含まれているパスを返します。
			/// </summary>
			public string GetPathOfAssembly(AssemblyName name)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// 指定したクラスの型を返し、(オプションで) ケース依存で大文字小文字を認識する検索を無視します。
			/// </summary>
			public Type GetType(string name, bool throwOnError, bool ignoreCase)
			{
				Type type = null;
				// The cache is checked first; a hit skips every assembly search below.
				if (_typeCachePool.TryGetValue(name, out type))
				{
					return type;
				}
				// This lookup does not throw. It resolves assembly-qualified names and types
				// already reachable without an explicit assembly.
				type = System.Type.GetType(name, false, ignoreCase);
				if (type != null)
				{
					_typeCachePool.Add(name, type);
					return type;
				}

				// Acts as a set of assemblies already tried. The stored FullName lets the
				// reference search below skip names without loading them.
				Dictionary<Assembly, string> assemblies = new Dictionary<Assembly, string>();

				// Try with the RootComponent assembly
				//
				if (_designerLoaderHost.RootComponent != null)
				{
					// The root component's assembly is searched first, since the types being
					// resolved most likely sit next to the root.
					Assembly assembly = _designerLoaderHost.RootComponent.GetType().Assembly;
					assemblies.Add(assembly, assembly.FullName);

					type = GetType(assembly, name, false, ignoreCase);
					if (type != null)
					{
						_typeCachePool.Add(name, type);
						return type;
					}
				}
				else
				{
					// Without a root yet, the Windows Forms assembly is searched instead.
					Assembly assembly = typeof(Form).Assembly;
					assemblies.Add(assembly, assembly.FullName);

					type = GetType(assembly, name, false, ignoreCase);
					if (type != null)
					{
						_typeCachePool.Add(name, type);
						return type;
					}
				}


				// Try in assemblies of components (rootComponent excluded) contained in LoaderHost
				//
				if (_designerLoaderHost.Container != null)
				{
					// Each component's assembly is searched at most once, because the set check
					// skips assemblies already tried.
					foreach (IComponent component in _designerLoaderHost.Container.Components)
					{
						Assembly assembly = component.GetType().Assembly;
						if (!assemblies.ContainsKey(assembly))
						{
							assemblies.Add(assembly, assembly.FullName);

							type = GetType(assembly, name, false, ignoreCase);
							if (type != null)
							{
								_typeCachePool.Add(name, type);
								return type;
							}
						}
					}
				}

				// Try in referenced assemblies of the current assemblies
				//
				List<Assembly> referencedAssemblies = new List<Assembly>(assemblies.Keys);
				// A copied list is iterated because new assemblies are added to the set inside the
				// loop. Only direct references of the assemblies gathered so far are searched.
				foreach (Assembly assembly in referencedAssemblies)
				{
					AssemblyName[] assemblyNames = assembly.GetReferencedAssemblies();
					foreach (AssemblyName assemblyName in assemblyNames)
					{
						// The FullName comparison avoids calling Assembly.Load for references
						// already tried.
						if (!assemblies.ContainsValue(assemblyName.FullName))
						{
							Assembly referencedAssembly = Assembly.Load(assemblyName);
							if (!assemblies.ContainsKey(referencedAssembly))
							{
								assemblies.Add(referencedAssembly, referencedAssembly.FullName);
								type = GetType(referencedAssembly, name, false, ignoreCase);
								if (type != null)
								{
									_typeCachePool.Add(name, type);
									return type;
								}
							}
						}
					}
				}

				// Try in the applicattion assemblies
				Assembly[] appAssemblies = AppDomain.CurrentDomain.GetAssemblies();
				// As a last resort, every assembly loaded in the current AppDomain that has not
				// yet been tried is searched.
				foreach (Assembly assembly in appAssemblies)
				{
					if (!assemblies.ContainsKey(assembly))
					{
						assemblies.Add(assembly, assembly.FullName);
						type = GetType(assembly, name, false, ignoreCase);
						if (type != null)
						{
							_typeCachePool.Add(name, type);
							return type;
						}
					}
				}

				// Only after all searches fail does throwOnError matter; otherwise the caller gets
				// null.
				if (throwOnError)
				{
					throw new ArgumentException("Error occurs.");
				}
				return null;
			}

			private Type GetType(Assembly assembly, string name, bool throwOnError, bool ignoreCase)
			{
				Type type = assembly.GetType(name, false, ignoreCase);
				if (type == null)
				{
					int index = name.IndexOf(",");
					if (index != -1)
					{
						string newName = name.Substring(0, index);
						type = assembly.GetType(newName, false, ignoreCase);
					}
				}
				if (type != null)
				{
					return type;
				}

				// Every caller in this class passes false here, so a miss returns null and the
				// search continues in the next assembly.
				if (throwOnError)
				{
					throw new ArgumentException("Error occurs.");
				}
				return null;
			}

			/// <summary>
			/// 指定したクラスの型を返します。
			/// </summary>
			public System.Type GetType(string name, bool throwOnError)
			{
				// Lookups through this overload are case-sensitive.
				return GetType(name, throwOnError, false);
			}

			/// <summary>
			/// 指定したクラスの型を返します。
			/// </summary>
			public Type GetType(string name)
			{
				// This overload throws ArgumentException when the type is found nowhere.
				return GetType(name, true);
			}

			/// <summary>
			/// 指定したアセンブリを参照します。
			/// </summary>
			public void ReferenceAssembly(AssemblyName name)
			{
				// Unsupported; the type search never relies on explicitly referenced assemblies.
				throw new NotSupportedException();
			}
		}

		/// <summary>
		/// <see cref="System.ComponentModel.TypeDescriptor" />の<see cref="System.ComponentModel.Design.ITypeDescriptorFilterService"/>を使用して、
		/// コンポーネントから<see cref="System.ComponentModel.InheritanceAttribute" />を削除するサンプルクラスです。
		/// </summary>
		/// <remarks>
		/// イベントとプロパティの情報には何もしません。
		/// </remarks>
		private class DefaultTypeDescriptorFilterService : ITypeDescriptorFilterService
		{
			// Singleton Fields
			private ITypeDescriptorFilterService _oldService;
			/// <summary>
			/// The component whose inheritance attribute is removed; when null, the attribute is
			/// removed from every component filtered.
			/// </summary>
			private IComponent _rootComponent;

			// Constructors

			/// <summary>
			/// <see cref="CodeDomSerializationHelper.DefaultTypeDescriptorFilterService" /> 型の新しいインスタンスを初期化します。
			/// </summary>
			/// <param name="oldService">変更前のサービス。</param>
			public DefaultTypeDescriptorFilterService(ITypeDescriptorFilterService oldService, IComponent rootComponent)
			{
				_oldService = oldService;
				_rootComponent = rootComponent;
			}

			// Methods

			/// <summary>
			/// 指定したコンポーネントから、必要ではないメタデータ属性を削除します。
			/// </summary>
			/// <param name="component">属性がフィルター処理される<see cref="System.ComponentModel.IComponent" />。</param>
			/// <param name="attributes">フィルターの対象ではない属性を格納している<see cref="System.Collections.IDictionary" />。</param>
			/// <returns>指定したコンポーネントが有効な場合は true。それ以外の場合は<see langword="false "/>。</returns>
			public bool FilterAttributes(IComponent component, IDictionary attributes)
			{
				// Without a wrapped service the result defaults to true.
				bool flag = true;

				if (_oldService != null)
				{
					// The wrapped filter runs first, so its changes are kept and its return value
					// is passed through unchanged.
					flag = _oldService.FilterAttributes(component, attributes);
				}
				// Only the root, which CloneComponent and SaveComponent set to the component they
				// serialize, loses the attribute; other components keep theirs. The dictionary is
				// keyed by attribute TypeId, so removing InheritanceAttribute.Default.TypeId drops
				// any InheritanceAttribute.
				if (attributes != null && (_rootComponent == null || object.ReferenceEquals(_rootComponent, component)))
				{
					// Remove inheritance since it does not do anything at runtime
					attributes.Remove(InheritanceAttribute.Default.TypeId);
				}
				return flag;
			}

			/// <summary>
			/// 指定したコンポーネントから、必要ではないイベントを削除します。
			/// </summary>
			/// <param name="component">属性がフィルター処理される<see cref="System.ComponentModel.IComponent" />。</param>
			/// <param name="events">フィルターの対象ではない属性を格納している<see cref="System.Collections.IDictionary" />。</param>
			/// <returns>指定したコンポーネントが有効な場合は true。それ以外の場合は<see langword="false "/>。</returns>
			public bool FilterEvents(IComponent component, IDictionary events)
			{
				// Events are left as they are; the wrapped filter decides when present.
				if (_oldService != null)
				{
					return _oldService.FilterEvents(component, events);
				}
				return true;
			}

			/// <summary>
			/// 指定したコンポーネントから、必要ではないプロパティを削除します。
			/// </summary>
			/// <param name="component">属性がフィルター処理される<see cref="System.ComponentModel.IComponent" />。</param>
			/// <param name="properties">フィルターの対象ではない属性を格納している<see cref="System.Collections.IDictionary" />。</param>
			/// <returns>指定したコンポーネントが有効な場合は true。それ以外の場合は<see langword="false "/>。</returns>
			public bool FilterProperties(IComponent component, IDictionary properties)
			{
				// Properties are passed through in the same way, with true when no filter is
				// wrapped.
				if (_oldService != null)
				{
					return _oldService.FilterProperties(component, properties);
				}
				return true;
			}
		}
	}
}
