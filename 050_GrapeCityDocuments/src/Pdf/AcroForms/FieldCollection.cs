using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Wrappers;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Pdf.AcroForms
{
    public class FieldCollection : OwnedCollection<Field>
    {
        #region object model
        internal FieldCollection(PdfDictWrapper owner)
        {
            Owner = owner;
        }

        /// <summary>
        /// Shares m_Flags with the base class, so bit 0x0002 must not be used by another flag
        /// there.
        /// </summary>
        private protected const int c_flgDisableNameChecking = 0x0002;
        private protected const int c_flgMax = 0x0002;

        private bool disableNameChecking
        {
            get => m_Flags.GetBit(c_flgDisableNameChecking);
            set => m_Flags.SetBit(c_flgDisableNameChecking, value);
        }
        #endregion

        #region CollectionBase

        /// <summary>
        /// CollectionBase
        /// </summary>
        protected override void ClearItems()
        {
            foreach (var fld in this)
            {
                fld.OnRemovedFromCollection();
            }
            base.ClearItems();
        }
        /// <summary>
        /// CollectionBase
        /// </summary>
        /// <param name="index"></param>
        protected override void RemoveItem(int index)
        {
            this[index].OnRemovedFromCollection();

            base.RemoveItem(index);
        }
        /// <summary>
        /// CollectionBase
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void InsertItem(int index, Field item)
        {
            doChecks(item);
            base.InsertItem(index, item);
        }
        /// <summary>
        /// CollectionBase
        /// </summary>
        /// <param name="index"></param>
        /// <param name="item"></param>
        protected override void SetItem(int index, Field item)
        {
            doChecks(item);
            // Checks run before the old field is detached, so a failed check leaves the slot and
            // its field unchanged.
            this[index].OnRemovedFromCollection();

            base.SetItem(index, item);
        }

        #endregion

        #region private

        /// <summary>
        /// Names are checked only against this collection, not child or parent collections, and the
        /// comparison is case-sensitive.
        /// </summary>
        private void doChecks(Field newField)
        {
            if (!disableNameChecking)
            {
                if (string.IsNullOrEmpty(newField.Name))
                {
                    // Unnamed fields get "fldN", starting at Count + 1 and going up past names
                    // already taken, e.g. three fields with fld4 present give fld5.
                    int cnt = Count + 1;
                    while (this.FirstOrDefault(f => string.Compare(f.Name, string.Format("fld{0}", cnt), false) == 0) != null)
                    {
                        cnt++;
                    }
                    newField.Name = string.Format("fld{0}", cnt);
                }
                else
                {
                    // A duplicate name throws, so adding the same name twice fails unless checking
                    // is turned off.
                    if (this.FirstOrDefault(f => string.Compare(f.Name, newField.Name, false) == 0) != null)
                        throw new Exception(string.Format(Strings.DuplicateItemName, typeof(Field).Name, newField.Name));
                }
            }
        }

        //Checks for presence of signatures in interactive form,
        //either with value specified (i.e. signed) or widget annotations only, so no value
        //(i.e. includes unsigned signature fields)
        internal bool ContainsSignatureField()
        {
            foreach (var field in this)
            {
                if (field.fieldType == FieldType.Sig)
                    return true;

                // Searches child fields recursively, so a signature field nested at any depth
                // counts.
                if (field.Children.ContainsSignatureField())
                    return true;
            }
            return false;
        }

        //Checks for presence of actual signatures only, so no signature unsigned signature fields 
        internal bool ContainsSignedField()
        {
            foreach(var field in this)
            {
                if(field.fieldType == FieldType.Sig)
                {
                    // A signed field has a dictionary in V; a SignatureField with a non-null Value
                    // also counts.
                    if (field.PdfValue is IPdfDict)
                        return true;

                    if (field is SignatureField sf && sf.Value != null)
                        return true;
                }

                if (field.Children.ContainsSignedField())
                    return true;
            }
            return false;
        }
        #endregion

        #region internal

        /// <summary>
        /// Adds without name checks or auto-naming, e.g. for fields read from an existing file
        /// where duplicate names can occur.
        /// </summary>
        internal void AddInternal(Field field)
        {
            disableNameChecking = true;
            Add(field);
            disableNameChecking = false;
        }

        /// <summary>
        /// Tries each dotted prefix as a field name, so "a.b.c" can match a field literally named
        /// "a.b" and then look for "c" among its children.
        /// </summary>
        internal void FindFieldsByPath(string fieldName, List<Field> result)
        {
            int dotIndex = 0;
            while(dotIndex < fieldName.Length)
            {
                dotIndex = fieldName.IndexOf('.', dotIndex+1);
                if (dotIndex == -1)
                    dotIndex = fieldName.Length;

                var partictype = fieldName.Substring(0, dotIndex);

                var fld = FindByName(partictype);
                if (fld != null)
                {
                    if (dotIndex >= fieldName.Length)
                    {
                        result.Add(fld);
                        // A name is unique in one collection, so a full match ends this level.
                        break;                      //there is not any other field with such name      
                    }
                    else
                    {
                        if (fld.Children.Count > 0)
                        {
                            // Matches in children are appended to result, so one path can give
                            // several fields across different prefixes.
                            fld.Children.FindFieldsByPath(fieldName.Substring(dotIndex + 1), result);
                        }
                    }
                }
            }
        }
        #endregion

        #region public

        /// <summary>
        /// Finds a field by name, if the field is not found, returns <see langword="null"/>.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public Field FindByName(string fieldName)
        {
            foreach (var field in this)
            {
                if (String.Compare(field.Name, fieldName, false) == 0)
                    return field;
            }
            return null;
        }

        /// <summary>
        /// Finds a field by name, if the field is not found, throws an exception.
        /// </summary>
        /// <param name="fieldName"></param>
        /// <returns></returns>
        public Field this[string fieldName]
        {
            get
            {
                var field = FindByName(fieldName);
                if (field == null)
                    throw new Exception(string.Format(Strings.FieldNotFound, fieldName));

                return field;
            }
        }

        public bool HasSignatures => ContainsSignatureField();

        /// <summary>
        /// If the FieldCollection is the AcroForm.Fields, the method returns the parent PdfDocument.
        /// If the FieldCollection is the Fields collection of some Field (i.e. Field.Children), the method returns the parent Field
        /// </summary>
        public PdfDictWrapper Owner
        {
            get => (PdfDictWrapper)base.Owner;
            private set => base.Owner = value;
        }

        /// <summary>
        /// If the FieldCollection is the AcroForm.Fields, the method returns the parent PdfDocument.
        /// If the FieldCollection is the Fields collection of some Field (i.e. Field.Children), the method return PdfDocument the parent Field resides in 
        /// </summary>
        public EldeRaDocument Doc
        {
            get
            {
                var owner = Owner;
                if (owner is Field parentField)
                    return parentField.Doc;
                if (owner is AcroForm acroForm)
                    return acroForm.Doc;
                return null;
            }
        }

        public AcroForm AcroForm
        {
            get
            {
                if (Doc != null)
                    return Doc.AcroForm;
                return null;
            }
        }

        /// <summary>
        /// Null when this collection is the top-level form field list.
        /// </summary>
        public Field Field => Owner as Field;
        #endregion
    }
}
