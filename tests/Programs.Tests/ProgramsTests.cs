using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class ProgramsTests
{
    static string Bin(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

    static string NewDir()
    {
        var d = Path.Combine(Path.GetTempPath(), "prog-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(d);
        return d;
    }

    static int RunMono(string exe, string args, int timeoutMs = 60000)
    {
        var info = new ProcessStartInfo("mono", "\"" + Bin(exe) + "\" " + args) { UseShellExecute = false };
        info.EnvironmentVariables["MONO_IOMAP"] = "all";
        using (var p = Process.Start(info))
        {
            Assert.True(p.WaitForExit(timeoutMs), exe + " did not end");
            return p.ExitCode;
        }
    }

    static void RunMain(string exe, string type, params string[] args)
    {
        var main = Assembly.LoadFrom(Bin(exe)).GetType(type).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public);
        try { main.Invoke(null, new object[] { args }); }
        catch (TargetInvocationException e) { throw e.InnerException; }
    }

    [Fact]
    public void NameCompleter_CreateCopiesQualifiedNames_CleanDeletesThem()
    {
        var project = NewDir();
        Directory.CreateDirectory(Path.Combine(project, "Res", "Menu"));
        File.WriteAllText(Path.Combine(project, "Res", "Menu", "Strings.resx"), "<root>menu</root>");
        File.WriteAllText(Path.Combine(project, "Res", "Main.fr.resx"), "<root>main</root>");

        RunMain("NameCompleter.exe", "NameCompleter.Program", project, "App", "fr", "Create");

        var temp = Path.Combine(project, "tempRes");
        Assert.Equal("<root>menu</root>", File.ReadAllText(Path.Combine(temp, "App.Menu.Strings.fr.resx")));
        Assert.Equal("<root>main</root>", File.ReadAllText(Path.Combine(temp, "App.Main.fr.resx")));
        Assert.Equal(2, Directory.GetFiles(temp).Length);

        RunMain("NameCompleter.exe", "NameCompleter.Program", project, "Clean");
        Assert.False(Directory.Exists(temp));
    }

    [Fact]
    public void NameCompleter_WrongArgumentCountFailsBeforeFileWork()
    {
        var e = Assert.Throws<Exception>(() => RunMain("NameCompleter.exe", "NameCompleter.Program", "a", "b", "c"));
        Assert.Equal("Parameters mismatch", e.Message);
    }

    static object Member(object o, string name) =>
        o.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

    static string Consolidate(string staging, string output)
    {
        var form = (Form)Activator.CreateInstance(Assembly.LoadFrom(Bin("SyncFileConsolidatorTool.exe")).GetType("SyncFileConsolidatorTool.MainForm"));
        using (form)
        {
            form.Show();
            ((TextBox)Member(form, "txtStagingDirectory")).Text = staging;
            ((TextBox)Member(form, "txtOutputDirectory")).Text = output;
            ((Button)Member(form, "btnConsolidate")).PerformClick();
            return ((RichTextBox)Member(form, "txtLog")).Text;
        }
    }

    [Fact]
    public void SyncFileConsolidator_CopiesMostCommonVersionAndDifferingCopiesPerMachine()
    {
        var staging = NewDir();
        var output = NewDir();
        foreach (var (machine, label) in new[] { ("M1", "v1"), ("M2", "v1"), ("M3", "v2") })
        {
            Directory.CreateDirectory(Path.Combine(staging, machine, "Labels"));
            Directory.CreateDirectory(Path.Combine(staging, machine, "Reports"));
            File.WriteAllText(Path.Combine(staging, machine, "Labels", "a.lbl"), label);
        }
        File.WriteAllText(Path.Combine(staging, "M2", "Reports", "r.rpt"), "report");

        var log = Consolidate(staging, output);

        Assert.Equal("v1", File.ReadAllText(Path.Combine(output, "Labels", "a.lbl")));
        Assert.Equal("v2", File.ReadAllText(Path.Combine(output, "Labels", "M3", "a.lbl")));
        Assert.False(Directory.Exists(Path.Combine(output, "Labels", "M1")));
        Assert.Equal("report", File.ReadAllText(Path.Combine(output, "Reports", "r.rpt")));
        Assert.Contains("a.lbl, duplicate count: 2", log);
        Assert.Contains("COMPLETE", log);
    }

    [Fact]
    public void SyncFileConsolidator_MachineWithoutADocTypeFolderIsPassedOver()
    {
        var staging = NewDir();
        var output = NewDir();
        Directory.CreateDirectory(Path.Combine(staging, "M1", "Labels"));
        File.WriteAllText(Path.Combine(staging, "M1", "Labels", "a.lbl"), "v1");
        Directory.CreateDirectory(Path.Combine(staging, "M2", "Reports"));
        File.WriteAllText(Path.Combine(staging, "M2", "Reports", "r.rpt"), "report");

        var log = Consolidate(staging, output);

        Assert.Equal("v1", File.ReadAllText(Path.Combine(output, "Labels", "a.lbl")));
        Assert.Equal("report", File.ReadAllText(Path.Combine(output, "Reports", "r.rpt")));
        Assert.Contains("COMPLETE", log);
    }

    [Fact]
    public void SyncFileConsolidator_MissingStagingFolderIsLoggedAndNothingCopied()
    {
        var output = NewDir();
        var log = Consolidate(Path.Combine(output, "missing"), output);
        Assert.Contains("Staging directory doesn't exist", log);
        Assert.Empty(Directory.GetFileSystemEntries(output));
    }

    [Fact]
    public void WebInstallerUpdater_ExtractsFirstArchiveWithGC7zAndStartsNamedProgram()
    {
        var folder = NewDir();
        var exeFolder = NewDir();
        var src = NewDir();
        var marker = Path.Combine(folder, "started.txt");
        File.Copy(Bin("GC7z.exe"), Path.Combine(folder, "GC7z.exe"));
        File.WriteAllText(Path.Combine(src, "payload.txt"), "new version");
        File.WriteAllText(Path.Combine(src, "setup.sh"), "#!/bin/sh\necho \"started $@\" > '" + marker + "'\n");
        var chmod = Process.Start("chmod", "+x \"" + Path.Combine(src, "setup.sh") + "\"");
        chmod.WaitForExit();
        var zip = Process.Start(new ProcessStartInfo("7z", "a \"" + Path.Combine(folder, "pkg.7z") + "\" payload.txt setup.sh") { WorkingDirectory = src, UseShellExecute = false, RedirectStandardOutput = true });
        zip.StandardOutput.ReadToEnd();
        zip.WaitForExit();

        Assert.Equal(0, RunMono("QuaveRenWebInstallerUpdater.exe", $"-f{folder} -c{exeFolder} -esetup.sh -u"));

        Assert.Equal("new version", File.ReadAllText(Path.Combine(exeFolder, "payload.txt")));
        for (int i = 0; i < 50 && !File.Exists(marker); i++) System.Threading.Thread.Sleep(100);
        Assert.Equal("started -u", File.ReadAllText(marker).Trim());
    }

    [Fact]
    public void WebInstallerUpdater_MissingFolderEndsWithoutExtracting()
    {
        var exeFolder = NewDir();
        Assert.Equal(0, RunMono("QuaveRenWebInstallerUpdater.exe", $"-f{Path.Combine(exeFolder, "missing")} -c{exeFolder} -esetup.sh"));
        Assert.Empty(Directory.GetFileSystemEntries(exeFolder));
    }

    // 106 reads its library key from a COM object before its try block; Mono can't look up a COM
    // class by CLSID, so the program stops there and leaves the PDF (made by the library) alone.
    [Fact]
    public void EldeRaProcessor_StopsAtTheComKeyLookupUnderMonoAndWritesNothing()
    {
        var folder = NewDir();
        var pdf = Path.Combine(folder, "in.pdf");
        var doc = new GrapeCity.Documents.Pdf.EldeRaDocument();
        doc.Pages.Add();
        doc.Save(pdf);

        Assert.Throws<PlatformNotSupportedException>(() => RunMain("EldeRaProcessor.exe", "EldeRaProcessor.Program", pdf, "##"));
        Assert.Equal(new[] { pdf }, Directory.GetFiles(folder));
    }

    [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XOpenDisplay(IntPtr name);
    [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
    [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xevent);
    [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XFlush(IntPtr display);
    [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern IntPtr XDefaultRootWindow(IntPtr display);
    [System.Runtime.InteropServices.DllImport("libX11.so.6")] static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);

    [Fact]
    public void ReportViewer_UnlicensedViewerShowsTheLicenceNoticeAndItsOkEndsTheProgram()
    {
        // The example's form would stay open 60 seconds; unlicensed, the viewer's licence provider shows its notice as the
        // viewer is made, before the form shows, and ends the program (exit code 0) when the notice's OK (focused) is pressed.
        // The engine's gdi32 stand-in beside the program answers the viewer's user32 calls: no native call fails on the way.
        var info = new ProcessStartInfo("mono", "\"" + Bin("ReportViewer.exe") + "\" \"" + Path.Combine(NewDir(), "report.rdf") + "\" 60") { UseShellExecute = false, RedirectStandardOutput = true };
        using (var p = Process.Start(info))
        {
            var output = p.StandardOutput.ReadToEndAsync(); // where Mono prints a failure of the notice
            var display = XOpenDisplay(IntPtr.Zero);
            for (int i = 0; i < 45 && !p.WaitForExit(1000); i++)
            {
                // Return, pressed and released, sent to the display's top windows (an XKeyEvent: type, display, window, keycode,
                // same screen); Mono's Windows Forms hands a key to its focused control, the notice's OK.
                XQueryTree(display, XDefaultRootWindow(display), out _, out _, out var children, out var count);
                for (int w = 0; w < count; w++)
                    foreach (var type in new long[] { 2, 3 })
                    {
                        var window = System.Runtime.InteropServices.Marshal.ReadIntPtr(children, w * IntPtr.Size);
                        XSendEvent(display, window, false, IntPtr.Zero, new long[24] { type, 0, 0, (long)display, (long)window, 0, 0, 0, 0, 0, (long)XKeysymToKeycode(display, (IntPtr)0xff0d) << 32, 1, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0, 0 });
                    }
                XFlush(display);
            }
            var ended = p.HasExited;
            if (!ended) p.Kill();
            Assert.True(ended, "ReportViewer.exe did not end");
            Assert.Equal(0, p.ExitCode);
            Assert.DoesNotContain("Exception", output.Result);
        }
    }
}
