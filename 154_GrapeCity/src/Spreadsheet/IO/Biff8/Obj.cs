/*
 * Holds an object record's id, type, attribute flags and an attached control as plain fields with
 * no behavior.
 */
using windows = System.Windows;
using media = System.Windows.Media;
using drawing = System.Drawing;
using System.Security;
using System.Security.Cryptography;
using System.Resources;
using GrapeCity.Spreadsheet;
using GrapeCity.CalcEngine;
namespace GrapeCity.Spreadsheet.IO.Biff8
{
        internal sealed class Obj
        {
            internal int _id;
            internal ObjType _type;
            internal ObjAttributes _attributes;
            /// <summary>
            /// Typed as object, so readers must cast it.
            /// </summary>
            internal object _control;
        }
}
