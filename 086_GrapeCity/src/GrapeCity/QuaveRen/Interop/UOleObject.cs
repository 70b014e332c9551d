/*
 * Wraps an object whose type comes from an assembly shipped as an embedded resource. On first use
 * the bytes are written to the temp folder, verified and loaded, and each method and property
 * below then forwards to the same-named member of that object through reflection. The loader is a
 * nested class built once in the static constructor and shared by all instances, while each
 * wrapper owns at most one inner object. SetData, CreateNewObject and CreateFromFile create that
 * object, and the last two replace and dispose any earlier one. GetData returns null before one
 * exists, whereas EditObject, Draw and the properties expect it to exist already.
 */
namespace GrapeCity.QuaveRen.Interop
{
    using System;
    using System.ComponentModel;
    using System.IO;
    using System.Reflection;
    using global::GrapeCity.QuaveRen.Interop.x64;

    public sealed class UOleObject : IDisposable
    {
        /// <summary>
        /// Shared by every instance. Building it runs InteropAssembly's static constructor, which
        /// extracts and loads the embedded assembly, so a failure there surfaces as a
        /// TypeInitializationException the first time UOleObject is used.
        /// </summary>
        private static readonly InteropAssembly AssemblyObj;

        /// <summary>
        /// Instance of the loaded type, held as object because that type is only known at run time.
        /// It is null until SetData, CreateNewObject or CreateFromFile runs, and null again after
        /// Dispose.
        /// </summary>
        private object _oleHandler;

        static UOleObject()
        {
            AssemblyObj = new InteropAssembly();
        }

        public UOleObject()
        {
        }

        /// <summary>
        /// Implemented explicitly, so callers reach it through IDisposable or a using block. A
        /// second call finds the field null and returns without touching the inner object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        void IDisposable.Dispose()
        {
            if (this._oleHandler == null)
            {
                return;
            }
            AssemblyObj.DisposeInteropObject(this._oleHandler);
            this._oleHandler = null;
        }

        /// <summary>
        /// Replaces any current inner object with a fresh one, disposing the old one first so it is
        /// not dropped while still holding resources.
        /// </summary>
        private void CreateOleHandler()
        {
            if (this._oleHandler != null)
            {
                AssemblyObj.DisposeInteropObject(this._oleHandler);
                // The field is cleared before creation, so if CreateInteropObject throws, the
                // field is left null rather than pointing at an object that was already disposed.
                this._oleHandler = null;
            }
            this._oleHandler = AssemblyObj.CreateInteropObject();
        }

        /// <summary>
        /// Returns null when no inner object exists. It also returns null when the loaded type has
        /// no public GetData method, because CallMethod returns null for a missing method.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object GetData()
        {
            if (this._oleHandler == null)
            {
                return null;
            }

            object result = null;
            try
            {
                result = AssemblyObj.CallMethod(this._oleHandler, "GetData", new object[0]);
            }
            catch (Exception ex)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Creates the inner object on demand but keeps an existing one, unlike the two create
        /// methods, so repeated calls act on the same object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetData(IntPtr parentWindowHandle, object data)
        {
            if (this._oleHandler == null)
            {
                this.CreateOleHandler();
            }
            try
            {
                AssemblyObj.CallMethod(this._oleHandler, "SetData", new object[] { parentWindowHandle, data });
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Discards any current inner object and starts a new one before the call. If the loaded
        /// type lacks this method, CallMethod returns null and unboxing that null to bool throws
        /// NullReferenceException.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CreateNewObject(IntPtr parentWindowHandle, string className)
        {
            this.CreateOleHandler();
            bool result;
            try
            {
                result = (bool)AssemblyObj.CallMethod(this._oleHandler, "CreateNewObject", new object[]
                                                                                               {
                                                                                                   IntPtr.Zero, 
                                                                                                   className
                                                                                               });
            }
            catch (Exception ex)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Follows the same replace-then-call sequence as CreateNewObject. The file name is passed
        /// to the inner object as given and is not checked here.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool CreateFromFile(IntPtr parentWindowHandle, string fileName)
        {
            this.CreateOleHandler();
            bool result;
            try
            {
                result = (bool)AssemblyObj.CallMethod(this._oleHandler, "CreateFromFile", new object[]
                                                                                               {
                                                                                                   IntPtr.Zero, 
                                                                                                   fileName
                                                                                               });
            }
            catch (Exception ex)
            {
                throw;
            }
            return result;
        }

        /// <summary>
        /// Does not create the inner object. If called before one exists, CallMethod calls GetType
        /// on null and a NullReferenceException follows.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void EditObject(IntPtr parentWindowHandle)
        {
            try
            {
                AssemblyObj.CallMethod(this._oleHandler, "EditObject", new object[]
                                                                           {
                                                                               parentWindowHandle
                                                                           });
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// The arguments are boxed in this exact order and bound by position to the inner Draw
        /// method. Its parameter list must therefore match in count and type: a handle, then four
        /// ints, then four more ints.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Draw(IntPtr parentWindowHandle, int left, int top, int width, int height, int clipLeft, int clipTop, int clipW, int clipH)
        {
            try
            {
                AssemblyObj.CallMethod(this._oleHandler, "Draw", new object[]
                                                                     {
                                                                         parentWindowHandle, 
                                                                         left, 
                                                                         top, 
                                                                         width, 
                                                                         height, 
                                                                         clipLeft, 
                                                                         clipTop, 
                                                                         clipW, 
                                                                         clipH
                                                                     });
            }
            catch (Exception ex)
            {
                throw;
            }
        }

        /// <summary>
        /// Read through reflection on every access. A missing property yields null, which the
        /// string cast passes through unchanged.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public string ProgIDResult
        {
            get
            {
                string result;
                try
                {
                    result = (string)AssemblyObj.GetProperty(this._oleHandler, "ProgIDResult");
                }
                catch (Exception ex)
                {
                    throw;
                }
                return result;
            }
        }

        /// <summary>
        /// The value is unboxed as float, so the inner property must return exactly a float. A
        /// boxed double, or a null from a missing property, makes the cast throw.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public float ContentWidth
        {
            get
            {
                float result;
                try
                {
                    result = (float)AssemblyObj.GetProperty(this._oleHandler, "ContentWidth");
                }
                catch (Exception ex)
                {
                    throw;
                }
                return result;
            }
        }

        /// <summary>
        /// Follows the same float unboxing rule as ContentWidth.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        public float ContentHeight
        {
            get
            {
                float result;
                try
                {
                    result = (float)AssemblyObj.GetProperty(this._oleHandler, "ContentHeight");
                }
                catch (Exception ex)
                {
                    throw;
                }
                return result;
            }
        }

        /// <summary>
        /// Keeps the extracted file path and the loaded assembly in static fields, so extraction
        /// runs once per application domain however many instances exist. The instance methods are
        /// reflection helpers over objects of the loaded type.
        /// </summary>
        private class InteropAssembly
        {
            /// <summary>
            /// Path inside the shared system temp folder, with the file name taken from a resource
            /// string. Other processes can see this folder, which is why the file's content is
            /// compared before loading.
            /// </summary>
            private static readonly string TempFile;

            private static readonly Assembly _tempAssembly;

            static InteropAssembly()
            {
                TempFile = Path.Combine(Path.GetTempPath(), Resources.InteropAssemblyName);
                byte[] content = Resources.InteropAssembly;
                // An existing file is rewritten only when its bytes differ, so a matching file
                // that another process already holds open is left alone.
                bool upToDate = false;
                if (File.Exists(TempFile))
                {
                    using (FileStream existing = File.OpenRead(TempFile))
                    {
                        upToDate = HasContent(existing, content);
                    }
                }
                if (!upToDate)
                {
                    File.WriteAllBytes(TempFile, content);
                }
                if (_tempAssembly == null)
                {
                    // The file is reopened with FileShare.Read, which keeps other writers out
                    // while this stream is open, and compared again. The bytes checked are
                    // therefore the bytes on disk at the moment LoadFrom runs, and a mismatch
                    // throws InvalidOperationException.
                    using (FileStream stream = new FileStream(TempFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        if (!HasContent(stream, content))
                        {
                            throw new InvalidOperationException();
                        }
                        // LoadFrom runs while the verifying stream is still open. The shared-read
                        // mode on that stream allows this second reader.
                        _tempAssembly = Assembly.LoadFrom(TempFile);
                    }
                }
            }

            /// <summary>
            /// Compares a stream with an expected byte array. Unequal lengths return false at once,
            /// for example 4 expected bytes against a 5-byte file. Otherwise the stream is read
            /// from its current position until the buffer is full or the stream ends, then compared
            /// byte by byte.
            /// </summary>
            private static bool HasContent(Stream stream, byte[] content)
            {
                if (stream.Length != content.Length)
                {
                    return false;
                }
                byte[] buffer = new byte[content.Length];
                int read = 0;
                int count;
                // Read may return fewer bytes than requested, so the loop moves the offset forward
                // until the buffer is full or Read returns 0.
                while (read < buffer.Length && (count = stream.Read(buffer, read, buffer.Length - read)) > 0)
                {
                    read += count;
                }
                // A short read, such as 3 of 4 bytes before the stream ends, counts as a mismatch.
                if (read != buffer.Length)
                {
                    return false;
                }
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (buffer[i] != content[i])
                    {
                        return false;
                    }
                }
                return true;
            }

            public InteropAssembly()
            {
            }
            
            /// <summary>
            /// Creates the inner object from its full type name. If that type is missing, GetType
            /// returns null and Activator.CreateInstance then throws ArgumentNullException.
            /// </summary>
            public object CreateInteropObject()
            {
                return Activator.CreateInstance(_tempAssembly.GetType("GrapeCity.QuaveRen.Interop.UOleObject"));
            }

            /// <summary>
            /// Casts to IDisposable, so the loaded type must implement it or an
            /// InvalidCastException follows.
            /// </summary>
            public void DisposeInteropObject(object obj)
            {
                if (_tempAssembly == null)
                {
                    return;
                }
                ((IDisposable) obj).Dispose();
            }

            /// <summary>
            /// Looks up a public method by name only, without argument types, so an overloaded name
            /// makes GetMethod throw AmbiguousMatchException. A missing method returns null instead
            /// of throwing. An exception thrown inside the invoked method arrives wrapped in
            /// TargetInvocationException.
            /// </summary>
            public object CallMethod(object obj, string methodName, object[] parms)
            {
                if (_tempAssembly == null)
                {
                    throw new InvalidOperationException();
                }
                try
                {
                    MethodInfo method = obj.GetType().GetMethod(methodName);
                    if (method != null)
                    {
                        return method.Invoke(obj, parms);
                    }
                }
                catch (Exception ex)
                {
                    throw;
                }
                return null;
            }

            /// <summary>
            /// Uses the same lookup pattern as CallMethod, but for a public property. A missing
            /// property gives null, and an exception thrown by its getter arrives wrapped in
            /// TargetInvocationException.
            /// </summary>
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
                catch (Exception ex)
                {
                    throw;
                }
                return null;
            }
        }
    }
}
