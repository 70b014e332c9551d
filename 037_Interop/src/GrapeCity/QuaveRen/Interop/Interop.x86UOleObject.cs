/*
 * Writes an interop assembly, embedded as a resource, to the temp folder, loads it, and forwards
 * every UOleObject call by reflection to one handler object created from that assembly. The nested
 * InteropAssembly's static setup runs once, when UOleObject's static constructor first creates it,
 * and rewrites the temp file only if its bytes differ from the resource. Each UOleObject owns at
 * most one handler: CreateNewObject and CreateFromFile replace it, SetData creates it when
 * missing, and Dispose releases it. EditObject, Draw and the three properties need a handler
 * already, since with none CallMethod and GetProperty call GetType on null and throw
 * NullReferenceException.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;

namespace GrapeCity.QuaveRen.Interop
{
	public sealed class UOleObject : IDisposable
	{
		private class InteropAssembly
		{
			/// <summary>
			/// A fixed path, so a run reuses a file written earlier whenever its bytes still match
			/// the resource.
			/// </summary>
			private static readonly string TempFile;

			private static readonly Assembly _tempAssembly;

			static InteropAssembly()
			{
				TempFile = Path.Combine(Path.GetTempPath(), x86.Resources.InteropAssemblyName);
				byte[] content = x86.Resources.InteropAssembly;
				// Any exception in this constructor, from WriteAllBytes or LoadFrom, surfaces as
				// TypeInitializationException and leaves UOleObject unusable for the rest of the
				// AppDomain.
				if (!File.Exists(TempFile) || !HasContent(TempFile, content))
				{
					File.WriteAllBytes(TempFile, content);
				}
				if (_tempAssembly == null)
				{
					_tempAssembly = Assembly.LoadFrom(TempFile);
				}
			}

			/// <summary>
			/// Reads the whole file and compares the lengths first, then each byte. A 10-byte file
			/// against a 12-byte resource returns false at once, which triggers a rewrite.
			/// </summary>
			private static bool HasContent(string path, byte[] expected)
			{
				byte[] actual = File.ReadAllBytes(path);
				if (actual.Length != expected.Length)
				{
					return false;
				}
				for (int i = 0; i < actual.Length; i++)
				{
					if (actual[i] != expected[i])
					{
						return false;
					}
				}
				return true;
			}

			public object CreateInteropObject()
			{
				// Activator.CreateInstance(Type) needs a public parameterless constructor on that
				// type.
				return Activator.CreateInstance(_tempAssembly.GetType(AssemblyNames.UOleObjectClass));
			}

			public void DisposeInteropObject(object obj)
			{
				if (_tempAssembly == null)
				{
					return;
				}
				((IDisposable)obj).Dispose();
			}

			public object CallMethod(object obj, string methodName, object[] parms)
			{
				if (_tempAssembly == null)
				{
					throw new InvalidOperationException();
				}
				try
				{
					// Looks up a public method by name only. An overloaded name raises
					// AmbiguousMatchException, and an exception thrown inside the method arrives
					// wrapped in TargetInvocationException.
					MethodInfo method = obj.GetType().GetMethod(methodName);
					if (method != null)
					{
						return method.Invoke(obj, parms);
					}
				}
				catch (Exception)
				{
					throw;
				}
				// Reached when no public method has that name, so a misspelt name yields null
				// rather than an error.
				return null;
			}

			public object GetProperty(object obj, string propertyName)
			{
				if (_tempAssembly == null)
				{
					throw new InvalidOperationException();
				}
				try
				{
					PropertyInfo property = obj.GetType().GetProperty(propertyName);
					if (property != null)
					{
						return property.GetValue(obj, null);
					}
				}
				catch (Exception)
				{
					throw;
				}
				return null;
			}
		}

		/// <summary>
		/// Created in the static constructor, which forces InteropAssembly's static setup to finish
		/// before any UOleObject instance exists.
		/// </summary>
		private static readonly InteropAssembly AssemblyObj;

		private object _oleHandler;

		static UOleObject()
		{
			AssemblyObj = new InteropAssembly();
		}

		public UOleObject()
		{
		}

		/// <summary>
		/// Explicit implementation, so callers dispose through an IDisposable cast or a using
		/// block. A second call finds the handler null and returns.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		void IDisposable.Dispose()
		{
			if (_oleHandler == null)
			{
				return;
			}
			AssemblyObj.DisposeInteropObject(_oleHandler);
			_oleHandler = null;
		}

		/// <summary>
		/// Disposes any existing handler before creating a fresh one, so whatever the old handler
		/// held is dropped.
		/// </summary>
		private void CreateOleHandler()
		{
			if (_oleHandler != null)
			{
				AssemblyObj.DisposeInteropObject(_oleHandler);
				_oleHandler = null;
			}
			_oleHandler = AssemblyObj.CreateInteropObject();
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetData()
		{
			if (_oleHandler == null)
			{
				return null;
			}
			object result = null;
			try
			{
				result = AssemblyObj.CallMethod(_oleHandler, "GetData", new object[0]);
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetData(IntPtr parentWindowHandle, object data)
		{
			if (_oleHandler == null)
			{
				CreateOleHandler();
			}
			try
			{
				InteropAssembly assemblyObj = AssemblyObj;
				object oleHandler = _oleHandler;
				string methodName = "SetData";
				object[] parms = new object[2] { parentWindowHandle, data };
				assemblyObj.CallMethod(oleHandler, methodName, parms);
			}
			catch (Exception)
			{
				throw;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CreateNewObject(IntPtr parentWindowHandle, string className)
		{
			CreateOleHandler();
			bool result = false;
			try
			{
				InteropAssembly assemblyObj = AssemblyObj;
				object oleHandler = _oleHandler;
				string methodName = "CreateNewObject";
				object[] parms = new object[2] { IntPtr.Zero, className };
				// If the handler has no CreateNewObject method, CallMethod returns null, and
				// unboxing that to bool throws NullReferenceException.
				result = (bool)assemblyObj.CallMethod(oleHandler, methodName, parms);
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool CreateFromFile(IntPtr parentWindowHandle, string fileName)
		{
			CreateOleHandler();
			bool result = false;
			try
			{
				InteropAssembly assemblyObj = AssemblyObj;
				object oleHandler = _oleHandler;
				string methodName = "CreateFromFile";
				object[] parms = new object[2] { IntPtr.Zero, fileName };
				result = (bool)assemblyObj.CallMethod(oleHandler, methodName, parms);
			}
			catch (Exception)
			{
				throw;
			}
			return result;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void EditObject(IntPtr parentWindowHandle)
		{
			try
			{
				InteropAssembly assemblyObj = AssemblyObj;
				object oleHandler = _oleHandler;
				string methodName = "EditObject";
				object[] parms = new object[1] { parentWindowHandle };
				assemblyObj.CallMethod(oleHandler, methodName, parms);
			}
			catch (Exception)
			{
				throw;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public void Draw(IntPtr parentWindowHandle, int left, int top, int width, int height, int clipLeft, int clipTop, int clipW, int clipH)
		{
			try
			{
				InteropAssembly assemblyObj = AssemblyObj;
				object oleHandler = _oleHandler;
				string methodName = "Draw";
				// The arguments are boxed in this order and must match the handler's Draw
				// parameters by position and type for Invoke to accept them.
				object[] parms = new object[9] { parentWindowHandle, left, top, width, height, clipLeft, clipTop, clipW, clipH };
				assemblyObj.CallMethod(oleHandler, methodName, parms);
			}
			catch (Exception)
			{
				throw;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public string ProgIDResult
		{
			get
			{
				try
				{
					return (string)AssemblyObj.GetProperty(_oleHandler, "ProgIDResult");
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		[Browsable(false)]
		public float ContentWidth
		{
			get
			{
				try
				{
					// Unboxing needs the returned value to be exactly a boxed float. A boxed
					// double throws InvalidCastException, and null throws NullReferenceException.
					return (float)AssemblyObj.GetProperty(_oleHandler, "ContentWidth");
				}
				catch (Exception)
				{
					throw;
				}
			}
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public float ContentHeight
		{
			get
			{
				try
				{
					return (float)AssemblyObj.GetProperty(_oleHandler, "ContentHeight");
				}
				catch (Exception)
				{
					throw;
				}
			}
		}
	}
}
