using System;
using GrapeCity.Documents.Core;

namespace GrapeCity.Documents.Word
{
    /// <summary>
    /// Thrown when content is placed in a parent that cannot hold it.
    /// </summary>
    public class InvalidParentContentException : Exception
    {
        internal InvalidParentContentException() : base(LocalizedMessages.Message001) { }

        internal InvalidParentContentException(string message) : base(message) { }

        internal InvalidParentContentException(ContentObject content, Type parentType)
            : base(string.Format(LocalizedMessages.Message063, content.GetType().Name, parentType.Name)) { }

        internal InvalidParentContentException(ContentObject content, ContentControlLevel level)
            : base(string.Format(LocalizedMessages.Message072, content.GetType().Name, level)) { }
    }

    /// <summary>
    /// Thrown when a range position is not valid.
    /// </summary>
    public class InvalidRangePositionException : Exception
    {
        internal InvalidRangePositionException() : base(LocalizedMessages.Message002) { }
    }

    /// <summary>
    /// Thrown when content cannot be inserted at the requested position.
    /// </summary>
    public class InvalidInsertPositionException : Exception
    {
        internal InvalidInsertPositionException() : base(LocalizedMessages.Message003) { }

        internal InvalidInsertPositionException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when content cannot be split at the requested position.
    /// </summary>
    public class InvalidSplitPositionException : Exception
    {
        internal InvalidSplitPositionException() : base(LocalizedMessages.Message004) { }

        internal InvalidSplitPositionException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when content has to be split but cannot be.
    /// </summary>
    public class ContentNotSplittableException : Exception
    {
        internal ContentNotSplittableException() : base(LocalizedMessages.Message005) { }

        internal ContentNotSplittableException(ContentObject content)
            : base(string.Format(LocalizedMessages.Message005, content.GetType().Name)) { }

        internal ContentNotSplittableException(ContentObject content, ContentObject parent)
            : base(string.Format(LocalizedMessages.Message062, content.GetType().Name, parent.GetType().Name)) { }
    }

    /// <summary>
    /// Thrown when content cannot be cloned.
    /// </summary>
    public class ContentNotCloneableException : Exception
    {
        internal ContentNotCloneableException() : base(LocalizedMessages.Message048) { }
    }

    /// <summary>
    /// Thrown when two content objects cannot be merged.
    /// </summary>
    public class MergeContentException : Exception
    {
        internal MergeContentException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a property is set to null or white space.
    /// </summary>
    public class PropertyNullOrWhiteSpaceException : Exception
    {
        internal PropertyNullOrWhiteSpaceException() : base(LocalizedMessages.Message050) { }
    }

    /// <summary>
    /// Thrown when a read-only property is set.
    /// </summary>
    public class IsReadOnlyException : Exception
    {
        internal IsReadOnlyException() : base(LocalizedMessages.Message049) { }

        internal IsReadOnlyException(string propertyName) : base(string.Format(LocalizedMessages.Message049, propertyName)) { }

        internal IsReadOnlyException(IFormattingSource2 owner) : base(string.Format(LocalizedMessages.Message049, owner?.GetType().Name)) { }
    }

    /// <summary>
    /// Thrown when an object is changed while the document is in reading mode.
    /// </summary>
    public class InReadingModeException : Exception
    {
        internal InReadingModeException() : base(LocalizedMessages.Message116) { }
    }

    /// <summary>
    /// Thrown when a bullet list property is set to a value it cannot take.
    /// </summary>
    public class BulletListPropertyException : Exception
    {
        internal BulletListPropertyException() : base(LocalizedMessages.Message079) { }

        internal BulletListPropertyException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a method is not supported by the object.
    /// </summary>
    public class UnsupportedMethodException : Exception
    {
        internal UnsupportedMethodException(IFormattingSource2 owner) : base(string.Format(LocalizedMessages.Message100, owner?.GetType().Name)) { }
    }

    /// <summary>
    /// Thrown when a property is not supported by the shape's wrap type.
    /// </summary>
    public class NotSupportedByWrapTypeException : Exception
    {
        internal NotSupportedByWrapTypeException(string propertyName) : base(string.Format(LocalizedMessages.Message040, propertyName)) { }
    }

    /// <summary>
    /// Thrown when a fill format of another type is used.
    /// </summary>
    public class InvalidFillException : Exception
    {
        internal InvalidFillException(FillType fillType, ThemeColor2 allowed) : base(string.Format(LocalizedMessages.Message165, fillType, allowed)) { }
    }

    /// <summary>
    /// Thrown when a content control property does not apply to the control's type.
    /// </summary>
    public class InvalidContentControlTypeException : Exception
    {
        internal InvalidContentControlTypeException(string message) : base(message) { }

        internal InvalidContentControlTypeException(ContentControlType type, string propertyName)
            : base(string.Format(LocalizedMessages.Message071, type, propertyName)) { }
    }

    /// <summary>
    /// Thrown when content cannot be a child of a content control.
    /// </summary>
    public class InvalidContentControlChildException : Exception
    {
        internal InvalidContentControlChildException(ContentControl control, ContentObject child)
            : base(string.Format(LocalizedMessages.Message087, control.ControlType, child.GetType().Name)) { }
    }

    /// <summary>
    /// Thrown when a content control cannot hold a content control of the type.
    /// </summary>
    public class InvalidContentControlChildControlException : Exception
    {
        internal InvalidContentControlChildControlException(ContentControl control, ContentControlType childType)
            : base(string.Format(LocalizedMessages.Message088, control.ControlType, childType)) { }
    }

    /// <summary>
    /// Thrown when content does not fit the level of a content control.
    /// </summary>
    public class InvalidContentControlLevelChildException : Exception
    {
        internal InvalidContentControlLevelChildException(ContentControl control, ContentObject child)
            : base(string.Format(LocalizedMessages.Message089, control.Level, child.GetType().Name)) { }
    }

    /// <summary>
    /// Thrown when a content control can hold a single child only.
    /// </summary>
    public class InvalidContentControlSingleChildException : Exception
    {
        internal InvalidContentControlSingleChildException(ContentControl control, Type childType, bool singleChild)
            : base(string.Format(singleChild ? LocalizedMessages.Message090 : LocalizedMessages.Message091, control.ControlType, childType.Name)) { }
    }

    /// <summary>
    /// Thrown when a content control can hold a single character only.
    /// </summary>
    public class InvalidContentControlSingleCharException : Exception
    {
        internal InvalidContentControlSingleCharException(ContentControl control)
            : base(string.Format(LocalizedMessages.Message092, control.ControlType)) { }
    }

    /// <summary>
    /// Thrown when a parent inside a content control cannot hold the child.
    /// </summary>
    public class InvalidContentControlParentChildException : Exception
    {
        internal InvalidContentControlParentChildException(ContentControl control, ContentObject parent, Type childType)
            : base(string.Format(LocalizedMessages.Message093, control.ControlType, parent.GetType().Name, childType.Name)) { }

        /// <summary>
        /// The message names every child type the control refused.
        /// </summary>
        internal InvalidContentControlParentChildException(ContentControl control, ContentObject parent, Type[] childTypes)
            : base(string.Format(LocalizedMessages.Message093, control.ControlType, parent.GetType().Name, string.Join(", ", System.Linq.Enumerable.Select(childTypes, t => t.Name)))) { }
    }

    /// <summary>
    /// Thrown when a parent inside a content control of that level cannot hold the child.
    /// </summary>
    public class InvalidContentControlLevelParentChildException : Exception
    {
        internal InvalidContentControlLevelParentChildException(ContentControl control, ContentObject parent, Type childType)
            : base(string.Format(LocalizedMessages.Message095, control.Level, parent.GetType().Name, childType.Name)) { }
    }

    /// <summary>
    /// Thrown when the default paragraph style is changed in a way it cannot be.
    /// </summary>
    public class DefaultParagraphStyleChangeException : Exception
    {
        internal DefaultParagraphStyleChangeException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when the default table style is changed in a way it cannot be.
    /// </summary>
    public class DefaultTableStyleChangeException : Exception
    {
        internal DefaultTableStyleChangeException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when the default list style is changed in a way it cannot be.
    /// </summary>
    public class DefaultListStyleChangeException : Exception
    {
        internal DefaultListStyleChangeException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a find or replace cannot be done.
    /// </summary>
    public class FindReplaceException : Exception
    {
        internal FindReplaceException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when the template tags of a document do not form a valid structure.
    /// </summary>
    public class InvalidTemplateStructureException : Exception
    {
        internal InvalidTemplateStructureException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when a template tag's format or formatter is not valid.
    /// </summary>
    public class InvalidTemplateFormatException : Exception
    {
        internal InvalidTemplateFormatException(string message) : base(message) { }
    }

    /// <summary>
    /// Thrown when two sibling template tags stand in a way that cannot be repeated.
    /// </summary>
    public class InvalidSiblingsTemplateDispositionException : Exception
    {
        internal InvalidSiblingsTemplateDispositionException(string expression, string siblingExpression)
            : base(string.Format(LocalizedMessages.Label065, expression, siblingExpression)) { }
    }
}
