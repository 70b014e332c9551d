/*
 * Holds shared constants, regexes and helpers of the Utils partial class, plus a reflection-based
 * deep copier. ObjectExtensions.Copy clones an object with MemberwiseClone and then replaces each
 * non-primitive field and array element with its own recursive copy. A reference-keyed map of
 * objects already cloned keeps shared references shared in the copy and ends cycles. Delegates are
 * copied as null, and an optional skip predicate turns chosen objects into null.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design
{
	internal static partial class Utils
	{
		internal delegate T FromStringConverter<T>(string stringValue);

		private delegate string GenerateExpressionDelegate(string expression);

		private delegate void PointsDerive(Point from, Point to, out Point fromDerived, out Point toDerived);

		private static readonly string[] DataRegionCris = { "BandedList", "Calendar" };

		private static readonly float TwipsInCentimeter = new Length("1cm").ToTwips();
		private static readonly float TwipsInInch = new Length("1in").ToTwips();

		static StringCollection EmptyStringCollection = new StringCollection();

		private static readonly string EscapingSymbols = @"\[]@&";

		/// <summary>
		/// Matches only a whole expression such as "Fields!Amount.Value", capturing "Amount" as
		/// Field; case is ignored and spaces may surround the "!" and ".".
		/// </summary>
		private static readonly Regex ShortFieldsPattern = new Regex(@"^((Fields)(\s*!\s*)(?<Field>[\w]+)(\s*\.\s*)(Value)){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		/// <summary>
		/// Whole-expression form Fields.Item("Amount").Value, capturing Amount.
		/// </summary>
		private static readonly Regex FieldsCollectionLongPattern = new Regex(@"^((Fields)(\s*\.\s*Item\s*\(\s*""\s*)(?<Field>[\w]+)(\s*""\s*\))(\s*\.\s*)(Value)){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		/// <summary>
		/// Whole-expression form Fields("Amount").Value, capturing Amount.
		/// </summary>
		private static readonly Regex FieldsCollectionShortPattern = new Regex(@"^((Fields)(\s*\(\s*""\s*)(?<Field>[\w]+)(\s*""\s*\))(\s*\.\s*)(Value)){1}$", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly List<Regex> FieldsPatterns = new List<Regex>(new[] { ShortFieldsPattern, FieldsCollectionLongPattern, FieldsCollectionShortPattern });

		/// <summary>
		/// Finds Fields or Parameters references inside a larger expression, putting which one in
		/// ExpressionType and the name in Field. After "!" the name runs up to a dot, parenthesis,
		/// pipe or space; after a quote it runs to the closing quote, allowing doubled quotes. The
		/// match must end with a Value access.
		/// </summary>
		private static readonly Regex _fieldsAndParametersRegularExpression = new Regex(@"(?<Expression>((?<ExpressionType>(Fields|Parameters))[\W]+(?:Item[^""]+[""])?(?<Field>(?(?<=!)([^(\.|\() ]+)|(?<="")([^""]("""")?)+))((([\W]+Properties)?[("" ]+Value[)"" ]+)|([\W]+Value))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		/// <summary>
		/// The Globals patterns capture the name from Globals!Name, Globals("Name") and
		/// Globals.Item("Name") respectively.
		/// </summary>
		private static readonly Regex _globalsShortRegularExpression = new Regex(@"(?<Expression>((?<ExpressionType>(Globals))(\s*!\s*)(?<Field>[\w]+)))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex _globalsBracesRegularExpression = new Regex(@"(?<Expression>((?<ExpressionType>(Globals))(\s*\(\s*""\s*)(?<Field>[\w]+)(\s*""\s*\))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex _globalsItemRegularExpression = new Regex(@"(?<Expression>((?<ExpressionType>(Globals))(\s*\.\s*Item\s*\(\s*""\s*)(?<Field>[\w]+)(\s*""\s*\))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		/// <summary>
		/// Captures UserID or Language after User, e.g. User!UserID or User.Item("Language").
		/// </summary>
		private static readonly Regex _userRegularExpression = new Regex(@"(?<Expression>((?<ExpressionType>(User))[\W]+(?:Item[\W]+)?(?<Field>(UserID|Language))))+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		/// <summary>
		/// Matches the [Name] shorthand when the "[" is not escaped by a backslash and the name
		/// does not start with @ or &amp;. A backslash escapes the next character, so [a\]b]
		/// captures "a\]b".
		/// </summary>
		private static readonly Regex _shortenedFieldsRegularExpression = new Regex(@"((?<!\\)\[(?<Field>(?![@&])([\\].|[^\]])+)\])+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex _shortenedParametersRegularExpression = new Regex(@"(\[@(?<Field>([\\].|[^\]])+)\])+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);
		private static readonly Regex _shortenedGlobalsRegularExpression = new Regex(@"(\[&(?<Field>[\w ]+)\])+", RegexOptions.IgnoreCase | RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.CultureInvariant);

		private static readonly Length LengthMin = Length.Zero;
		private static readonly Length LengthMax = new Length("160in");

		private enum Corner
		{
			TopLeft,
			TopRight,
			BottomRight,
			BottomLeft
		}

		private enum ExpressionKind
		{
			Fields,
			Parameters
		}

		private static class ObjectExtensions
		{
			/// <summary>
			/// MemberwiseClone is protected, so it is reached through reflection to clone objects
			/// of any type.
			/// </summary>
			private static readonly MethodInfo CloneMethod = typeof(Object).GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

			public static bool IsPrimitive(Type type)
			{
				// Strings count as primitive, so they are shared with the copy rather than cloned.
				if (type == typeof(String)) return true;
				return (type.IsValueType & type.IsPrimitive);
			}

			public static Object Copy(Object originalObject, System.Func<object, bool> skip = null)
			{
				return InternalCopy(originalObject, new Dictionary<Object, Object>(new ReferenceEqualityComparer()), skip);
			}

			private static Object InternalCopy(Object originalObject, IDictionary<Object, Object> visited, System.Func<object, bool> skip)
			{
				if (originalObject == null)
				{
					return null;
				}
				if (skip != null && skip(originalObject))
				{
					return null;
				}
				var typeToReflect = originalObject.GetType();
				if (IsPrimitive(typeToReflect)) return originalObject;
				// Returning the clone already made keeps two references to one object pointing at
				// one copy, and stops infinite recursion on cycles.
				if (visited.ContainsKey(originalObject)) return visited[originalObject];
				if (typeof(System.Delegate).IsAssignableFrom(typeToReflect)) return null;
				var cloneObject = CloneMethod.Invoke(originalObject, null);
				// Registered before fields are walked, so a field that points back to this object
				// resolves to the clone.
				visited.Add(originalObject, cloneObject);
				if (typeToReflect.IsArray)
				{
					// MemberwiseClone already copied primitive and string elements; other element
					// types are replaced one by one with recursive copies.
					if (!IsPrimitive(typeToReflect.GetElementType()))
					{
						Array clonedArray = (Array)cloneObject;
						ArrayExtensions.ForEach(clonedArray, (array, indices) => array.SetValue(InternalCopy(clonedArray.GetValue(indices), visited, skip), indices));
					}
				}
				CopyFields(originalObject, visited, cloneObject, typeToReflect, skip, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy);
				// FlattenHierarchy does not return private fields declared on base types, so the
				// base chain is walked separately for them.
				RecursiveCopyBaseTypePrivateFields(originalObject, visited, cloneObject, typeToReflect, skip);
				return cloneObject;
			}

			private static void RecursiveCopyBaseTypePrivateFields(object originalObject, IDictionary<object, object> visited, object cloneObject, Type typeToReflect, System.Func<object, bool> skip)
			{
				if (typeToReflect.BaseType != null)
				{
					// Recurses before copying, so the deepest base type's private fields are
					// handled first.
					RecursiveCopyBaseTypePrivateFields(originalObject, visited, cloneObject, typeToReflect.BaseType, skip);
					CopyFields(originalObject, visited, cloneObject, typeToReflect.BaseType, skip, BindingFlags.Instance | BindingFlags.NonPublic, info => info.IsPrivate);
				}
			}

			private static void CopyFields(object originalObject, IDictionary<object, object> visited, object cloneObject, Type typeToReflect, System.Func<object, bool> skip, BindingFlags bindingFlags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.FlattenHierarchy, System.Func<FieldInfo, bool> filter = null)
			{
				foreach (FieldInfo fieldInfo in typeToReflect.GetFields(bindingFlags))
				{
					if (filter != null && !filter(fieldInfo)) continue;
					// Fields declared as primitive or string already hold their values from
					// MemberwiseClone. A field declared as object that holds a boxed int still
					// goes through InternalCopy and comes back unchanged.
					if (IsPrimitive(fieldInfo.FieldType)) continue;
					var originalFieldValue = fieldInfo.GetValue(originalObject);
					var clonedFieldValue = InternalCopy(originalFieldValue, visited, skip);
					fieldInfo.SetValue(cloneObject, clonedFieldValue);
				}
			}

			public static T Copy<T>(T original)
			{
				return (T)Copy((Object)original, null);
			}

			// Special type used by the deep-copy engine to determine whether two objects
			// reference the same object (i.e. whether they are aliases).
			private class ReferenceEqualityComparer : EqualityComparer<Object>
			{
				/// <summary>
				/// Keys compare by identity, so two distinct objects that are Equal by value still
				/// get separate clones.
				/// </summary>
				public override bool Equals(object x, object y)
				{
					return ReferenceEquals(x, y);
				}
				public override int GetHashCode(object obj)
				{
					if (Equals(obj, null)) return 0;
					return obj.GetHashCode();
				}
			}

			private static class ArrayExtensions
			{
				public static void ForEach(Array array, Action<Array, int[]> action)
				{
					// Without this check the do-while below would call the action at index 0 of an
					// empty array.
					if (array.LongLength == 0) return;
					ArrayTraverse walker = new ArrayTraverse(array);
					do action(array, walker.Position);
					while (walker.Step());
				}
			}

			private class ArrayTraverse
			{
				public int[] Position;
				private int[] maxLengths;

				public ArrayTraverse(Array array)
				{
					maxLengths = new int[array.Rank];
					for (int i = 0; i < array.Rank; ++i)
					{
						// Stores the last valid index of each dimension, not its length.
						maxLengths[i] = array.GetLength(i) - 1;
					}
					Position = new int[array.Rank];
				}

				/// <summary>
				/// Advances like an odometer with dimension 0 fastest. For a 2x3 array the
				/// positions run (0,0),(1,0),(0,1),(1,1),(0,2),(1,2), and the next call returns
				/// false. Each lower dimension is reset to 0 whenever a higher one moves on.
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
