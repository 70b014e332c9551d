// The parameter validator contract, moved unchanged out of i.cs: it names ParameterValidationContext
// (over the expression object model's Parameter, not built yet) and comes in with the report parameters.
using System;
using GrapeCity.QuaveRen.BarCodes;
using static GrapeCity.QuaveRen.BarCodes.BarEngine;
using GrapeCity.QuaveRen.Document.Section;
using GrapeCity.QuaveRen.Expressions.ExpressionObjectModel;
using GrapeCity.QuaveRen.Extensibility;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components.Barcode;
using GrapeCity.QuaveRen.FormattedText.Layout;
using GrapeCity.QuaveRen.FormattedText.Layout.Boxes;
using GrapeCity.QuaveRen.FormattedText.SharpVectors.Dom.Css;
using System.Drawing;
using System.Xml;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
  /// <summary>
  /// Validate is the only member here that takes input. IsValid, ValidationState and ErrorMessage
  /// take none and report what the implementation holds.
  /// </summary>
  internal interface IParameterValidator
  {
    void Validate(ParameterValidationContext ctx);
    bool IsValid { get; }
    ParameterValidationError ValidationState { get; }
    string ErrorMessage { get; }
  }
}
