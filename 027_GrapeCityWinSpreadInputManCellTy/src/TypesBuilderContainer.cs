/*
 * Static registry that maps a field info type to the ITypesBuilder used to edit collections of it.
 * The static constructor registers one builder instance per known type, so every caller shares
 * that instance and any Target set on it. Register adds an entry or optionally replaces one, and
 * Remove deletes one. GetTypesBuilder looks an entry up and, for unregistered types, can fall back
 * to a new BaseTypesBuilder, throw, or return null.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{

    internal sealed class TypesBuilderContainer
    {
        private static readonly Dictionary<Type, ITypesBuilder> builderDictonary;


        static TypesBuilderContainer()
        {
            builderDictonary = new Dictionary<Type, ITypesBuilder>();
            builderDictonary.Add(typeof(DateFieldInfo), new DateFieldTypesBuilder());
            builderDictonary.Add(typeof(DateDisplayFieldInfo), new DateDisplayFieldTypesBuilder());
            builderDictonary.Add(typeof(NumberFieldInfo), new NumberFieldTypesBuilder());
            builderDictonary.Add(typeof(NumberDisplayFieldInfo), new NumberDisplayFieldTypesBuilder());
            builderDictonary.Add(typeof(MaskFieldInfo), new MaskFieldTypesBuilder());
            builderDictonary.Add(typeof(TimeSpanFieldInfo), new TimeSpanFieldTypesBuilder());
            builderDictonary.Add(typeof(TimeSpanDisplayFieldInfo), new TimeSpanDisplayFieldTypesBuilder());

            builderDictonary.Add(typeof(CharBoxInfo), new CharMaskFieldTypesBuilder());
        }

        public static void Register(Type type, ITypesBuilder builder)
        {
            // This two-argument form always replaces an existing entry.
            Register(type, builder, true);
        }

        public static void Register(Type type, ITypesBuilder builder, bool updateOld)
        {
            // With updateOld false, an existing entry is kept and the new builder is dropped
            // without notice.
            if (builderDictonary.ContainsKey(type))
            {
                if (updateOld)
                {
                    builderDictonary[type] = builder;
                }
            }
            else
            {
                builderDictonary.Add(type, builder);
            }
        }

        public static void Remove(Type type)
        {
            // Removing a type that is not registered does nothing.
            if (builderDictonary.ContainsKey(type))
            {
                builderDictonary.Remove(type);
            }
        }
        public static ITypesBuilder GetTypesBuilder<T>()
        {
            // The fallback is allowed here, so this overload never returns null for a missing
            // type.
            return GetTypesBuilder<T>(true);
        }
        public static ITypesBuilder GetTypesBuilder<T>(bool allowUseDefault)
        {
            return GetTypesBuilder<T>(allowUseDefault, true);
        }
        public static ITypesBuilder GetTypesBuilder<T>(bool allowUseDefault, bool throwIfNotFound)
        {
            ITypesBuilder builder;
            // Lookup is by exact type, so a subclass of a registered type is not matched and gets
            // the fallback.
            builderDictonary.TryGetValue(typeof(T), out builder);
            if (builder != null)
            {
                return builder;
            }
            else if (allowUseDefault)
            {
                // The fallback is a fresh instance on each call, so a Target set on it is not seen
                // by later callers.
                return new BaseTypesBuilder<T>();
            }
            else if (throwIfNotFound)
            {
                // Reached only when allowUseDefault is false and throwIfNotFound is true; with
                // both false the result is null.
                throw new NotSupportedException();
            }
            return null;
        }
    }
}
