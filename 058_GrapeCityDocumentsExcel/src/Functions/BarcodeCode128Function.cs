namespace GrapeCity.Documents.Excel.Functions
{
    /// <summary>
    /// BC_CODE128(value, color, backgroundColor, showLabel, labelPosition, codeSet, fontFamily,
    /// fontStyle, fontWeight, textDecoration, textAlign, fontSize, quiet zone left/right/top/bottom):
    /// the Code128 options object that Code128Barcode reads (code set in Caption, font in Checksum).
    /// </summary>
    internal class BarcodeCode128Function : ElementFunction
    {
        public BarcodeCode128Function()
            : base(new string[] { "BC_CODE128" })
        {
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Text),
                        new Operand(ArgumentValueFlags.Text, "black", false, false),
                        new Operand(ArgumentValueFlags.Text, "white", false, false),
                        new Operand(ArgumentValueFlags.Text, "1", false, false),
                        new Operand(ArgumentValueFlags.Text, "bottom", false, false),
                        new Operand(ArgumentValueFlags.Text, "auto", false, false),
                        new Operand(ArgumentValueFlags.Text, "sans-serif", false, false),
                        new Operand(ArgumentValueFlags.Text, "normal", false, false),
                        new Operand(ArgumentValueFlags.Text, "normal", false, false),
                        new Operand(ArgumentValueFlags.Text, "none", false, false),
                        new Operand(ArgumentValueFlags.Text, "center", false, false),
                        new Operand(ArgumentValueFlags.Text, "12", false, false),
                        new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number),
                        new Operand(ArgumentValueFlags.Number));
        }

        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
        {
            if (!(ArgumentParser.ValidateNotEmpty(context, reader) && ArgumentParser.ValidateAscii(context, reader, false, 0)))
            {
                return default;
            }
            var options = new BarcodeImageOptions();
            ((BarcodeOptions2)options).Type = BarcodeType.Code128;
            ((BarcodeOptions2)options).Checksum = reader.GetTextAt(context, 0);
            ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
            ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
            options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
            options.Data = reader.GetTextAt(context, 4);
            options.Caption = reader.GetTextAt(context, 5);
            options.Checksum = ArgumentParser.BuildLabelSettings(context, reader, 6);
            ((BarcodeOptions2)options).Sizing = ArgumentParser.GetNullableInts(context, reader, 12);
            return new CalcValue
            {
                UserValue = options
            };
        }
    }
}
