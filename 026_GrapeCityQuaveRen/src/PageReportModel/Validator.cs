/*
 * Validates a report tree and collects the resulting entries. Validate first validates the report
 * itself and then every nested component, depth first. It then checks sibling report items for
 * overlap and copies the collected entries into the array exposed by ValidationEntries. While a
 * component's Validate runs, that component sits on top of the context's ComponentStack. In
 * Standard mode, the first new Error entry has its exception thrown straight away.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Extensions.Collections.Generic;
using GrapeCity.QuaveRen.Rdl;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.PageReportModel
{
	public sealed class Validator
	{
		readonly ValidationContext         _context;
		/// <summary>
		/// Stays empty until Validate finishes; after that it is a snapshot of _entries.
		/// </summary>
		ValidationEntry[]                  _validationEntries = new ValidationEntry[0];
		readonly ArrayList                 _entries           = new ArrayList();

		internal Validator(ValidationContext context)
		{
			_context = context;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Validator Create()
		{
			return new Validator(new ValidationContext(ValidationMode.DesignTime));
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public static Validator Create(ValidationMode mode)
		{
			return new Validator(new ValidationContext(mode));
		}

		public void Validate(Report report)
		{
			if(report == null)
				throw new ArgumentNullException("report");

			IReportComponentContainer container = report;
			var item = container as IValidateable;

			ValidateItem(item);
			ProcessComponents(container);
            ProcessComponentsOverlapping(container);

			// _entries is only ever appended to, so a second Validate call on the same instance
			// also returns the entries from the first call.
			_validationEntries = new ValidationEntry[_entries.Count];
			_entries.CopyTo(_validationEntries, 0);
		}

        private void ProcessComponentsOverlapping(IReportComponentContainer container)
        {
            if (container == null)
                return;

            var itemSize=new List<ReportItem>(container.Components.Count);

            foreach (IReportComponent component in container.Components)
            {

                var reportItem = component as ReportItem;

                if (reportItem != null)
                    itemSize.Add(reportItem);

                // Tables are not recursed as plain containers; ProcessTable walks their sections
                // instead, and CustomReportItem children are not entered at all.
                if (reportItem is Table)
                {
                    ProcessTable(reportItem as Table);
                    continue;
                }

                if(reportItem is CustomReportItem)
                    continue;

                var containerComponent = component as IReportComponentContainer;

                if (containerComponent != null)
                    ProcessComponentsOverlapping(containerComponent);
            }

             //sort
            itemSize.Sort((first, second) => second.ZIndex.CompareTo(first.ZIndex));

            while (itemSize.Count > 0)
            {
                var tempItem=itemSize[itemSize.Count-1];

                itemSize.RemoveAt(itemSize.Count-1);

                for (var index = itemSize.Count-1; index >= 0; index--)
                {
                    var item = itemSize[index];
                    if (tempItem.AreItemsOverlapped(item))
                    {
                        var msg = string.Format(Rdl.AssemblyResources.Resources.ReportItemsOverlapped, tempItem.GetReportItemTypeName(),
                            tempItem.Name, item.GetReportItemTypeName(), item.Name);
                        _entries.Add(new ValidationEntry(Severity.Information, msg, tempItem));
                    }
                }
            }
        }

        private void ProcessTable(Table table)
        {
            ProcessTableSection(table.Header);

            if (table.TableGroups != null)
                foreach (var tableGroup in table.TableGroups)
                {
                    ProcessTableSection(tableGroup.Header);
                    ProcessTableSection(tableGroup.Footer);
                }

            ProcessTableSection(table.Details);

            ProcessTableSection(table.Footer);
        }

        /// <summary>
        /// Only nested tables and containers inside the section are checked for overlap. Items
        /// directly in the section are not compared with one another.
        /// </summary>
        private void ProcessTableSection(IReportComponentContainer sectionContainer)
        {
            if (sectionContainer == null) 
                return;

            foreach (ReportItem sectionChild in sectionContainer.Components)
            {
                var table = sectionChild as Table;

                if (table != null)
                {
                    ProcessTable(table);
                    continue;
                }

                var container = sectionChild as IReportComponentContainer;

                if (container != null)
                    ProcessComponentsOverlapping(container);
            }
        }

        private void ProcessComponents(IReportComponentContainer container)
		{
			foreach(IReportComponent component in container.Components)
			{
                var item = component as IValidateable;

			    ValidateItem(item);

			    var containerComponent = component as IReportComponentContainer;

				if(containerComponent == null)
					continue;

				ProcessComponents(containerComponent);
			}
		}

		private void ValidateItem(IValidateable item)
		{
			// This is the entry count before this item's results are added, so CheckForErrors
			// scans only the new ones.
			int count = _entries.Count;

			if (item == null)
				return;

			var component = item as IReportComponent;

			// Pushing the component lets the item's Validate read it through
			// ComponentStack.Current. The finally block pops it even if Validate throws, so the
			// stack stays balanced.
			if (component != null)
				_context.ComponentStack.Push(component);

			try
			{
				_entries.AddRange(item.Validate(_context));
			}
			finally
			{
				if (component != null)
					_context.ComponentStack.Pop();
			}

			if(_context.Mode == ValidationMode.Standard)
			{
				if(_entries.Count > count)
				{
					CheckForErrors(count);
				}
			}
		}

		/// <summary>
		/// Stops at the first Error entry from the given position onward and throws the exception
		/// stored in that entry. Later entries are not examined.
		/// </summary>
		void CheckForErrors(int position)
		{
			for(int idx = position; idx < _entries.Count; idx++)
			{
				ValidationEntry entry = _entries[idx] as ValidationEntry;

				if(entry != null)
				{
					if(entry.Severity == Severity.Error)
					{
						throw entry.Exception;
					}
				}
			}
		}

		public ValidationEntry[] ValidationEntries => _validationEntries;
	}
}
