/*
 * Keeps the annotations of one page in a list and raises events on every add, remove and clear
 * through the CollectionBase hooks. Each annotation gets the collection's page rectangle as it is
 * inserted, including during loading. Drawing paints every annotation, then, on screen only, the
 * adornments of the selected ones. Saving writes a count, then a type name and the annotation's
 * own data for each entry. Loading reads that back, rebuilding each type from its short name
 * inside this namespace, so stream order must match exactly.
 */
using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.IO;

namespace GrapeCity.QuaveRen.Document.Section.Annotations
{
	public class AnnotationCollection: System.Collections.CollectionBase
	{
		#region Events

		public event Action<AnnotationCollection, Annotation> AnnotationAdded;
		public event Action<AnnotationCollection, Annotation> AnnotationRemoved;
		public event Action CollectionCleared;
		#endregion

		#region Fields

		/// <summary>
		/// Prefix used by Load to rebuild type names, so saved types resolve only inside this
		/// namespace.
		/// </summary>
		private static readonly string AnnotationsNamespace = typeof (AnnotationCollection).Namespace;
		/// <summary>
		/// Tracks which annotations are selected; Draw reads it to choose which ones get
		/// adornments.
		/// </summary>
		private readonly SelectionService _selectionService = new SelectionService();
		private Color _backColor = Color.White;
		private RectangleF _rcPage = RectangleF.Empty;

		#endregion

		#region Private methods

		private void RaiseAnnotationAdded(Annotation a)
		{
			if (AnnotationAdded != null)
			{
				AnnotationAdded(this, a);
			}
		}

		private void RaiseAnnotationRemoved(Annotation a)
		{
			if (AnnotationRemoved != null)
			{
				AnnotationRemoved(this, a);
			}
		}

		private void RaiseCollectonCleared()
		{
			if (CollectionCleared != null)
			{
				CollectionCleared();
			}
		}

		protected override void OnClearComplete()
		{
			base.OnClearComplete();

			RaiseCollectonCleared();
		}

		#endregion
		#region Public properties

		public Color BackColor
		{
			get
			{
				return _backColor;
			}
			set
			{
				_backColor = value;
			}
		}

		/// <summary>
		/// The value is copied onto each annotation only as it is inserted; changing it later
		/// leaves annotations already in the list unchanged.
		/// </summary>
		internal RectangleF PageRect
		{
			get
			{
				return _rcPage;
			}
			set
			{
			    if (_rcPage != value)
			        _rcPage = value;
			}
		}

		public Annotation this[int index]
		{
			get
			{
				return this.List[index] as Annotation;
			}
		}
		public System.ComponentModel.Design.ISelectionService SelectionService
		{
			get
			{
				
				return _selectionService;
			}
		}
		#endregion
		#region Public functions

		public AnnotationCollection()
		{
			
		}
		/// <summary>
		/// A second Add of an instance already present is ignored, so no second insert event is
		/// raised.
		/// </summary>
		public void Add(Annotation annotation)
		{
			if (List.Contains(annotation))
			{
				return;			
			}
			this.List.Add(annotation);		

		}
		/// <summary>
		/// Runs for every insert into List, including those made by Load, so loaded annotations
		/// also get PageRect and raise AnnotationAdded.
		/// </summary>
		protected override void OnInsertComplete(int index,Object value)
		{					
			Annotation anno = (Annotation) value;			
			anno.PageRectangle = PageRect; 			
			RaiseAnnotationAdded(anno);
			base.OnInsertComplete (index, value);
		}
		public void Remove(Annotation annotation)
		{							
			this.List.Remove(annotation);
		}
		protected override void OnRemoveComplete(int index,Object value)
		{												
			Annotation anno = (Annotation) value;			
			RaiseAnnotationRemoved(anno );
			base.OnRemoveComplete (index, value);
		}
		public void Refresh(Annotation annotation)
		{
		}


		#region save and load
		internal void Draw(Graphics graphics, PointF location, bool printing,bool evaluation)
		{
			foreach (Annotation anno in base.List)
			{				
				anno.Render(graphics,location,printing, evaluation); 
			}					
			// Adornments are skipped for printing; among the selection, the primary one is drawn
			// with false and the others with true.
			if (!printing)
			{									
				object primary = _selectionService.PrimarySelection;
				foreach (Annotation anno in _selectionService.GetSelectedComponents())
				{									
					bool isPrimary = (anno == primary);
					anno.RenderAdornments(graphics, location,!isPrimary);					
				}												
			}			
		}
		internal void Save(BinaryWriter writer, short version)
		{									
			int countAnnotations = this.List.Count;
			writer.Write(countAnnotations);	
			foreach (Annotation anno in List)
			{
				// The full runtime type name is written, but Load keeps only the part after its
				// last dot.
				string strType = anno.GetType().ToString();	
				writer.Write(strType);
				anno.Save(writer,version); 
			}			
		}
		internal void Load(BinaryReader reader, short version)
		{
			// Clearing first raises CollectionCleared and drops any existing entries before the
			// stream is read.
			List.Clear(); 

			int countAnnotations = reader.ReadInt32();			
			for (int i = 0; i < countAnnotations; i++)
			{
				string strTypeInFile = reader.ReadString();				
				// For example "X.Y.AnnotationText" gives ".AnnotationText", which becomes this
				// namespace plus that suffix; a name with no dot makes Substring receive -1 and
				// throw.
				string strTail = strTypeInFile.Substring(strTypeInFile.LastIndexOf('.'));				
				string typeName = AnnotationsNamespace + strTail;				
				try
				{
					// If the name does not resolve, Type.GetType returns null and CreateInstance
					// throws, which the catch below rethrows.
					Annotation anno =
						(Annotation)
							Activator.CreateInstance(Type.GetType((typeName)));
					anno.Load(reader, version); 
					this.List.Add(anno);
				}
				catch (Exception)
				{
					// No item length is stored, so the rest of the stream cannot be realigned.
					throw;
				}
			}
		}
		#endregion
		#endregion
	}
}
