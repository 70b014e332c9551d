/*
 * Wraps a report slicer for the designer, exposing its name, multi-value flag and a default-value
 * designer. It raises PropertyChanged when the name actually changes. ValidateName checks a
 * candidate name first as an identifier and then for uniqueness among the slicers in the owning
 * collection.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using ReportSlicer = GrapeCity.QuaveRen.PageReportModel.ReportSlicer;
using GrapeCity.QuaveRen.PageReportModel;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers
{
    internal sealed class DesignReportSlicer : ItemDesignerBase<ReportSlicer>, INotifyPropertyChanged
    {
        private readonly DesignReportSlicersCollection _owner;
        private readonly PropertyDescriptor _multiValueProperty;

        public DesignReportSlicer(DesignReportSlicersCollection owner, ReportSlicer component) : base(component)
        {
            _owner = owner;
            // MultiValue is read and written through this descriptor instead of directly on the
            // model.
            _multiValueProperty = ComponentProperty(b => b.MultiValue);
            // A missing default value is created on the model before wrapping, so DefaultValue is
            // never built over null.
            if (component.DefaultValue == null)
                Component.DefaultValue = new GrapeCity.QuaveRen.PageReportModel.DefaultValue();
            DefaultValue = new DesignDefaultValue(component.DefaultValue);
            this.AddProperty(this, x => x.DefaultValue);
            this.AddProperty(this, x => x.Name);
        }

        public string Name
        {
            get { return Component.Name; }
            set
            {
                // Setting the same name returns early, so no change event is raised.
                if (Equals(Component.Name, value))
                    return;
                Component.Name = value;
                OnPropertyChanged();
            }
        }

        public bool MultiValue
        {
            get { return (bool)_multiValueProperty.GetValue(Component); }
            set { _multiValueProperty.SetValue(Component, value); }
        }

        public DesignDefaultValue DefaultValue { get; }

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged([CallerMemberName]string propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        /// <summary>
        /// The order matters: a name that is both an invalid identifier and already taken reports
        /// Invalid, not NonUniq.
        /// </summary>
        public NameValidationResult ValidateName(string name)
        {
            if (!Win.Internal.IdentifierHelper.IsValidCLRIdentifier(name))
                return NameValidationResult.Invalid;
            // The uniqueness check compares against every slicer in the owner, including this one,
            // so passing the current name returns NonUniq.
            if (_owner.Any(slicer => slicer.Name == name))
                return NameValidationResult.NonUniq;
            return NameValidationResult.Ok;
        }
    }
}
