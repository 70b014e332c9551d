using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen.Design.ArDesigner.ReportDesigner
{
	/// <summary>
	/// Provides Xml serialization for report designers
	/// </summary>
	internal sealed class XmlComponentSerializationService : ComponentSerializationService
	{
		#region Fields (1)

		/// <summary>
		/// Every store from this service wraps a store from this inner CodeDom service.
		/// </summary>
		private CodeDomComponentSerializationService _provider;

		#endregion Fields 

		#region Constructors (1)

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlComponentSerializationService"/> class.
		/// </summary>
		/// <param name="provider">The report services provider.</param>
		public XmlComponentSerializationService(IServiceProvider provider)
		{
			_provider = new CodeDomComponentSerializationService(provider);
		}

		#endregion Constructors 

		#region Methods (12)

		/// <summary>
		/// Creates a serialization store.
		/// </summary>
		/// <returns>A serialization store.</returns>
		public override SerializationStore CreateStore()
		{
			// Each store is wrapped so that later calls can recognise it as one from this service.
			return SafeInvoke(() =>
			{
				SerializationStore store = _provider.CreateStore();
				return new XmlSerializationStore(store);
			});
		}

		/// <summary>
		/// Deserializes a stream into a serialization store.
		/// </summary>
		/// <param name="stream">The stream to load.</param>
		/// <returns>A serialization store represented by the stream.</returns>
		public override SerializationStore LoadStore(Stream stream)
		{
			return SafeInvoke(() =>
			{
				SerializationStore store = _provider.LoadStore(stream);
				return new XmlSerializationStore(store);
			});
		}

		/// <summary>
		/// Serializes the given object and stores it in the given store.
		/// </summary>
		/// <param name="store">The store to serialize to.</param>
		/// <param name="value">The value to serialize.</param>
		public override void Serialize(SerializationStore store, object value)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			// A store that is not wrapped by this service is ignored silently. The Deserialize
			// overloads return an empty collection in that case.
			if (xmlStore == null)
			{
				return;
			}
			SafeInvoke(() => _provider.Serialize(xmlStore.Store, value));
		}

		/// <summary>
		/// Serializes the given object and stores it in the given store without sited
		/// components converted to references.
		/// </summary>
		/// <param name="store">The store to serialize to.</param>
		/// <param name="value">The value to serialize.</param>
		public override void SerializeAbsolute(SerializationStore store, object value)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			if (xmlStore == null)
			{
				return;
			}
			SafeInvoke(() => _provider.SerializeAbsolute(xmlStore.Store, value));
		}

		/// <summary>
		/// Serializes the given member on the given object.
		/// </summary>
		/// <param name="store">The store to serialize to.</param>
		/// <param name="owningObject">The owning object of the value to serialize.</param>
		/// <param name="member">The member whose value we should serialize.</param>
		public override void SerializeMember(SerializationStore store, object owningObject, MemberDescriptor member)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			if (xmlStore == null)
			{
				return;
			}
			SafeInvoke(() => _provider.SerializeMember(xmlStore.Store, owningObject, member));
		}

		/// <summary>
		/// Serializes the given member on the given object without sited components converted to references.
		/// </summary>
		/// <param name="store">The store to serialize to.</param>
		/// <param name="owningObject">The owning object of the value to serialize.</param>
		/// <param name="member">The member whose value we should serialize.</param>
		public override void SerializeMemberAbsolute(SerializationStore store, object owningObject, MemberDescriptor member)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			if (xmlStore == null)
			{
				return;
			}
			SafeInvoke(() => _provider.SerializeMemberAbsolute(xmlStore.Store, owningObject, member));
		}

		/// <summary>
		/// Deserializes the given store, returning a collection of objects that have been created.
		/// </summary>
		/// <param name="store">The store to deserialize.</param>
		/// <returns>A collection of objects that were created as part of the deserialization.</returns>
		public override ICollection Deserialize(SerializationStore store)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			if (xmlStore == null)
			{
				return new object[0];
			}
			return SafeInvoke(() => _provider.Deserialize(xmlStore.Store));
		}

		/// <summary>
		/// Deserializes the given serialization store into the components they were serialized from.
		/// </summary>
		/// <param name="store">The store to deserialize from.</param>
		/// <param name="container">The container to which the newly created components are added.</param>
		/// <returns>
		/// A collection of objects that were created as part of the deserialization.
		/// This is the same collection that is returned from <see cref="M:System.ComponentModel.Design.Serialization.ComponentSerializationService.Deserialize(System.ComponentModel.Design.Serialization.SerializationStore)"/>.
		/// </returns>
		public override ICollection Deserialize(SerializationStore store, IContainer container)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			if (xmlStore == null)
			{
				return new object[0];
			}
			return SafeInvoke(() => _provider.Deserialize(xmlStore.Store, container));
		}

		/// <summary>
		/// Deserializes the given store, applying the changes it describes to the provided objects.
		/// </summary>
		/// <param name="store">The store that contains the objects to be deserialized.</param>
		/// <param name="container">The container from which to look up components, or that to which deserialized components may be added.</param>
		/// <param name="validateRecycledTypes">
		/// Set this to <see langword="false"/> to ignore exceptions that may result from type inconsistencies between
		/// the target component and the component being deserialized into it. Normally, this parameter should be <see langword="false"/>
		/// because deserializing the wrong data into a new component will cause a component error. If the component is being
		/// recycled, however, this parameter may help to avoid spurious errors from being reported.
		/// </param>
		/// <param name="applyDefaults">
		/// Set this to true to enable default values to be applied to properties that cannot be found in the store.
		/// Doing this has slightly different behaviors for non-primitive vs primitive properties. For non-primitive
		/// properties (like lists, or collections), this operation will throw an exception if the member cannot be
		/// found in the store, but its default value cannot be reset. For example, all collections in the framework
		/// only have "get" accessors. If a new installed version of a component no longer has an "AddXXX", "RemoveXXX",
		/// or "ClearXXX" method on a collection property, this will throw an exception. If it simply has a new property
		/// that wasn't in a previous version, it will work ok. For primitive properties, this avoids problems with
		/// frozen properties not being reset. Any primitive property not in the store is checked with ShouldSerializeXXX.
		/// If that method doesn't exist, or returns false, the property is set back to its default value.
		/// </param>
		public override void DeserializeTo(SerializationStore store, IContainer container, bool validateRecycledTypes, bool applyDefaults)
		{
			XmlSerializationStore xmlStore = store as XmlSerializationStore;
			if (xmlStore == null)
			{
				return;
			}
			SafeInvoke(() => _provider.DeserializeTo(xmlStore.Store, container, validateRecycledTypes, applyDefaults));
		}

		/// <summary>
		/// The resolve handler is attached only while the call runs and is always removed in
		/// finally, even when the call throws.
		/// </summary>
		private static void SafeInvoke(Action action)
		{
			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
			try
			{
				action();
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
			}
		}

		private static T SafeInvoke<T>(Func<T> action)
		{
			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
			try
			{
				return action();
			}
			finally
			{
				AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;
			}
		}

		// This method is used to resolve assembly within executing domain.
		// CLR uses only ApplicationBase for resolving shortNamed assemblies
		// for subdomain located outside ApplicationBase, so nothing about 
		// LoadFile_xxx or custom privatePath in app.config will work unless
		// you point ApplicationBase to folder with root domain. Since, it's 
		// not always possible, we're going to resolve referenced assemblies
		// by ourselves.
		private static Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			string name;
			// Only the simple name is compared, so version, culture and key are ignored. The first
			// loaded assembly with that name is returned; otherwise the result is null and normal
			// failure follows.
			name = args.Name.Split(',')[0];
			foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (name == assembly.FullName.Split(',')[0])
				{
					return assembly;
				}
			}
			return null;
		}
		#endregion Methods 

		#region Nested Classes (1)

		/// <summary>
		/// Marked serializable because the store may be serialized together with its wrapped store.
		/// </summary>
		[Serializable]
		private sealed class XmlSerializationStore : SerializationStore
		{
			#region Constructors (1)

			/// <summary>
			/// Initializes a new instance of the <see cref="XmlSerializationStore"/> class.
			/// </summary>
			/// <param name="store">The serialization store.</param>
			internal XmlSerializationStore(SerializationStore store)
			{
				Store = store;
			}

			#endregion Constructors 

			#region Fields (1)

			/// <summary>
			/// Serialization store instance.
			/// </summary>
			public readonly SerializationStore Store;

			#endregion Fields 

			#region Methods (2)

			/// <summary>
			/// Releases all resources used by the <see cref="SerializationStore"/>.
			/// </summary>
			public override void Close()
			{
				// Close and Save also run inside the resolver scope, because they may load types.
				XmlComponentSerializationService.SafeInvoke(() => Store.Close());
			}

			/// <summary>
			/// Saves the entire store to the given stream.
			/// </summary>
			/// <param name="stream">The stream that receives the stored data.</param>
			public override void Save(Stream stream)
			{
				XmlComponentSerializationService.SafeInvoke(() => Store.Save(stream));
			}

			#endregion Methods 

			#region Properties (1)

			/// <summary>
			/// Gets a collection of serialization errors that occurred during store creation.
			/// </summary>
			/// <returns>A collection of objects.
			/// </returns>
			public override ICollection Errors
			{
				get
				{
					return Store.Errors;
				}
			}

			#endregion Properties 
		}
		#endregion Nested Classes 
	}
}
