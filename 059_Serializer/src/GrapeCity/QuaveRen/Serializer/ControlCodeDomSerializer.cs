/*
 * Wraps the framework's component CodeDOM serializer for report controls. Serialize lets the base
 * produce statements and, only when ProjectHelper.IsCodeBased finds a site without an
 * IARDesignerService, moves "OutputFormat" and "RTF" assignment values into invariant resources
 * and strips "Encoding" assignments. Deserialize lets the base build the instance and then applies
 * resource values to it; a Picture's image stream is captured before that step and put back
 * afterward. Both paths get the base serializer through GetBaseSerializer.
 */
namespace GrapeCity.QuaveRen.Serializer
{
	#region Using Directives

	using System.CodeDom;
	using System.Reflection;
	using System.Resources;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.ComponentModel.Design.Serialization;
	using System.IO;
	using GrapeCity.QuaveRen.SectionReportModel;

	#endregion
	public class ControlCodeDomSerializer : CodeDomSerializer
	{
		#region Serialization
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
			object codeExpression = baseSerializer.Serialize(manager, value);

			// Components without a site, or sited under the designer service, keep the base output
			// unchanged.
			if (!ProjectHelper.IsCodeBased(value))
			{
				return codeExpression;
			}

			if (codeExpression is CodeStatementCollection)
			{
				CodeStatementCollection codeObject = codeExpression as CodeStatementCollection;
				// Statements are collected here and removed after the loop, because removing from
				// the collection while enumerating it would break the enumeration.
				List<CodeStatement> removeList = new List<CodeStatement>();

				foreach (CodeStatement statement in codeObject)
				{
					if (statement is CodeAssignStatement)
					{
						CodeAssignStatement assignStatement = statement as CodeAssignStatement;
						if (assignStatement.Left is CodePropertyReferenceExpression)
						{
							CodePropertyReferenceExpression reference = assignStatement.Left as CodePropertyReferenceExpression;
							switch (reference.PropertyName)
							{
								case "OutputFormat":
								case "RTF":
									object strValue = null;
									// The key is the component's name plus the property name, e.g.
									// a component named "textBox1" assigning RTF gives
									// "textBox1.RTF".
									string resourceName = manager.GetName(value) + "." + reference.PropertyName;
									if (assignStatement.Right is CodePrimitiveExpression)
									{
										// A literal value is stored under that key and the right
										// side becomes resources.GetString("textBox1.RTF"), so the
										// generated code needs a local named "resources".
										strValue = (assignStatement.Right as CodePrimitiveExpression).Value;

										SerializeResourceInvariant(manager, resourceName, strValue);

										CodeVariableReferenceExpression varExp = new CodeVariableReferenceExpression("resources");
										CodeMethodInvokeExpression mi = new CodeMethodInvokeExpression(varExp, "GetString");
										mi.Parameters.Add(new CodePrimitiveExpression(resourceName));
										assignStatement.Right = mi;
									}
									else if (assignStatement.Right is CodeMethodInvokeExpression)
									{
										// When the right side is already a method call, the
										// current value is read from the component itself and
										// stored again; a null value skips the statement and
										// leaves it as is.
										PropertyDescriptor pd = TypeDescriptor.GetProperties(value)[reference.PropertyName];
										if (pd != null)
											strValue = pd.GetValue(value);

										if (strValue == null)
											continue;

										SerializeResourceInvariant(manager, resourceName, strValue);

									}
									break;
								case "Encoding":
									// Encoding assignments are dropped, so generated code never
									// sets that property.
									removeList.Add(statement);
									break;
							}
						}
					}
				}
				foreach (CodeStatement statement in removeList)
				{
					codeObject.Remove(statement);
				}
			}
			return codeExpression;

		}
		#endregion
		#region Deserialization
		// For the serialization items, a Picture has a problem with design time. 
		// For example, if you set the Picture.Image at design time the picture gets scaled.
		// To preserve the integrity of the picture, its image data is kept while the resources are applied.
		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			CodeDomSerializer baseSerializer = GetBaseSerializer(manager);
			object instance = baseSerializer.Deserialize(manager, codeObject);
			Picture pic = instance as Picture;
			if (pic != null)
			{
				System.IO.Stream imgData = pic.ImageData;
				this.DeserializePropertiesFromResources(manager, instance, null);
				if (imgData != null)
					pic.ImageData = imgData;
			}
			else if (instance != null)
			{
				this.DeserializePropertiesFromResources(manager, instance, null);
			}
			return instance;
		}
		#endregion

		#region Utilities

		/// <summary>
		/// Looks up the CodeDomSerializer the manager supplies for Component; Serialize and
		/// Deserialize call into it directly, so a null result makes them throw.
		/// </summary>
		private static CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
		{
			return (CodeDomSerializer)manager.GetSerializer(typeof(Component),
				typeof(CodeDomSerializer));
		}

		#endregion
	}
}
