namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Gives a newly built input control its default content, which each control describes through
    /// overridable members (so derived controls customise the defaults):
    /// GetDefaultFields / InitializeDefaultFields for the edit fields, GetDefaultDisplayFields for
    /// the display fields, and GetDefaultSideButtonTypes / InitializeDefaultSideButtons for the side
    /// buttons. A member a control does not have is skipped; a null result adds nothing.
    /// </summary>
    internal static class CustomizeDefaultHelper
    {
        private const BindingFlags InstanceMembers = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static void AddWidget(object widget)
        {
            AddWidget(widget, null);
        }

        /// <param name="widget">The control just built.</param>
        /// <param name="state">Not used; kept for the callers that pass it.</param>
        public static void AddWidget(object widget, object state)
        {
            if (widget == null)
            {
                throw new ArgumentNullException(nameof(widget));
            }
            Type type = widget.GetType();

            // edit fields: either a list to add, or the control fills its own collection
            object fields = GetProperty(widget, "Fields");
            object defaultFields = Invoke(widget, "GetDefaultFields");
            if (fields != null && defaultFields != null)
            {
                AddAll(fields, (IEnumerable)defaultFields);
            }
            MethodInfo initializeFields = FindMethod(type, "InitializeDefaultFields", 1);
            if (fields != null && initializeFields != null && initializeFields.GetParameters()[0].ParameterType.IsInstanceOfType(fields))
            {
                initializeFields.Invoke(widget, new object[] { fields });
            }

            // display fields
            object displayFields = GetProperty(widget, "DisplayFields");
            object defaultDisplayFields = Invoke(widget, "GetDefaultDisplayFields");
            if (displayFields != null && defaultDisplayFields != null)
            {
                AddAll(displayFields, (IEnumerable)defaultDisplayFields);
            }

            // side buttons: built from their types, then handed to the control to adjust
            object sideButtons = GetProperty(widget, "SideButtons");
            IList<Type> buttonTypes = Invoke(widget, "GetDefaultSideButtonTypes") as IList<Type>;
            if (sideButtons != null && buttonTypes != null && buttonTypes.Count > 0)
            {
                SideButtonBase[] buttons = new SideButtonBase[buttonTypes.Count];
                for (int i = 0; i < buttons.Length; i++)
                {
                    buttons[i] = (SideButtonBase)Activator.CreateInstance(buttonTypes[i], true);
                }
                MethodInfo initializeButtons = FindMethod(type, "InitializeDefaultSideButtons", 1);
                if (initializeButtons != null)
                {
                    initializeButtons.Invoke(widget, new object[] { buttons });
                }
                AddAll(sideButtons, buttons);
            }
        }

        private static object GetProperty(object target, string name)
        {
            // The most derived property of the name (a control may hide its base's collection with 'new').
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                PropertyInfo property = type.GetProperty(name, InstanceMembers | BindingFlags.DeclaredOnly);
                if (property != null && property.GetIndexParameters().Length == 0)
                {
                    return property.GetValue(target, null);
                }
            }
            return null;
        }

        private static object Invoke(object target, string name)
        {
            MethodInfo method = FindMethod(target.GetType(), name, 0);
            return method == null ? null : method.Invoke(target, null);
        }

        private static MethodInfo FindMethod(Type type, string name, int parameterCount)
        {
            for (; type != null; type = type.BaseType)
            {
                foreach (MethodInfo method in type.GetMethods(InstanceMembers | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == name && method.GetParameters().Length == parameterCount)
                    {
                        return method;
                    }
                }
            }
            return null;
        }

        /// <summary>Adds each item through the collection's Add method (the field and button collections check their items there).</summary>
        private static void AddAll(object collection, IEnumerable items)
        {
            IList list = collection as IList;
            foreach (object item in items)
            {
                if (item == null)
                {
                    continue;
                }
                if (list != null)
                {
                    list.Add(item);
                }
                else
                {
                    MethodInfo add = collection.GetType().GetMethod("Add", new Type[] { item.GetType() });
                    if (add == null)
                    {
                        throw new InvalidOperationException(collection.GetType().Name + " has no Add method for " + item.GetType().Name);
                    }
                    add.Invoke(collection, new object[] { item });
                }
            }
        }
    }
}
