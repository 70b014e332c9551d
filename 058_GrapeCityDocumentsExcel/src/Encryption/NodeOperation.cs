namespace GrapeCity.Documents.Excel.Encryption
{
}
