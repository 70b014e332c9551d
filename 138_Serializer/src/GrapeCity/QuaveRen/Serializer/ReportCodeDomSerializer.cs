/*
 * Wraps the standard component CodeDOM serializer for report objects. Deserializing first empties
 * the shared master-report queue and then delegates. Serializing delegates too, then adds a
 * MasterReport assignment to the generated statements while the wrapper's IsSerializing flag is
 * set, which ReportRootCodeDomSerializer turns on around its own serialization pass.
 */
using System;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using GrapeCity.QuaveRen;
using System.ComponentModel;

namespace GrapeCity.QuaveRen.Serializer
{
	public class ReportCodeDomSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
			try
			{
				// Failures clearing the queue are ignored so deserialization still proceeds.
				OnSectionReportClear();
			}
			catch
			{
			}
			return baseSerializer.Deserialize(manager, codeObject);
		}

		private static void OnSectionReportClear()
		{
#pragma warning disable CS0618 // Type or member is obsolete
            SectionReport.CurrentMasterReportQueue.Clear();
#pragma warning restore CS0618 // Type or member is obsolete
        }

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			object result = GetBaseSerializer(manager).Serialize(manager, value);

			SectionReportWrapper wrapper = SectionReportWrapper.FromObject(value);
			// Only statement-collection results are patched, and only during a root serialization
			// pass.
			if (result is CodeStatementCollection && wrapper.IsSerializing)
			{
				bool needsSerialization = false;
				CodeStatementCollection statements = (CodeStatementCollection)result;
				foreach (CodeStatement statement in statements)
				{
					if (statement is CodeAssignStatement)
					{
						CodeAssignStatement assignment = (CodeAssignStatement)statement;
						if (assignment.Left is CodePropertyReferenceExpression)
						{
							if (((CodePropertyReferenceExpression)assignment.Left).PropertyName == "MasterReport")
							{
								needsSerialization = true;
								break;
							}
						}
					}
				}
				// The assignment is added only if the base serializer did not emit one, so it
				// never appears twice.
				if (!needsSerialization)
				{
					CodeAssignStatement statement = new CodeAssignStatement();
					statement.Left = new CodePropertyReferenceExpression(
						SerializeToExpression(manager, value), "MasterReport");
					statement.Right = new CodePrimitiveExpression(wrapper.MasterReport);
					// Placed at index 4, which requires the collection to already hold at least
					// four statements.
					statements.Insert(4, statement);
				}
			}
			return result;
		}

		private CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
		{
			// Gets the serializer the manager provides for Component; all real work is delegated
			// to it.
			return (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
		}
	}
}
