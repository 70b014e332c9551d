/*
 * Wraps the default component serializer for reports. Reading clears a shared queue first. Writing
 * adds a MasterReport assignment when the report's wrapper says it is serializing and the base
 * output lacks one.
 */
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Diagnostics.CodeAnalysis;

namespace GrapeCity.QuaveRen.Serializer
{
	public class ReportCodeDomSerializer : CodeDomSerializer
	{
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			CodeDomSerializer serializer = GetBaseSerializer(manager);
			try
			{
				// A failure to clear is ignored so that deserialization still proceeds.
				OnSectionReportClear();
			}
			catch
			{
				// Clear couldn't be called because scope is not ready
			}

			return serializer.Deserialize(manager, codeObject);
		}

		/// <summary>
		/// Clear temporary queue before deserializing to avoid overlapped serialization
		/// </summary>
		private static void OnSectionReportClear()
		{
			SectionReport.CurrentMasterReportQueue.Clear();
		}

		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			object returnValue = GetBaseSerializer(manager).Serialize(manager, value);
			SectionReportWrapper wrapper = SectionReportWrapper.FromObject(value);
			// The extra assignment is added only for a statement collection and only when no
			// MasterReport property assignment already exists.
			if (returnValue is CodeStatementCollection && wrapper.IsSerializing)
			{
				bool exist = false;
				CodeStatementCollection statements = (CodeStatementCollection)returnValue;
				foreach (CodeStatement statement in statements)
				{
					if (statement is CodeAssignStatement)
					{
						CodeAssignStatement assignment = (CodeAssignStatement)statement;
						if (assignment.Left is CodePropertyReferenceExpression && ((CodePropertyReferenceExpression)assignment.Left).PropertyName == "MasterReport")
						{
							exist = true;
							break;
						}
					}
				}

				if ((!exist))
				{
					CodeAssignStatement codeStatement = new CodeAssignStatement(new CodePropertyReferenceExpression(this.SerializeToExpression(manager, value), "MasterReport"), new CodePrimitiveExpression(wrapper.MasterReport));
					// The new assignment sets MasterReport to the wrapper's value as a literal and
					// goes at index 4 of the statements, so the collection must already hold at
					// least four.
					statements.Insert(4, codeStatement);
				}
			}

			return returnValue;
		}

		private CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
		{
			// Get the base serializer
			return (CodeDomSerializer)manager.GetSerializer(typeof(Component),typeof(CodeDomSerializer));
		}
	}
}
