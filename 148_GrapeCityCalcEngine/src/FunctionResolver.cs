using System;
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.CalcEngine
{
    /// <summary>
    /// Represents a class which is able to find and instantiate functions.
    /// </summary>
    public class FunctionResolver : IFunctionResolver
    {
        #region fields

        Dictionary<string, Function> _functions;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="FunctionResolver"/> class.
        /// </summary>
        public FunctionResolver()
        {
            // Names are compared ordinal and case-insensitive, so "SUM" and "sum" share one entry
            // and a later add under either spelling replaces the earlier one.
            this._functions = new Dictionary<string, Function>(StringComparer.OrdinalIgnoreCase);
        }

        internal void CopyTo(FunctionResolver toFunctionResolver)
        {
            // Only names missing from the target are copied, so functions the target already holds
            // win over this registry's.
            foreach (var item in this._functions.Values)
            {
                if (((IFunctionResolver)toFunctionResolver).Resolve(item.Name) is null)
                {
                    // A clone is added instead of the item itself because AddFunction rejects a
                    // function that is already attached. A null clone is skipped.
                    var dup = item.Clone();
                    if (dup != null)
                        toFunctionResolver.AddFunction(dup);
                }
            }
        }
        #endregion

        #region methods

        #region IFunctionResolver Members

        Function IFunctionResolver.Resolve(string name)
        {
            return Resolve(name);
        }

        /// <summary>
        /// Resolves the specified function name to a <see cref="Function"/>.
        /// </summary>
        /// <param name="name">The name of the function.</param>
        /// <returns>The resolved function.</returns>
        protected Function Resolve(string name)
        {
            Function function;
            // A null name makes the dictionary lookup throw rather than return null.
            if (this._functions.TryGetValue(name, out function))
                return function;
            return null;
        }

        Function[] IFunctionResolver.Find(string prefix)
        {
            return Find(prefix);
        }

        /// <summary>
        /// Finds all the functions whose name matches the specified prefix.
        /// </summary>
        /// <param name="prefix">The prefix to match the function name with.</param>
        /// <returns>All the functions that match the given prefix.</returns>
        protected Function[] Find(string prefix)
        {
            var list = new DynamicArray<Function>(0);
            // Results follow the dictionary's enumeration order, not alphabetical order.
            foreach (KeyValuePair<string, Function> de in this._functions)
            {
                if (MatchIntelliSense(de.Key, prefix))
                    list.Add((Function)de.Value);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Checks if the <paramref name="text" /> parameter matches the specified <paramref name="prefix">prefix</paramref>.
        /// </summary>
        /// <param name="text">The text to search upon.</param>
        /// <param name="prefix">The prefix to match the text with.</param>
        /// <returns><c>true</c> indicates that a match was found, otherwise <c>false</c>.</returns>
        protected bool MatchIntelliSense(string text, string prefix)
        {
            return Utils.MatchIntelliSense(text, prefix);
        }

        #endregion

        /// <summary>
        /// Adds a function to the resolver's function cache.
        /// </summary>
        /// <param name="function">The function to add.</param>
        public void AddFunction(Function function)
        {
            // An attached function is rejected, so one instance can be registered in only one
            // resolver at a time. Removing it first clears the flag.
            if (function == null || function.IsAttached)
                throw new ArgumentNullException("function");
            function.IsAttached = true;
            // The indexer overwrites an existing entry with the same name instead of throwing.
            this._functions[function.Name] = function;
        }

        private static readonly Dictionary<System.Reflection.Assembly, Type[]> _autoLoadTypes = new Dictionary<System.Reflection.Assembly, Type[]>();

        /// <summary>
        /// Adds a new instance of every function marked [AutoLoad(true)] in the loaded assemblies that
        /// use the formula engine (030's visual functions); false when there is none.
        /// </summary>
        internal bool AddAutoLoadFunctions()
        {
            string engine = typeof(Function).Assembly.GetName().Name;
            bool added = false;
            lock (_autoLoadTypes)
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (!_autoLoadTypes.TryGetValue(assembly, out Type[] types))
                    {
                        types = Type.EmptyTypes;
                        if (!assembly.IsDynamic && Array.Exists(assembly.GetReferencedAssemblies(), name => name.Name == engine))
                        {
                            // the types a runtime cannot load are left out (Mono cannot lay out some Windows Forms types)
                            try { types = assembly.GetTypes(); }
                            catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types; }
                            types = Array.FindAll(types, type => type != null
                                && (Attribute.GetCustomAttribute(type, typeof(GrapeCity.Core.AutoLoadAttribute)) as GrapeCity.Core.AutoLoadAttribute)?.Enabled == true
                                && !type.IsAbstract && typeof(Function).IsAssignableFrom(type) && type.GetConstructor(Type.EmptyTypes) != null);
                        }
                        _autoLoadTypes.Add(assembly, types);
                    }
                    foreach (Type type in types)
                    {
                        AddFunction((Function)Activator.CreateInstance(type));
                        added = true;
                    }
                }
            return added;
        }

        /// <summary>
        /// Marks a function as being attached.
        /// </summary>
        /// <param name="function">The function to mark.</param>
        /// <remarks>
        /// This method is primarily used to mark functions that are used internally by some parsing components,
        /// so they don't show up in Intellisense.
        /// </remarks>
        public static void MarkAttached(Function function)
        {
            function.IsAttached = true;
        }

        /// <summary>
        /// Removes a function from the resolver's function cache.
        /// </summary>
        /// <param name="name">The name of the function.</param>
        public void RemoveFunction(string name)
        {
            Function function;
            if (this._functions.TryGetValue(name, out function))
            {
                // The flag is cleared so the same instance can be added to a resolver again.
                function.IsAttached = false;
                this._functions.Remove(name);
            }
        }

        /// <summary>
        /// Clears all functions from the resolver's function cache.
        /// </summary>
        public void ClearFunctions()
        {
            // Every flag is cleared before the entries are dropped. After Clear the instances can
            // no longer be reached from here.
            foreach (Function function in this._functions.Values)
                function.IsAttached = false;
            this._functions.Clear();
        }

        /// <summary>
        /// Returns the function with the specified name from the resolver's function cache.
        /// </summary>
        /// <param name="name">The name of the function.</param>
        /// <returns>The function with the specified name, or null if not found.</returns>
        public Function GetFunction(string name)
        {
            Function function;
            if (this._functions.TryGetValue(name, out function))
                return function;
            return null;
        }

        /// <summary>
        /// Returns an enumerator that enumerates through the resolver's function cache.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> instance.</returns>
        public IEnumerator<Function> GetFunctionEnumerator()
        {
            // The value collection's struct enumerator implements IEnumerator<Function>, so this
            // cast boxes it and always succeeds.
            return (IEnumerator<Function>)this._functions.Values.GetEnumerator();
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the number of functions in the resolver's function cache.
        /// </summary>
        public int Count
        {
            get { return this._functions.Count; }
        }

        #endregion
    }
}
