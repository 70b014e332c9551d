/*
 * Keeps an ordered list of Tool objects for a GroupListbar and keeps that control in step with it.
 * Every insertion through Add, AddRange or Insert passes through OnInsert, which gives the tool
 * its parent control and accessible name before it is stored. After any insert, remove or clear,
 * the owning control is laid out again and redrawn. A collection built with the parameterless
 * constructor has no owner, so its tools get a null parent and no refresh happens.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;

namespace GrapeCity.QuaveRen.Design.Toolbox
{
    /// <summary>
    /// Represents a collection of tools within a group listbar control.
    /// </summary>
    [Serializable]
    [Editor(typeof(ToolsTypeEditor), typeof(UITypeEditor))]
    internal class ToolCollection : CollectionBase
	{
		private GroupListbar parentControl;
		public ToolCollection(GroupListbar control)
		{
			this.parentControl = control;
		}
		
		public ToolCollection()
		{
		}
        
		/// <summary>
		/// Indexer for Tool Objects
		/// </summary>
        public Tool this[int index] 
		{
			get
			{
				// An empty list gives null for any index, while on a non-empty list an
				// out-of-range index throws from the underlying list.
				if(this.List.Count < 1)
				{
					return null;
				}
				else
				{
					return(Tool)(this.List[index]);
				}
			}
		}

        public Tool this[string name]
        {
            get
            {
                for (int i = 0; i < this.List.Count; i++)
                {
                    Tool currentItem = this.List[i] as Tool;
                    // Matches on the toolbox item's type name, not on the tool's text, and returns
                    // the first match in list order, or null if none matches.
                    if (currentItem != null && currentItem.ToolboxItem.TypeName.CompareTo(name) == 0)
                    {
                        return currentItem;
                    }
                }
                return null;
            }
        }
		
		public void CopyTo(Tool[] groups, int index) 
		{
			this.List.CopyTo(groups, index);
		}

		public bool Contains(Tool value) 
		{
			return this.List.Contains(value);
		}

		public int IndexOf(Tool value) 
		{
			return this.List.IndexOf(value);
		}

		public int Add(Tool value) 
		{
			return this.List.Add(value);
		}

		public void AddRange(Tool[] values) 
		{
			if(values == null)
			{
				throw new ArgumentNullException();
			}
			// Elements are added one at a time, so if one fails, the ones before it stay in the
			// list.
			for (int i = 0; i < values.Length; i++) 
			{
				Tool value = values[i];
				this.List.Add(value);
			}
		}

		public void Insert(int index, Tool value) 
		{
			this.List.Insert(index, value);
		}

		public void Remove(Tool value) 
		{
			this.List.Remove(value);
		}

		/// <summary>
		/// The cast throws for a value that is not a Tool before it is stored.
		/// </summary>
		protected override void OnInsert(int index, object value) 
		{
			((Tool)value).ParentControl = this.parentControl;
			((Tool)value).AccessibleName = ((Tool)value).Text;
		}

		protected override void OnInsertComplete(int index, object value) 
		{
			if(this.parentControl != null)
			{
				this.parentControl.PerformLayout();
				this.parentControl.Invalidate();
			}
		}

		protected override void OnRemoveComplete(int index, object value) 
		{
			if(this.parentControl != null)
			{
				this.parentControl.PerformLayout();
				this.parentControl.Invalidate();
			}
		}

		protected override void OnClearComplete() 
		{
			if(this.parentControl != null)
			{
				this.parentControl.PerformLayout();
				this.parentControl.Invalidate();
			}
		}		
	}
}
