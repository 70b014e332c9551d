/*
 * Attribute placed on properties to carry settings for an optional file editor: resource keys for
 * an open dialog's title and filter, plus a file extension for a drop-down list. All three are
 * fixed by the constructor and are read-only from outside through private setters.
 */
using System;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.DataSource.SmartPanel.XmlAndJsonDataProvider
{
    [AttributeUsage(AttributeTargets.Property)]
    internal sealed class OptionalUiTypeEditorOptionsAttribute : Attribute
    {
        public OptionalUiTypeEditorOptionsAttribute(string openDialogTitleResourceKey,
            string openDialogFilterResourceKey,
            string dropDownFilesExtension)
        {
            OpenDialogTitleResourceKey = openDialogTitleResourceKey;
            OpenDialogFilterResourceKey = openDialogFilterResourceKey;
            DropDownFilesExtension = dropDownFilesExtension;
        }

        public string OpenDialogTitleResourceKey { get; private set; }
        public string OpenDialogFilterResourceKey { get; private set; }
        public string DropDownFilesExtension { get; private set; }
    }
}
