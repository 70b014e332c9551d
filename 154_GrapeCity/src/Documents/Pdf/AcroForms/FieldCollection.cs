/*
 * Holds the fields at one level of the form tree, owned either by the AcroForm or by a parent
 * Field whose Children it is. Inserting or replacing a field gives it a generated name when it has
 * none and rejects a name already in use. Removing or clearing detaches the removed fields from
 * their pages. Lookup by name looks only at this level, while the signature checks and
 * CollectFieldsByPath walk down through each field's Children.
 */
using System;
using System.Collections.Generic;
using GrapeCity.Documents.Common;
using GrapeCity.Documents.OpenType;
using GrapeCity.Documents.Pdf.Localization;
using GrapeCity.Documents.Pdf.Spec;
using GrapeCity.Documents.Pdf.Wrappers;

namespace GrapeCity.Documents.Pdf.AcroForms
{
	public class FieldCollection : 
		OwnedCollection<Field>
	{
        /// <summary>
        /// Bit in the inherited m_Flags that m_DisableNameChecking reads and writes; c_flgMax names
        /// the highest bit taken here.
        /// </summary>
        private protected const int c_flgDisableNameChecking = 2;
        private protected const int c_flgMax = c_flgDisableNameChecking;

        internal FieldCollection(PdfDictWrapper owner)
		{
			Owner = owner;
		}

        /// <summary>
        /// Sorts the fields in place (the PDF exporter orders them by page and position), as
        /// PdfCollection.Sort does, and marks the collection changed.
        /// </summary>
        public void Sort(Comparison<Field> comparison)
        {
            ((List<Field>)Items).Sort(comparison);
            Changed = true;
        }

        private bool m_DisableNameChecking
        {
			get => BitFlags.GetFlag(m_Flags, c_flgDisableNameChecking);
			set => BitFlags.SetFlag(ref m_Flags, c_flgDisableNameChecking, value);
        }

        /// <summary>
        /// Each field is detached from its pages before the list is emptied.
        /// </summary>
        protected override void ClearItems()
		{
			foreach (var item in this)
			{
				item.ClearPages();
			}
			base.ClearItems();
		}

		protected override void RemoveItem(int index)
		{
			this[index].ClearPages();
			base.RemoveItem(index);
		}

		protected override void InsertItem(int index, Field item)
		{
			setFieldName(item);
			base.InsertItem(index, item);
		}

		/// <summary>
		/// The name is checked before the old field is touched, so a rejected name leaves the slot
		/// and its field's pages unchanged. The check runs against every current field, the one
		/// being replaced included.
		/// </summary>
		protected override void SetItem(int index, Field item)
		{
			setFieldName(item);
			this[index].ClearPages();
			base.SetItem(index, item);
		}

		/// <summary>
		/// An unnamed field gets fldN, counting up from Count+1 to the first free name; e.g. with
		/// two fields named fld3 and x, fld3 is taken and fld4 is chosen. A named field that
		/// matches an existing name throws.
		/// </summary>
		void setFieldName(Field field)
		{
			if (m_DisableNameChecking)
			{
				return;
			}
			if (string.IsNullOrEmpty(field.Name))
			{
				int k = Count + 1;
				for (; FindByName(string.Format("fld{0}", k)) != null; k++);
				field.Name = string.Format("fld{0}", k);
			}
			else
			{
				if (FindByName(field.Name) != null)
				{
					throw new Exception(string.Format(Strings.NameAlreadyExists, nameof(Field), field.Name));
				}
			}
		}

		/// <summary>
		/// Depth-first: true if any field at any depth has its own type Sig; the children of a
		/// signature field are not searched.
		/// </summary>
		internal bool HasSignatureFields()
		{
			foreach (var item in this)
			{
				if (item.OwnFieldType.GetValueOrDefault() == FieldType.Sig)
				{
					return true;
				}
				else
				{
					if (item.Children.HasSignatureFields())
					{
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// A signature field counts as signed if its value is a dictionary or, for a
		/// SignatureField, its Value is set; children are searched under every field.
		/// </summary>
		internal bool HasSignedSignatures()
		{
			foreach (var item in this)
			{
				if (item.OwnFieldType.GetValueOrDefault() == FieldType.Sig)
				{
					if (item.PdfValue is IPdfDict)
					{
						return true;
					}

					if (item is SignatureField sf && sf.Value != null)
					{
						return true;
					}
				}

				if (item.Children.HasSignedSignatures())
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Skips both the duplicate check and automatic naming for this one Add.
		/// </summary>
		internal void AddWithoutNameCheck(Field field)
		{
			m_DisableNameChecking = true;
			Add(field);
			m_DisableNameChecking = false;
		}

		/// <summary>
		/// Tries every split of a dotted path between a literal name at this level and nested
		/// Children, since names may contain dots. For "a.b.c" it tries "a" with "b.c" below it,
		/// then "a.b" with "c" below it, then "a.b.c" here; each full match is added to result.
		/// </summary>
		internal void CollectFieldsByPath(string fieldName, List<Field> result)
		{
			int index = 0;
			while (index < fieldName.Length)
			{
				// Searching from index + 1 means a dot at position 0 is never taken as a
				// separator.
				index = fieldName.IndexOf('.', index + 1);
				if (index == -1)
				{
					index = fieldName.Length;
				}
				var stem = fieldName.Substring(0, index);
				var field = this.FindByName(stem);
				if (field != null)
				{
					if (index >= fieldName.Length)
					{
						result.Add(field);
					}
					else
					{
						if (field.Children.Count > 0)
						{
							field.Children.CollectFieldsByPath(fieldName.Substring(index + 1), result);
						}
					}
				}
			}
		}

		/// <summary>
		/// Returns the first field at this level whose name matches by string.Compare, which is
		/// culture-sensitive and case-sensitive; null if none matches.
		/// </summary>
		public Field FindByName(string fieldName)
		{
			foreach (var item in this)
			{
				if (string.Compare(item.Name, fieldName) == 0)
				{
					return item;
				}
			}

			return null;
		}

		/// <summary>
		/// Unlike FindByName, a missing name throws.
		/// </summary>
		public Field this[string fieldName]
		{
			get
			{
				var field = FindByName(fieldName);
				if (field == null)
				{
					throw new Exception(string.Format(Strings.FieldByNameNotFound, fieldName));
				}

				return field;
			}
		}

		public bool HasSignatures => this.HasSignatureFields();

		public new PdfDictWrapper Owner
		{
			get { return (PdfDictWrapper)base.Owner; }
			private set { base.Owner = value; }
		}

		/// <summary>
		/// The document is reached through the owner, either a parent field or the AcroForm; any
		/// other owner gives null.
		/// </summary>
		public EldeRaDocument Doc
		{
			get
			{
				var p = Owner;
				if (p is Field f)
				{
					return f.Doc;
				}
				if (p is AcroForm a)
				{
					return a.Doc;
				}

				return null;
			}
		}

		public AcroForm AcroForm
		{
			get
			{
				if (Doc != null)
				{
					return Doc.AcroForm;
				}
				return null;
			}
		}

		/// <summary>
		/// Null when the collection belongs to the AcroForm rather than to a field.
		/// </summary>
		public Field Field => Owner as Field;
	}
}
