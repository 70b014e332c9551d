/*
 * Attaches at most one ExtensionFactory to each ChartObjectHolder, creating it on demand and
 * recording the holder as its owner.
 */
using System;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ExtensionFactory
    {
        public ChartObjectHolder owner;
        public T GetOrCreateExtension<T>(ChartObjectHolder holder) where T : ExtensionFactory, new()
        {
            return GetOrCreateExtensionStatic<T>(holder);
        }

        /// <summary>
        /// A null holder gives null. An existing extension of another type is not replaced, and the
        /// as cast then returns null.
        /// </summary>
        public static T GetOrCreateExtensionStatic<T>(ChartObjectHolder holder) where T : ExtensionFactory, new()
        {
            if (holder == null)
                return default(T);

            if(holder.Extension == null)
            {
                holder.Extension = new T();
                holder.Extension.owner = holder;
            }

            return holder.Extension as T;
        }

        /// <summary>
        /// Unlike the creating variant, throws MissingMethodException when the holder has no
        /// extension.
        /// </summary>
        public T GetExistingExtension<T>(ChartObjectHolder holder) where T : ExtensionFactory
        {
            if (holder == null)
                return default(T);

            if (holder.Extension == null)
                throw new MissingMethodException("Cannot create an abstract class.");

            return holder.Extension as T;
        }
    }
}
