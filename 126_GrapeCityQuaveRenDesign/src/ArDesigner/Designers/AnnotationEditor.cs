/*
 * A Windows Forms collection editor for annotations whose "Add" choices come from reflection. It
 * offers every exported type, in the assembly that defines Annotation, whose immediate base class
 * is Annotation.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.ArDesigner.Designers;
using GrapeCity.QuaveRen.Chart.Annotations;

namespace GrapeCity.QuaveRen.Design.ArDesigner.Designers
{
    internal sealed class AnnotationEditor : ComponentlessCollectionEditor
    {
        public AnnotationEditor(Type type): base( type ) {}

        protected override Type[] CreateNewItemTypes()
        {
            Type annotationType = typeof(Annotation);
            List<Type> annotationTypes = new List<Type>(annotationType.Assembly.GetExportedTypes());
            annotationTypes = annotationTypes.FindAll(delegate (Type type)
            {
                // Only direct subclasses pass this test. For example, a type B deriving from A,
                // which derives from Annotation, is not offered.
                return type.BaseType == annotationType;
            });
            return annotationTypes.ToArray();
        }
    }
}
