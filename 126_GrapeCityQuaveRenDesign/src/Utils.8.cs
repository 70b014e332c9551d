/*
 * Shared report-design helpers: delegate and enum types, unit factors, length bounds, precompiled
 * patterns that find field, parameter, global and user references in report expressions, and a
 * recursive search of report items by name. The nested ObjectExtensions class deep-copies by
 * reflection. Each reference object is cloned with MemberwiseClone and entered in a map keyed by
 * reference identity, so shared or cyclic references resolve to one clone; its non-primitive
 * fields, array elements and base-class private fields are then replaced by recursive copies. A
 * skip predicate nulls chosen objects, delegates become null and components keep the original
 * Site.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
    internal static partial class Utils
    {
        private delegate void PointsDerive(System.Drawing.Point from, System.Drawing.Point to, out System.Drawing.Point fromDerived, out System.Drawing.Point toDerived);

        private delegate string GenerateExpressionDelegate(string expression);

        internal delegate T FromStringConverter<T>(string stringValue);
        /// <summary>
        /// Values run clockwise from the top left, so (value + 1) % 4 is the next corner clockwise;
        /// BottomLeft (3) wraps to TopLeft (0).
        /// </summary>
        private enum Corner
        {
            TopLeft = 0,
            TopRight = 1,
            BottomRight = 2,
            BottomLeft = 3
        }

        /// <summary>
        /// Walks the item tree depth-first and appends each item whose Name is in names; a null
        /// item or null names returns without adding anything.
        /// </summary>
        private static void FillReportItemsInLocalizationResourcesRecursive(IList<ReportItem> items, ReportItem item, string[] names)
        {
            if (item == null || names == null)
            {
                return;
            }

            // Matching uses default case-sensitive string equality, and a match is added before
            // its children are visited, so a container precedes its descendants; children are
            // searched whether or not the container matched.
            if (names.Contains(item.Name))
            {
                items.Add(item);
            }

            if (!(item is IRdlContainer itemRdlContainer))
            {
                return;
            }

            foreach (var subItem in itemRdlContainer.ReportItems)
            {
                FillReportItemsInLocalizationResourcesRecursive(items, subItem, names);
            }
        }

        private enum ExpressionKind
        {
            Fields,
            Parameters
        }

        private static readonly string[] DataRegionCris = new string[2]
        {
            "BandedList",
            "Calendar"
        };

        private static readonly float TwipsInCentimeter = new Length("1cm").ToTwips();
        private static readonly float TwipsInInch = new Length("1in").ToTwips();

        private static StringCollection EmptyStringCollection = new StringCollection();

        /// <summary>
        /// Characters with meaning in the shortened bracket syntax: backslash escapes, brackets
        /// enclose a name, and @ and &amp; mark parameters and globals.
        /// </summary>
        private static readonly string EscapingSymbols = "\\[]@&";

        /// <summary>
        /// Anchored to the whole string, case-insensitive and tolerant of spaces around ! and the
        /// dot; e.g. "fields ! Amount . Value" matches with Field = Amount. ExplicitCapture keeps
        /// only the named group.
        /// </summary>
        private static readonly Regex ShortFieldsPattern = new Regex("^((Fields)(\\s*!\\s*)(?<Field>[\\w]+)(\\s*\\.\\s*)(Value)){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Matches the Item form, e.g. Fields.Item("Amount").Value, again only as the entire
        /// string.
        /// </summary>
        private static readonly Regex FieldsCollectionLongPattern = new Regex("^((Fields)(\\s*\\.\\s*Item\\s*\\(\\s*\"\\s*)(?<Field>[\\w]+)(\\s*\"\\s*\\))(\\s*\\.\\s*)(Value)){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex FieldsCollectionShortPattern = new Regex("^((Fields)(\\s*\\(\\s*\"\\s*)(?<Field>[\\w]+)(\\s*\"\\s*\\))(\\s*\\.\\s*)(Value)){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly List<Regex> FieldsPatterns = new List<Regex>(new Regex[3]
        {
            ShortFieldsPattern,
            FieldsCollectionLongPattern,
            FieldsCollectionShortPattern
        });

        /// <summary>
        /// Unanchored, so it finds each Fields or Parameters reference inside a larger expression,
        /// capturing its kind as ExpressionType and its name as Field. E.g. "=Parameters!Year.Value
        /// + 1" yields ExpressionType Parameters and Field Year.
        /// </summary>
        private static readonly Regex _fieldsAndParametersRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(Fields|Parameters))[\\W]+(?:Item[^\"]+[\"])?(?<Field>(?(?<=!)([^(\\.|\\() ]+)|(?<=\")([^\"](\"\")?)+))((([\\W]+Properties)?[(\" ]+Value[)\" ]+)|([\\W]+Value))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// The three globals patterns find the bang, indexer and Item forms anywhere in the text,
        /// e.g. Globals!PageNumber, Globals("PageNumber") and Globals.Item("PageNumber").
        /// </summary>
        private static readonly Regex _globalsShortRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(Globals))(\\s*!\\s*)(?<Field>[\\w]+)))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex _globalsBracesRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(Globals))(\\s*\\(\\s*\"\\s*)(?<Field>[\\w]+)(\\s*\"\\s*\\))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        private static readonly Regex _globalsItemRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(Globals))(\\s*\\.\\s*Item\\s*\\(\\s*\"\\s*)(?<Field>[\\w]+)(\\s*\"\\s*\\))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
        /// <summary>
        /// Only UserID and Language are recognised, e.g. User!Language or User.Item("UserID").
        /// </summary>
        private static readonly Regex _userRegularExpression = new Regex("(?<Expression>((?<ExpressionType>(User))[\\W]+(?:Item[\\W]+)?(?<Field>(UserID|Language))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Regular expression used to identify fields in shortened report expressions.
        /// </summary>
        private static readonly Regex _shortenedFieldsRegularExpression = new Regex("((?<!\\\\)\\[(?<Field>(?![@&])([\\\\].|[^\\]])+)\\])+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Regular expression used to identify parameters in shortened report expressions.
        /// </summary>
        private static readonly Regex _shortenedParametersRegularExpression = new Regex("(\\[@(?<Field>([\\\\].|[^\\]])+)\\])+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        /// <summary>
        /// Regular expression used to identify globals in shortened report expressions.
        /// </summary>
        private static readonly Regex _shortenedGlobalsRegularExpression = new Regex("(\\[&(?<Field>[\\w ]+)\\])+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

        private static readonly Length LengthMin = Length.Zero;
        private static readonly Length LengthMax = new Length("160in");

        private static class ObjectExtensions
        {
            /// <summary>
            /// MemberwiseClone is protected on Object, so it is fetched by reflection once and
            /// invoked on any instance to get a shallow copy.
            /// </summary>
            private static readonly MethodInfo CloneMethod = typeof(Object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

            /// <summary>
            /// Strings and CLR primitives are shared, not copied; enums, decimal and other structs
            /// are not primitive here, so boxed values of those are cloned.
            /// </summary>
            public static bool IsPrimitive(Type type)
            {
                if (type == typeof(string)) return true;
                return type.IsValueType & type.IsPrimitive;
            }

            public static Object Copy(Object originalObject, Func<object, bool> skip = null)
            {
                return InternalCopy(originalObject, new Dictionary<Object, Object>(new ReferenceEqualityComparer()), skip);
            }

            private static Object InternalCopy(Object originalObject, IDictionary<Object, Object> visited, Func<object, bool> skip)
            {
                if (originalObject == null)
                {
                    return null;
                }

                // The predicate is asked before the primitive check, so it also sees strings and
                // boxed numbers; true puts null in the copy.
                if (skip != null && skip(originalObject))
                {
                    return null;
                }

                var typeToReflect = originalObject.GetType();
                if (IsPrimitive(typeToReflect))
                {
                    return originalObject;
                }

                // Returning the clone already made keeps shared references shared and ends cycles,
                // e.g. a child's back-pointer yields the parent's clone.
                if (visited.ContainsKey(originalObject))
                {
                    return visited[originalObject];
                }

                // Delegates, including event handler fields, are not copied; the clone gets null
                // there.
                if (typeof(Delegate).IsAssignableFrom(typeToReflect))
                {
                    return null;
                }

                // The shallow copy already holds every primitive field, and it is registered
                // before recursion so references back to this object find it.
                var cloneObject = CloneMethod.Invoke(originalObject, null);
                visited.Add(originalObject, cloneObject);

                if (typeToReflect.IsArray)
                {
                    if (!IsPrimitive(typeToReflect.GetElementType()))
                    {
                        Array clonedArray = (Array)cloneObject;
                        // The cloned array still holds the original element references here, so
                        // each is read, deep-copied and written back in place.
                        ArrayExtensions.ForEach(clonedArray, (array, indices) => array.SetValue(InternalCopy(clonedArray.GetValue(indices), visited, skip), indices));
                    }
                }

                CopyFields(originalObject, visited, cloneObject, typeToReflect, skip);
                // GetFields does not return private fields declared on base types, so those are
                // copied by walking the base chain.
                RecursiveCopyBaseTypePrivateFields(originalObject, visited, cloneObject, typeToReflect, skip);
                // Setting Site to the original's Site replaces any deep-copied value, so the copy
                // sits in the same site.
                if (originalObject is IComponent && cloneObject is IComponent component)
                {
                    component.Site = ((IComponent)originalObject).Site;
                }

                return cloneObject;
            }

            /// <summary>
            /// Recurses to the root first, so private fields are copied from the topmost base class
            /// down to the immediate base.
            /// </summary>
            private static void RecursiveCopyBaseTypePrivateFields(object originalObject, IDictionary<object, object> visited, object cloneObject, Type typeToReflect, Func<object, bool> skip)
            {
                if (typeToReflect.BaseType != null)
                {
                    RecursiveCopyBaseTypePrivateFields(originalObject, visited, cloneObject, typeToReflect.BaseType, skip);
                    CopyFields(originalObject, visited, cloneObject, typeToReflect.BaseType, skip, BindingFlags.NonPublic | BindingFlags.Instance, info => info.IsPrivate);
                }
            }

            private static void CopyFields(object originalObject, IDictionary<object, object> visited, object cloneObject, Type typeToReflect, Func<object, bool> skip,
                BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, Func<FieldInfo, bool> filter = null)
            {
                foreach (var fieldInfo in typeToReflect.GetFields(bindingFlags))
                {
                    if (filter != null && !filter(fieldInfo))
                    {
                        continue;
                    }
                    if (IsPrimitive(fieldInfo.FieldType))
                    {
                        continue;
                    }
                    var originalFieldValue = fieldInfo.GetValue(originalObject);
                    var clonedFieldValue = InternalCopy(originalFieldValue, visited, skip);
                    fieldInfo.SetValue(cloneObject, clonedFieldValue);
                }
            }
            public static T Copy<T>(T original)
            {
                return (T)Copy((Object)original, null);
            }

            private class ReferenceEqualityComparer : EqualityComparer<Object>
            {
                /// <summary>
                /// Keys compare by identity so that distinct objects that are Equals-equal still
                /// get separate clones.
                /// </summary>
                public override bool Equals(object x, object y)
                {
                    return ReferenceEquals(x, y);
                }
                public override int GetHashCode(object obj)
                {
                    if (obj == null) return 0;
                    return obj.GetHashCode();
                }
            }

            private static class ArrayExtensions
            {
                public static void ForEach(Array array, Action<Array, int[]> action)
                {
                    // An empty array is skipped because the walker always starts at index zero in
                    // every dimension, which would not exist.
                    if (array.LongLength == 0) return;
                    ArrayTraverse walker = new ArrayTraverse(array);
                    do action(array, walker.Position);
                    while (walker.Step());
                }
            }

            /// <summary>
            /// Steps through every index of an array like an odometer, first dimension fastest; for
            /// a 2 by 3 array: [0,0], [1,0], [0,1], [1,1], [0,2], [1,2], then Step returns false.
            /// </summary>
            private class ArrayTraverse
            {
                public int[] Position;
                private int[] maxLengths;

                public ArrayTraverse(Array array)
                {
                    maxLengths = new int[array.Rank];
                    for (int i = 0; i < array.Rank; ++i)
                    {
                        maxLengths[i] = array.GetLength(i) - 1;
                    }
                    Position = new int[array.Rank];
                }

                /// <summary>
                /// Advances the lowest dimension not yet at its last index and resets all lower
                /// dimensions to zero; false means every position was visited.
                /// </summary>
                public bool Step()
                {
                    for (int i = 0; i < Position.Length; ++i)
                    {
                        if (Position[i] < maxLengths[i])
                        {
                            Position[i]++;
                            for (int j = 0; j < i; j++)
                            {
                                Position[j] = 0;
                            }
                            return true;
                        }
                    }
                    return false;
                }
            }
        }
    }
}
