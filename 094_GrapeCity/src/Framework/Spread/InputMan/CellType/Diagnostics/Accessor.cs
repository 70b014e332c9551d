/*
 * Reads, writes and calls members of an object or a type by name through reflection, reaching
 * non-public members as readily as public ones. The instance methods look up members on the
 * runtime type of the wrapped object, and that object may itself be another Accessor, which the
 * Instance property unwraps. The static generic methods look up members on T and pass null as the
 * target. Each lookup tries non-public candidates before public ones. A member that is not found
 * gives null from getters, invokers and Create, and no action from setters and event methods.
 */
using System;
using System.Reflection;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Diagnostics
{
    // This class provides an easy ability to access private fields of any objects
    internal class Accessor
    {
        /// <summary>
        /// Holds whatever was passed in, possibly another Accessor; read it through Instance to get
        /// the object at the end of the chain.
        /// </summary>
        private object _instance;

        public Accessor(object instace)
        {
            this.Instance = instace;
        }

        // The instance could be another Accessor, and it could be circular reference.
        public object Instance
        {
            // Follows a chain of wrapped Accessors down to the first object that is not an
            // Accessor, and throws if the chain leads back to this accessor. Example: A wraps B
            // and B wraps a string, so A.Instance yields the string.
            get
            {
                object instance = _instance;
                while (instance is Accessor)
                {
                    if (instance == this)
                    {
                        throw new Exception("Circular reference!");
                    }
                    instance = (instance as Accessor)._instance;
                }
                return instance;
            }
            set
            {
                // Only direct self-wrapping is refused here; chains that come back to this
                // accessor are caught when Instance is read.
                if (this == value)
                {
                    throw new ArgumentException("Accessor's instace should not be itself!");
                }
                _instance = value;
            }
        }

        #region Instance

        /// <summary>
        /// Looks up the name in the order non-public property, non-public field, public field,
        /// public property, and returns the value of the first match. Properties that cannot be
        /// read are skipped. A null result can mean either a member holding null or no member of
        /// that name at all.
        /// </summary>
        public object Get(string name)
        {
            //Get property...

            //Try non-public property...
            PropertyInfo privProp = Instance.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (privProp != null && privProp.CanRead) { return privProp.GetValue(Instance, new object[] { }); }

            //Try non-public field
            FieldInfo privField = Instance.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (privField != null) { return privField.GetValue(Instance); }

            //Try public field...
            FieldInfo pubField = Instance.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (pubField != null) { return pubField.GetValue(Instance); }

            //Try public property...
            PropertyInfo pubProp = Instance.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (pubProp != null && pubProp.CanRead) { return pubProp.GetValue(Instance, new object[] { }); }
            // Reached when no readable member of that name exists.
            return null;
        }

        /// <summary>
        /// Uses the same lookup order as Get and writes to the first writable match. When nothing
        /// matches, the call does nothing, so a misspelled name is not reported.
        /// </summary>
        public void Set(string name, object value)
        {
            //Set corresponding member...

            //Try non-public property...
            PropertyInfo privProp = Instance.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (privProp != null && privProp.CanWrite) { privProp.SetValue(Instance, value, new object[] { }); return; }

            //Try non-public field
            FieldInfo privField = Instance.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (privField != null) { privField.SetValue(Instance, value); return; }

            //Try public field...
            FieldInfo pubField = Instance.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public);
            if (pubField != null) { pubField.SetValue(Instance, value); return; }

            //Try public property...
            PropertyInfo pubProp = Instance.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public);
            if (pubProp != null && pubProp.CanWrite) { pubProp.SetValue(Instance, value, new object[] { }); return; }
        }

        /// <summary>
        /// Reaches an indexer named Item, using the runtime types of the indices as its signature,
        /// so a null index makes GetType throw. Example: accessor[3, "a"] looks for Item(Int32,
        /// String).
        /// </summary>
        public object this[params object[] indices]
        {
            get
            {
                Type[] types = new Type[indices.Length];
                for (int i = 0; i < indices.Length; i++)
                    types[i] = indices[i].GetType();
                // This overload finds public indexers only.
                PropertyInfo pp = Instance.GetType().GetProperty("Item", types);
                if (pp != null) return pp.GetValue(Instance, indices);
                // A non-public indexer is looked up with an exact return type, so each non-public
                // Item property supplies its own PropertyType and the lookup is retried with the
                // same index types.
                PropertyInfo[] pps = Instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic);
                for (int i = 0; i < pps.Length; i++)
                {
                    if (pps[i].Name == "Item")
                    {
                        pp = Instance.GetType().GetProperty("Item", BindingFlags.Instance | BindingFlags.NonPublic,
                            null, pps[i].PropertyType, types, null);
                        if (pp != null) return pp.GetValue(Instance, indices);
                    }
                }
                // No indexer matched the index types.
                return null;
            }
            set
            {
                // Resolves the indexer the same way as the getter; if none matches, the value is
                // dropped without notice.
                Type[] types = new Type[indices.Length];
                for (int i = 0; i < indices.Length; i++)
                    types[i] = indices[i].GetType();
                PropertyInfo pp = Instance.GetType().GetProperty("Item", types);
                if (pp != null) { pp.SetValue(Instance, value, indices); return; }
                PropertyInfo[] pps = Instance.GetType().GetProperties(BindingFlags.Instance | BindingFlags.NonPublic);
                for (int i = 0; i < pps.Length; i++)
                {
                    if (pps[i].Name == "Item")
                    {
                        pp = Instance.GetType().GetProperty("Item", BindingFlags.Instance | BindingFlags.NonPublic,
                            null, pps[i].PropertyType, types, null);
                        if (pp != null) { pp.SetValue(Instance, value, indices); return; }
                    }
                }
            }
        }

        /// <summary>
        /// Picks an instance method by name and by the runtime types of the parameters, non-public
        /// before public. Null arguments make GetType throw. The result is null both when no method
        /// matches and when the method returns null or nothing.
        /// </summary>
        public object Invoke(string name, params object[] parameters)
        {
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                types[i] = parameters[i].GetType();

            // Try non-public first
            MethodInfo privMethod = Instance.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance,
                null, types, null);
            if (privMethod != null) return privMethod.Invoke(Instance, parameters);

            // Try public second
            MethodInfo pubMethod = Instance.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.Instance,
                null, types, null);
            if (pubMethod != null) return pubMethod.Invoke(Instance, parameters);
            return null;
        }

        /// <summary>
        /// Subscribes the handler to the named instance event, non-public first; an unknown name is
        /// ignored.
        /// </summary>
        public void Add(string name, Delegate handler)
        {
            // Try non-public first
            EventInfo @event = Instance.GetType().GetEvent(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (@event != null) { @event.AddEventHandler(Instance, handler); return; }

            // Try public second
            @event = Instance.GetType().GetEvent(name, BindingFlags.Instance | BindingFlags.Public);
            if (@event != null) @event.AddEventHandler(Instance, handler);
        }

        /// <summary>
        /// Unsubscribes the handler from the named instance event, non-public first; an unknown
        /// name is ignored.
        /// </summary>
        public void Remove(string name, Delegate handler)
        {
            // Try non-public first
            EventInfo @event = Instance.GetType().GetEvent(name, BindingFlags.Instance | BindingFlags.NonPublic);
            if (@event != null) { @event.RemoveEventHandler(Instance, handler); return; }

            // Try public second
            @event = Instance.GetType().GetEvent(name, BindingFlags.Instance | BindingFlags.Public);
            if (@event != null) @event.RemoveEventHandler(Instance, handler);
        }
        #endregion

        #region Static


        /// <summary>
        /// Builds a T with a constructor chosen by the runtime types of the parameters, non-public
        /// before public, and returns null when none fits. The result is typed as object, so
        /// callers cast it. With no parameters it looks for a parameterless constructor.
        /// </summary>
        public static object Create<T>(params object[] parameters)
        {
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                types[i] = parameters[i].GetType();

            // Try non-public first
            ConstructorInfo privCtor = typeof(T).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance,
                null, types, null);
            if (privCtor != null) return privCtor.Invoke(parameters);

            // Try public second
            ConstructorInfo pubCtor = typeof(T).GetConstructor(types);
            if (pubCtor != null) return pubCtor.Invoke(parameters);
            return null;
        }

        /// <summary>
        /// Reads a static member of T in the same order as the instance Get, passing null as the
        /// target because no object is involved.
        /// </summary>
        public static object Get<T>(string name)
        {
            //Get property...

            //Try non-public property...
            PropertyInfo privProp = typeof(T).GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (privProp != null) { return privProp.GetValue(null, new object[] { }); }

            //Try non-public field
            FieldInfo privField = typeof(T).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (privField != null) { return privField.GetValue(null); }

            //Try public field...
            FieldInfo pubField = typeof(T).GetField(name, BindingFlags.Static | BindingFlags.Public);
            if (pubField != null) { return pubField.GetValue(null); }

            //Try public property...
            PropertyInfo pubProp = typeof(T).GetProperty(name, BindingFlags.Static | BindingFlags.Public);
            if (pubProp != null) { return pubProp.GetValue(null, new object[] { }); }
            return null;
        }

        /// <summary>
        /// Writes a static member of T in the same order as the instance Set, and does nothing if
        /// no writable match exists.
        /// </summary>
        public static void Set<T>(string name, object value)
        {
            //Set corresponding member...

            //Try non-public property...
            PropertyInfo privProp = typeof(T).GetProperty(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (privProp != null && privProp.CanWrite) { privProp.SetValue(null, value, new object[] { }); return; }

            //Try non-public field
            FieldInfo privField = typeof(T).GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (privField != null) { privField.SetValue(null, value); return; }

            //Try public field...
            FieldInfo pubField = typeof(T).GetField(name, BindingFlags.Static | BindingFlags.Public);
            if (pubField != null) { pubField.SetValue(null, value); return; }

            //Try public property...
            PropertyInfo pubProp = typeof(T).GetProperty(name, BindingFlags.Static | BindingFlags.Public);
            if (pubProp != null && pubProp.CanWrite) { pubProp.SetValue(null, value, new object[] { }); return; }
        }

        /// <summary>
        /// Calls a static method of T chosen by name and by the runtime types of the parameters,
        /// non-public first, and returns null when none matches.
        /// </summary>
        public static object Invoke<T>(string name, params object[] parameters)
        {
            Type[] types = new Type[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
                types[i] = parameters[i].GetType();

            // Try non-public first
            MethodInfo privMethod = typeof(T).GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic, null, types, null);
            if (privMethod != null) return privMethod.Invoke(null, parameters);

            // Try public second
            MethodInfo pubMethod = typeof(T).GetMethod(name, BindingFlags.Static | BindingFlags.Public, null, types, null);
            if (pubMethod != null) return pubMethod.Invoke(null, parameters);
            return null;
        }

        /// <summary>
        /// Attaches the handler to a static event of T, non-public first, with a null target.
        /// </summary>
        public static void Add<T>(string name, Delegate handler)
        {
            // Try non-public first
            EventInfo @event = typeof(T).GetEvent(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (@event != null) { @event.AddEventHandler(null, handler); return; }

            // Try public second
            @event = typeof(T).GetEvent(name, BindingFlags.Static | BindingFlags.Public);
            if (@event != null) @event.AddEventHandler(null, handler);
        }

        /// <summary>
        /// Detaches the handler from a static event of T, non-public first, with a null target.
        /// </summary>
        public static void Remove<T>(string name, Delegate handler)
        {
            // Try non-public first
            EventInfo @event = typeof(T).GetEvent(name, BindingFlags.Static | BindingFlags.NonPublic);
            if (@event != null) { @event.RemoveEventHandler(null, handler); return; }

            // Try public second
            @event = typeof(T).GetEvent(name, BindingFlags.Static | BindingFlags.Public);
            if (@event != null) @event.RemoveEventHandler(null, handler);
        }

        #endregion
    }
}
