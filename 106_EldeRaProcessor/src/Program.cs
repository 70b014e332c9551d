/*
 * Takes a path and a delimiter from the command line, then either shows a tray notification (path
 * starting with "MSG") or writes a copy of a PDF with delimited text removed. For a PDF, the
 * output sits beside the input with a "_Contoso_" prefix. The document is opened with a key read
 * from a COM object, matching text is deleted and the result is saved. The exit code is 0 on
 * success and 1 on a caught exception.
 */
using System;
using GrapeCity.Documents.Pdf;
using GrapeCity.Documents.Common;
using System.IO;

namespace EldeRaProcessor
{
    class Program
    {
        static void Main(string[] args)
        {
            int i =0;
            String pdfOpenPath="";
            String pdfFileName="";
            String processed_prefix="_Contoso_";
            String transformedFile="";
            String inputPatter="";

            // The COM object is created before the try block, so an exception here skips the catch
            // and finally below.
            Type comType = System.Runtime.InteropServices.Marshal.GetTypeFromCLSID(new Guid("6314D68C-ECA9-4CFC-A8A2-65E0C851A2A8"));
            GarraVioMailer.GarraVioMailerComObject comObj = (GarraVioMailer.GarraVioMailerComObject)Activator.CreateInstance(comType);

            try
            {
                foreach (var arg in args)
                {
                    // Arguments are kept by position only: the first is the path or message, the
                    // second is the delimiter, and any further ones are ignored.
                    switch (i)
                    {
                        case 0:
                            pdfOpenPath = arg;
                            break;
                        case 1:
                            inputPatter = arg;
                            break;
                        default: break;
                    }
                    i +=1;
                }

                pdfOpenPath = pdfOpenPath.Trim();
                // A first argument such as "MSGDone" shows "Done" as the balloon text, and no file
                // is touched.
                if (pdfOpenPath.StartsWith("MSG"))
                {
                    if (pdfOpenPath.StartsWith("MSG"))
                    {
                        var message = pdfOpenPath.Substring(3);
                        ShowNotification("Contoso Mailer PlugIn", message);
                    }
                }
                else if (!string.IsNullOrEmpty(inputPatter) && File.Exists(pdfOpenPath))
                {
                    var ext = Path.GetExtension(pdfOpenPath);
                    ext = ext.ToLower();
                    // The extension is lower-cased first, so "Report.PDF" is processed too; other
                    // files fall through with exit code 0.
                    if (ext==".pdf" )
                    {
                        String pathOnly = Path.GetDirectoryName(pdfOpenPath);
                        pdfFileName = Path.GetFileName(pdfOpenPath);
                        // For example, C:\in\a.pdf gives C:\in\_Contoso_a.pdf, and an existing
                        // file there is overwritten.
                        transformedFile = pathOnly+"\\"+processed_prefix+pdfFileName;
                        File.Copy(pdfOpenPath, transformedFile , true);

                        EldeRaDocument pdfDoc = new EldeRaDocument(comObj.GCKey);
                        FileStream fs = new FileStream(pdfOpenPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        pdfDoc.Load(fs);

                        //Default Configuration to Clear text
                        FindTextParams findParams = new FindTextParams(inputPatter+"(.*?)"+inputPatter,false,false,72.0f,72.0f,false,true);
                        // The delimiter wraps a lazy "(.*?)", so with "##" the text "a ##x## b
                        // ##y##" loses "##x##" and "##y##" separately, delimiters included.
                        pdfDoc.DeleteText(findParams, GrapeCity.Documents.Pdf.TextMap.DeleteTextMode.Standard, null);
                        // Saving to the output path replaces the unmodified copy made above; the
                        // source file keeps its content.
                        pdfDoc.Save(transformedFile);
                    }
                }
                Environment.ExitCode = 0;
            }
            catch (Exception e)
            {
                Console.WriteLine("Error: " + e.Message);
                Environment.ExitCode = 1;
            }
            finally
            {
                System.Runtime.InteropServices.Marshal.ReleaseComObject(comObj);
            }
        }

        /// <summary>
        /// The thread sleeps as long as the balloon timeout so the process stays alive while the
        /// balloon shows, and then the icon is removed.
        /// </summary>
        static void ShowNotification(string title, string message)
        {
            var notifyIcon = new System.Windows.Forms.NotifyIcon
            {
                Visible = true,
                Icon = Properties.Resources.MyIcon,
                Text = "Contoso Mailer PlugIn",                
                BalloonTipTitle = title,
                BalloonTipText = message
            };

            notifyIcon.ShowBalloonTip(10000);
            System.Threading.Thread.Sleep(10000);
            notifyIcon.Dispose();
        }
    }
}
