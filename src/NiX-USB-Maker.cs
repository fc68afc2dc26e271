/*
 * Writes a disk image byte for byte onto a whole USB disk on Windows, with an optional read-back
 * check. When the window first shows, it fills in the newest matching image and lists disks
 * through WMI. Start checks the inputs and asks for confirmation, then runs Write on a background
 * thread. That thread erases the disk with diskpart, copies the image past its first megabyte,
 * then copies the first megabyte and flushes, and may then call Verify. The UI and the worker
 * share only the volatile cancel flag and the worker field. Progress and the final result return
 * to the UI thread through Ui and BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32.SafeHandles;

namespace NiX
{
    // A USB stick found on the PC that isn't its system drive.
    class Drive
    {
        /// <summary>
        /// Disk number from Win32_DiskDrive; the same value becomes diskpart's select disk and the
        /// \\.\PhysicalDriveN path.
        /// </summary>
        public int Index;
        public string Model;
        public long Size;
        public string Letters;       // drive letters, if any: empty on a blank stick

        /// <summary>
        /// This text is shown in the drive list and in the erase prompt, e.g. "Model  -  16 GB  (E:
        /// F:)", with no bracket when there are no letters.
        /// </summary>
        public override string ToString()
        {
            string text = Model + "  -  " + FormatSize(Size);
            return Letters.Length > 0 ? text + "  (" + Letters + ")" : text;
        }

        /// <summary>
        /// Uses decimal units: 512,000,000 bytes gives "512 MB" and 15,518,924,800 gives "15.5 GB",
        /// while 2,000,000,000 gives "2 GB" because "0.#" drops a zero decimal.
        /// </summary>
        public static string FormatSize(long bytes)
        {
            return bytes < 1000000000L
                ? (bytes / 1e6).ToString("0") + " MB"
                : (bytes / 1e9).ToString("0.#") + " GB";
        }
    }

    class MainForm : Form
    {
        const int Chunk = 4 << 20;                     // 4 MB per disk access
        const int Head = 1 << 20;                      // the first 1 MB holds the boot code

        /// <summary>
        /// Set from --all-disks; it lets ListDrives offer non-removable disks, but the disk holding
        /// Windows is skipped either way.
        /// </summary>
        readonly bool allDisks;
        TextBox isoBox;
        ComboBox driveBox;
        CheckBox verifyBox;
        ProgressBar bar;
        Label status;
        Button writeButton, browseButton, refreshButton;
        /// <summary>
        /// Non-null only while a write runs; the Write button and OnClosing use it to tell a
        /// running job from an idle one, and Finished clears it.
        /// </summary>
        Thread worker;
        /// <summary>
        /// Set on the UI thread and read by the worker before each chunk; volatile so the worker
        /// sees the change without a lock.
        /// </summary>
        volatile bool cancel;

        static readonly Color Bg = Color.FromArgb(17, 20, 24);
        static readonly Color Panel = Color.FromArgb(28, 32, 38);
        static readonly Color Accent = Color.FromArgb(47, 224, 255);
        static readonly Color Dim = Color.FromArgb(150, 160, 170);
        static readonly Color Danger = Color.FromArgb(255, 107, 107);

        public MainForm(bool allDisks)
        {
            this.allDisks = allDisks;

            Text = "NiX USB Maker";
            // The layout below is in pixels at 96 DPI and is scaled up from there on displays with
            // other DPI settings.
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoScaleDimensions = new SizeF(96f, 96f);
            ClientSize = new Size(560, 430);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            BackColor = Bg;
            ForeColor = Color.White;
            Font = new Font("Segoe UI", 9.75f);
            // A failure to get the icon is ignored, and the window keeps the default icon.
            try { Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath); }
            catch { }

            var logo = new PictureBox { Location = new Point(28, 24), Size = new Size(64, 64), SizeMode = PictureBoxSizeMode.Zoom };
            // If the embedded resource is missing, the picture box stays empty instead of failing.
            var png = Assembly.GetExecutingAssembly().GetManifestResourceStream("logo.png");
            if (png != null) logo.Image = Image.FromStream(png);
            Controls.Add(logo);

            Controls.Add(new Label { Text = "NiX USB Maker", Location = new Point(106, 26), AutoSize = true,
                Font = new Font("Segoe UI Semibold", 18f) });
            Controls.Add(new Label { Text = "Puts NiX Linux on a USB stick, so you can try it or install it on any PC.",
                Location = new Point(108, 64), Size = new Size(430, 22), ForeColor = Dim });

            Controls.Add(Heading("1   NiX Linux image (.iso)", 112));
            isoBox = new TextBox { Location = new Point(28, 138), Size = new Size(400, 26),
                ReadOnly = true, BackColor = Panel, ForeColor = Color.White, BorderStyle = BorderStyle.FixedSingle };
            Controls.Add(isoBox);
            browseButton = FlatButton("Browse...", new Point(438, 136), 94);
            browseButton.Click += (sender, e) => BrowseIso();
            Controls.Add(browseButton);

            Controls.Add(Heading("2   USB stick", 180));
            driveBox = new ComboBox { Location = new Point(28, 206), Size = new Size(400, 26),
                DropDownStyle = ComboBoxStyle.DropDownList,
                BackColor = Panel, ForeColor = Color.White, FlatStyle = FlatStyle.Flat };
            Controls.Add(driveBox);
            refreshButton = FlatButton("Refresh", new Point(438, 204), 94);
            refreshButton.Click += (sender, e) => LoadDrives();
            Controls.Add(refreshButton);
            Controls.Add(new Label { Text = "Everything on the USB stick will be erased.", Location = new Point(28, 238),
                AutoSize = true, ForeColor = Danger });

            verifyBox = new CheckBox { Text = "Check the USB stick after writing (recommended)",
                Location = new Point(28, 270), AutoSize = true, Checked = true, ForeColor = Dim };
            Controls.Add(verifyBox);

            bar = new ProgressBar { Location = new Point(28, 312), Size = new Size(504, 10), Maximum = 1000 };
            Controls.Add(bar);
            status = new Label { Location = new Point(28, 330), Size = new Size(504, 40), ForeColor = Dim,
                Text = "Plug in a USB stick of 8 GB or more." };
            Controls.Add(status);

            writeButton = FlatButton("Write to USB", new Point(392, 378), 140);
            writeButton.BackColor = Accent;
            writeButton.ForeColor = Color.Black;
            writeButton.Font = new Font("Segoe UI Semibold", 9.75f);
            // While a job runs this button is labelled Stop, and clicking it only raises the
            // cancel flag; the worker notices at its next chunk.
            writeButton.Click += (sender, e) => { if (worker != null) cancel = true; else Start(); };
            Controls.Add(writeButton);

            FormClosing += OnClosing;
            // Disks and the image are looked up after the window is visible, so the WMI query
            // doesn't delay its first appearance.
            Shown += (sender, e) => { FindIso(); LoadDrives(); };
        }

        // ---------------------------------------------------------------- UI helpers

        Label Heading(string text, int y)
        {
            return new Label { Text = text, Location = new Point(28, y), AutoSize = true,
                Font = new Font("Segoe UI Semibold", 10.5f) };
        }

        Button FlatButton(string text, Point at, int width)
        {
            var b = new Button { Text = text, Location = at, Size = new Size(width, 30),
                FlatStyle = FlatStyle.Flat, BackColor = Panel, ForeColor = Color.White, Cursor = Cursors.Hand };
            b.FlatAppearance.BorderColor = Color.FromArgb(60, 66, 74);
            return b;
        }

        // Picks up an NiX Linux image that sits next to this tool, in Downloads or in out/.
        void FindIso()
        {
            var dirs = new List<string>
            {
                AppDomain.CurrentDomain.BaseDirectory,
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"),
                Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "out"),
            };
            // The newest file by LastWriteTime across all three folders wins; folders that don't
            // exist are skipped, and if nothing matches the box is left as it was.
            FileInfo best = null;
            foreach (string d in dirs)
            {
                if (!Directory.Exists(d)) continue;
                foreach (FileInfo f in new DirectoryInfo(d).GetFiles("nix-linux*.iso"))
                    if (best == null || f.LastWriteTime > best.LastWriteTime) best = f;
            }
            if (best != null) isoBox.Text = best.FullName;
        }

        void BrowseIso()
        {
            using (var dialog = new OpenFileDialog { Filter = "Disk images (*.iso)|*.iso",
                Title = "Choose the NiX Linux image" })
                if (dialog.ShowDialog(this) == DialogResult.OK) isoBox.Text = dialog.FileName;
        }

        void LoadDrives()
        {
            driveBox.Items.Clear();
            try
            {
                foreach (Drive drive in ListDrives(allDisks)) driveBox.Items.Add(drive);
            }
            catch (Exception ex) { status.Text = "Couldn't list the drives: " + ex.Message; return; }

            // The first stick is preselected. If listing failed, the error text stays.
            if (driveBox.Items.Count > 0) { driveBox.SelectedIndex = 0; status.Text = "Ready."; }
            else status.Text = "No USB stick found. Plug one in and press Refresh.";
        }

        // Every drive that isn't the one holding Windows, that is a USB or removable drive (or any disk on request).
        static List<Drive> ListDrives(bool allDisks)
        {
            // Drive letter of the Windows folder, such as "C:", in the same form as
            // Win32_LogicalDisk.DeviceID so the two can be compared.
            string system = Path.GetPathRoot(Environment.SystemDirectory).Substring(0, 2).ToUpperInvariant();
            var found = new List<Drive>();

            using (var search = new ManagementObjectSearcher("SELECT * FROM Win32_DiskDrive"))
                foreach (ManagementObject disk in search.Get())
                {
                    string iface = Convert.ToString(disk["InterfaceType"]);
                    string media = Convert.ToString(disk["MediaType"]);
                    var letters = new List<string>();
                    foreach (ManagementObject part in disk.GetRelated("Win32_DiskPartition"))
                        foreach (ManagementObject logical in part.GetRelated("Win32_LogicalDisk"))
                            letters.Add(Convert.ToString(logical["DeviceID"]).ToUpperInvariant());
                    // A disk carrying the Windows letter on any partition is never offered, even
                    // with allDisks.
                    if (letters.Contains(system)) continue;

                    // A disk counts as a stick if it reports a USB interface or a media type
                    // containing "Removable".
                    bool usb = iface == "USB" || media.IndexOf("Removable", StringComparison.OrdinalIgnoreCase) >= 0;
                    if (!usb && !allDisks) continue;

                    // A missing Size counts as 0, and such disks are dropped, since nothing could
                    // be written to them.
                    long size = Convert.ToInt64(disk["Size"] ?? 0L);
                    if (size == 0) continue;
                    found.Add(new Drive { Index = Convert.ToInt32(disk["Index"]),
                        Model = Convert.ToString(disk["Model"]).Trim(),
                        Size = size, Letters = string.Join(" ", letters.ToArray()) });
                }

            // Sorting by Index keeps the list order stable between refreshes, so the preselected
            // first entry is the lowest disk number.
            return found.OrderBy(d => d.Index).ToList();
        }

        // ---------------------------------------------------------------- writing

        void Start()
        {
            Drive drive = driveBox.SelectedItem as Drive;
            string iso = isoBox.Text;
            // The checks run in order: the image file exists, a disk is chosen, and the image
            // fits. The first one that fails shows a message, and nothing is started.
            if (!File.Exists(iso)) { Warn("Choose the NiX Linux image (.iso) first."); return; }
            if (drive == null) { Warn("Plug in a USB stick and press Refresh."); return; }

            long isoSize = new FileInfo(iso).Length;
            if (isoSize > drive.Size)
            {
                Warn("This USB stick is too small. NiX Linux needs " + Drive.FormatSize(isoSize)
                    + ", the stick has " + Drive.FormatSize(drive.Size) + ".");
                return;
            }

            string question = "Everything on this USB stick will be deleted:\n\n    " + drive
                + "\n\nThen NiX Linux is written to it. Continue?";
            // The default button is Cancel, so pressing Enter doesn't erase the disk.
            if (MessageBox.Show(this, question, "Erase the USB stick?",
                    MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.OK)
                return;

            cancel = false;
            SetBusy(true);
            // The checkbox is read here on the UI thread because the worker must not touch
            // controls directly.
            bool verify = verifyBox.Checked;
            // The worker thread runs in the background, so it doesn't keep the process alive once
            // the window has closed.
            worker = new Thread(() => Write(iso, drive, verify)) { IsBackground = true };
            worker.Start();
        }

        void Write(string iso, Drive drive, bool verify)
        {
            string error = null;
            try
            {
                Report(0, "Wiping the USB stick...");
                // The disk is erased before it is opened for writing, and the worker stops here if
                // diskpart fails.
                Wipe(drive.Index);

                using (var source = new FileStream(iso, FileMode.Open, FileAccess.Read, FileShare.Read, Chunk))
                using (FileStream device = OpenDisk(drive.Index, write: true))
                {
                    long total = source.Length;
                    var buffer = new byte[Chunk];
                    var clock = Stopwatch.StartNew();
                    long done = 0;

                    // The body of the image first; the first megabyte waits until it is safe.
                    source.Position = Head;
                    // Both streams start at Head, so every chunk lands at the same offset on the
                    // disk as in the image, and Head and Chunk are multiples of 4096, so each
                    // write starts on a sector boundary.
                    device.Position = Head;
                    // For an image smaller than Head the bound is negative, the loop is skipped,
                    // and only the first part below is written.
                    while (done < total - Head)
                    {
                        if (cancel) throw new OperationCanceledException();
                        // ReadFull only comes up short at the end of the image; that last chunk is
                        // padded with zeros, so a few bytes past the image end are zeroed on the
                        // disk.
                        int read = ReadFull(source, buffer, Chunk);
                        if (read == 0) break;
                        device.Write(buffer, 0, Pad(buffer, read));
                        done += read;
                        // done counts only the body, so progress stops short of the full writing
                        // share by Head's part of total until the first part is written.
                        Report(Fraction(done, total, verify), "Writing  " + Speed(done, total, clock));
                    }

                    // Boot code and partition table last, so a stick whose write stopped early
                    // doesn't boot.
                    source.Position = 0;
                    device.Position = 0;
                    // Reads the first megabyte, or the whole image if it is smaller, and writes it
                    // at offset 0.
                    int firstPart = ReadFull(source, buffer, (int) Math.Min(Head, total));
                    device.Write(buffer, 0, Pad(buffer, firstPart));
                    device.Flush();
                    // device.Flush empties the stream's own buffer, and FlushFileBuffers then asks
                    // Windows to push cached data to the stick before any check or report of
                    // success.
                    FlushFileBuffers(device.SafeFileHandle);
                }

                // Without verification, progress jumps from the writing share straight to 1000.
                if (verify) Verify(iso, drive.Index);
                Report(1000, "Done.");
            }
            catch (OperationCanceledException)
            { error = "Stopped. The USB stick is only partly written: write it again before using it."; }
            catch (Exception ex) { error = ex.Message; }

            // Both outcomes reach the UI through Ui, with a null error meaning success and the
            // message text otherwise.
            Ui(() => Finished(error));
        }

        // The window may already be gone (closed, or its handle never created): then the
        // result has nowhere to go, and the worker must not die with an exception.
        void Ui(MethodInvoker action)
        {
            // BeginInvoke queues the action on the UI thread and returns at once, so the worker
            // doesn't wait for the window.
            try { BeginInvoke(action); }
            catch (InvalidOperationException) { }
        }

        /// <summary>
        /// Reads the image and the disk from offset 0 side by side, one chunk at a time, and
        /// compares only the image bytes, never the zero padding.
        /// </summary>
        void Verify(string iso, int index)
        {
            using (var source = new FileStream(iso, FileMode.Open, FileAccess.Read, FileShare.Read, Chunk))
            using (FileStream device = OpenDisk(index, write: false))
            {
                long total = source.Length;
                long done = 0;
                var expect = new byte[Chunk];
                var read = new byte[Chunk];
                var clock = Stopwatch.StartNew();
                while (done < total)
                {
                    if (cancel) throw new OperationCanceledException();
                    int n = ReadFull(source, expect, Chunk);
                    if (n == 0) break;
                    int padded = Pad(expect, n);
                    // The disk is read with the padded length to keep reads whole sectors; fewer
                    // than n bytes back means the disk ended before the image did.
                    if (ReadFull(device, read, padded) < n)
                        throw new IOException("The USB stick ended early while checking it.");
                    // Since both streams started at 0, done + i is the image offset of the first
                    // differing byte.
                    for (int i = 0; i < n; i++)
                        if (expect[i] != read[i])
                            throw new IOException("Checking found a difference at byte " + (done + i)
                                + ". The USB stick may be faulty: try writing again, or use another stick.");
                    done += n;
                    // Checking fills the second half of the bar: with 1 GB of a 4 GB image done,
                    // it shows 500 + 125 = 625.
                    Report(500 + (int) (500 * done / total), "Checking  " + Speed(done, total, clock));
                }
            }
        }

        // The selected stick is erased through Windows' own diskpart clean, which also
        // removes stale partition entries left over from other images.
        static void Wipe(int index)
        {
            // diskpart reads its commands from a file given by /s, so they are written to a
            // temporary file that is deleted once diskpart exits.
            string script = Path.Combine(Path.GetTempPath(), "nix-usb-wipe.txt");
            File.WriteAllText(script, "select disk " + index + "\r\nclean\r\nrescan\r\nexit\r\n");
            var start = new ProcessStartInfo("diskpart.exe", "/s \"" + script + "\"")
                { UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true };
            string output;
            int code;
            using (Process process = Process.Start(start))
            {
                // Standard output is read to its end before WaitForExit, so a full output pipe
                // can't leave diskpart and this thread waiting on each other.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                code = process.ExitCode;
            }
            File.Delete(script);
            if (code != 0)
            {
                // The last non-empty output line is used as the reason because that is where
                // diskpart's final message ends up.
                string last = output.Trim().Split('\n').Last().Trim();
                throw new IOException("Windows couldn't wipe the USB stick (" + last
                    + "). Close any window showing the stick and try again.");
            }
            Thread.Sleep(1500);   // let Windows notice that the stick has been emptied
        }

        static FileStream OpenDisk(int index, bool write)
        {
            const uint GENERIC_READ = 0x80000000, GENERIC_WRITE = 0x40000000;
            const uint FILE_SHARE_READ = 1, FILE_SHARE_WRITE = 2;
            const uint OPEN_EXISTING = 3, FILE_FLAG_WRITE_THROUGH = 0x80000000;

            // Opens the whole disk rather than a volume, so offsets are absolute disk offsets.
            string path = "\\\\.\\PhysicalDrive" + index;
            SafeFileHandle handle = CreateFile(path,
                write ? (GENERIC_READ | GENERIC_WRITE) : GENERIC_READ,
                FILE_SHARE_READ | FILE_SHARE_WRITE,
                IntPtr.Zero, OPEN_EXISTING, write ? FILE_FLAG_WRITE_THROUGH : 0, IntPtr.Zero);
            if (handle.IsInvalid)
                throw new IOException("Couldn't open the USB stick (Windows error "
                    + Marshal.GetLastWin32Error() + ").");
            // A buffer size of 1 keeps FileStream from gathering writes in its own buffer, so each
            // Write reaches the handle with the sector-sized length Pad chose.
            return new FileStream(handle, write ? FileAccess.ReadWrite : FileAccess.Read, 1);
        }

        [DllImport("kernel32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
        static extern SafeFileHandle CreateFile(string name, uint access, uint share,
            IntPtr security, uint creation, uint flags, IntPtr template);
        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool FlushFileBuffers(SafeFileHandle h);

        // Reads up to `count` bytes, looping over short reads.
        static int ReadFull(Stream s, byte[] buf, int count)
        {
            // Returns less than count only when the stream runs out, and 0 at its end.
            int total = 0, n;
            while (total < count && (n = s.Read(buf, total, count - total)) > 0) total += n;
            return total;
        }

        // Raw disk reads and writes must be whole sectors: pad with zeros to a multiple of 4096 bytes.
        static int Pad(byte[] buf, int n)
        {
            // This rounds up to the next multiple of 4096. For example, 5000 becomes 8192 and 3192
            // bytes are zeroed, while 4096 stays 4096 and nothing is cleared.
            int padded = (n + 4095) / 4096 * 4096;
            Array.Clear(buf, n, padded - n);
            return padded;
        }

        /// <summary>
        /// With verification, writing takes 0 to 500 of the 1000 steps and checking takes 500 to
        /// 1000: 2 GB of 4 GB written gives 250, or 500 without checking.
        /// </summary>
        static int Fraction(long done, long total, bool verify)
        {
            return (int) (((verify ? 500 : 1000) * done) / total);
        }

        /// <summary>
        /// The elapsed time has a floor of 0.1 s to avoid huge rates at the start. Example: 400 MB
        /// after 20 s is 20.0 MB/s, and 600 MB left gives "about 30 s left"; 150 s shows as "2
        /// min", because minutes are truncated.
        /// </summary>
        static string Speed(long done, long total, Stopwatch clock)
        {
            double seconds = Math.Max(clock.Elapsed.TotalSeconds, 0.1);
            double rate = done / seconds;
            int left = rate > 0 ? (int) ((total - done) / rate) : 0;
            return Drive.FormatSize(done) + " of " + Drive.FormatSize(total)
                + "   " + (rate / 1e6).ToString("0.0") + " MB/s"
                + "   about " + (left >= 60 ? (left / 60) + " min" : left + " s") + " left";
        }

        void Report(int value, string text)
        {
            // The value is capped at 1000, the bar's Maximum, because assigning more would throw
            // on the UI thread.
            Ui(() => { bar.Value = Math.Min(value, 1000); status.Text = text; });
        }

        void Finished(string error)
        {
            // Clearing worker first makes the button start a new job again and lets the window
            // close without a prompt.
            worker = null;
            SetBusy(false);
            if (error == null)
            {
                status.Text = "NiX Linux is on the USB stick.";
                MessageBox.Show(this,
                    "NiX Linux is on the USB stick.\n\nTo start it: plug it into the PC, restart, and open "
                    + "the boot menu (usually F12, F11, F8 or Esc) to pick the USB stick. If it doesn't show "
                    + "up, turn off Secure Boot in the firmware settings.\n\n"
                    + "If Windows asks to format the stick, click Cancel: the stick is fine, Windows just "
                    + "can't read Linux drives.",
                    "Done", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                bar.Value = 0;
                status.Text = error;
                MessageBox.Show(this, error, "NiX USB Maker", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void SetBusy(bool busy)
        {
            writeButton.Text = busy ? "Stop" : "Write to USB";
            // Input controls are locked while busy, so the image path, disk and verify choice
            // can't change during a job.
            browseButton.Enabled = refreshButton.Enabled = driveBox.Enabled = verifyBox.Enabled = !busy;
        }

        void Warn(string text)
        {
            MessageBox.Show(this, text, "NiX USB Maker", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        void OnClosing(object sender, FormClosingEventArgs e)
        {
            // With no job running, closing goes ahead without asking.
            if (worker == null) return;
            if (MessageBox.Show(this, "NiX Linux is still being written. Stop and close?",
                    "NiX USB Maker", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
            {
                cancel = true;
                // The close waits up to 10 seconds for the worker to notice the flag; after that
                // the window closes anyway, and the background thread doesn't hold the process
                // open.
                worker.Join(10000);
            }
            else e.Cancel = true;
        }

        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // --all-disks is accepted anywhere among the arguments.
            Application.Run(new MainForm(args.Contains("--all-disks")));
        }
    }
}
