/*
 * Exposes a section report object to the report explorer without a compile-time reference to its
 * type: report members are read, written and called by name through Utils, and the SectionReport
 * lambdas only name the member. The constructor hooks report, section and list events, and Dispose
 * unhooks the same kinds, so the two must stay in step. Incoming events are re-raised as this
 * class's own events with index-only or empty arguments. The _updating flag is set around reads of
 * the calculated-field and parameter lists, so list events raised while it is set are not
 * forwarded.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Linq.Expressions;
using GrapeCity.QuaveRen.SectionReportModel;

namespace GrapeCity.QuaveRen.Design.ReportExplorer.Wrapper
{
    internal class SectionReportWrapper : IComponent
    {
        /// <summary>
        /// The wrapped report. It may be null, in which case reads return defaults and the
        /// collections are empty.
        /// </summary>
        public readonly IComponent Component;
        /// <summary>
        /// While true, Modified and Cleared events from the calculated-field and parameter lists
        /// are dropped. It is set around reflective reads in the constructor, Dispose, GetFields
        /// and the list accessors.
        /// </summary>
        private bool _updating;

        public SectionReportWrapper(IComponent component)
        {
            Component = component;

            // Utils converts each handler to the event's own delegate type, with this wrapper as
            // the target.
            Utils.SubscribeEvent(Component, this, "DataSourceChanged", OnDataSourceChanged);
            Utils.SubscribeEvent(Component, this, "SectionAdded", OnSectionAdded);
            Utils.SubscribeEvent(Component, this, "SectionRemoved", OnSectionRemoved);

            // Sections already in the report get their control events hooked here; sections added
            // later are hooked in OnSectionAdded.
            foreach (SectionWrapper section in Sections)
            {
                Utils.SubscribeEvent(section.Component, this, "ControlAdded", OnControlAdded);
                Utils.SubscribeEvent(section.Component, this, "ControlRemoved", OnControlRemoved);
            }

            _updating = true;
            // The null local is never dereferenced. The lambda is only inspected for the member
            // name, which is then looked up on Component's runtime type.
            SectionReport report = null;

            var calculatedFields = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.CalculatedFields);
            // A report without the property yields null, and those events stay unhooked.
            if (calculatedFields != null)
            {
                Utils.SubscribeEvent(calculatedFields, this, "Modified", OnCalculatedFieldsChanged);
                Utils.SubscribeEvent(calculatedFields, this, "Cleared", OnCalculatedFieldsChanged);
            }

            var parameters = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.Parameters);
            if (parameters != null)
            {
                Utils.SubscribeEvent(parameters, this, "Modified", OnParametersChanged);
                Utils.SubscribeEvent(parameters, this, "Cleared", OnParametersChanged);
            }

            _updating = false;
        }

        #region Events

        public event EventHandler<IndexedEventArgs> SectionAdded;
        public event EventHandler<IndexedEventArgs> SectionRemoved;
        public event EventHandler<IndexedEventArgs> ControlAdded;
        public event EventHandler<IndexedEventArgs> ControlRemoved;
        public event EventHandler DataSourceChanged;
        public event EventHandler CalculatedFieldsChanged;
        public event EventHandler ParametersChanged;

        private void OnCalculatedFieldsChanged(object sender, EventArgs args)
        {
            if (_updating)
                return;

            // The list's own arguments are not passed on; listeners get EventArgs.Empty and must
            // read CalculatedFields again.
            CalculatedFieldsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnParametersChanged(object sender, EventArgs args)
        {
            if (_updating)
                return;

            ParametersChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnDataSourceChanged(object sender, EventArgs args)
        {
            // Unlike the list handlers, this handler is not gated by _updating.
            DataSourceChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnSectionAdded(object sender, EventArgs args)
        {
            SectionEventArgs sArgs = null;
            // The index must point into the current Sections: with three sections, index 2 passes
            // and index 3 returns without raising anything.
            var index = Utils.GetPropertyValue<SectionEventArgs, int>(args, _ => sArgs.SectionIndex);
            if (index < 0 || index >= Sections.Count)
                return;
            var section = Sections[index].Component;
            // Hooking the new section's control events here lets later control changes in it reach
            // ControlAdded and ControlRemoved.
            Utils.SubscribeEvent(section, this, "ControlAdded", OnControlAdded);
            Utils.SubscribeEvent(section, this, "ControlRemoved", OnControlRemoved);
            SectionAdded?.Invoke(this, new IndexedEventArgs(index));
        }

        private void OnSectionRemoved(object sender, EventArgs args)
        {
            SectionEventArgs sArgs = null;
            var index = Utils.GetPropertyValue<SectionEventArgs, int>(args, _ => sArgs.SectionIndex);
            // The section is already gone from Sections, so it is taken from the event args, and
            // the index of a removed last section equals the new count.
            if (index < 0 || index > Sections.Count)
                return;
            var section = Utils.GetPropertyValue<SectionEventArgs, Section>(args, _ => sArgs.Section);
            // Unhooking uses the same handler methods as the hook, so the rebuilt delegates
            // compare equal and are removed.
            Utils.UnSubscribeEvent(section, this, "ControlAdded", OnControlAdded);
            Utils.UnSubscribeEvent(section, this, "ControlRemoved", OnControlRemoved);
            SectionRemoved?.Invoke(this, new IndexedEventArgs(index));
        }

        private void OnControlAdded(object sender, EventArgs args)
        {
            // With no subscribers, the reflective scan of Sections is skipped.
            if (ControlAdded == null)
                return;
            // Sections builds fresh wrappers, so the sender is matched by its wrapped component
            // rather than by wrapper identity.
            foreach (SectionWrapper section in Sections)
                if (section.Component == sender)
                {
                    ARControlEventArgs sArgs = null;
                    var index = Utils.GetPropertyValue<ARControlEventArgs, int>(args, _ => sArgs.Index);
                    // This return leaves the whole handler, not just the current section.
                    if (index < 0 || index >= section.Controls.Count)
                        return;
                    // The sender passed on is the section wrapper, not this report wrapper.
                    ControlAdded.Invoke(section, new IndexedEventArgs(index));
                }
        }

        private void OnControlRemoved(object sender, EventArgs args)
        {
            // Mirrors OnControlAdded, with the same sender matching and index range check.
            if (ControlRemoved == null)
                return;
            foreach (SectionWrapper section in Sections)
                if (section.Component == sender)
                {
                    ARControlEventArgs sArgs = null;
                    var index = Utils.GetPropertyValue<ARControlEventArgs, int>(args, _ => sArgs.Index);
                    if (index < 0 || index >= section.Controls.Count)
                        return;
                    ControlRemoved.Invoke(section, new IndexedEventArgs(index));
                }
        }
        #endregion

        public object DataSource
        {
            get
            {
                SectionReport report = null;
                // Read fresh on every access. A missing property or a null Component gives null.
                return Utils.GetPropertyValue<SectionReport, object>(Component, _ => report.DataSource);
            }
        }

        public ResourceLocator ResourceLocator
        {
            get
            {
                SectionReport report = null;
                return Utils.GetPropertyValue<SectionReport, ResourceLocator>(Component, _ => report.ResourceLocator);
            }
        }

        #region IComponent

        public void Dispose()
        {
            // Each unhook builds a new delegate from this target and method, which equals the
            // delegate added in the constructor, so removal matches.
            Utils.UnSubscribeEvent(Component, this, "DataSourceChanged", OnDataSourceChanged);
            Utils.UnSubscribeEvent(Component, this, "SectionAdded", OnSectionAdded);
            Utils.UnSubscribeEvent(Component, this, "SectionRemoved", OnSectionRemoved);

            // Sections is read through Component, which is disposed only at the end.
            foreach (SectionWrapper section in Sections)
            {
                Utils.UnSubscribeEvent(section.Component, this, "ControlAdded", OnControlAdded);
                Utils.UnSubscribeEvent(section.Component, this, "ControlRemoved", OnControlRemoved);
            }

            _updating = true;
            SectionReport report = null;

            var calculatedFields = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.CalculatedFields);
            if (calculatedFields != null)
            {
                Utils.UnSubscribeEvent(calculatedFields, this, "Modified", OnCalculatedFieldsChanged);
                Utils.UnSubscribeEvent(calculatedFields, this, "Cleared", OnCalculatedFieldsChanged);
            }

            var parameters = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.Parameters);
            if (parameters != null)
            {
                Utils.UnSubscribeEvent(parameters, this, "Modified", OnParametersChanged);
                Utils.UnSubscribeEvent(parameters, this, "Cleared", OnParametersChanged);
            }

            _updating = false;

            // Disposed fires after all events are unhooked and the wrapped component is disposed.
            Component?.Dispose();
            Disposed?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler Disposed;

        public ISite Site
        {
            // Site lives on the wrapped component. Without one, reads give null and writes are
            // ignored.
            get { return Component?.Site; }
            set
            {
                if (Component != null)
                    Component.Site = value;
            }
        }

        #endregion

        #region Properties

        public bool IsDisposed
        {
            get
            {
                SectionReport report = null;
                // As with the other bool properties, a missing property or a null Component reads
                // as false.
                return Utils.GetPropertyValue<SectionReport, bool>(Component, _ => report.IsDisposed);
            }
        }

        public bool MasterReport
        {
            get
            {
                SectionReport report = null;
                return Utils.GetPropertyValue<SectionReport, bool>(Component, _ => report.MasterReport);
            }
        }

        public bool IsDirty
        {
            get
            {
                SectionReport report = null;
                return Utils.GetPropertyValue<SectionReport, bool>(Component, _ => report.IsDirty);
            }
            set
            {
                SectionReport report = null;
                Utils.SetPropertyValue<SectionReport, bool>(Component, _ => report.IsDirty, value);
            }
        }

        public HashSet<string> DuplicateFieldNames
        {
            get
            {
                SectionReport report = null;
                // Returns a copy, so adding or removing names does not change the report; a null
                // set reads as empty.
                return new HashSet<string>(Utils.GetPropertyValue<SectionReport, HashSet<string>>(Component, _ => report.DuplicateFieldNames) ?? new HashSet<string>());
            }
        }

        public float PrintWidth
        {
            get
            {
                SectionReport report = null;
                return Utils.GetPropertyValue<SectionReport, float>(Component, _ => report.PrintWidth);
            }
        }

        #endregion

        #region Methods

        public IList<FieldWrapper> GetFields(string userid = null, string password = null)
        {
            _updating = true;
            SectionReport report = null;
            // The null arguments in the lambda only name GetFields. The real userid and password
            // go in the args array, and the method is found by name alone.
            var fields = (IList)Utils.CallMethod<SectionReport>(Component, _ => report.GetFields(null, null), new object[] { userid, password });
            _updating = false;
            // Each field is wrapped in a new FieldWrapper; a null result gives an empty array.
            return fields?.Cast<IComponent>().Select(f => new FieldWrapper(f)).ToList() ?? (IList<FieldWrapper>)new FieldWrapper[0];
        }

        #endregion

        #region Collections

        public IList<SectionWrapper> Sections
        {
            get
            {
                SectionReport report = null;
                var sections = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.Sections);
                // Every read reflects again and creates new SectionWrapper objects in the report's
                // list order, so indexes from events line up with this list.
                return sections?.Cast<IComponent>().Select(s => new SectionWrapper(s)).ToList() ?? (IList<SectionWrapper>)new SectionWrapper[0];
            }
        }

        public IList<FieldWrapper> CalculatedFields
        {
            get
            {
                // A Modified or Cleared event raised during this read is suppressed.
                _updating = true;
                SectionReport report = null;
                var fields = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.CalculatedFields);
                _updating = false;
                return fields?.Cast<IComponent>().Select(f => new FieldWrapper(f)).ToList() ?? (IList<FieldWrapper>)new FieldWrapper[0];
            }
        }

        public IList<ParameterWrapper> Parameters
        {
            get
            {
                _updating = true;
                SectionReport report = null;
                var parameters = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.Parameters);
                _updating = false;
                return parameters?.Cast<IComponent>().Select(p => new ParameterWrapper(p)).ToList() ?? (IList<ParameterWrapper>)new ParameterWrapper[0];
            }
        }

        #endregion

        #region Helpers

        public SectionWrapper FindSection(IComponent control)
        {
            // Compares wrapped components by reference and returns the first section that holds
            // the control, or null when none does.
            foreach (SectionWrapper section in Sections)
            {
                foreach (ControlWrapper c in section.Controls)
                    if (c.Component == control)
                        return section;
            }
            return null;
        }

        public void CreateCalculatedField(IDesignerHost host)
        {
            SectionReport report = null;
            _updating = true;
            var fields = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.CalculatedFields);
            _updating = false;

            // A report without calculated fields, or a null Component, leaves nothing created.
            if (fields == null)
                return;

            // The field type is resolved by full name in Component's own assembly, so the created
            // component comes from the same assembly as the report.
            var fType = Component?.GetType().Assembly.GetType($"{typeof(Data.Field).Namespace}.{typeof(Data.Field).Name}");

            var field = host.CreateComponent(fType);
            // The Add runs after _updating is cleared, so a Modified event it raises is forwarded
            // as CalculatedFieldsChanged.
            fields.Add(field);
        }

        public void RemoveCalculatedField(IComponent field, IDesignerHost host)
        {
            SectionReport report = null;
            _updating = true;
            var fields = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.CalculatedFields);
            _updating = false;

            if (fields == null)
                return;

            // The field leaves the list before the host destroys it.
            fields.Remove(field);
            host.DestroyComponent(field);
        }

        public void CreateParameter(IDesignerHost host)
        {
            SectionReport report = null;
            _updating = true;
            var parameters = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.Parameters);
            _updating = false;

            if (parameters == null)
                return;

            // As for calculated fields, the Parameter type is looked up by name in the report's
            // assembly.
            var pType = Component?.GetType().Assembly.GetType($"{typeof(Parameter).Namespace}.{typeof(Parameter).Name}");

            var param = host.CreateComponent(pType);
            parameters.Add(param);
        }

        public void RemoveParameter(IComponent parameter, IDesignerHost host)
        {
            SectionReport report = null;
            _updating = true;
            var parameters = Utils.GetPropertyValue<SectionReport, IList>(Component, _ => report.Parameters);
            _updating = false;

            if (parameters == null)
                return;

            // Same order as RemoveCalculatedField: detach from the list first, then destroy
            // through the host.
            parameters.Remove(parameter);
            host.DestroyComponent(parameter);
        }

        #endregion
    }
}
