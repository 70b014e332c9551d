using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.TaskList
{
    /// <summary>
    /// Validation issue information
    /// </summary>
    internal sealed class ValidationTaskItem : ITaskItem
    {
        private bool _canDelete;
        private TaskCategory _category;
        /// <summary>
        /// Document and Text never hold null; setters store an empty string instead.
        /// </summary>
        private string _document = string.Empty;
        private bool _isChecked;
        private bool _isReadOnly;
        private string _text = string.Empty;
        private int _subCategory;
        private readonly object _owner;

        public ValidationTaskItem(object owner)
        {
            _owner = owner;
        }

        /// <summary>
        /// The owner of the underling issue
        /// </summary>
        private object Owner => _owner;

        public bool CanDelete
        {
            get => _canDelete;

            set
            {
                _canDelete = value;
            }
        }

        public TaskCategory Category
        {
            get => _category;

            set
            {
                _category = value;
            }
        }

        public string Document
        {
            get
            {
                return _document;
            }

            set
            {
                _document = value ?? string.Empty;
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
            }
        }

        public string Text
        {
            get
            {
                return _text;
            }

            set
            {
                _text = value ?? string.Empty;
            }
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set
            {
                _isReadOnly = value;
            }
        }

        public int SubCategoryIndex
        {
            get
            {
                return _subCategory;
            }

            set
            {
                _subCategory = value;
            }
        }

        public void OnDelete()
        {
            // not applied
        }

        /// <summary>
        /// Navigate to issue source
        /// </summary>
        public void NavigateTo()
        {
            // Navigation needs a sited component to reach the designer host.
            if (!(Owner is IComponent component) || component.Site == null)
            {
                Trace.TraceWarning("Validation owner ({0}) is not IComponent or not sited, navigation aborted.", Owner);
                return;
            }

            if (!(component.Site.GetService(typeof(IDesignerHost)) is IDesignerHost host))
            {
                Trace.TraceError("IDesignerHost not available, TaskItem navigation aborted.");
                return;
            }

            // Only page report designers are activated; any other root ends navigation without a
            // selection.
            if (host.RootComponent is PageReport)
            {
                host.Activate();
            }
            else
            {
                Trace.TraceError("Unexpected RootComponent, TaskItem navigation aborted.");
                return;
            }

            if (!(host.GetService(typeof(ICoreSelectionTrackService)) is ICoreSelectionTrackService selectionService))
            {
                Trace.TraceError("ICoreSelectionTrackService unavailable, TaskItem navigation aborted.");
                return;
            }
            // Replace makes the component the only selected item.
            selectionService.SetSelectedComponents(new[] { component }, SelectionTypes.Replace);
        }
    }
}
