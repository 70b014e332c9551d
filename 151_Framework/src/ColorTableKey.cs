/// <summary>
/// Keys of the colours that System.Windows.Forms.ProfessionalColorTable keeps internal (its KnownColors), named as that
/// table names them; KnownColorInvoker hands a key to the table's own lookup by its name. The colour table reads them by
/// their declaration letters (q, r).
/// </summary>
internal enum ColorTableKey
{
	msocbvcrCBCtlTextMouseDown = 16,
	msocbvcrCBCtlTextMouseOver = 17,
	q = msocbvcrCBCtlTextMouseDown,
	r = msocbvcrCBCtlTextMouseOver,
}
