using System;
using System.Collections;
using System.Drawing;
using System.IO;
using GrapeCity.QuaveRen.Core.Document;
using GrapeCity.QuaveRen.Core.Drawing;
using GrapeCity.QuaveRen.Document.Section.Annotations;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Rendering.Page;
using GrapeCity.QuaveRen.Rendering.Page.Annotations;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
	{
		/// <summary>
///		This class represents collection of annotations in document or page.
/// </summary>
public class AnnotationCollection : CollectionBase
	{
		#region Namespace
		private static readonly string AnnotationsNamespace = typeof(AnnotationCollection).Namespace;
		#endregion
		#region Events

		/// <summary>
///			 Event raised when annotation added to collection 
/// </summary>
public event Action<AnnotationCollection, Annotation> AnnotationAdded;

		/// <summary>
///			 Event raised when annotation removed from collection 
/// </summary>
public event Action<AnnotationCollection, Annotation> AnnotationRemoved;

		/// <summary>
///			 Event raised when collection cleared 
/// </summary>
public event Action CollectionCleared;

		private void RaiseAnnotationAdded(Annotation a)
		{
			if (AnnotationAdded != null)
				AnnotationAdded(this, a);
		}

		private void RaiseAnnotationRemoved(Annotation a)
		{
			if (AnnotationRemoved != null)
				AnnotationRemoved(this, a);
		}

		private void RaiseCollectonCleared()
		{
			if (CollectionCleared != null)
				CollectionCleared();
		}

		/// <summary>
		/// Raised after the list is emptied; AnnotationRemoved is not raised per item on Clear.
		/// </summary>
		protected override void OnClearComplete()
		{
			base.OnClearComplete();
			RaiseCollectonCleared();
		}

		#endregion Events
		#region Fields
		private Color _backColor = Color.White;
		private RectangleF _rcPage = RectangleF.Empty;
		#endregion Fields

		#region Ctor
		/// <summary>
///			 Creates a new empty AnnotationsCollection element 
/// </summary>
public AnnotationCollection()
		{
		}

		#endregion
		#region Public properties
		/// <summary>
///			 Gets or sets the background color
/// </summary>
public Color BackColor
		{
			get => _backColor;
			set => _backColor = value;
		}

		internal RectangleF PageRect
		{
			get => _rcPage;
			set
			{
				if (_rcPage != value)
				{
					_rcPage = value;
				}
			}
		}

		/// <summary>
///			 Gets annotation from colleciton with specified index. 
/// </summary>
public Annotation this[int index] => List[index] as Annotation;

		/// <summary>
///			 Add annotation to collection. 
/// </summary>
/// <param name="annotation">annotation</param>
public void Add(Annotation annotation)
		{
			// Duplicates are ignored, so the same instance is never stored twice and
			// AnnotationAdded is not raised again.
			if( List.Contains( annotation ))
				return;
			List.Add(annotation);
		}

		protected override void OnInsertComplete(int index, object value)
		{
			var a = (Annotation)value;
			// The owner is set before handlers run, so AnnotationAdded subscribers already see the
			// annotation attached to this collection.
			a.collection = this;
			RaiseAnnotationAdded(a);
			base.OnInsertComplete(index, value);
		}

		/// <summary>
///			 Remove annotation from collection 
/// </summary>
/// <param name="annotation"></param>
public void Remove(Annotation annotation)
		{
			List.Remove(annotation);
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			var a = (Annotation)value;
			RaiseAnnotationRemoved(a);
			base.OnRemoveComplete(index, value);
		}

		/// <summary>
/// Does nothing.
/// </summary>
/// <param name="annotation">An annotation object.</param>
public void Refresh(Annotation annotation)
		{
		}

		#endregion

		internal void Save(BinaryWriter writer, short version)
		{
			// Layout is an Int32 count followed, per annotation, by its type name string and its
			// own serialized data; Load reads the same order.
			writer.Write(List.Count);
			foreach (Annotation annotation in List)
			{
				string annoClassName = annotation.GetType().ToString();
				writer.Write(annoClassName);
				annotation.Serialize(writer, version);
			}
		}

		internal void Load(BinaryReader reader, short version, IImagePersistenceService imagePersistenceService)
		{
			// Clearing first raises CollectionCleared, and each List.Add below raises
			// AnnotationAdded through OnInsertComplete.
			List.Clear();
			int count = reader.ReadInt32();
			for (int i = 0; i < count; i++)
			{
				string annoClassName = reader.ReadString();
				// The substring keeps the leading dot, so only the simple type name is kept and
				// re-rooted under this class's namespace, whatever namespace was written by Save.
				string name = annoClassName.Substring(annoClassName.LastIndexOf('.'));
				string fullName = AnnotationsNamespace + name;
				try
				{
					// Type.GetType with a non-assembly-qualified name returns null for unresolved
					// types; CreateInstance then throws and the entry is skipped by the empty
					// catch.
					Annotation annotation = (Annotation)Activator.CreateInstance(Type.GetType(fullName));
					if (annotation is AnnotationImage annotationImage)
						annotationImage.imagePersistenceService = imagePersistenceService;
					annotation.Deserialize(reader, version);
					List.Add(annotation);
				}
				catch (Exception)
				{
				}
			}
		}
	}
}
