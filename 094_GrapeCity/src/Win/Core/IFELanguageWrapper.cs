/*
 * Wraps the Japanese IME's IFELanguage COM interface to get conversion candidates and word-by-word
 * analysis of Japanese text. Every call creates a fresh COM object from a ProgID, opens it, issues
 * one request, pulls further results with follow-up calls until the IME returns a non-zero
 * HRESULT, then closes and releases the object. GetSentenceDescriptorList turns each result into a
 * SentenceDescriptor with one WordDescriptor per word, and the conversion, reconversion and
 * reversion helpers only fix the ProgID, request and mode flags, optionally asking for the best
 * candidate first. COM is initialized when the type is first used and uninitialized when the
 * application exits.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using GrapeCity.Win.Views;

namespace GrapeCity.Win.Core
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    internal class IFELanguageWrapper
    {
        /// <summary>
        /// Interface ID requested from CoCreateInstance; the returned pointer is then cast to
        /// IFELanguage.
        /// </summary>
        private const string IID_IFELANGUAGE = "019F7152-E6DB-11d0-83C3-00C04FDDB82E";

        #region コンストラクタ
        /// <summary>
        /// IFELanguageWrapper クラスの新しい初期化子。
        /// </summary>
        static IFELanguageWrapper()
        {
            // Runs once, on whichever thread first touches this type, so COM is initialized there
            // before any instance method creates a COM object; the matching CoUninitialize waits
            // for ApplicationExit.
            UnsafeNativeMethods.CoInitialize(IntPtr.Zero);
            System.Windows.Forms.Application.ApplicationExit += new EventHandler(Application_ApplicationExit);
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            UnsafeNativeMethods.CoUninitialize();
        }
        #endregion

        #region メソッド

        /// <summary>
        /// Resolves imeMode to a CLSID, creates the object and returns it as an IFELanguage runtime
        /// wrapper, or null when creation fails, the object lacks that interface or anything
        /// throws, since every exception is swallowed. Callers own the returned object and release
        /// it.
        /// </summary>
        private IFELanguage CreateIFELan(string imeMode)
        {
            Guid clsid = default(Guid);
            IFELanguage fElan = null;
            try
            {
                UnsafeNativeMethods.CLSIDFromString(imeMode, ref clsid);

                IntPtr ppv;
                int hr = UnsafeNativeMethods.CoCreateInstance(
                    clsid, null, NativeMethods.CLSCTX.CLSCTX_SERVER, new Guid(IID_IFELANGUAGE), out ppv);

                if (hr == 0)
                {
                    // The runtime wrapper takes its own reference, so the raw reference from
                    // CoCreateInstance is released right away.
                    object o = Marshal.GetObjectForIUnknown(ppv);
                    fElan = o as IFELanguage;
                    Marshal.Release(ppv);
                }
            }
            catch (Exception)
            {
            }

            return fElan;
        }

        /// <summary>
        /// Returns the IME's conversion mode capability flags, or -1 when no IME object could be
        /// created.
        /// </summary>
        public int GetConversionModeCaps(string imeMode)
        {
            IFELanguage fElan = CreateIFELan(imeMode);
            int pdwCaps = -1;

            if (fElan != null)
            {
                try
                {
                    fElan.Open();
                    fElan.GetConversionModeCaps(out pdwCaps);
                    fElan.Close();
                }
                finally
                {
                    // The wrapper is released even when Open or GetConversionModeCaps throws;
                    // Close is skipped in that case.
                    System.Runtime.InteropServices.Marshal.ReleaseComObject(fElan);
                }
            }
            return pdwCaps;
        }

        /// <summary>
        /// Collects only the output string of each result the IME returns for strInput, in the
        /// IME's order; an IME that cannot be created yields an empty array.
        /// </summary>
        public string[] GetConversionList(string imeMode, NativeMethods.FELANG_REQUEST request, NativeMethods.FELANG_CMODE mode, string strInput)
        {
            List<string> dstList = new List<string>();

            IFELanguage fElan = CreateIFELan(imeMode);

            if (fElan != null)
            {
                try
                {
                    fElan.Open();
                    IntPtr morRslt;
                    // The first call passes the input; each later call passes length 0 and null
                    // pointers to fetch the next result of the same request.
                    int ret = fElan.GetJMorphResult((uint)request, (uint)mode, strInput.Length, Marshal.StringToBSTR(strInput), IntPtr.Zero, out morRslt);
                    while (ret == 0)
                    {
                        // Reads the output pointer and its length from fixed offsets in the result
                        // block. The pointer follows a 4-byte field aligned to the pointer size.
                        IntPtr pOutput = Marshal.ReadIntPtr(morRslt, IntPtr.Size);
                        short cchOutput = Marshal.ReadInt16(morRslt, IntPtr.Size + IntPtr.Size);
                        // PtrToStringAuto reads up to a terminator, so the text is cut to the
                        // reported length.
                        dstList.Add(Marshal.PtrToStringAuto(pOutput).Substring(0, cchOutput));
                        // Each result block is freed once its text is copied, and the variable is
                        // cleared before the next call fills it again.
                        Marshal.FreeCoTaskMem(morRslt);
                        morRslt = IntPtr.Zero;
                        ret = fElan.GetJMorphResult((uint)request, (uint)mode, 0, IntPtr.Zero, IntPtr.Zero, out morRslt);
                    }
                    fElan.Close();
                }
                finally
                {
                    Marshal.ReleaseComObject(fElan);
                }
            }
            return dstList.ToArray();
        }


        public SentenceDescriptor GetReversionSentenceDescriptor(string strInput)
        {
            IList<SentenceDescriptor> dstList = GetReversionSentenceDescriptorList(strInput, true);
            if (dstList != null && dstList.Count > 0)
            {
                return dstList[0];
            }
            return null;
        }

        public IList<SentenceDescriptor> GetReversionSentenceDescriptorList(string strInput)
        {
            return GetReversionSentenceDescriptorList(strInput, false);
        }

        /// <summary>
        /// Runs a reverse conversion with pruning disabled, then swaps ReadingString and
        /// OutputString on every sentence and every word, so callers read those two fields the
        /// other way round from how GetSentenceDescriptorList fills them.
        /// </summary>
        public IList<SentenceDescriptor> GetReversionSentenceDescriptorList(string strInput, bool bestFirst)
        {
            string imeMode = "MSIME.Japan";
            NativeMethods.FELANG_REQUEST request = NativeMethods.FELANG_REQUEST.FELANG_REQ_REV;
            NativeMethods.FELANG_CMODE FELGIVEN_PMODE_FACTORY_KEYBOARD = NativeMethods.FELANG_CMODE.FELANG_CMODE_NOPRUNING | NativeMethods.FELANG_CMODE.FELANG_CMODE_FULLWIDTHOUT | NativeMethods.FELANG_CMODE.FELANG_CMODE_MERGECAND;
            if (bestFirst)
                FELGIVEN_PMODE_FACTORY_KEYBOARD |= NativeMethods.FELANG_CMODE.FELANG_CMODE_BESTFIRST;

            IList<SentenceDescriptor> dstList = GetSentenceDescriptorList(imeMode, request, FELGIVEN_PMODE_FACTORY_KEYBOARD, strInput);
            if (dstList != null)
            {
                foreach (SentenceDescriptor item in dstList)
                {
                    string work = item.ReadingString;
                    item.ReadingString = item.OutputString;
                    item.OutputString = work;
                    foreach (WordDescriptor item1 in item.Words)
                    {
                        string work1 = item1.ReadingString;
                        item1.ReadingString = item1.OutputString;
                        item1.OutputString = work1;
                    }
                }
            }
            return dstList;
        }


        public SentenceDescriptor GetConversionSentenceDescriptor(string strInput)
        {
            IList<SentenceDescriptor> dstList = GetConversionSentenceDescriptorList(strInput, true);
            if (dstList != null && dstList.Count > 0)
            {
                return dstList[0];
            }
            return null;
        }
        public IList<SentenceDescriptor> GetConversionSentenceDescriptorList(string strInput)
        {
            return GetConversionSentenceDescriptorList(strInput, false);
        }

        /// <summary>
        /// Forward conversion with full-width output and merged candidates; bestFirst adds the
        /// best-first flag used by the single-result overload.
        /// </summary>
        private IList<SentenceDescriptor> GetConversionSentenceDescriptorList(string strInput, bool bestFirst)
        {
            string imeMode = "MSIME.Japan";
            NativeMethods.FELANG_REQUEST request = NativeMethods.FELANG_REQUEST.FELANG_REQ_CONV;
            NativeMethods.FELANG_CMODE FELGIVEN_PMODE_ALL = NativeMethods.FELANG_CMODE.FELANG_CMODE_FULLWIDTHOUT | NativeMethods.FELANG_CMODE.FELANG_CMODE_MERGECAND;
            if (bestFirst)
                FELGIVEN_PMODE_ALL |= NativeMethods.FELANG_CMODE.FELANG_CMODE_BESTFIRST;

            IList<SentenceDescriptor> dstList = GetSentenceDescriptorList(imeMode, request, FELGIVEN_PMODE_ALL, strInput);
            return dstList;
        }

        public SentenceDescriptor GetReconversionSentenceDescriptor(string strInput)
        {
            IList<SentenceDescriptor> dstList = GetReconversionSentenceDescriptorList(strInput, true);
            if (dstList != null && dstList.Count > 0)
            {
                return dstList[0];
            }
            return null;
        }

        public IList<SentenceDescriptor> GetReconversionSentenceDescriptorList(string strInput)
        {
            return GetReconversionSentenceDescriptorList(strInput, false);
        }

        private IList<SentenceDescriptor> GetReconversionSentenceDescriptorList(string strInput, bool bestFirst)
        {
            string imeMode = "MSIME.Japan";
            NativeMethods.FELANG_REQUEST request = NativeMethods.FELANG_REQUEST.FELANG_REQ_RECONV;
            NativeMethods.FELANG_CMODE FELGIVEN_PMODE_ALL = NativeMethods.FELANG_CMODE.FELANG_CMODE_FULLWIDTHOUT | NativeMethods.FELANG_CMODE.FELANG_CMODE_MERGECAND;
            if (bestFirst)
                FELGIVEN_PMODE_ALL |= NativeMethods.FELANG_CMODE.FELANG_CMODE_BESTFIRST;

            IList<SentenceDescriptor> dstList = GetSentenceDescriptorList(imeMode, request, FELGIVEN_PMODE_ALL, strInput);
            return dstList;
        }

        /// <summary>
        /// For each result, copies the MORRSLT header, the output and reading strings, the word
        /// records and the per-reading-character input positions, then builds a SentenceDescriptor
        /// whose words carry their output text, reading and the slice of strInput they came from.
        /// Returns an empty list when no IME object can be created.
        /// </summary>
        public IList<SentenceDescriptor> GetSentenceDescriptorList(string imeMode, NativeMethods.FELANG_REQUEST request, NativeMethods.FELANG_CMODE mode, string strInput)
        {
            List<SentenceDescriptor> dstList = new List<SentenceDescriptor>();

            IFELanguage fElan = CreateIFELan(imeMode);

            if (fElan != null)
            {
                try
                {
                    fElan.Open();
                    IntPtr morRslt;
                    int ret = fElan.GetJMorphResult((uint)request, (uint)mode, strInput.Length, Marshal.StringToBSTR(strInput), IntPtr.Zero, out morRslt);
                    while (ret == 0)
                    {
                        NativeMethods.MORRSLT mr = (NativeMethods.MORRSLT)Marshal.PtrToStructure(morRslt, typeof(NativeMethods.MORRSLT));

                        string output = Marshal.PtrToStringAuto(mr.pwchOutput).Substring(0, mr.cchOutput);                          //漢字かな混在文章
                        string reading = Marshal.PtrToStringAuto(mr.pUnionReadingString).Substring(0, mr.pUnionReadingStringLength); //読み仮名文章（すべてかな）

                        NativeMethods.WDD[] wdd = new NativeMethods.WDD[mr.cWDD];

                        // pWDD points at cWDD records laid out back to back; each is copied from
                        // the base address plus i times the record size, computed in 64-bit
                        // arithmetic.
                        int size = Marshal.SizeOf(typeof(NativeMethods.WDD));
                        for (int i = 0; i < mr.cWDD; i++)
                        {
                            IntPtr morRslt2 = new IntPtr(mr.pWDD.ToInt64() + (i * size));
                            wdd[i] = (NativeMethods.WDD)Marshal.PtrToStructure(morRslt2, typeof(NativeMethods.WDD));
                        }

                        // One 2-byte entry per reading character, which the loop below treats as
                        // the index in strInput where that character's source starts, with -1
                        // marking no new start.
                        short[] ppwchInputPos = new short[reading.Length];

                        for (int i = 0; i < reading.Length; i++)
                        {
                            ppwchInputPos[i] = System.Runtime.InteropServices.Marshal.ReadInt16(mr.pchInputPos, (i * 2));
                        }

                        // rdgSrc[k] gets the part of strInput from reading character k's start up
                        // to the next start, and stays null for characters marked -1. With input
                        // "abc" and positions [0, -1, 2], i = 2 stores "ab" at index 0 and moves j
                        // to 2, and the tail step then stores "c" at index 2.
                        string[] rdgSrc = new string[reading.Length];
                        int j = 0;

                        for (int i = 1; i < rdgSrc.Length; i++)
                        {
                            if (ppwchInputPos[i] != -1)
                            {
                                int pos = ppwchInputPos[j];
                                int length = ppwchInputPos[i] - pos;
                                rdgSrc[j] = strInput.Substring(pos, length);
                                j = i;
                            }
                        }

                        // The last start takes everything to the end of strInput.
                        rdgSrc[j] = strInput.Substring(ppwchInputPos[j]);


                        // Freed only after every field needed from the block has been copied into
                        // managed strings and arrays.
                        Marshal.FreeCoTaskMem(morRslt);



                        SentenceDescriptor item = new SentenceDescriptor();
                        item.OutputString = output;
                        item.ReadingString = reading;
                        item.InputString = strInput;


                        // A word's input text joins rdgSrc over its reading range, and null slots
                        // add nothing, so in the example above a word covering reading characters
                        // 0 and 1 gets "ab".
                        foreach (var item2 in wdd)
                        {
                            string wu = output.Substring(item2.wDispPos, item2.cchDisp);
                            string ru = reading.Substring(item2.wReadPos, item2.cchRead);
                            StringBuilder rdgWu = new StringBuilder();


                            for (int i = 0; i < item2.cchRead; i++)
                            {
                                rdgWu.Append(rdgSrc[item2.wReadPos + i]);
                            }

                            WordDescriptor wd = new WordDescriptor();
                            wd.OutputString = wu;
                            wd.ReadingString = ru;
                            wd.InputString = rdgWu.ToString();
                            item.Words.Add(wd);
                        }


                        dstList.Add(item);

                        morRslt = IntPtr.Zero;
                        // Fetches the next result; a non-zero HRESULT ends the loop.
                        ret = fElan.GetJMorphResult((uint)request, (uint)mode, 0, IntPtr.Zero, IntPtr.Zero, out morRslt);
                    }
                    fElan.Close();
                }
                finally
                {
                    Marshal.ReleaseComObject(fElan);
                }
            }
            return dstList;
        }
        #endregion
    }
}
