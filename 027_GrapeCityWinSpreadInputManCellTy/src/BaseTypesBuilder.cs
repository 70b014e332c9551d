/*
 * Default builder that a collection editor asks for the kinds of field it can offer, for templates
 * and for a custom pattern form. BuildItems scans the exported types in the assembly of the
 * generic argument. It keeps the public, concrete subclasses that have a parameterless
 * constructor, then appends the argument itself when it passes the same test. Ability is a flag
 * set that Support checks, and the template members here return null or throw, so the subclasses
 * in this document override them together with Ability. Target holds the edited object for
 * builders that read it.
 */
using GrapeCity.Win.Spread.InputMan.CellType.Fields;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;


namespace GrapeCity.Win.Spread.InputMan.CellType.Design
{
    internal class BaseTypesBuilder<T> : ITypesBuilder
    {
        #region Fields

        /// <summary>
        /// Edited object; NumberFieldTypesBuilder reads it in BuildTemplatesFrom and in the
        /// one-argument BuildTemplatesFromResult, so it must be set before those calls.
        /// </summary>
        private object _target;

        #endregion

        internal char ListSeparator
        {
            // Only the first character of the current thread culture's list separator is used, so
            // the value follows the culture, e.g. ',' for en-US and ';' for de-DE.
            get { return Thread.CurrentThread.CurrentCulture.TextInfo.ListSeparator[0]; }
        }

        internal string DefaultFormatRemainingString
        {
            get
            {
                // Four separators with '-' before the last, e.g. ',,,-,' when the separator is
                // ','; the number builders append it after each digit pattern.
                return ListSeparator.ToString() + ListSeparator.ToString() + ListSeparator.ToString()
                            + "-" + ListSeparator.ToString();
            }
        }

        public virtual CollecitonAbility Ability
        {
            get
            {
                return CollecitonAbility.Editable;
            }
        }

        public virtual bool Support(CollecitonAbility collectionSupport)
        {
            // True only when every bit of collectionSupport is also set in Ability, e.g.
            // Editable|SupportTemplates checked against Editable alone gives false.
            return (this.Ability & collectionSupport) == collectionSupport;
        }

        public virtual List<FieldTypeItem<Type>> BuildItems<Type>() where Type : class
        {
            // The scan covers the assembly that defines the generic argument, not this builder's
            // assembly.
            var subTypes = GetTypes<Type>();
            return GetFieldTypeItemsFromTypes<Type>(subTypes);
        }

        public static List<FieldTypeItem<Type>> GetFieldTypeItemsFromTypes<Type>(System.Type[] types) where Type : class
        {
            var items = new List<FieldTypeItem<Type>>();
            foreach (var subType in types)
            {
                // IsSubclassOf excludes the type itself, which is added once below, so the base
                // type, when valid, ends up last in the list.
                if (IsValidType(subType) && subType.IsSubclassOf(typeof(Type)))
                {
                    items.Add(new FieldTypeItem<Type>(subType));
                }
            }
            var baseType = typeof(Type);
            // The base type goes through the same test, so an abstract base yields only its
            // subclasses.
            if (IsValidType(baseType))
            {
                items.Add(new FieldTypeItem<Type>(baseType));
            }

            return items;
        }
        private static System.Type[] GetTypes<Type>() where Type : class
        {
            var currAssembly = typeof(Type).Assembly;
            // Only public types visible outside the assembly are returned, so internal field types
            // never appear as items.
            var classTypes = currAssembly.GetExportedTypes();
            return classTypes;
        }
        private static bool IsValidType(System.Type subClass)
        {
            if (subClass == null)
                return false;
            if (subClass.IsPublic || subClass.IsNestedPublic)
            {
                if (!subClass.IsAbstract)
                {
                    // An empty Type array looks up the public parameterless instance constructor,
                    // and types without one are dropped.
                    return subClass.GetConstructor(new System.Type[0]) != null;
                }
            }
            return false;
        }

        public virtual List<TemplateItem<FieldType>> BuildTemplates<FieldType>()
        {
            // Throws NotSupportedException when Ability lacks SupportTemplates; otherwise it
            // returns null.
            if (!Support(CollecitonAbility.SupportTemplates))
            {
                throw new NotSupportedException();
            }
            return null;
        }
        public virtual Type[] BuildTemplatesFrom<Type>(string format)
        {
            return null;
        }
        public virtual FormatEditorForm CreateCustomPatternForm()
        {
            return null;
        }

        public virtual void DestroyCollectionMenus(List<System.Windows.Forms.ToolStripItem> items)
        {
            // Disposes every item passed in; the list itself is not cleared.
            foreach (var item in items)
            {
                item.Dispose();
            }
        }

        public object Target
        {
            get { return _target; }
            set { _target = value; }
        }

        public virtual List<System.Type> CloneableTypes
        {
            get { return null; }
        }



        public virtual TYPE[] BuildTemplatesFromResult<TYPE>(List<String> formatFields, object target)
        {
            Support(CollecitonAbility.BuildFromResult);
            throw new NotImplementedException();
        }

        public virtual TYPE[] BuildTemplatesFromResult<TYPE>(List<String> formatFields)
        {
            Support(CollecitonAbility.BuildFromResult);
            throw new NotImplementedException();
        }
    }
}
