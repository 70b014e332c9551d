using GrapeCity.Documents.Pdf.Actions;
using GrapeCity.Documents.Pdf.Writer;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GrapeCity.Documents.Pdf.Spec
{
	/// <summary>
	/// Represents a PDF array object.
	/// </summary>
	public interface IPdfArray : IPdfObject
	{
		/// <summary>
		/// Gets the array elements.
		/// </summary>
		IList<IPdfObject> Array { get; }
		/// <summary>
		/// Gets or sets a value indicating whether the array was changed.
		/// </summary>
		bool Changed { get; set; }
		/// <summary>
		/// Gets a value indicating whether the array is a collection.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		bool IsCollection { get; }
	}

	/// <summary>
	/// Represents a PDF boolean object.
	/// </summary>
	internal interface IPdfBool : IPdfObject
	{
		/// <summary>
		/// Gets the boolean value.
		/// </summary>
		PdfBool Bool { get; }
	}

	/// <summary>
	/// Represents a PDF dictionary object.
	/// </summary>
	public interface IPdfDict : IPdfObject
	{
		/// <summary>
		/// Gets the dictionary entries.
		/// </summary>
		IDictionary<PdfName, IPdfObject> Dict { get; }
		/// <summary>
		/// Gets or sets a value indicating whether the dictionary was changed.
		/// </summary>
		bool Changed { get; set; }
	}

	/// <summary>
	/// Represents a PDF name object.
	/// </summary>
	internal interface IPdfName : IPdfObject
	{
		/// <summary>
		/// Gets the name value.
		/// </summary>
		PdfName Name { get; }
	}

	/// <summary>
	/// Represents the PDF null object.
	/// </summary>
	internal interface IPdfNull : IPdfObject
	{
		/// <summary>
		/// Gets the null value.
		/// </summary>
		PdfNull Null { get; }
	}

	/// <summary>
	/// Represents a PDF number object.
	/// </summary>
	internal interface IPdfNumber : IPdfObject
	{
		/// <summary>
		/// Gets the number value.
		/// </summary>
		PdfNumber Number { get; }
	}

	/// <summary>
	/// Represents a PDF object.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public interface IPdfObject
	{
		/// <summary>
		/// Clones the object when documents are merged.
		/// </summary>
		IPdfObject CloneForMerge(MergeDocumentsData mdd);
		/// <summary>
		/// Gets or sets a value indicating whether the object was loaded from a file.
		/// </summary>
		bool WasLoaded { get; set; }
		/// <summary>
		/// Gets a value indicating whether the object is indirect.
		/// </summary>
		bool Indirect { get; }
		/// <summary>
		/// Gets or sets the object identifier.
		/// </summary>
		PdfObjID ObjID { get; set; }
		/// <summary>
		/// Gets or sets a value indicating whether the object identifier was generated.
		/// </summary>
		bool ObjIDGenerated { get; set; }
		/// <summary>
		/// Gets a value indicating whether the object is empty.
		/// </summary>
		bool Empty { get; }
		/// <summary>
		/// Gets the identifier of the owning document.
		/// </summary>
		int DocID { get; }
		/// <summary>
		/// Gets a value indicating whether the content of the object was changed.
		/// </summary>
		bool IsContentChanged(EldeRaDocument doc);
		/// <summary>
		/// Resets the content changed state.
		/// </summary>
		void ResetContentChanged(EldeRaDocument doc);
		/// <summary>
		/// Writes the object.
		/// </summary>
		void Write(PdfStreamWriterBase w);
		/// <summary>
		/// Writes the object as an indirect object.
		/// </summary>
		void WriteIndirectObject(PdfDocStreamWriter w);
	}

	/// <summary>
	/// Represents a PDF reference object.
	/// </summary>
	internal interface IPdfRef : IPdfObject
	{
		/// <summary>
		/// Gets the reference value.
		/// </summary>
		PdfRef Ref { get; }
	}

	/// <summary>
	/// Represents a PDF string object.
	/// </summary>
	public interface IPdfString : IPdfObject, ActionHide.ILinkedObject, ActionFieldsBase.IFieldDef
	{
		/// <summary>
		/// Gets the string value.
		/// </summary>
		PdfString String { get; }
	}

	/// <summary>
	/// Specifies the flags of a PDF string.
	/// </summary>
	[Flags]
	public enum PdfStringFlags
	{
		/// <summary>
		/// No flags.
		/// </summary>
		None = 0,
		/// <summary>
		/// The string is written in hexadecimal format.
		/// </summary>
		HexFormat = 1,
		/// <summary>
		/// The string is encrypted.
		/// </summary>
		Encrypted = 2,
		/// <summary>
		/// The string is not to be encrypted.
		/// </summary>
		NotEncrypt = 4
	}
}
