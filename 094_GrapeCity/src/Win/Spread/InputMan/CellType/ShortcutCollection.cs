namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Windows.Forms;

    /// <summary>
    /// A list of keyed values the XML serializer of the cell types writes as key and item pairs and
    /// reads back through Add (the shortcut dictionary of the editors).
    /// </summary>
    internal interface IKeyValueList
    {
        int Count { get; }

        string[] Keys { get; }

        object this[string key] { get; }

        void Add(string key, object value);

        void Clear();
    }

    /// <summary>
    /// The shortcut keys one control has in a GcShortcut: each key runs a parameterless method.
    /// GcShortcut looks the method's name up in its blacklist and raises its ActionExecuting
    /// events with it before running the method.
    /// </summary>
    [Serializable]
    public class ShortcutCollection : Dictionary<Keys, MethodInvoker>, ICloneable
    {
        public ShortcutCollection()
        {
        }

        /// <summary>
        /// Each key runs the public parameterless method of the same position's name on the same
        /// position's receiver (the designer writes shortcuts this way).
        /// </summary>
        public ShortcutCollection(Keys[] keys, object[] receivers, string[] methodNames)
        {
            if (keys == null)
            {
                throw new ArgumentNullException(nameof(keys));
            }
            if (receivers == null)
            {
                throw new ArgumentNullException(nameof(receivers));
            }
            if (methodNames == null)
            {
                throw new ArgumentNullException(nameof(methodNames));
            }
            if (keys.Length != receivers.Length || keys.Length != methodNames.Length)
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ShortcutArrayLength"));
            }
            for (int i = 0; i < keys.Length; i++)
            {
                this.Add(keys[i], CreateInvoker(receivers[i], methodNames[i]));
            }
        }

        protected ShortcutCollection(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>A delegate that runs the receiver's public parameterless method of that name.</summary>
        public static MethodInvoker CreateInvoker(object receiver, string methodName)
        {
            if (receiver == null)
            {
                throw new ArgumentNullException(nameof(receiver));
            }
            if (string.IsNullOrEmpty(methodName))
            {
                throw new ArgumentNullException(nameof(methodName));
            }
            MethodInfo method = receiver.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
            if (method == null || method.ReturnType != typeof(void))
            {
                throw new ArgumentException(SR.GetString("ArgumentException.ShortcutMethodNotFound", methodName), nameof(methodName));
            }
            return (MethodInvoker)Delegate.CreateDelegate(typeof(MethodInvoker), receiver, method);
        }

        /// <summary>A new collection with the same keys and delegates.</summary>
        public object Clone()
        {
            ShortcutCollection clone = new ShortcutCollection();
            foreach (KeyValuePair<Keys, MethodInvoker> item in this)
            {
                clone.Add(item.Key, item.Value);
            }
            return clone;
        }
    }
}
