/*
 * Writes objects to a TextWriter as JSON. Serialize writes null, numbers, strings and bools
 * directly; for other runtime types it caches a compiled bridge that casts the object and invokes
 * the typed serializer from GetTypeSerializer, which CreateSerializer builds once per type.
 * Sequences go through WriteArray and other objects are written member by member, each value going
 * back to Serialize or a static Write overload, so nested objects recurse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Globalization;

namespace GrapeCity.QuaveRen.Tools
{
	/// <summary>
	/// Marker: a public property or field carrying it is left out of the object output built by
	/// CreateSerializer.
	/// </summary>
	class JsonIgnoreAttribute : Attribute
	{
	}

	/// <summary>
	/// Simple but fast(estimated) JSON serializer. Use only for JSON format generation.
	/// </summary>
	class SimpleJsonSerializer
	{
		static Type[] Empty = new Type[0];

		/// <summary>
		/// Typed Action&lt;TextWriter, T&gt; serializers keyed by T, stored as Delegate and cast
		/// back in GetTypeSerializer.
		/// </summary>
		readonly IDictionary<Type, Delegate> _serializers =
			new Dictionary<Type, Delegate>();

		/// <summary>
		/// Untyped bridges keyed by runtime type, so the cast expression is compiled once per type.
		/// </summary>
		readonly IDictionary<Type, Action<TextWriter, object>> _objectSerializers =
			new Dictionary<Type, Action<TextWriter, object>>();

		static readonly MethodInfo WriteString = (typeof(TextWriter))
			.GetMethod("Write", new[] { typeof(string) });

		public void Serialize(TextWriter writer, object obj)
		{
			if (obj == null)
			{
				writer.Write("null");
				return;
			}

			switch (obj)
			{
				case int i:
					Write(writer, i);
					return;
				case string s:
					Write(writer, s);
					return;
				case bool b:
					Write(writer, b);
					return;
				case long l:
					writer.Write(l.ToString(CultureInfo.InvariantCulture));
					return;
				case double d:
					// The R round-trip format with invariant culture keeps full precision and a
					// '.' decimal separator.
					writer.Write(d.ToString("R", CultureInfo.InvariantCulture));
					return;
				case float f:
					writer.Write(f.ToString("R", CultureInfo.InvariantCulture));
					return;
				case decimal m:
					writer.Write(m.ToString(CultureInfo.InvariantCulture));
					return;
			}

			var objectType = obj.GetType();

			if (!_objectSerializers.TryGetValue(objectType, out var proc))
			{
				var writerParam = Expression.Parameter(typeof(TextWriter), "writer");
				var objParam = Expression.Parameter(typeof(object), "obj");

				// The compiled bridge calls GetTypeSerializer<T> on every invocation, a lookup in
				// _serializers, and passes the object cast to T; Empty is passed because Invoke
				// takes no type arguments.
				proc = Expression
					.Lambda<Action<TextWriter, object>>(
						Expression.Call(
							Expression.Call(
								Expression.Constant(this),
								"GetTypeSerializer",
								new[] { objectType }),
							"Invoke",
							Empty, // Generics removed in dynamic type method
							writerParam,
							Expression.Convert(objParam, objectType)),
						writerParam,
						objParam)
					.Compile();
				_objectSerializers.Add(objectType, proc);
			}

			proc.Invoke(writer, obj);
		}
		
		Action<TextWriter, TObject> GetTypeSerializer<TObject>()
		{
			var objectType = typeof(TObject);

			if (_serializers.TryGetValue(objectType, out Delegate deleg))
				return (Action<TextWriter, TObject>)deleg;

			var proc = CreateSerializer<TObject>();
			_serializers.Add(objectType, proc);
			return proc;
		}

		static void Write(TextWriter writer, string value)
		{
			if (value == null)
			{
				writer.Write("null");
				return;
			}

			writer.Write('"');
			// Backslashes are doubled first so the ones added for quotes, CR and LF are not
			// doubled again; for example a"b is written as "a\"b".
			writer.Write(value.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\r", "\\r").Replace("\n", "\\n"));
			writer.Write('"');
		}

		static void Write(TextWriter writer, Guid value)
		{
			writer.Write('"');
			// Goes through TextWriter.Write(object), so the Guid appears in its default text form
			// inside quotes.
			writer.Write(value);
			writer.Write('"');
		}

		static void Write(TextWriter writer, DateTime value)
		{
			writer.Write('"');
			writer.Write(value.ToString("o", CultureInfo.InvariantCulture));
			writer.Write('"');
		}

		static void Write(TextWriter writer, int value)
		{
			writer.Write(value);
		}
		
		static void Write(TextWriter writer, bool value)
		{
			writer.Write(value ? "true" : "false");
		}

		void WriteArray<T>(TextWriter writer, IEnumerable<T> arr)
		{
			writer.Write('[');
			var isFirst = true;
			foreach (var x in arr)
			{
				if (isFirst)
					isFirst = false;
				else
					writer.Write(',');

				// Non-null elements are serialized by their runtime type, not by T.
				if (x == null)
					writer.Write("null");
				else
					Serialize(writer, x);
			}
			writer.Write(']');
		}

		Action<TextWriter, TObject> CreateSerializer<TObject>()
		{
			var writerParam = Expression.Parameter(typeof(TextWriter), "writer");
			var objParam = Expression.Parameter(typeof(TObject), "obj");
			var objType = typeof(TObject);
			var ienuType = objType
				.GetInterfaces()
				.FirstOrDefault(t => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			// Any type implementing IEnumerable<T> is written as an array; a dictionary, for
			// example, becomes an array of KeyValuePair objects with Key and Value members.
			if (ienuType != null)
			{
				// object is IEnumerable<>
				var argType = ienuType.GetGenericArguments()[0];

				return
					Expression.Lambda<Action<TextWriter, TObject>>(Expression.Call(Expression.Constant(this),
																				   "WriteArray",
																				   new[] { argType },
																				   writerParam,
																				   objParam),
																   writerParam,
																   objParam)
							  .Compile();
			}

			var isFirst = Expression.Variable(typeof(bool), "isFirst");

			// Public instance properties and fields not marked JsonIgnore, sorted by name.
			var members = objType.GetProperties(BindingFlags.Public | BindingFlags.Instance).OfType<MemberInfo>()
											.Concat(objType.GetFields(BindingFlags.Public | BindingFlags.Instance))
											.Where(x => x.GetCustomAttribute<JsonIgnoreAttribute>() == null)
											.OrderBy(x => x.Name);

			// The block writes '{', then for each member a comma unless isFirst is still true, the
			// quoted name and colon, and the value, then '}'; fields Y = 1 and X = true give
			// {"X":true,"Y":1}.
			return
				Expression.Lambda<Action<TextWriter, TObject>>(
					Expression.Block(new[] { isFirst },
					
				new Expression[]
				{
					ExprCallWrite(writerParam, "{"),
					Expression.Assign(isFirst, Expression.Constant(true))
				}.Concat(

					members.SelectMany(member => new Expression[]
					{
						Expression.IfThenElse(isFirst, Expression.Assign(isFirst, Expression.Constant(false)), ExprCallWrite(writerParam, ",")),
						Expression.Block(ExprCallWrite(writerParam, "\"" + member.Name + "\":"),
							ExprWriteProperty(member, writerParam, objParam))
					})).Concat(

				new[] { ExprCallWrite(writerParam, "}") })), writerParam, objParam).Compile();
		}

		MethodCallExpression ExprWriteProperty(MemberInfo member, Expression writer, Expression objParam)
		{
			var value = member is PropertyInfo prop ? (Expression)Expression.Property(objParam, prop)
					: member is FieldInfo field ? (Expression)Expression.Field(objParam, field)
					: throw new InvalidOperationException();

			// Enums are converted to int here, so they are written as numbers and take the static
			// Write path.
			if (value.Type.IsEnum)
				value = Expression.Convert(value, typeof(int));

			// int, bool and string go to the static Write overloads. Everything else goes back
			// through Serialize by runtime type. DateTime and Guid are excluded from that path
			// and have their own Write overloads.
			return IsObject(value.Type) ?
				Expression.Call(Expression.Constant(this), "Serialize", Empty, writer, Expression.Convert(value, typeof(object))) :
				Expression.Call(typeof(SimpleJsonSerializer), "Write", Empty, writer, value);
		}

		/// <summary>
		/// Write string
		/// </summary>
		static Expression ExprCallWrite(Expression writer, string data)
		{
			return Expression.Call(writer, WriteString, Expression.Constant(data));
		}

		/// <summary>
		/// False for types with a static Write overload, which ExprWriteProperty then calls
		/// directly; enums are listed too, though they arrive already converted to int.
		/// </summary>
		static bool IsObject(Type type)
		{
			return type != typeof(int) && type != typeof(bool) && type != typeof(string) && type != typeof(DateTime) && type != typeof(Guid) && !type.IsEnum;
		}
	}
}
