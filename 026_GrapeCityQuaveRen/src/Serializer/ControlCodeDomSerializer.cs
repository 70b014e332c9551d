/*
 * Customizes how report controls are written to designer code and read back. Serialize delegates
 * to the serializer registered for Component while a temporary provider wraps property
 * serializers, so that byte-array properties go to resources. For sited controls other than a
 * SectionReport, it then post-processes the emitted assignments: some are dropped, text properties
 * move to resources, and empty barcode option strings are pruned. Deserialize also delegates to
 * the base serializer, then restores properties stored in resources while keeping any ImageData
 * stream the code produced.
 */
using System;
using System.Collections.Generic;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.IO;
using System.Reflection;
using EnvDTE;
using GrapeCity.QuaveRen.Design;
using System.Linq;

namespace GrapeCity.QuaveRen.Serializer
{
	public class ControlCodeDomSerializer : CodeDomSerializer
	{
		public override object Serialize(IDesignerSerializationManager manager, object value)
		{
			// Specifying of the serialization and deserialization strategy
			manager.AddSerializationProvider(BytesSerializerProvider.Instance);
			object returnValue;
			try
			{
				returnValue = GetBaseSerializer(manager).Serialize(manager, value);
			}
			finally
			{
				// Removed in finally so the wrapper affects only this call, even if the base
				// serializer throws; otherwise later serializations through the same manager would
				// keep using it.
				manager.RemoveSerializationProvider(BytesSerializerProvider.Instance);
			}

			// The post-processing below runs only for sited components whose type is not the
			// SectionReport; see ProjectHelper.IsCodeBased.
			if (ProjectHelper.IsCodeBased(value))
			{
				if (returnValue is CodeStatementCollection)
				{
					CodeStatementCollection statements = returnValue as CodeStatementCollection;
					// Keyed by property name, so if a property is assigned more than once, only
					// the last assignment is tracked and can be rewritten or removed.
					Dictionary<string, CodeAssignStatement> assignments = new Dictionary<string, CodeAssignStatement>(statements.Count);
					// Removals are collected here and applied after the loop because the statement
					// collection is being enumerated at this point.
					var removedAssignments = new List<CodeAssignStatement>();
					foreach (CodeStatement statement in statements)
					{
						if (statement is CodeAssignStatement)
						{
							CodeAssignStatement assignment = statement as CodeAssignStatement;
							if (assignment.Left is CodePropertyReferenceExpression)
							{
								CodePropertyReferenceExpression reference = assignment.Left as CodePropertyReferenceExpression;
								assignments[reference.PropertyName] = assignment;
							}
						}
					}
					// isCustom is true when Html has a non-blank value. The value comes from the
					// literal in the code or, when the code reads it through a method call, from
					// the control's current property value. It decides which of Html and RTF
					// survives.
					var isCustom = false;
					if (assignments.TryGetValue("Html", out var formatProperty))
					{
						object value1 = null;
						if (formatProperty.Right is CodePrimitiveExpression expression1)
						{
							value1 = expression1.Value;
						}
						else if (formatProperty.Right is CodeMethodInvokeExpression)
						{
							value1 = TypeDescriptor.GetProperties(value)["Html"]?.GetValue(value);
						}

						isCustom = value1 != null && !string.IsNullOrWhiteSpace(value1.ToString());
					}

					// Example: for a control named textBox1 whose Html is a non-blank literal, any
					// RTF assignment is dropped. The Html assignment becomes a call to
					// resources.GetString("textBox1.Html"), and the text is stored as an invariant
					// resource under that key.
					foreach (KeyValuePair<string, CodeAssignStatement> pair in assignments)
					{
						CodeAssignStatement assignment = pair.Value;
						CodePropertyReferenceExpression reference = (CodePropertyReferenceExpression)assignment.Left;
						switch (reference.PropertyName)
						{
							// ImageData and Encoding assignments are removed from the generated
							// code.
							case "ImageData":
								// Remove it
								removedAssignments.Add(assignment);
								break;
							case "OutputFormat":
							case "RTF":
							case "Html":
								if (reference.PropertyName == "Html" && !isCustom)
								{
									removedAssignments.Add(assignment);
									break;
								}

								if (reference.PropertyName == "RTF" && isCustom)
								{
									removedAssignments.Add(assignment);
									break;
								}

								// The resource key is the component's name, a dot and the property
								// name.
								string name = manager.GetName(value) + "." + reference.PropertyName;
								if (assignment.Right is CodePrimitiveExpression primitive)
								{
									object text = (assignment.Right as CodePrimitiveExpression).Value;
									SerializeResourceInvariant(manager, name, text);
									// Literal text is stored as an invariant resource, and the
									// right side is replaced by a GetString lookup of that key on
									// a variable named resources.
									CodeMethodInvokeExpression method = new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("resources"), "GetString");
									method.Parameters.Add(new CodePrimitiveExpression(name));
									assignment.Right = method;
								}
								else if (assignment.Right is CodeMethodInvokeExpression)
								{
									// When the code already reads the value through a method call,
									// the statement is kept and only the resource entry is
									// refreshed from the live property value. A missing property
									// or a null value leaves everything unchanged.
									PropertyDescriptor descriptor = TypeDescriptor.GetProperties(value)[reference.PropertyName];
									object text = null;
									if (descriptor != null)
									{
										text = descriptor.GetValue(value);
									}

									if (text == null)
									{
										break;
									}

									SerializeResourceInvariant(manager, name, text);
								}

								break;
							case "Encoding":
								// Remove it
								removedAssignments.Add(assignment);
								break;
							case "DataMatrixOptions":
							case "MicroQRCodeOptions":
							case "QRCodeOptions":
							case "Code49Options":
							case "GS1CompositeOptions":
							case "Code128Options":
							case "MaxiCodeOptions":
							case "MicroPDF417Options":
							case "PDF417Options":
							case "RssExpandedStackedOptions":
								// An option assignment is dropped only when its right side is a
								// literal whose text is null or empty; other expressions are kept.
								if (assignment.Right is CodePrimitiveExpression primitiveExpression)
								{
									string datamatrixOption = primitiveExpression.Value?.ToString();
									if (string.IsNullOrEmpty(datamatrixOption))
									{
										removedAssignments.Add(assignment);
									}
								}

								break;
						}
					}

					//Remove state assignments
					foreach (var removingItem in removedAssignments)
					{
						statements.Remove(removingItem);
					}
				}
			}

			return returnValue;
		}

		public override object Deserialize(IDesignerSerializationManager manager, object codeObject)
		{
			// A null result from the base serializer is passed straight back without touching
			// resources.
			object control = GetBaseSerializer(manager).Deserialize(manager, codeObject);
			if (control == null)
			{
				return null;
			}

			// Work around for Image property
			PropertyInfo imageProperty = control.GetType().GetProperty(@"ImageData");
			if (imageProperty != null)
			{
				Stream imageStream = imageProperty.GetValue(control, null) as Stream;
				DeserializePropertiesFromResources(manager, control, null);
				if (imageStream != null)
				{
					imageProperty.SetValue(control, imageStream, null);
				}
			}
			else
			{
				// Deserialize all properties from resources, using DesignerSerializationManager
				DeserializePropertiesFromResources(manager, control, null);
			}

			return control;
		}

		/// <summary>
		/// Asks the manager for the serializer registered for Component, so both overrides reuse
		/// the default component behaviour and only adjust its output or result.
		/// </summary>
		private static CodeDomSerializer GetBaseSerializer(IDesignerSerializationManager manager)
		{
			// Get the base serializer
			return (CodeDomSerializer)manager.GetSerializer(typeof(Component), typeof(CodeDomSerializer));
		}

		/// <summary>
		/// Use the resources keys that should be serializeble for strings and bytes[]
		/// </summary>
		private class BytesSerializerProvider : IDesignerSerializationProvider
		{
			/// <summary>
			/// Single shared instance. Serialize adds and removes this same object, so registration
			/// and removal match.
			/// </summary>
			public static readonly IDesignerSerializationProvider Instance = new BytesSerializerProvider();

			private BytesSerializerProvider()
			{
			}

			/// <summary>
			/// Answers only for property serializers when a current serializer exists. It wraps
			/// that serializer once and skips one that is already a SerializerWrapper, so repeated
			/// lookups don't nest wrappers. Returning null leaves the manager's choice unchanged.
			/// </summary>
			public object GetSerializer(IDesignerSerializationManager manager, object currentSerializer, Type objectType, Type serializerType)
			{
				if (currentSerializer != null &&
					serializerType == typeof(MemberCodeDomSerializer) &&
					typeof(PropertyDescriptor).IsAssignableFrom(objectType))
				{
					if (!(currentSerializer is SerializerWrapper))
					{
						return new SerializerWrapper((MemberCodeDomSerializer)currentSerializer);
					}
				}

				return null;
			}

			/// <summary>
			/// Handles byte-array properties itself and hands every other member, and every
			/// ShouldSerialize decision, to the wrapped serializer.
			/// </summary>
			private sealed class SerializerWrapper : MemberCodeDomSerializer
			{
				private readonly MemberCodeDomSerializer _memberCodeDomSerializer;

				public SerializerWrapper(MemberCodeDomSerializer memberCodeDomSerializer)
				{
					_memberCodeDomSerializer = memberCodeDomSerializer;
				}

				public override void Serialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor, CodeStatementCollection statements)
				{
					PropertyDescriptor prop = (PropertyDescriptor)descriptor;
					// Example: a byte[] property Data on component image1 is written as
					// image1.Data = (byte[])resources.GetObject("image1.Data"), with the bytes
					// saved as an invariant resource. A null value, or a component that cannot be
					// turned into an expression, produces no statement.
					if (prop.PropertyType == typeof(byte[]))
					{
						object owner = prop.GetValue(value);
						if (null == owner) return;

						CodeExpression targetExpression = SerializeToExpression(manager, value);
						if (null == targetExpression) return;

						string name = manager.GetName(value) + "." + prop.Name;
						SerializeResourceInvariant(manager, name, owner);
						CodePropertyReferenceExpression reference = new CodePropertyReferenceExpression(targetExpression, prop.Name);
						CodeMethodInvokeExpression method = new CodeMethodInvokeExpression(new CodeVariableReferenceExpression("resources"), "GetObject");
						method.Parameters.Add(new CodePrimitiveExpression(name));
						statements.Add(new CodeAssignStatement(reference, new CodeCastExpression(typeof(byte[]), method)));
					}
					else
					{
						_memberCodeDomSerializer.Serialize(manager, value, descriptor, statements);
					}
				}

				public override bool ShouldSerialize(IDesignerSerializationManager manager, object value, MemberDescriptor descriptor)
				{
					return _memberCodeDomSerializer.ShouldSerialize(manager, value, descriptor);
				}
			}
		}
	}
}
