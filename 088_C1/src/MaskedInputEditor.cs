/*
 * Extends a text editor with mask-aware behaviour and adds two static helpers: RSA signature
 * checking over base64 text, and a writer for a diagnostic snapshot of loaded assemblies.
 * MaskedInputEditor takes its mask options from the host in AttachHost. Whenever that mask is in
 * masked mode, it routes typing, selection replacement, clipboard-style window messages and text
 * refresh to the mask instead of the base editor. It toggles the mask's display lock around
 * editing, validation and read-only changes. It also saves and then restores two auto-advance
 * flags around programmatic text setting. SignatureVerifier and DiagnosticLogWriter share no state
 * with the editor.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Base.Editors;
using C1.Win.Input.Formating;
using C1.Win.Input.Localization;

internal class MaskedInputEditor : InputTextEditor, IMaskHost
{
    /// <summary>
    /// Set by AttachHost from the host, and nearly every other member dereferences it, so
    /// AttachHost must run before them; a host that does not implement IMaskedInputOptions leaves
    /// it null.
    /// </summary>
    private IMaskedInputOptions maskOptions;
    /// <summary>
    /// Hold the mask flags only between HandleSettingText and HandleSetText, so that they can be
    /// put back afterwards.
    /// </summary>
    private bool savedAutoTabWhenFilled;
    private bool savedSkipOptional;

    /// <summary>
    /// Differs from SetTextSuppressingChange in the flag passed to SetBaseText and in leaving
    /// InternalTextChanging untouched.
    /// </summary>
    public void SetTextInternal(string text)
    {
        SetBaseText(text, true);
    }

    public void SetTextSuppressingChange(string text)
    {
        // The previous flag is saved rather than reset to false, so a call nested inside another
        // suppressed change keeps the outer suppression; finally restores it even if SetBaseText
        // throws.
        var wasChanging = InternalTextChanging;
        InternalTextChanging = true;
        try
        {
            SetBaseText(text, false);
        }
        finally
        {
            InternalTextChanging = wasChanging;
        }
    }

    internal override void AttachHost(IEditorHost host)
    {
        base.AttachHost(host);
        maskOptions = host as IMaskedInputOptions;
    }

    public override string SelectedText
    {
        get
        {
            return base.SelectedText;
        }

        set
        {
            // In masked mode the assigned text goes to SetTextByEnterChar instead of replacing the
            // selection, and ValidateText runs immediately after.
            if (maskOptions.MaskInfo.IsMaskedMode())
            {
                SetTextByEnterChar(value);
                ValidateText();
                return;
            }

            base.SelectedText = value;
            return;
        }
    }

    protected override void OnCultureInfoChanged(System.EventArgs e)
    {
        // Null-conditional, so a culture change before a mask object exists does nothing; the base
        // handler is not called here.
        maskOptions.MaskInfo?.ReapplyEditMask();
    }

    protected override void OnTextChanged(System.EventArgs e)
    {
        // CheckAutoExit runs before the base handler, so the commit and tab to the next control
        // can happen before TextChanged is raised.
        this.CheckAutoExit();
        base.OnTextChanged(e);
    }

    /// <summary>
    /// Emptiness is judged by IsEmptyOrDefault in masked mode and by null-or-empty otherwise. With
    /// a mask, empty text plus mask EmptyAsNull gives null, and empty text in any display mode but
    /// FreeFormatEntry resets. Otherwise, mask-edited text is rebuilt and regex masks are matched,
    /// and those paths return early without calling the base. The empty branches, and masks of
    /// neither kind, fall through to base.InitEmptyAndReset.
    /// </summary>
    protected override (bool, bool, ErrorReason) InitEmptyAndReset(string text, bool isEmpty, bool emptyAsNull)
    {
        var maskInfo = maskOptions.MaskInfo;
        if (!maskInfo.IsMaskedMode())
        {
            isEmpty = string.IsNullOrEmpty(text);
        }
        else
        {
            isEmpty = maskInfo.IsEmptyOrDefault(text);
        }

        emptyAsNull = Host.ParseInfo.EmptyAsNull;
        var isReset = false;
        if (maskInfo.HasMask)
        {
            if (isEmpty && maskInfo.EmptyAsNull)
            {
                emptyAsNull = true;
            }
            else if (isEmpty && maskInfo.GetEffectiveDisplayMode() != LiteralDisplayMode.FreeFormatEntry)
            {
                emptyAsNull = false;
                isReset = true;
            }
            else
            {
                if (maskInfo.UsesMaskEditing)
                {
                    string content = null;
                    try
                    {
                        // The third argument is true unless the display mode is FreeFormatEntry;
                        // any exception is swallowed so failure is reported the same way as a null
                        // result below.
                        content = maskInfo.CompleteContent(maskInfo.GetContent(text, true, !(maskInfo.GetEffectiveDisplayMode() == LiteralDisplayMode.FreeFormatEntry), maskInfo.PromptChar));
                    }
                    catch (Exception)
                    {
                    }

                    if (content == null)
                    {
                        Host.ErrorInfo.ErrorMessage = maskInfo.ErrorMessage;
                        // The formatted fallback message names the text and whichever edit mask is
                        // active, and is used only when the mask supplies no message of its own.
                        string mask = maskInfo.IsRegexpActive ? maskInfo.RegexpEditMask : maskInfo.EditMask;
                        if (string.IsNullOrEmpty(Host.ErrorInfo.ErrorMessage))
                        {
                            Host.ErrorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Strings.ExceptionMessages.EditMaskError, text, mask);
                        }

                        return (isEmpty, isReset, ErrorReason.EditMaskError);
                    }

                    // isEmpty is recomputed from the stored form, not from the raw text.
                    text = maskInfo.GetStoredText(content);
                    isEmpty = string.IsNullOrEmpty(text);
                    return (isEmpty, isReset, ErrorReason.None);
                }
                else if (maskInfo.IsRegexpMaskMode)
                {
                    try
                    {
                        // Empty text is accepted without matching.
                        if (text == "")
                        {
                            return (isEmpty, isReset, ErrorReason.None);
                        }

                        var match = maskInfo.validationRegex.Match(text);
                        // The match must equal the whole text: pattern \d+ on 12a matches 12,
                        // which differs from 12a, so it is rejected.
                        if (match.Success && match.Value == text)
                        {
                            SetTextInternal(text);
                            return (isEmpty, isReset, ErrorReason.None);
                        }

                        Host.ErrorInfo.ErrorMessage = maskInfo.ErrorMessage;
                        if (string.IsNullOrEmpty(Host.ErrorInfo.ErrorMessage))
                        {
                            Host.ErrorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Strings.ExceptionMessages.EditMaskError, text, maskInfo.RegexpEditMask);
                        }

                        return (isEmpty, isReset, ErrorReason.EditMaskError);
                    }
                    catch (ArgumentException)
                    {
                        // An ArgumentException thrown inside the try is reported with the same
                        // message as a failed match.
                        Host.ErrorInfo.ErrorMessage = maskInfo.ErrorMessage;
                        if (string.IsNullOrEmpty(Host.ErrorInfo.ErrorMessage))
                        {
                            Host.ErrorInfo.ErrorMessage = string.Format(CultureInfo.CurrentCulture, Strings.ExceptionMessages.EditMaskError, text, maskInfo.RegexpEditMask);
                        }

                        return (isEmpty, isReset, ErrorReason.EditMaskError);
                    }
                }
            }
        }

        return base.InitEmptyAndReset(text, isEmpty, emptyAsNull);
    }

    protected override string ParseTypedContent(Type type, string content)
    {
        // For DateTime with a custom format and literals not saved, the base Text is parsed
        // instead of content; for types other than DateTime and bool with a custom format and
        // literals saved, placeholders are stripped; otherwise content passes through unchanged.
        if (type.Equals(typeof(DateTime)) && Host.ParseInfo.FormatType == FormatType.CustomFormat && !maskOptions.MaskInfo.SaveLiterals)
        {
            content = base.Text;
        }
        else if (!type.Equals(typeof(DateTime)) && !type.Equals(typeof(bool)) && Host.ParseInfo.FormatType == FormatType.CustomFormat && maskOptions.MaskInfo.SaveLiterals)
        {
            content = maskOptions.MaskInfo.StripPlaceholders(content);
        }

        return content;
    }

    public override bool UpdateValueWithCurrentText()
    {
        // Outside edit mode the display lock is released before the text is committed.
        if (!EditMode && maskOptions.MaskInfo.HasMask)
        {
            maskOptions.MaskInfo.SetDisplayLocked(false);
        }

        return base.UpdateValueWithCurrentText();
    }

    public override void ValidateText()
    {
        // The lock is released only for ValidatingText and restored to its earlier state before
        // ValidatedText runs; ValueBeforeEdit is read before ValidatingText and passed on.
        var displayLocked = maskOptions.MaskInfo.DisplayLocked;
        maskOptions.MaskInfo.SetDisplayLocked(false);
        var cancelArgs = new System.ComponentModel.CancelEventArgs();
        var valueBeforeEdit = ValueBeforeEdit;
        var isValid = ValidatingText(cancelArgs);
        maskOptions.MaskInfo.SetDisplayLocked(displayLocked);
        ValidatedText(isValid, cancelArgs, valueBeforeEdit);
    }

    protected override bool IsSetTextPaste()
    {
        // In masked mode every text assignment is treated as a paste.
        return base.IsSetTextPaste() || maskOptions.MaskInfo.IsMaskedMode();
    }

    public override void UpdateText()
    {
        // In masked mode the base refresh is skipped and the text stays as the mask holds it.
        if (!maskOptions.MaskInfo.IsMaskedMode())
        {
            base.UpdateText();
        }
    }

    /// <summary>
    /// Returns true whenever a mask exists, after writing either the edit-formatted value or reset
    /// content; without a mask it returns false and changes nothing.
    /// </summary>
    protected override bool UpdateValue()
    {
        object value = GetInnerValue();
        if (maskOptions.MaskInfo.HasMask)
        {
            maskOptions.MaskInfo.SetDisplayLocked(false);
            if (!ValueHelper.IsNullOrDBNull(value))
            {
                SetBaseText(Host.EditFormat.Format(value), false);
            }
            else
            {
                maskOptions.MaskInfo.ResetContent();
            }

            return true;
        }

        return false;
    }

    protected override void StopEditing()
    {
        // The display is locked before the base editor finishes stopping.
        maskOptions.MaskInfo.SetDisplayLocked(true);
        base.StopEditing();
    }

    public override void BeginInit()
    {
        ((ISupportInitialize)maskOptions.MaskInfo).BeginInit();
        base.BeginInit();
    }

    public override void EndInit()
    {
        ((ISupportInitialize)maskOptions.MaskInfo).EndInit();
        base.EndInit();
    }

    protected override bool IsInputKey(Keys keyData)
    {
        var isInputKey = base.IsInputKey(keyData);
        // Only a plain Tab (Shift allowed, no Ctrl or Alt) that the base rejects is reconsidered;
        // it becomes an input key when AcceptsTab is set and the mask is in masked mode.
        if (!isInputKey && !IsDisposed && (keyData & Keys.KeyCode) == Keys.Tab && (keyData & (Keys.Control | Keys.Alt)) == 0)
        {
            isInputKey = AcceptsTab && maskOptions.MaskInfo.IsMaskedMode();
        }

        return isInputKey;
    }

    protected override void ProcessKeyDown(KeyEventArgs e)
    {
        base.ProcessKeyDown(e);
        // The mask sees only keys the base left unhandled, and only while the control is not
        // disposed.
        if (!e.Handled && !IsDisposed)
        {
            maskOptions.MaskInfo.HandleKeyDown(e);
        }
    }

    protected override bool HandleKeyPressTab()
    {
        if (maskOptions.MaskInfo.IsMaskedMode())
        {
            // TabDirection is cleared in finally, so a throwing TabToNextControl leaves no pending
            // direction; masked mode returns true even when no tab is pending.
            if (TabDirection != 0)
            {
                try
                {
                    TabToNextControl(TabDirection > 0, false);
                }
                finally
                {
                    TabDirection = 0;
                }
            }

            return true;
        }

        return false;
    }

    protected override void ProcessKeyPress(KeyPressEventArgs e)
    {
        base.ProcessKeyPress(e);
        if (!e.Handled && !IsDisposed)
        {
            switch (e.KeyChar)
            {
                // These three control characters are not passed to HandleKeyPress.
                case (char)3:
                case (char)22:
                case (char)24:
                    break;
                default:
                    maskOptions.MaskInfo.HandleKeyPress(e);
                    break;
            }
        }
    }

    protected override void OnReadOnlyChanged(System.EventArgs e)
    {
        // Setting ReadOnly locks the display and clearing it unlocks it.
        maskOptions.MaskInfo.SetDisplayLocked(ReadOnly);
        base.OnReadOnlyChanged(e);
    }

    protected override void HandleSettingText()
    {
        // Auto-tab and optional-skip are switched off while text is set programmatically, and
        // HandleSetText restores them. The two calls must pair, because a second HandleSettingText
        // before HandleSetText would save the already-cleared values.
        this.savedAutoTabWhenFilled = maskOptions.MaskInfo.AutoTabWhenFilled;
        maskOptions.MaskInfo.AutoTabWhenFilled = false;
        this.savedSkipOptional = maskOptions.MaskInfo.SkipOptional;
        maskOptions.MaskInfo.SkipOptional = false;
    }

    protected override void HandleSetText()
    {
        maskOptions.MaskInfo.AutoTabWhenFilled = this.savedAutoTabWhenFilled;
        maskOptions.MaskInfo.SkipOptional = this.savedSkipOptional;
    }

    protected override void WndProc(ref Message m)
    {
        var maskInfo = maskOptions.MaskInfo;
        // In masked mode the three messages below go to the mask's DeleteSelection, CutSelection
        // and CopySelection and return without reaching the base window procedure; other messages
        // fall through.
        switch (m.Msg)
        {
            case 0x303:
                if (maskInfo != null && maskInfo.IsMaskedMode())
                {
                    maskInfo.DeleteSelection();
                    return;
                }

                break;
            case 0x300:
                if (maskInfo != null && maskInfo.IsMaskedMode())
                {
                    maskInfo.CutSelection();
                    return;
                }

                break;
            case 0x301:
                if (maskInfo != null && maskInfo.IsMaskedMode())
                {
                    maskInfo.CopySelection();
                    return;
                }

                break;
        }

        base.WndProc(ref m);
        // After the base processes this message, the auto-exit check runs.
        if (m.Msg == 0x102)
        {
            this.CheckAutoExit();
        }
    }

    protected override void StartImeComposition()
    {
        // Auto-tab stays suspended for the whole composition, paired with the reset in
        // EndImeComposition.
        maskOptions.MaskInfo.AutoTabSuspended = true;
        base.StartImeComposition();
    }

    protected override void EndImeComposition()
    {
        maskOptions.MaskInfo.AutoTabSuspended = false;
        base.EndImeComposition();
    }

    /// <summary>
    /// Commits and tabs forward when the text reaches MaxLength, which requires no IME composition,
    /// ExitOnLastChar and a positive MaxLength. The caret-at-end test applies only in masked
    /// non-regex mode: outside masked mode it is skipped, and a regex mask never passes. Length is
    /// counted in chars or by TextWidthHelper width, as MaxLengthUnit says. For example, MaxLength
    /// 5, text 12345 and caret at 5 commits and tabs, but only while focused.
    /// </summary>
    private void CheckAutoExit()
    {
        if (!IsImeCharComposition && maskOptions.ExitOnLastChar && MaxLength > 0)
        {
            if (!maskOptions.MaskInfo.IsMaskedMode() || !maskOptions.MaskInfo.IsRegexpMaskMode && SelectionStart == Text.Length)
            {
                if (MaxLengthUnit == LengthUnit.Char && Text.Length == MaxLength || MaxLengthUnit == LengthUnit.Byte && TextWidthHelper.GetStringWidth(Text) == MaxLength)
                {
                    if (Focused)
                    {
                        UpdateValueWithCurrentText();
                        TabToNextControl(true, false);
                    }
                }
            }
        }
    }
}

/// <summary>
/// Checks an RSA PKCS#1 v1.5 SHA-256 signature over the UTF-8 bytes of the data against one
/// embedded public key.
/// </summary>
internal static class SignatureVerifier
{
    private static RSAParameters PublicKey
    {
        get
        {
            // A new parameter set is built from the embedded base64 modulus and exponent on each
            // access.
            return new RSAParameters
            {
                Modulus = DecodeBase64Url(@"sYCTEvean652h/+VrPf8f3tPE0f8z9DLO3J8XmMHq9LdPPXi45tNV0zeVbdCzUVIf3AMiZhQxVjMP9/VvLJy7XyKgeFr7VLQFi2g8B1DVsKM3jEmyZuLfqaYB/3J89DJdH1b8qDjb39C8DVurz2RUavx8e191rhfdJmNT8ofeWVtT4oRoY0ZC16fTLSBbp7RaklLFJqscm75nPb46S4txP8Bu6jeHOdhp7PLPKqiRTWW8yj/T+vBWUtR6Pr8YNq7IVZG5VnRe96NbQIBJnEUbYV0gkRGnJ4+ywLJiZMFTFGBx8kC0lsOnBnAZ1PPhXpU6OD1hDNE+pgFjg7eVgzAYKUCbIeSCrmK6KbCNIMb6isQzMDeJBvSHf5KF9cXRj4gD18/UNpoyXEc+pVA7P9krSi26HMG3LXHyCqAAp+mdsTP7Dw6IdGWdG2rD++lxDQHXMtNB58muqxbQZGXuMWKn0c+53v/bxMS+sJhyvGAtQ5vivSlDtbYFi3ntkELIBjKHk1fJuhlPQKp6hH/uW6iuVqSDna+bjXFRg/j2ZgcM0fc7Ky+UEFXrMiN+fmg+fFzbVKKYtl5gyvaLMvIaOYpzyC/HCjQdcOL0u/x7uDVC3k0FlRmQqNMwOonS7HL3LhENPx60uIOZIol9aCam+GEbAiqAlF7XVYuVhix+dR+ixdAc="),
                Exponent = DecodeBase64Url("AQAB"),
            };
        }
    }

    public static bool VerifySignature(string data, string signature)
    {
        using (var rsa = RSA.Create())
        {
            rsa.ImportParameters(PublicKey);
            // VerifyData returns false for a non-matching signature, while a malformed signature
            // string can throw from Convert.FromBase64String.
            return rsa.VerifyData(Encoding.UTF8.GetBytes(data), DecodeBase64Url(signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        }
    }

    public static string EncodeBase64Url(byte[] data)
    {
        // Uses the standard base64 alphabet with trailing = padding removed; DecodeBase64Url adds
        // the padding back.
        return Convert.ToBase64String(data).TrimEnd('=');
    }

    public static byte[] DecodeBase64Url(string text)
    {
        // Null or empty input yields an empty array rather than an exception.
        if (string.IsNullOrEmpty(text))
        {
            return Array.Empty<byte>();
        }

        if (text.Length % 4 != 0)
        {
            // Pads to a multiple of four: length 6 gives 6 % 4 = 2, so two = are added for length
            // 8.
            int padding = 4 - text.Length % 4;
            text += new string('=', padding);
        }

        return Convert.FromBase64String(text);
    }
}

internal static class DiagnosticLogWriter
{
    /// <summary>
    /// Must be set before either method is called, since Path.Combine throws on null.
    /// </summary>
    public static string LogRootPath;
    /// <summary>
    /// Caches the directory check on first call, so a later creation or removal of the folder is
    /// not seen.
    /// </summary>
    private static bool? logDirectoryExists;
    public static bool LogDirectoryExists()
    {
        if (!logDirectoryExists.HasValue)
        {
            var logDirectory = Path.Combine(LogRootPath, "gclm", "log");
            logDirectoryExists = new System.Nullable<bool>(Directory.Exists(logDirectory));
        }

        return logDirectoryExists.Value;
    }

    public static void WriteDiagnosticLog(LicensedProduct product)
    {
        // The file is named by local time to the second, so two writes in the same second target
        // one file, which CreateText overwrites.
        var writer = File.CreateText(Path.Combine(LogRootPath, "gclm", "log", string.Format("{0:yyMMddHHmmss}.log", DateTime.Now)));
        writer.WriteLine(string.Format("Product: {0}, {1}, {2}", product.ProductName, product.ProductVersion, product.ProductId));
        // The entry assembly can be null, which GetAssemblyName prints as [null].
        writer.WriteLine(string.Format("Entry Assembly: {0}", GetAssemblyName(Assembly.GetEntryAssembly())));
        writer.WriteLine(string.Format("Calling Assembly: {0}", GetAssemblyName(Assembly.GetCallingAssembly())));
        writer.WriteLine(string.Format("Executing Assembly: {0}", GetAssemblyName(Assembly.GetExecutingAssembly())));
        writer.WriteLine(new string('-', 80));
        // Failures are caught per assembly, so one assembly that throws does not stop the rest of
        // the list.
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            WriteAssemblyInfo(writer, assembly);
        }

        writer.Close();
    }

    private static void WriteAssemblyInfo(StreamWriter writer, Assembly assembly)
    {
        try
        {
            writer.WriteLine("- " + assembly.GetName()?.ToString());
            // Dynamic assemblies are marked and skipped before their modules and resources are
            // read.
            if (assembly.IsDynamic)
            {
                writer.WriteLine("  - [Dynamic]");
                return;
            }

            writer.WriteLine("  - Modules");
            foreach (var module in assembly.Modules)
            {
                writer.WriteLine(string.Format("    - {0}({1})", module.Name, module.ScopeName));
            }

            writer.WriteLine("  - Resources");
            foreach (string resourceName in assembly.GetManifestResourceNames())
            {
                // Only resources ending in these two extensions, compared case-insensitively, have
                // their bytes written as base64.
                if (resourceName.EndsWith(".gclicx", StringComparison.OrdinalIgnoreCase) || resourceName.EndsWith(".licenses", StringComparison.OrdinalIgnoreCase))
                {
                    writer.WriteLine(string.Format("    - {0}= {1}", resourceName, ReadResourceAsBase64(assembly, resourceName)));
                }
            }
        }
        catch (Exception ex)
        {
            // Exception details replace the rest of that assembly's entry, and lines already
            // written for it stay in the log.
            writer.WriteLine("- Exception:" + ex.GetType()?.ToString());
            writer.WriteLine(ex.Message);
            writer.WriteLine(ex.StackTrace);
        }
    }

    private static string GetAssemblyName(Assembly assembly)
    {
        if (assembly == null)
        {
            return "[null]";
        }

        return assembly.GetName().ToString();
    }

    private static string ReadResourceAsBase64(Assembly assembly, string resourceName)
    {
        var stream = assembly.GetManifestResourceStream(resourceName);
        using (var reader = new BinaryReader(stream))
        {
            // Reads the whole stream in one call, sized by stream.Length.
            return Convert.ToBase64String(reader.ReadBytes((int)stream.Length));
        }
    }
}
