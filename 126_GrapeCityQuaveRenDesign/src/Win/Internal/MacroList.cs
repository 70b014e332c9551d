/*
 * Holds macro records, binds each one by reflection to a key-handler delegate, and turns its
 * stored parameter text into a typed value. LinkMacros splits a macro's full name at the last dot.
 * FindTarget resolves the part before the dot to an object reachable from the owner. The fields of
 * the key handlers are then scanned for a delegate on that object whose method name matches the
 * part after the dot.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using VelneNo.Common;
using VelneNo.Editor;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
	internal class MacroList : List<MacroData>, IMacroList
	{
		/// <summary>
		/// Matching uses the simple type name only: first the owner itself, then each public
		/// instance property whose declared type is named target or "I" plus target. Returns null
		/// for a null owner or when nothing matches.
		/// </summary>
		private object FindTarget(object owner, string target)
		{
			bool flag = owner == null;
			if (flag)
			{
				return null;
			}
			flag = (owner.GetType().Name == target);
			if (flag)
			{
				return owner;
			}
			PropertyInfo[] properties = owner.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public);
			foreach (PropertyInfo propertyInfo in properties)
			{
				bool flag3 = propertyInfo.PropertyType.Name == target;
				if (flag3)
				{
					return propertyInfo.GetValue(owner, null);
				}
				bool flag4 = propertyInfo.PropertyType.Name == "I" + target;
				if (flag4)
				{
					return propertyInfo.GetValue(owner, null);
				}
			}
			return null;
		}

		public void LinkMacros(object owner, KeyHandlers keyHandlers)
		{
			foreach (MacroData macro in this)
			{
				string fullName = macro.FullName;
				bool flag = fullName != null && macro.FullName != string.Empty;
				if (flag)
				{
					// Both delegates are cleared first, so a macro that no longer resolves ends up
					// unbound instead of keeping an old binding.
					macro.Action = null;
					macro.ActionEx = null;
					// For "View.ScrollUp", num is 4, so the target is "View" and the method is
					// "ScrollUp". A name without a dot stays unbound.
					int num = macro.FullName.LastIndexOf('.');
					bool flag2 = num >= 0;
					if (flag2)
					{
						object obj = this.FindTarget(owner, macro.FullName.Substring(0, num));
						bool flag3 = obj != null;
						if (flag3)
						{
							string text = macro.FullName.Substring(num + 1);
							FieldInfo[] fields = keyHandlers.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public);
							for (int i = 0; i < fields.Length; i++)
							{
								object value = fields[i].GetValue(keyHandlers);
								bool flag4 = value is MacroAction;
								if (flag4)
								{
									MacroAction action = (MacroAction)value;
									// The delegate's target must be the same instance that
									// FindTarget returned, not just an object of the same type.
									bool flag5 = action.Target == obj && action.Method.Name == text;
									if (flag5)
									{
										macro.Action = action;
										break;
									}
								}
								bool flag6 = value is MacroActionEx;
								if (flag6)
								{
									MacroActionEx actionEx = (MacroActionEx)value;
									bool flag7 = actionEx.Target == obj && actionEx.Method.Name == text;
									if (flag7)
									{
										macro.ActionEx = actionEx;
										break;
									}
								}
							}
						}
					}
				}
				// The parameter is parsed even when the name did not resolve. CharParam text is a
				// numeric code, so "65" gives 'A'.
				bool flag8 = macro.ParamType != KeyEventType.None && macro.ParamStr != string.Empty;
				if (flag8)
				{
					KeyEventType paramType = macro.ParamType;
					if (paramType == KeyEventType.IntParam)
					{
						macro.Param = int.Parse(macro.ParamStr);
					}
					else if (paramType == KeyEventType.CharParam)
					{
						macro.Param = (char)int.Parse(macro.ParamStr);
					}
					else if (paramType == KeyEventType.SelectionParam)
					{
						// The comparison ignores case, and any other text falls back to
						// SelectionType.None.
						bool flag9 = string.Compare(macro.ParamStr, SelectionType.Block.ToString(), true) == 0;
						if (flag9)
						{
							macro.Param = SelectionType.Block;
						}
						else
						{
							bool flag10 = string.Compare(macro.ParamStr, SelectionType.Stream.ToString(), true) == 0;
							if (flag10)
							{
								macro.Param = SelectionType.Stream;
							}
							else
							{
								macro.Param = SelectionType.None;
							}
						}
					}
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual ISerializationInfo SerializationInfo
		{
			get
			{
				return new MacroListSerializationInfo(this);
			}
			set
			{
				// The value is not stored; it only repairs its references against this list.
				value.FixupReferences(this);
			}
		}
	}
}
