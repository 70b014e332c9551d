#region Using directives

using System;
using System.Collections;
using System.ComponentModel;

using GrapeCity.QuaveRen.Chart.Core.Objects;
using GrapeCity.QuaveRen.Chart.Globalization;
#endregion

namespace GrapeCity.QuaveRen.Chart
{
	/// <summary>
	/// A collection of Series.
	/// </summary>
	[ // designer for supporting object model designing in the PG
	System.ComponentModel.Editor("GrapeCity.QuaveRen.Design.ArDesigner.Designers.ComponentlessCollectionEditor, GrapeCity.QuaveRen.Design.Win, Version=14.2.20743.0, Culture=neutral, PublicKeyToken=cc4967777c49a3ff", typeof(System.Drawing.Design.UITypeEditor)), 
        Serializable, 
        TypeConverter(typeof(GrapeCity.QuaveRen.Chart.InternalC.StdCollectionTypeConverter))
	]
	public sealed class SeriesCollection : CollectionBase, IGraphItem, ICloneable
	{
        #region IGraphItem Members

        /// <summary>
        /// The parent link is not serialized, so a deserialized collection has no parent until
        /// AttachParent is called again.
        /// </summary>
        [NonSerialized]
		private IGraphItem _parent;

		private bool _isAttachable=true;

		internal event EventHandler Change;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IGraphItem.IsAttachable
		{
			get
			{
				return _isAttachable;
			}	
			set
			{
				_isAttachable=value;
			}
		}
            
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  
		IGraphItem IGraphItem.Parent
		{
			get
			{
				return _parent;
			}
		}

		void IGraphItem.AttachParent(IGraphItem parent)
		{
			// When attaching is switched off, the parent is left unchanged and no dirty
			// notification is raised.
			if(!_isAttachable) // may due to the setting of IChild
				return;
			
			_parent = parent; 
			
			((IGraphItem)this).IsDirty = true;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
  
		bool IGraphItem.IsDirty
		{
			get
			{
				// The getter always reports dirty, so callers holding a collection always rebuild
				// from it; only the setter's propagation matters.
				return true;
			}
			set
			{
				// Only a true value propagates, so clearing dirty on a collection never clears the
				// parent or raises Change.
				if (value && _parent != null) // this logic of dirty propogataion is fine for all collections.
					_parent.IsDirty = true;
				if(value && Change != null)
					Change.Invoke(this, EventArgs.Empty);
			}
		}
        #endregion

		/// <summary>
		/// Gets or sets an element of this collection.
		/// </summary>
		public Series this[int index]
		{
			get
			{
				return (Series) List[index];
			}
			set
			{
				List[index] = value;
			}
		}

		protected override void OnSetComplete(int index, object oldValue, object newValue) 
		{
			// Runs after the slot has been replaced, so a blank name is filled in while the new
			// series is already in the list.
			CheckName((Series)newValue);
			((IGraphItem)newValue).AttachParent(this); // for newValue only, the oldValue must exist and attachParent-ed
			if (oldValue != null)
				((Series)oldValue).ValueChangedEvent -= new XYValueChangedEventHandler(OnSeriesXChange);
			((Series)newValue).ValueChangedEvent += new XYValueChangedEventHandler(OnSeriesXChange);
		}
        
		private const int MAX_NAME_COUNT = 1000;
		
		private void CheckName(Series s)
		{
			
			// Only null or blank names are generated; a duplicate non-blank name is not caught
			// here.
			if((s.Name == null) || s.Name.Trim().Length == 0)
			{				    
			    // parsing name
			    for(int i = 1; i < MAX_NAME_COUNT; i++)
			    {
				    string nameProp = "Series" + i.ToString();				    

				    // The name lookup skips the series being named, because its own name is still
				    // blank.
				    if(this[nameProp] == null)
				    {
					    s.Name = nameProp;
					    return;
				    }
			    }
			    // The exception is thrown after the series is already in the list.
			    throw new ArgumentException("Name should be unique", "Name");
			}
		}

		[Browsable(false)] 
		public Series this[string seriesName]
		{	
			get
			{
				foreach(Series s in List)
				{
					if(s.Name == seriesName)
						return s;
				}
				return null;
			}
		}

		/// <summary>
		/// Adds an item to this collection.
		/// </summary>
		public int Add(Series value)
		{
            return List.Add(value);			
		}

		/// <summary>
        /// Adds items to this collection.
		/// </summary>
		public void AddRange(Series[] value)
		{
            if (value != null && value.Length != 0)
            {
                foreach(Series s in value)
                {
                    this.Add(s);
                }

                // check the field reference, if the property grid is not the value changed source.
                SharpGraph ctrl = this.ParentControl;
                // References are fixed only when a designer is attached, so adding series at run
                // time skips this pass.
                if (ctrl != null && ctrl.CurrentDesigner != null)
                    ctrl.FixReferences();
            }

		}

		/// <summary>
		/// Determines whether the specfieid value is in this collection.
		/// </summary>
		public bool Contains(Series value)
		{
			return List.Contains(value);
		}

		/// <summary>
		/// Copies the elements of this collection to an array.
		/// </summary>
		public void CopyTo(Series[] array, int index)
		{
			List.CopyTo(array, index);
		}

		/// <summary>
		/// Determines the index of the specified value in this collection.
		/// </summary>
		public int IndexOf(Series value)
		{
			return List.IndexOf(value);
		}

		/// <summary>
		/// Inserts an element into this collection at the specified position.
		/// </summary>
		public void Insert(int index, Series value)
		{
			List.Insert(index, value);
		}

		/// <summary>
		/// Removes the first occurencs of a specific entry in this collection.
		/// </summary>
		public void Remove(Series value)
		{
            if (List.Contains(value))
            {
                List.Remove(value);
                ((IGraphItem)this).IsDirty = true;
            }
		}

        #region ICloneable Members

        public object Clone()
        {
            SeriesCollection sclone = new SeriesCollection();

            foreach (Series s in this)
            {
                sclone.Add((Series)(s.Clone()));
            }
 
            return sclone;
        }

        #endregion
        
		protected override void OnInsertComplete(int index, object value)
		{
			Series series = (Series)value;
			
			// The name is assigned before attaching, so the parent's dirty notification sees the
			// final name.
			CheckName(series);
			((IGraphItem)series).AttachParent(this); 
		    			
			SharpGraph ctrl = ParentControl;
			if (ctrl != null)
			{
				ChartArea defArea = ctrl.GetDefaultChartArea();
				Legend defLegend = ctrl.GetDefaultLegend();
				// A default area or legend is applied only when the series did not set one
				// explicitly, which keeps user choices after a reinsert.
				if (!series.chartAreaSetExplicitly && defArea != null)
					series.ChartArea = defArea;
				if (!series.legendSetExplicitly && defLegend != null)
					series.Legend = defLegend;
			}
		
			// The cast above has already dereferenced series, so this check only guards the event
			// subscription.
			if(series != null)
			{
				series.ValueChangedEvent += new XYValueChangedEventHandler(OnSeriesXChange);
			}
		}
		
		[ DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
  Browsable(false),
		EditorBrowsable(EditorBrowsableState.Never)
		]
		public event XYValueChangedEventHandler SeriesCollectionChangedHandler;

		private void OnSeriesXChange(object sender, XYVAlueChangedEventArgs e)
		{
			if(SeriesCollectionChangedHandler!= null)
				SeriesCollectionChangedHandler(sender, e);
		}
		
		private IList deleteList;

		protected override void OnClear() 
		{
			// A snapshot of the items is taken before the base class empties the list, and it is
			// dropped once clearing completes.
			this.deleteList = (IList)this.InnerList.Clone();
			base.OnClear();
		}

		protected override void OnClearComplete() 
		{
			if (this.deleteList != null)
				foreach (Series s in this.deleteList)
					if (s != null)
						s.ValueChangedEvent -= new XYValueChangedEventHandler(OnSeriesXChange);
			this.deleteList = null;       
			((IGraphItem)this).IsDirty = true;
			base.OnClearComplete();
		}

		protected override void OnRemoveComplete(int index, object value) 
		{
			
			try
			{
 			    // A failure here is rolled back by reinserting the series at its old index and
 			    // rethrowing.
 			    CheckValidity();

				((IGraphItem)this).IsDirty = true;
				base.OnRemoveComplete(index, value);
				
				Series s = (Series)value;
				// Handler removal uses an equal delegate on the same target and method, so it
				// removes the handler added on insert.
				if(s != null)
				{
					s.ValueChangedEvent -= new XYValueChangedEventHandler(OnSeriesXChange);
				}
			}
			catch(System.ArgumentException argEx)
			{
				// Reinserting runs OnInsertComplete again, so the series is reattached and
				// resubscribed.
				this.Insert(index, (Series)value);
				throw argEx;
			}			
		}
		
		/// <summary>
		/// Detaches and disposes all series of this collection.
		/// </summary>
		public void Dispose()
		{
			// Each series is detached before it is disposed, so disposal cannot push dirty flags
			// back into this collection.
			foreach(Series s in this)
			{
				((IGraphItem)s).AttachParent(null);
				s.Dispose();
			}
			System.GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Only series that list source in DependsOnSeries are refreshed; source itself is skipped.
		/// </summary>
		internal void IncreaseBindDataGenerationOnChildren(Series source)
		{
			foreach(Series eachSeries in this)
			{
				if(eachSeries != source)
				{
					if(eachSeries.DependsOnSeries.Contains(source))
						eachSeries.IncreaseBindDataGeneration(false);
				}
			}
		}

		internal void CheckValidity()
		{
			// Names are compared exactly and case-sensitively; two null names also count as
			// duplicates.
			ArrayList titles = new ArrayList();

			foreach(object obj in this)
			{
				string name = ((Series)obj).Name;
				if(titles.Contains(name))
				{
					// no need to get rid of the wrong guy here as the Name property is not yet changed
					throw new ArgumentException(
						SR.GetString("Exception_NonUniqueName", "Series", name),
						"Name");
				}
				titles.Add(name);
			}

			IGraphItem parent = this;
			// Walks up to the topmost parent, because the property holder may be several levels
			// above this collection.
			while(parent.Parent != null)
				parent = parent.Parent;

			SharpGraphPropertyHolder holder = parent as SharpGraphPropertyHolder;
			if(holder != null && holder.control != null )
			{
				// Validates every series of the owning control, not just the series in this
				// collection.
				foreach(object obj in holder.control.Series)
					((Series)obj).CheckPropertiesValidity();
			}
		}

		internal SharpGraph ParentControl
		{
			get
			{
				SharpGraphPropertyHolder p = _parent as SharpGraphPropertyHolder;
				return p == null ? null : p.control;
			}
		}

		public override bool Equals(object obj)
		{			
			SeriesCollection sCol = obj as SeriesCollection;
			if(sCol != null)
			{
				// Equality is by position: the same series in a different order compare unequal.
				if(this.Count != sCol.Count)
					return false;

				for(int i = 0; i < this.Count; i++)
				{
					if(!this[i].Equals(sCol[i]))
						return false;
				}
				return true;
			}

			return base.Equals(obj);
		}

		/// <summary>
		/// Returns a constant hash code, because the collection is mutable.
		/// </summary>
		public override int GetHashCode()
		{
			// A constant hash keeps hashed lookups working while contents change, at the cost of
			// every collection sharing one bucket.
			return 1;
		}
	}
}
