/*
 * Consolidates files that several machines have synced into a staging folder, done once per
 * document type ("Labels" and "Reports"). For each type, RegisterFiles reads every top-level
 * machine folder under staging and builds a FileDetails for each file, which computes a SHA-256
 * hash as it is built. The click handler groups these files by file name and then by hash. One
 * copy of the most common content goes into the output folder for that type. Files whose content
 * differs from it go into a subfolder named for their machine. All progress is written through Log
 * to both the on-screen log and the console.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using Microsoft.VisualBasic.CompilerServices;

namespace SyncFileConsolidatorTool;

[DesignerGenerated]
public class MainForm : System.Windows.Forms.Form
{
    /// <summary>
    /// Used for parameterization elements of the consolidation
    /// </summary>
    private static readonly string[] _docTypes = ["Labels", "Reports"];

    private System.ComponentModel.IContainer components;

    public MainForm()
    {
        // The designer-generated control setters attach the Click handlers, so the buttons do
        // nothing until this has run.
        InitializeComponent();
    }

    #region User Interface

    [System.Diagnostics.DebuggerNonUserCode()]
    protected override void Dispose(bool disposing)
    {
        try
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
        }
        finally
        {
            // Sits in finally so the base form is disposed even if disposing the components
            // throws.
            base.Dispose(disposing);
        }
    }

    // NOTE: The following procedure is required by the Windows Form Designer
    // It can be modified using the Windows Form Designer.
    // Do not modify it using the code editor.
    [System.Diagnostics.DebuggerStepThrough()]
    private void InitializeComponent()
    {
        btnConsolidate = new System.Windows.Forms.Button();
        txtLog = new System.Windows.Forms.RichTextBox();
        txtStagingDirectory = new System.Windows.Forms.TextBox();
        Label1 = new System.Windows.Forms.Label();
        Label2 = new System.Windows.Forms.Label();
        btnSelectStagingDirectory = new System.Windows.Forms.Button();
        folderBrowser = new System.Windows.Forms.FolderBrowserDialog();
        btnSelectOutputDirectory = new System.Windows.Forms.Button();
        Label3 = new System.Windows.Forms.Label();
        txtOutputDirectory = new System.Windows.Forms.TextBox();
        SuspendLayout();
        // 
        // btnConsolidate
        // 
        btnConsolidate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        btnConsolidate.Location = new System.Drawing.Point(721, 55);
        btnConsolidate.Margin = new System.Windows.Forms.Padding(4);
        btnConsolidate.Name = "btnConsolidate";
        btnConsolidate.Size = new System.Drawing.Size(112, 32);
        btnConsolidate.TabIndex = 0;
        btnConsolidate.Text = "Consolidate";
        btnConsolidate.UseVisualStyleBackColor = true;
        // 
        // txtLog
        // 
        txtLog.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        txtLog.BackColor = System.Drawing.SystemColors.Window;
        txtLog.Location = new System.Drawing.Point(13, 120);
        txtLog.Margin = new System.Windows.Forms.Padding(4);
        txtLog.Name = "txtLog";
        txtLog.ReadOnly = true;
        txtLog.Size = new System.Drawing.Size(820, 326);
        txtLog.TabIndex = 2;
        txtLog.Text = "";
        // 
        // txtStagingDirectory
        // 
        txtStagingDirectory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        txtStagingDirectory.Location = new System.Drawing.Point(132, 27);
        txtStagingDirectory.Margin = new System.Windows.Forms.Padding(4);
        txtStagingDirectory.Name = "txtStagingDirectory";
        txtStagingDirectory.Size = new System.Drawing.Size(528, 24);
        txtStagingDirectory.TabIndex = 3;
        // 
        // Label1
        // 
        Label1.AutoSize = true;
        Label1.Location = new System.Drawing.Point(8, 30);
        Label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        Label1.Name = "Label1";
        Label1.Size = new System.Drawing.Size(121, 18);
        Label1.TabIndex = 4;
        Label1.Text = "Staging Directory";
        // 
        // Label2
        // 
        Label2.AutoSize = true;
        Label2.Location = new System.Drawing.Point(10, 98);
        Label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        Label2.Name = "Label2";
        Label2.Size = new System.Drawing.Size(33, 18);
        Label2.TabIndex = 5;
        Label2.Text = "Log";
        // 
        // btnSelectStagingDirectory
        // 
        btnSelectStagingDirectory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        btnSelectStagingDirectory.Location = new System.Drawing.Point(667, 28);
        btnSelectStagingDirectory.Name = "btnSelectStagingDirectory";
        btnSelectStagingDirectory.Size = new System.Drawing.Size(32, 23);
        btnSelectStagingDirectory.TabIndex = 6;
        btnSelectStagingDirectory.Text = "...";
        btnSelectStagingDirectory.UseVisualStyleBackColor = true;
        // 
        // btnSelectOutputDirectory
        // 
        btnSelectOutputDirectory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
        btnSelectOutputDirectory.Location = new System.Drawing.Point(667, 60);
        btnSelectOutputDirectory.Name = "btnSelectOutputDirectory";
        btnSelectOutputDirectory.Size = new System.Drawing.Size(32, 23);
        btnSelectOutputDirectory.TabIndex = 9;
        btnSelectOutputDirectory.Text = "...";
        btnSelectOutputDirectory.UseVisualStyleBackColor = true;
        // 
        // Label3
        // 
        Label3.AutoSize = true;
        Label3.Location = new System.Drawing.Point(13, 62);
        Label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
        Label3.Name = "Label3";
        Label3.Size = new System.Drawing.Size(116, 18);
        Label3.TabIndex = 8;
        Label3.Text = "Output Directory";
        // 
        // txtOutputDirectory
        // 
        txtOutputDirectory.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
        txtOutputDirectory.Location = new System.Drawing.Point(132, 59);
        txtOutputDirectory.Margin = new System.Windows.Forms.Padding(4);
        txtOutputDirectory.Name = "txtOutputDirectory";
        txtOutputDirectory.Size = new System.Drawing.Size(528, 24);
        txtOutputDirectory.TabIndex = 7;
        // 
        // MainForm
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(9.0f, 18.0f);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        ClientSize = new System.Drawing.Size(847, 454);
        Controls.Add(btnSelectOutputDirectory);
        Controls.Add(Label3);
        Controls.Add(txtOutputDirectory);
        Controls.Add(btnSelectStagingDirectory);
        Controls.Add(Label2);
        Controls.Add(Label1);
        Controls.Add(txtStagingDirectory);
        Controls.Add(txtLog);
        Controls.Add(btnConsolidate);
        Font = new System.Drawing.Font("Microsoft Sans Serif", 11.0f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
        Margin = new System.Windows.Forms.Padding(4);
        Name = "MainForm";
        SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        Text = "Sync File Consolidator";
        ResumeLayout(false);
        PerformLayout();
    }

    /// <summary>
    /// The setter moves the Click handler from the old button to the new one, so replacing the
    /// control leaves one handler attached. Synchronized locks the form instance while the swap
    /// happens.
    /// </summary>
    internal virtual System.Windows.Forms.Button btnConsolidate
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (field != null)
            {
                field.Click -= btnConsolidate_Click;
            }

            field = value;
            if (field != null)
            {
                field.Click += btnConsolidate_Click;
            }
        }
    }

    internal virtual System.Windows.Forms.RichTextBox txtLog
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }

    internal virtual System.Windows.Forms.TextBox txtStagingDirectory
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }

    internal virtual System.Windows.Forms.Label Label1
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }

    internal virtual System.Windows.Forms.Label Label2
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }

    internal virtual System.Windows.Forms.Button btnSelectStagingDirectory
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (field != null)
            {
                field.Click -= btnSelectStagingDirectory_Click;
            }

            field = value;
            if (field != null)
            {
                field.Click += btnSelectStagingDirectory_Click;
            }
        }
    }

    internal virtual System.Windows.Forms.FolderBrowserDialog folderBrowser
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }

    /// <summary>
    /// Wires the output folder button to btnSelectDirectory_Click, which fills txtOutputDirectory
    /// rather than the staging box.
    /// </summary>
    internal virtual System.Windows.Forms.Button btnSelectOutputDirectory
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            if (field != null)
            {
                field.Click -= btnSelectDirectory_Click;
            }

            field = value;
            if (field != null)
            {
                field.Click += btnSelectDirectory_Click;
            }
        }
    }

    internal virtual System.Windows.Forms.Label Label3
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }

    internal virtual System.Windows.Forms.TextBox txtOutputDirectory
    {
        get => field;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
        set
        {
            field = value;
        }
    }
    #endregion

    private void btnSelectStagingDirectory_Click(object sender, EventArgs e)
    {
        // The current text is used as the dialog's starting folder only when it names an existing
        // directory.
        if (Directory.Exists(txtStagingDirectory.Text))
        {
            folderBrowser.SelectedPath = txtStagingDirectory.Text;
        }

        // If the dialog is cancelled, the text box keeps its old value.
        if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            txtStagingDirectory.Text = folderBrowser.SelectedPath;
        }
    }

    private void btnSelectDirectory_Click(object sender, EventArgs e)
    {
        if (Directory.Exists(txtOutputDirectory.Text))
        {
            folderBrowser.SelectedPath = txtOutputDirectory.Text;
        }

        if (folderBrowser.ShowDialog() == System.Windows.Forms.DialogResult.OK)
        {
            txtOutputDirectory.Text = folderBrowser.SelectedPath;
        }
    }

    private void Log(string message)
    {
        // Appending and then scrolling to the caret keeps the newest line in view.
        txtLog.AppendText($"{message}\r\n");
        Console.WriteLine(message);
        txtLog.ScrollToCaret();
    }

    private void btnConsolidate_Click(object sender, EventArgs e)
    {
        string stagingDir = txtStagingDirectory.Text;
        string outputDir = txtOutputDirectory.Text;
        // The log is cleared before validation, so each run shows only its own messages, including
        // an early failure.
        txtLog.Text = "";

        if (!Directory.Exists(stagingDir))
        {
            Log($"Staging directory doesn't exist {stagingDir}");
            return;
        }

        if (!Directory.Exists(outputDir))
        {
            Log($"Output directory doesn't exist {outputDir}");
            return;
        }

        for (int i = 0, loopTo = _docTypes.Length - 1; i <= loopTo; i++)
        {
            string typeDir = _docTypes[i];
            Log($"--- Processing {typeDir} -------------------");
            string targetDir = Path.Combine(outputDir, typeDir);
            Log($"------ Preparing output directory {targetDir}");
            // The type folder is wiped and recreated on every run. File.Copy is called without
            // overwrite and throws on an existing target, so leftovers from an earlier run would
            // stop the copy.
            if (Directory.Exists(targetDir))
            {
                Directory.Delete(targetDir, recursive: true);
            }

            Directory.CreateDirectory(targetDir);

            // Generate hash for all files of this doc type and group them
            Log("------ Enumerating files and hashes");
            var files = RegisterFiles(typeDir, new DirectoryInfo(stagingDir));
            // Maps file name to hash, and hash to every staged file with that name and content.
            // For example, a.txt with hash X on three machines and hash Y on one becomes {a.txt:
            // {X: 3 files, Y: 1 file}}.
            var results = new Dictionary<string, Dictionary<string, List<FileDetails>>>();
            foreach (var file in files)
            {
                if (!results.ContainsKey(file.Name))
                {
                    var m = new Dictionary<string, List<FileDetails>>();
                    results.Add(file.Name, m);
                }

                var q = results[file.Name];
                if (!q.ContainsKey(file.Hash))
                {
                    q.Add(file.Hash, new List<FileDetails>());
                }

                q[file.Hash].Add(file);
            }

            Log("------ Finding most common hashes and copying files");
            // For each file, find its MOST COMMON hash and use that for the identified file
            foreach (var filename in results.Keys)
            {
                var filenameGrouping = results[filename].ToList();
                // Sorts the hash groups from largest to smallest, so in the example X (3) comes
                // before Y (1). List.Sort is unstable, so groups of equal size have no fixed
                // order.
                filenameGrouping.Sort((p1, p2) => p2.Value.Count.CompareTo(p1.Value.Count));
                var mostCommonHash = filenameGrouping[0];
                Log($"{filename}, duplicate count: {mostCommonHash.Value.Count}");
                // Every file in the winning group has the same content, so the first one is used
                // and copied under its plain name.
                var sourceFile = mostCommonHash.Value[0];
                File.Copy(sourceFile.FullPath, Path.Combine(targetDir, sourceFile.Name));
                // Skips the winning group. When a name has only one hash, the range is empty and
                // only the shared copy is written. In the example, the one machine holding Y gets
                // targetDir\<machine>\a.txt.
                foreach (var kvp in filenameGrouping.GetRange(1, filenameGrouping.Count - 1))
                {
                    foreach (var f in kvp.Value)
                    {
                        string machineDir = Path.Combine(targetDir, f.MachineName);
                        if (!Directory.Exists(machineDir))
                        {
                            Directory.CreateDirectory(machineDir);
                        }

                        // Each machine folder contributes one file per name because the search is
                        // not recursive, so these copies do not collide.
                        File.Copy(f.FullPath, Path.Combine(machineDir, f.Name));
                    }
                }
            }
        }

        Log("");
        Log("COMPLETE");
    }

    private List<FileDetails> RegisterFiles(string typeDirName, DirectoryInfo root)
    {
        var fileDetails = new List<FileDetails>();
        // Only the immediate subfolders of staging are treated as machines, and their folder names
        // become the MachineName values.
        var machines = root.GetDirectories();
        foreach (var machine in machines)
        {
            // Staging is expected as <staging>\<machine>\<docType>\files. Only the top-level
            // folders count as machines, and files are not searched recursively.
            // A machine that lacks this doc type folder is skipped.
            var typeDir = new DirectoryInfo(Path.Combine(machine.FullName, typeDirName));
            if (!typeDir.Exists)
            {
                continue;
            }

            var files = typeDir.GetFiles();
            foreach (var file in files)
            {
                // Building each FileDetails reads and hashes the whole file, so this loop costs as
                // much as reading every staged file.
                fileDetails.Add(new FileDetails(machine.Name, file.FullName));
            }
        }

        return fileDetails;
    }

    private class FileDetails
    {
        /// <summary>
        /// File name without its directory. It is the first-level grouping key and the name given
        /// to the copied file.
        /// </summary>
        public string Name;
        public string FullPath;
        /// <summary>
        /// Base64 text of the SHA-256 digest. It is the second-level grouping key, so files with
        /// equal hashes count as the same content.
        /// </summary>
        public string Hash;
        /// <summary>
        /// Name of the staging subfolder the file came from, used as the output subfolder for files
        /// that differ from the common version.
        /// </summary>
        public string MachineName;

        /// <summary>
        /// We use a single SHA256 instance to be reused for every file
        /// </summary>
        public static readonly SHA256 SHA256 = SHA256.Create();

        public FileDetails(string machineName, string filePath)
        {
            FullPath = filePath;
            Name = Path.GetFileName(filePath);
            MachineName = machineName;
            // The hash is computed while the object is built, so a FileDetails always carries its
            // content hash from the start.
            Hash = Conversions.ToString(CalculateFileHash());
        }

        /// <summary>
        /// Streams the file through the shared SHA256 instance and returns the Base64 digest. If
        /// the path no longer exists, it returns null.
        /// </summary>
        public object CalculateFileHash()
        {
            string result = null;
            if (File.Exists(FullPath))
            {
                var file = new FileInfo(FullPath);
                using (FileStream stream = file.OpenRead())
                {
                    result = Convert.ToBase64String(SHA256.ComputeHash(stream));
                    stream.Close();
                }
            }

            return result;
        }
    }
}
