/*
 * Defines the BC_GS1_128 worksheet function. It checks the first argument, then copies the
 * arguments into a BarcodeFontOptions, which it returns as the cell's user value. Bad input
 * returns a default CalcValue, leaving the error that the validators set on the context.
 */
namespace GrapeCity.Documents.Excel.Functions
{
    internal class Gs1128BarcodeBuilder : ElementFunction
    {
        public Gs1128BarcodeBuilder()
                    : base(new string[] { "BC_GS1_128" })
        {
            // Fifteen fixed arguments: the first is required text, the next ten are text with
            // defaults, and the last four are numbers without defaults.
            FixedArguments = new OperandList(new Operand(ArgumentValueFlags.Text),
                        new Operand(ArgumentValueFlags.Text, "black", false, false),
                        new Operand(ArgumentValueFlags.Text, "white", false, false),
                        new Operand(ArgumentValueFlags.Text, "1", false, false),
                        new Operand(ArgumentValueFlags.Text, "bottom", false, false),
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

        /// <summary>
        /// When validation fails, the error is already recorded in context.Error, so an empty
        /// CalcValue is enough here.
        /// </summary>
        protected override CalcValue EvaluateValue(EvalContext context, ArgumentReader reader)
        {
            if (!IsValidInput(context, reader))
            {
                return default;
            }
            // The casts reach the BarcodeOptions2 members named Type, Data and Caption.
            // BarcodeFontOptions has its own members with those names, which hide them, since
            // options.Type takes a bool here while the base Type takes a BarcodeType.
            var options = new BarcodeFontOptions();
            ((BarcodeOptions2)options).Type = BarcodeType.GS1_128;
            options.Checksum = reader.GetTextAt(context, 0);
            ((BarcodeOptions2)options).Data = reader.GetTextAt(context, 1);
            ((BarcodeOptions2)options).Caption = reader.GetTextAt(context, 2);
            options.Type = FormulaUtil.ToBoolean(reader.GetTextAt(context, 3));
            options.Data = reader.GetTextAt(context, 4);
            // Arguments 5–9 become the font texts and argument 10 the size; arguments 11–14 become
            // the margins.
            options.Caption = ArgumentParser.BuildLabelSettings(context, reader, 5);
            options.Sizing = ArgumentParser.GetNullableInts(context, reader, 11);

            return new CalcValue
            {
                UserValue = options
            };
        }

        private static bool IsValidInput(EvalContext context, ArgumentReader reader)
        {
            // && short-circuits, so the ASCII check on argument 0 runs only when that argument is
            // not empty.
            return ArgumentParser.ValidateNotEmpty(context, reader) &&
                   ArgumentParser.ValidateAscii(context, reader, false, 0);
        }
    }
}
