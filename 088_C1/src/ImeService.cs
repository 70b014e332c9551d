/*
 * Wraps a COM text-conversion service created from a ProgID. The static constructor initializes
 * COM and registers CoUninitialize for application exit. Each query creates a fresh service and
 * calls Initialize, then calls Query first with the text and then with no input until it returns
 * nonzero. After that come Release and ReleaseComObject. QueryImeList decodes each native result
 * into a ConversionResult with per-clause output, reading and input slices. The reading, candidate
 * and word helpers differ only in request and mode flags, and readings also swap the Output and
 * Reading fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

internal class ImeService
{
    /// <summary>
    /// This is the interface ID that CoCreateInstance is asked for. The pointer it returns is
    /// wrapped and cast to INativeTextService.
    /// </summary>
    private const string LanguageInterfaceId = "019F7152-E6DB-11d0-83C3-00C04FDDB82E";

    /// <summary>
    /// A static constructor runs once, on whichever thread first uses the type. CoInitialize
    /// applies only to that calling thread.
    /// </summary>
    static ImeService()
    {
        NativeLicenseData.CoInitialize(IntPtr.Zero);
        Application.ApplicationExit += new EventHandler(OnApplicationExit);
    }

    public ImeService()
    {
    }

    private static void OnApplicationExit(object sender, EventArgs e)
    {
        NativeLicenseData.CoUninitialize();
    }

    /// <summary>
    /// Returns null when the ProgID lookup fails, creation returns nonzero, or the object does not
    /// implement the interface. Exceptions are swallowed, so callers only test for null.
    /// Marshal.Release drops the raw pointer's reference once GetObjectForIUnknown has taken its
    /// own.
    /// </summary>
    private INativeTextService CreateService(string progId)
    {
        Guid classId = default(Guid);
        INativeTextService service = null;
        try
        {
            NativeLicenseData.CLSIDFromProgID(progId, ref classId);
            IntPtr pointer;
            if (NativeLicenseData.CoCreateInstance(classId, null, ILicenseInfo.ClassContext.Server, new Guid(LanguageInterfaceId), out pointer) == 0)
            {
                service = Marshal.GetObjectForIUnknown(pointer) as INativeTextService;
                Marshal.Release(pointer);
            }
        }
        catch (Exception)
        {
        }
        return service;
    }

    /// <summary>
    /// Returns -1 when no service could be created, otherwise the value written by GetStatus.
    /// ReleaseComObject runs in finally even if Initialize or GetStatus throws, though the
    /// service's own Release is then skipped.
    /// </summary>
    public int GetOpenStatus(string progId)
    {
        INativeTextService service = CreateService(progId);
        int status = -1;
        if (service != null)
        {
            try
            {
                service.Initialize();
                service.GetStatus(out status);
                service.Release();
            }
            finally
            {
                Marshal.ReleaseComObject(service);
            }
        }
        return status;
    }

    /// <summary>
    /// Collects every string the service enumerates for the request. The first Query passes the
    /// text, and each later Query passes zero length and null pointers to get the next result. Each
    /// result buffer is freed before the next call.
    /// </summary>
    public string[] GetDictionaryEntries(string progId, ILicenseInfo.ConversionRequest request, ILicenseInfo.ConversionMode mode, string text)
    {
        List<string> entries = new List<string>();
        INativeTextService service = CreateService(progId);
        if (service != null)
        {
            try
            {
                service.Initialize();
                IntPtr pointer;
                int hr = service.Query((int)request, (int)mode, text.Length, Marshal.StringToBSTR(text), IntPtr.Zero, out pointer);
                while (hr == 0)
                {
                    // Reads the result buffer by hand: the output pointer is at offset one pointer
                    // size (after the aligned 4-byte size field) and its 16-bit length follows one
                    // pointer size later.
                    IntPtr output = Marshal.ReadIntPtr(pointer, IntPtr.Size);
                    short length = Marshal.ReadInt16(pointer, IntPtr.Size + IntPtr.Size);
                    // The native string is cut to the reported 16-bit length.
                    entries.Add(Marshal.PtrToStringAuto(output).Substring(0, length));
                    Marshal.FreeCoTaskMem(pointer);
                    pointer = IntPtr.Zero;
                    hr = service.Query((int)request, (int)mode, 0, IntPtr.Zero, IntPtr.Zero, out pointer);
                }
                service.Release();
            }
            finally
            {
                Marshal.ReleaseComObject(service);
            }
        }
        return entries.ToArray();
    }

    /// <summary>
    /// Returns null rather than throwing when the query produced no results.
    /// </summary>
    public ConversionResult GetFirstReading(string text)
    {
        IList<ConversionResult> results = QueryReadings(text, true);
        if (results != null && results.Count > 0)
        {
            return results[0];
        }
        return null;
    }

    public IList<ConversionResult> GetReadings(string text)
    {
        return QueryReadings(text, false);
    }

    /// <summary>
    /// Uses the Reverse request, and it is the only path that adds MonoRuby. BestFirst is added
    /// when only the first result is wanted. After the query, Output and Reading are exchanged on
    /// each result and on each of its clauses. Input is left as the original text.
    /// </summary>
    public IList<ConversionResult> QueryReadings(string text, bool firstOnly)
    {
        string progId = "MSIME.Japan";
        ILicenseInfo.ConversionRequest request = ILicenseInfo.ConversionRequest.Reverse;
        ILicenseInfo.ConversionMode mode = ILicenseInfo.ConversionMode.MonoRuby | ILicenseInfo.ConversionMode.PreConvert | ILicenseInfo.ConversionMode.MergeCandidates;
        if (firstOnly)
        {
            mode |= ILicenseInfo.ConversionMode.BestFirst;
        }

        IList<ConversionResult> results = QueryImeList(progId, request, mode, text);
        if (results != null)
        {
            foreach (ConversionResult result in results)
            {
                string output = result.Reading;
                result.Reading = result.Output;
                result.Output = output;
                foreach (ConversionClause clause in result.Clauses)
                {
                    string clauseOutput = clause.Reading;
                    clause.Reading = clause.Output;
                    clause.Output = clauseOutput;
                }
            }
        }
        return results;
    }

    public ConversionResult GetFirstCandidate(string text)
    {
        IList<ConversionResult> results = QueryCandidates(text, true);
        if (results != null && results.Count > 0)
        {
            return results[0];
        }
        return null;
    }

    public IList<ConversionResult> GetCandidates(string text)
    {
        return QueryCandidates(text, false);
    }

    /// <summary>
    /// Same flow as readings but with the Convert request and no field swap.
    /// </summary>
    private IList<ConversionResult> QueryCandidates(string text, bool firstOnly)
    {
        string progId = "MSIME.Japan";
        ILicenseInfo.ConversionRequest request = ILicenseInfo.ConversionRequest.Convert;
        ILicenseInfo.ConversionMode mode = ILicenseInfo.ConversionMode.PreConvert | ILicenseInfo.ConversionMode.MergeCandidates;
        if (firstOnly)
        {
            mode |= ILicenseInfo.ConversionMode.BestFirst;
        }
        return QueryImeList(progId, request, mode, text);
    }

    public ConversionResult GetFirstWord(string text)
    {
        IList<ConversionResult> results = QueryWords(text, true);
        if (results != null && results.Count > 0)
        {
            return results[0];
        }
        return null;
    }

    public IList<ConversionResult> GetWords(string text)
    {
        return QueryWords(text, false);
    }

    /// <summary>
    /// Same flow as candidates but with the Reconvert request.
    /// </summary>
    private IList<ConversionResult> QueryWords(string text, bool firstOnly)
    {
        string progId = "MSIME.Japan";
        ILicenseInfo.ConversionRequest request = ILicenseInfo.ConversionRequest.Reconvert;
        ILicenseInfo.ConversionMode mode = ILicenseInfo.ConversionMode.PreConvert | ILicenseInfo.ConversionMode.MergeCandidates;
        if (firstOnly)
        {
            mode |= ILicenseInfo.ConversionMode.BestFirst;
        }
        return QueryImeList(progId, request, mode, text);
    }

    /// <summary>
    /// For each result, the native structure gives output and reading strings, a word-descriptor
    /// array and one input position per reading character. These become a ConversionResult whose
    /// clauses hold the output, reading and input slices for each descriptor.
    /// </summary>
    public IList<ConversionResult> QueryImeList(string progId, ILicenseInfo.ConversionRequest request, ILicenseInfo.ConversionMode mode, string text)
    {
        List<ConversionResult> results = new List<ConversionResult>();
        INativeTextService service = CreateService(progId);
        if (service != null)
        {
            try
            {
                service.Initialize();
                IntPtr pointer;
                int hr = service.Query((int)request, (int)mode, text.Length, Marshal.StringToBSTR(text), IntPtr.Zero, out pointer);
                while (hr == 0)
                {
                    ILicenseInfo.MorphResult morph = Marshal.PtrToStructure<ILicenseInfo.MorphResult>(pointer);
                    string output = Marshal.PtrToStringAuto(morph.Output).Substring(0, morph.OutputLength);
                    string reading = Marshal.PtrToStringAuto(morph.Reading).Substring(0, morph.ReadingLength);

                    // The descriptor array is read by hand, stepping the pointer by the marshaled
                    // struct size for each of WordDescriptorCount entries.
                    ILicenseInfo.WordDescriptor[] descriptors = new ILicenseInfo.WordDescriptor[morph.WordDescriptorCount];
                    int descriptorSize = Marshal.SizeOf(typeof(ILicenseInfo.WordDescriptor));
                    for (int i = 0; i < morph.WordDescriptorCount; i++)
                    {
                        IntPtr descriptorPointer = new IntPtr(morph.WordDescriptors.ToInt64() + i * descriptorSize);
                        descriptors[i] = Marshal.PtrToStructure<ILicenseInfo.WordDescriptor>(descriptorPointer);
                    }

                    // One 16-bit position is read per reading character, at a 2-byte stride from
                    // InputPositions.
                    short[] inputPositions = new short[reading.Length];
                    for (int i = 0; i < reading.Length; i++)
                    {
                        inputPositions[i] = Marshal.ReadInt16(morph.InputPositions, i * 2);
                    }

                    // A position of -1 marks a reading character that continues the previous input
                    // segment. For example, with text "abc" and positions [0,-1,1,2], the loop
                    // stores segments[0]="a" and segments[2]="b" and leaves segments[1] null.
                    // After the loop, segments[3]="c".
                    string[] inputSegments = new string[reading.Length];
                    int segmentStart = 0;
                    for (int i = 1; i < inputSegments.Length; i++)
                    {
                        if (inputPositions[i] != -1)
                        {
                            int start = inputPositions[segmentStart];
                            int length = inputPositions[i] - start;
                            inputSegments[segmentStart] = text.Substring(start, length);
                            segmentStart = i;
                        }
                    }
                    inputSegments[segmentStart] = text.Substring(inputPositions[segmentStart]);

                    // The result buffer is freed only after the strings, descriptors and positions
                    // have been copied into managed values.
                    Marshal.FreeCoTaskMem(pointer);

                    ConversionResult result = new ConversionResult();
                    result.Output = output;
                    result.Reading = reading;
                    result.Input = text;
                    foreach (ILicenseInfo.WordDescriptor descriptor in descriptors)
                    {
                        // Clause input concatenates the input segments for each reading character
                        // the clause covers, and null segments add nothing. In the example above,
                        // a clause over reading positions 0–1 gets the input "a".
                        string clauseOutput = output.Substring(descriptor.DisplayPosition, descriptor.DisplayLength);
                        string clauseReading = reading.Substring(descriptor.ReadPosition, descriptor.ReadLength);
                        StringBuilder clauseInput = new StringBuilder();
                        for (int i = 0; i < descriptor.ReadLength; i++)
                        {
                            clauseInput.Append(inputSegments[descriptor.ReadPosition + i]);
                        }

                        ConversionClause clause = new ConversionClause();
                        clause.Output = clauseOutput;
                        clause.Reading = clauseReading;
                        clause.Input = clauseInput.ToString();
                        result.Clauses.Add(clause);
                    }
                    results.Add(result);

                    pointer = IntPtr.Zero;
                    // Calling Query again with no input fetches the next result. The loop ends at
                    // the first nonzero return.
                    hr = service.Query((int)request, (int)mode, 0, IntPtr.Zero, IntPtr.Zero, out pointer);
                }
                service.Release();
            }
            finally
            {
                Marshal.ReleaseComObject(service);
            }
        }
        return results;
    }
}
