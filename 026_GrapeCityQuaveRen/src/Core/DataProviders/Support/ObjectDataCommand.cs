/*
 * Turns an in-memory object into a data reader. The object comes from the connection's DataObject
 * when the command is built or, failing that, from the LocateDataSource callback on first
 * execution, and it is then kept for later executions. A non-empty CommandText names a public
 * parameterless property or method on that object, and its return value is used instead; if no
 * such member exists, the object itself is used. Whatever value is chosen must be IEnumerable and
 * is wrapped in an ObjectDataReader.
 */
using System;
using System.Reflection;
using GrapeCity.BI.Data.DataProviders;
using GrapeCity.BI.Data.DataProviders.TextProvidersBase;
using System.Runtime.CompilerServices;
using System.Data;
using System.Data.Common;

namespace GrapeCity.QuaveRen.Core.DataProviders.Support
{
	internal sealed class ObjectDataCommand : TextDbCommand, IExDbCommand
	{
		private object dataSource;
		private Func<object> locateDataSource;

		public ObjectDataCommand(ObjectDbConnection connection)
		{
			if (connection == null)
			{
				throw new ArgumentNullException(ResourceStrings.ajjr(4611));
			}

			// Copies the connection's object when the command is built, so setting DataObject
			// later does not reach commands that already exist.
			if (connection.DataObject != null)
			{
				dataSource = connection.DataObject;
			}
		}

		protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
		{
			// The callback runs only while no object is held; its result is stored, so later calls
			// reuse it until Dispose clears it.
			if (dataSource == null)
			{
				if (LocateDataSource == null)
					throw new InvalidOperationException(ResourceStrings.ajjr(4620));

				dataSource = LocateDataSource();

				if (dataSource == null)
					throw new InvalidOperationException(ResourceStrings.ajjr(7657));
			}

			object result = dataSource;

			if (CommandText.Length > 0)
			{
				// Lookup uses the exact name and finds both static and instance public properties;
				// a property that needs index parameters is rejected below.
				PropertyInfo property = dataSource.GetType().GetProperty(this.CommandText, (BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance));

				// Property with the same name exists?
				if (property != null)
				{
					// Property has no parameters?
					if (property.GetIndexParameters().Length == 0)
					{
						result = property.GetValue(dataSource, null);
					}
					else
					{
						throw new NotSupportedException(ResourceStrings.ajjr(7585) + CommandText + ResourceStrings.ajjr(7603));
					}
				}
				else
				{
					// Only reached when no property matches; passing an empty type array selects
					// the parameterless overload, and if no method matches either, result stays
					// the data source itself.
					MethodInfo method = dataSource.GetType().GetMethod(CommandText, new Type[0]);

					// Method with the same name exists?
					if (method != null)
					{
						// Method has no parameters?
						if (method.GetParameters().Length == 0)
						{
							result = method.Invoke(dataSource, null);
						}
						else
						{
							throw new NotSupportedException(ResourceStrings.ajjr(7585) + CommandText + ResourceStrings.ajjr(7603));
						}
					}
				}
			}

			// Any non-enumerable result, including a scalar returned by a property or method, ends
			// the call with NotSupportedException.
			var enumerable = result as System.Collections.IEnumerable;

			if (enumerable == null)
				throw new NotSupportedException(ResourceStrings.ajjr(7465));

			return new ObjectDataReader(enumerable);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				dataSource = null;
			}
		}

		public Func<object> LocateDataSource { get { return locateDataSource; } set { locateDataSource = value; } }
		public bool CanBeCached { get { return false; } }
	}
}
