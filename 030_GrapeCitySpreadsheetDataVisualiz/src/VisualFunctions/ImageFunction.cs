/*
 * Provides the spreadsheet function GC.IMAGE, which turns a URL or base64 string into a WebImage
 * value for the calling cell. EvaluateCellValue reads the first argument and creates an image
 * centred in that cell. ApplyOptionalArguments then reads the positional optional arguments in
 * index order: mode, height, width, the clip rectangle and the two alignments. Failures travel
 * through evaluationContext.Error: a nonzero error after a read abandons the image, the error code
 * becomes the cell result, and the context error is then reset to 0. The other members give
 * localized descriptions, argument names and argument types for formula IntelliSense.
 */
using System;
using System.Text;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using FarPoint.Win.Spread.Visualization;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Localization;
using ValueType = GrapeCity.CalcEngine.ValueType;
using HorizontalAlignment = GrapeCity.Spreadsheet.HorizontalAlignment;
using VerticalAlignment = GrapeCity.Spreadsheet.VerticalAlignment;


namespace GrapeCity.Spreadsheet.DataVisualization.VisualFunctions
{
    [AutoLoad(true)]
    public sealed class ImageFunction : SparklineFunction,IIntelliSenseFunction
    {
        /// <summary>
        /// Vertical alignment codes as the vAlign argument accepts them: 0 top, 1 center, 2 bottom.
        /// These are the byte values ApplyOptionalArguments casts directly to VerticalAlignment.
        /// </summary>
        internal const byte VerticalTop = 0;
        /// <summary>
        /// Positional argument indexes, from 0 (URL) to 9 (hAlign). The evaluation code indexes
        /// arguments with the same literal numbers, so a change here must also be made there.
        /// </summary>
        internal const int UrlArgIndex = 0;

        /// <summary>
        /// Passes the name GC.IMAGE, argument counts 1 to 10 and ImageVisualizer.Default as the
        /// renderer to the base function.
        /// </summary>
        public ImageFunction() : base("GC.IMAGE", 1, 10, FunctionAttributes.DesignationRequired, ImageVisualizer.Default, false)
        {
            // The OR keeps the settings the base constructor applied and adds the by-reference
            // argument flag.
            Settings |= FunctionSettings.ByRefArgument;
        }

        internal const byte VerticalCenter = 1;
        internal const byte VerticalBottom = 2;
        internal const int ModeArgIndex = 1;
        internal const int HeightArgIndex = 2;
        internal const int WidthArgIndex = 3;
        internal const int ClipXArgIndex = 4;
        internal const int ClipYArgIndex = 5;
        internal const int ClipHeightArgIndex = 6;
        internal const int ClipWidthArgIndex = 7;
        internal const int VAlignArgIndex = 8;
        internal const int HAlignArgIndex = 9;

        /// <summary>
        /// Returns false for every index, so no argument of this function is treated as an array
        /// parameter.
        /// </summary>
        protected internal override bool IsArrayParameter(int argIndex)
        {
            return false;
        }

        /// <summary>
        /// Produces either a WebImage value, an empty (reset) result, or an error value. Every
        /// error path reaches the shared tail at the end of the method.
        /// </summary>
        protected override void EvaluateCellValue(IArguments arguments, IValue result)
        {
            var evaluationContext = arguments.EvaluationContext;
            // An error already present on entry skips all work and is reported as the result.
            if (evaluationContext.Error == 0)
            {
                IValue argument = arguments[0];
                string url = argument.GetText(evaluationContext, true);
                if (evaluationContext.Error == 0)
                {
                    // An empty or null URL gives a blank cell rather than an error, and the
                    // optional arguments are not read.
                    if (string.IsNullOrEmpty(url))
                    {
                        result.Reset();
                        return;
                    }
                    // ReferenceSource is converted with "as", so the worksheet passed here is null
                    // when the source is not an IWorksheet. The context row and column tie the
                    // image to the cell being evaluated.
                    WebImage image = new WebImage(url, evaluationContext.ReferenceSource as IWorksheet, evaluationContext.ContextRow, evaluationContext.ContextColumn);
                    // Centering is set before the optional arguments are read, so omitted or
                    // out-of-range alignment arguments leave the image centred.
                    image.HAlign=HorizontalAlignment.Center;
                    image.VAlign=VerticalAlignment.Center;
                    // The image becomes the value only when every optional argument read without
                    // an error.
                    if (ApplyOptionalArguments(arguments, evaluationContext, image))
                    {
                        result.SetValue(image, true);
                        return;
                    }
                }
            }
            // Reached after a prior error, a failed URL read, or a false return from
            // ApplyOptionalArguments. The error code is written as the cell value and the context
            // error is then cleared.
            result.SetValue(evaluationContext.Error);
            evaluationContext.Error = 0;
        }

        /// <summary>
        /// Each argument is read only when the argument count is greater than its index, and every
        /// later argument is nested inside the earlier checks. For example, with 6 arguments the
        /// method reads mode through clipY and never touches indexes 6 to 9. Returns false as soon
        /// as a numeric read leaves an error on the context. The mode read is the exception: its
        /// error is cleared and Fit is used instead.
        /// </summary>
        private static bool ApplyOptionalArguments(IArguments arguments, IEvaluationContext evaluationContext, WebImage image)
        {
            IValue argument;
            int count = arguments.Count;
            // With only the URL given, Sizing keeps whatever value WebImage starts with, and the
            // method returns true.
            if (count > 1)
            {
                argument = arguments[1];
                if (argument.ValueType == ValueType.Missing)
                {
                    image.Sizing = SizingMode.Fit;
                }
                else
                {
                    // CastToInt runs even when GetNumber fails, so the error check below decides
                    // whether the result is used.
                    int fillMode = evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                    // A bad mode value is not fatal: Fit is used and the error is cleared so later
                    // reads and the caller see no error.
                    if (evaluationContext.Error != 0)
                    {
                        image.Sizing = SizingMode.Fit;
                        evaluationContext.Error = 0;
                    }
                    else if (fillMode < 1 || fillMode > 4)
                    {
                        // Any number outside 1 to 4 also falls back to Fit; for example, mode 7
                        // gives Fit.
                        image.Sizing = SizingMode.Fit;
                    }
                    else
                    {
                        // Mode n is stored as SizingMode value n-1, so mode 3 becomes enum value
                        // 2. Height and width are read only when the resulting value is
                        // SizingMode.Custom.
                        image.Sizing = ((SizingMode)(fillMode-1));
                        if (image.Sizing == SizingMode.Custom)
                        {
                            // In any other sizing mode, the height and width arguments are skipped
                            // even when supplied, but the clip arguments after them are still
                            // read.
                            if (count > 2)
                            {
                                argument = arguments[2];
                                // Height and width are not clamped, unlike the clip size below, so
                                // negative numbers are stored as given.
                                image.Height = evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                                if (evaluationContext.Error != 0)
                                {
                                    return false;
                                }
                            }
                            if (count > 3)
                            {
                                argument = arguments[3];
                                image.Width = evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                                if (evaluationContext.Error != 0)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
                // The clip and alignment arguments are read no matter which sizing mode was
                // chosen.
                if (count > 4)
                {
                    argument = arguments[4];
                    // ClipX and ClipY have no Missing check, so an empty argument still goes
                    // through GetNumber and its result or error.
                    image.ClipX=evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                    if (evaluationContext.Error != 0)
                    {
                        return false;
                    }
                    if (count > 5)
                    {
                        argument = arguments[5];
                        image.ClipY = evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                        if (evaluationContext.Error != 0)
                        {
                            return false;
                        }
                        if (count > 6)
                        {
                            argument = arguments[6];
                            // A Missing clip height leaves the image's existing ClipHeight
                            // untouched, which lets a caller skip it and still supply clipWidth or
                            // an alignment.
                            if (argument.ValueType != ValueType.Missing)
                            {
                                // Negative heights are clamped, so -5 becomes 0. The value is
                                // assigned before the error check, but a false return discards the
                                // whole image, so the assignment has no effect.
                                image.ClipHeight = Math.Max(0, evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true)));
                                if (evaluationContext.Error != 0)
                                {
                                    return false;
                                }
                            }
                            if (count > 7)
                            {
                                argument = arguments[7];
                                // Same Missing and clamping rules as the clip height; a clip width
                                // of -1 is stored as 0.
                                if (argument.ValueType != ValueType.Missing)
                                {
                                    image.ClipWidth = Math.Max(0, evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true)));
                                    if (evaluationContext.Error != 0)
                                    {
                                        return false;
                                    }
                                }
                                if (count > 8)
                                {
                                    argument = arguments[8];
                                    // An explicit empty argument restores the centred default.
                                    // This matters because the argument may be present only so
                                    // that hAlign can be supplied.
                                    if (argument.ValueType == ValueType.Missing)
                                    {
                                        image.VAlign = VerticalAlignment.Center;
                                    }
                                    else
                                    {
                                        var align = evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                                        if (evaluationContext.Error != 0)
                                        {
                                            return false;
                                        }
                                        // Out-of-range alignments fall back to center rather than
                                        // raising an error; for example, 3 or -1 both give Center.
                                        if (align < 0 || align > 2)
                                        {
                                            image.VAlign = VerticalAlignment.Center;
                                        }
                                        else
                                        {
                                            // Argument codes 0, 1 and 2 are cast unchanged to
                                            // VerticalAlignment, matching the VerticalTop,
                                            // VerticalCenter and VerticalBottom constants.
                                            image.VAlign = (VerticalAlignment)(byte)align;
                                        }
                                    }
                                    if (count > 9)
                                    {
                                        argument = arguments[9];
                                        if (argument.ValueType == ValueType.Missing)
                                        {
                                            image.HAlign=HorizontalAlignment.Center;
                                        }
                                        else
                                        {
                                            var align = evaluationContext.CastToInt(argument.GetNumber(evaluationContext, true));
                                            if (evaluationContext.Error != 0)
                                            {
                                                return false;
                                            }
                                            if (align < 0 || align > 2)
                                            {
                                                image.HAlign = HorizontalAlignment.Center;
                                            }
                                            else
                                            {
                                                // Horizontal codes are shifted by one before the
                                                // cast, unlike the vertical ones. Argument 0 (left)
                                                // becomes enum byte 1, and argument 2 (right)
                                                // becomes byte 3.
                                                image.HAlign =(HorizontalAlignment)(byte)(align+1);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Reached when every supplied argument was read without error, including the case of a
            // URL alone.
            return true;
        }

        /// <summary>
        /// Chooses the text by comparing languagePackage.Name with fixed strings. Any other name,
        /// including unrecognised ones, gets the English description.
        /// </summary>
        public override string GetDescription(LanguagePackage languagePackage)
        {
            switch (languagePackage.Name)
            {
                case "Japanese":
                    {
                        return "URLまたはBASE64形式の文字列を使用して、セルに画像を表示します。";
                    }
                case "Korean":
                    {
                        return "이 함수는 이미지를 셀에 표시하기 위해 URL 또는 base64 문자열을 입력합니다.";
                    }
                case "Chinese":
                    {
                        return "此函数会在单元格内根据url或者base64字符串插入一张图片。";
                    }
                default:
                    {
                        return "This function input an URL or a base64 string to show an image in cell.";
                    }
            }
        }
        /// <summary>
        /// The explicit IIntelliSenseFunction member returns exactly what GetDescription returns
        /// for the same package.
        /// </summary>
        string IIntelliSenseFunction.GetDescription2(LanguagePackage languagePackage)
        {
            return GetDescription(languagePackage);
        }
        /// <summary>
        /// The names are the same in every language and ignore argsCount and overload. An index
        /// outside 0 to 9 gives an empty string.
        /// </summary>
        public override string GetArgumentName(LanguagePackage languagePackage, int index, int argsCount, int overload = 0)
        {
            switch (index)
            {
                case 0:
                    {
                        return "URL";
                    }
                case 1:
                    {
                        return "mode";
                    }
                case 2:
                    {
                        return "height";
                    }
                case 3:
                    {
                        return "width";
                    }
                case 4:
                    {
                        return "clipX";
                    }
                case 5:
                    {
                        return "clipY";
                    }
                case 6:
                    {
                        return "clipHeight";
                    }
                case 7:
                    {
                        return "clipWidth";
                    }
                case 8:
                    {
                        return "vAlign";
                    }
                case 9:
                    {
                        return "hAlign";
                    }
                default:
                    {
                        return String.Empty;
                    }
            }
        }

        /// <summary>
        /// Unlike GetDescription, this method compares the package with the static LanguagePackage
        /// instances rather than by Name, and any other package gets English. Within each language,
        /// an index outside 0 to 9 returns an empty string.
        /// </summary>
        public override string GetArgumentDescription(LanguagePackage languagePackage, int index)
        {
            if (languagePackage == LanguagePackage.Japanese)
            {
                switch (index)
                {
                    case 0:
                        {
                            return "ウェブ上にあるイメージへのURL、またはイメージのbase64 文字列。";
                        }
                    case 1:
                        {
                            // Each AppendLine adds Environment.NewLine after its text, so the
                            // built string ends with a line break after the last entry. The
                            // Japanese mode and alignment texts also state the default value,
                            // which the Korean and Chinese texts do not.
                            var sb = new StringBuilder("（オプション）イメージのサイズを設定する方法を指定します。").AppendLine("1 - セル内にイメージを収めるように縦横比を維持します。").AppendLine("2 - セル全体にイメージを広げます。").AppendLine("3 - 元のサイズを維持し、はみ出した部分はトリミングします。").AppendLine("4 - カスタムサイズ。").AppendLine("デフォルト値は1です。");
                            return sb.ToString();
                        }
                    case 2:
                        {
                            return "（オプション）イメージの高さを指定します。modeオプションは4に設定する必要があります。";
                        }
                    case 3:
                        {
                            return "（オプション）イメージの幅を指定します。modeオプションは4に設定する必要があります。";
                        }
                    case 4:
                        {
                            return "（オプション）ターゲットコンテキストに描画するソースイメージのサブ矩形の左上隅のx軸座標。デフォルト値は0です。";
                        }
                    case 5:
                        {
                            return "（オプション）ターゲットコンテキストに描画するソースイメージのサブ矩形の左上隅のy軸座標。デフォルト値は0です。";
                        }
                    case 6:
                        {
                            return "（オプション）ターゲットコンテキストに描画するソースイメージのサブ矩形の高さ。デフォルト値はイメージの高さです。";
                        }
                    case 7:
                        {
                            return "（オプション）ターゲットコンテキストに描画するソースイメージのサブ矩形の幅。デフォルト値はイメージの幅です。";
                        }
                    case 8:
                        {
                            var sb = new StringBuilder("（オプション）イメージの垂直方向の配置を指定します。").AppendLine("0 - 上").AppendLine("1 - 上下中央").AppendLine("2 - 下").AppendLine("デフォルト値は1（上下中央）です。");
                            return sb.ToString();
                        }
                    case 9:
                        {
                            var sb = new StringBuilder("（オプション）イメージの水平方向の配置を指定します。").AppendLine("0 - 左").AppendLine("1 - 左右中央").AppendLine("2 - 右").AppendLine("デフォルト値は1（左右中央）です。");
                            return sb.ToString();
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
            else if (languagePackage == LanguagePackage.Korean)
            {
                switch (index)
                {
                    case 0:
                        {
                            return "웹에 있는 이미지 또는 기본 문자열의 위치입니다.";
                        }
                    case 1:
                        {
                            // The Korean list gives the option text before its number, while the
                            // English and Japanese texts put the number first.
                            var sb = new StringBuilder("(선택 사항) 이미지 맞춤 모드를 나타내는 숫자로, 다음 중 하나입니다.").AppendLine("계속 배율에 맞춤 - 1").AppendLine("전체 이미지에 맞춤 - 2").AppendLine("원본 크기에 맞춤 - 3").AppendLine("사용자 정의 크기에 맞춤 - 4");
                            return sb.ToString();
                        }
                    case 2:
                        {
                            return "(선택 사항) 모드가 4인 경우 이미지의 높이입니다.";
                        }
                    case 3:
                        {
                            return "(선택 사항) 모드가 4인 경우 이미지의 너비입니다.";
                        }
                    case 4:
                        {
                            return "(선택 사항) 대상 컨텍스트에 그릴 원본 이미지의 하위 직사각형 왼쪽 상단 모서리에 대한 X축 좌표입니다.";
                        }
                    case 5:
                        {
                            return "(선택 사항) 대상 컨텍스트에 그릴 원본 이미지의 하위 직사각형 왼쪽 상단 모서리에 대한 Y축 좌표입니다.";
                        }
                    case 6:
                        {
                            return "(선택 사항) 대상 컨텍스트에 그릴 원본 이미지의 하위 직사각형 높이입니다.";
                        }
                    case 7:
                        {
                            return "(선택 사항) 대상 컨텍스트에 그릴 원본 이미지의 하위 직사각형 너비입니다.";
                        }
                    case 8:
                        {
                            var sb = new StringBuilder("(선택 사항) 이 값은 이미지의 세로 맞춤을 나타내며, 다음 중 하나입니다.").AppendLine("위쪽 - 0").AppendLine("가운데 - 1").AppendLine("아래쪽 - 2");
                            return sb.ToString();
                        }
                    case 9:
                        {
                            var sb = new StringBuilder("(선택 사항) 이 값은 이미지의 가로 맞춤을 나타내며, 다음 중 하나입니다.").AppendLine("왼쪽 - 0").AppendLine("가운데 - 1").AppendLine("오른쪽 - 2");
                            return sb.ToString();
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
            else if (languagePackage == LanguagePackage.Chinese)
            {
                switch (index)
                {
                    case 0:
                        {
                            return "图片的URL，引用或者base64字符串。";
                        }
                    case 1:
                        {
                            var sb = new StringBuilder("(可选) 数字类型，代表图像填充类型，可用选项：").AppendLine("保持长宽比填充 - 1").AppendLine("图片完全填充 - 2").AppendLine("原始尺寸填充- 3").AppendLine("定制尺寸填充 - 4");
                            return sb.ToString();
                        }
                    case 2:
                        {
                            return "(可选) 如果mode是4，代表图像的高度。";
                        }
                    case 3:
                        {
                            return "(可选) 如果mode是4，代表图像的宽度。";
                        }
                    case 4:
                        {
                            return "(可选) 需要绘制到目标区域中的，image的矩形（裁剪）选择框的左上角 X 轴坐标。";
                        }
                    case 5:
                        {
                            return "(可选) 需要绘制到目标区域中的，image的矩形（裁剪）选择框的左上角 Y 轴坐标。";
                        }
                    case 6:
                        {
                            return "(可选) 需要绘制到目标区域中的，image的矩形（裁剪）选择框的高度。";
                        }
                    case 7:
                        {
                            return "(可选) 需要绘制到目标区域中的，image的矩形（裁剪）选择框的宽度。";
                        }
                    case 8:
                        {
                            var sb = new StringBuilder("(可选) 这个值指代图像的垂直对齐方式。可选项：").AppendLine("顶部 - 0").AppendLine("居中 - 1").AppendLine("底部 - 2");
                            return sb.ToString();
                        }
                    case 9:
                        {
                            var sb = new StringBuilder("(可选) 这个值指代图像的水平对齐方式。可选项：").AppendLine("左边 - 0").AppendLine("水平居中 - 1").AppendLine("右边 - 2");
                            return sb.ToString();
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
            else
            {
                switch (index)
                {
                    case 0:
                        {
                            return "The location of the image on the web or base64 string.";
                        }
                    case 1:
                        {
                            // The English text separates lines with literal "\n" characters and
                            // has no trailing line break, unlike the StringBuilder versions above.
                            return "Specifies how to size the image.\n1 - Keep the aspect ratio to fit the cell.\n2 - Stretch the image to cover the entire cell.\n3 - Keep original size even if cropped.\n4 - custom\nThe default value is 1.";
                        }
                    case 2:
                        {
                            return "The height of image.mode option must be 4.";
                        }
                    case 3:
                        {
                            return "The width of image.mode option must be 4.";
                        }
                    case 4:
                        {
                            return "The x-axis coordinate of the top left corner of the source image sub-rectangle to draw into the destination context.The default value is 0.";
                        }
                    case 5:
                        {
                            return "The y-axis coordinate of the top left corner of the source image sub-rectangle to draw into the destination context.The default value is 0.";
                        }
                    case 6:
                        {
                            return "The height of the source image sub-rectangle to draw into the destination context.The default value is the height of image.";
                        }
                    case 7:
                        {
                            return "The width of the source image sub-rectangle to draw into the destination context.The default value is the width of image.";
                        }
                    case 8:
                        {
                            // In English, the alignment codes fit on one line, and they are the
                            // same codes ApplyOptionalArguments accepts before its Center
                            // fallback.
                            return "Vertical alignment of the image.0 - Top, 1 - Center, 2 - Bottom. The default value is 1 (center).";
                        }
                    case 9:
                        {
                            return "Horizontal alignment of the image.0 - Left, 1 - Center, 2 - Right. The default value is 1 (center).";
                        }
                    default:
                        {
                            return string.Empty;
                        }
                }
            }
        }

        /// <summary>
        /// Reports the URL argument at index 0 as SideBySideReference and every other index as
        /// Reference. Neither the function, argCount nor overload affects the result.
        /// </summary>
        public override ValueType GetArgumentType(Function function, int index, int argCount, int overload = 0)
        {
            if (index == 0)
            {
                return ValueType.SideBySideReference;
            }
            else
            {
                return ValueType.Reference;
            }
        }
    }
}
