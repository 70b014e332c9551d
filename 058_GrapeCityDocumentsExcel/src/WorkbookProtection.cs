using GrapeCity.Documents.Excel;

/// <summary>
/// The workbook's workbookProtection: structure and window locks and the password, kept either
/// as the legacy hash or as algorithm, hash, salt and spin count. Global, as IWorkbook2 names its
/// type (there global::ProtectionSettings, which clashed with the Word one). Written from
/// WorkbookLoader.ReadWorkbookProtection, WorkbookXmlWriter.WriteWorkbookProtection and
/// Workbook.Protect/Unprotect; passwords are hashed and checked as the sheet protection does
/// (HashHelper, SHA-512 with 100000 rounds and a new salt).
/// </summary>
internal class WorkbookProtection
{
    public bool LockStructure;
    public bool LockWindows;
    public bool HasPassword;

    /// <summary>The legacy 16-bit password hash (workbookPassword), when the file held one.</summary>
    public string LegacyPassword;

    public string AlgorithmName = "SHA-512";
    public string HashValue;
    public string SaltValue;
    public int SpinCount = 100000;

    /// <summary>Nothing is protected, so the writer leaves the element out.</summary>
    public bool IsEmpty => !this.HasPassword && !this.LockStructure && !this.LockWindows;

    public void SetPassword(string password)
    {
        this.LegacyPassword = null;
        this.SaltValue = HashHelper.CreateToken();
        this.HashValue = HashHelper.ComputeSaltedHash(password, this.AlgorithmName, this.SaltValue, this.SpinCount);
    }

    public bool VerifyPassword(string password)
    {
        return HashHelper.VerifyHash(password, this.LegacyPassword, this.AlgorithmName, this.SaltValue, this.SpinCount, this.HashValue);
    }

    public void Reset()
    {
        this.LockStructure = false;
        this.LockWindows = false;
        this.HasPassword = false;
        this.LegacyPassword = null;
        this.AlgorithmName = "SHA-512";
        this.HashValue = null;
        this.SaltValue = null;
        this.SpinCount = 100000;
    }
}
