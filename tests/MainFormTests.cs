/*
 * Checks MainForm and Drive with xUnit. Call and Field reach MainForm's private static methods and
 * private instance fields by reflection, so renaming those members breaks the tests at run time,
 * not at compile time. The start test writes two images beside the test binary, gives them
 * far-apart write times and deletes them in a finally block. Tests that compare formatted text pin
 * the thread culture to invariant so the decimal separator stays fixed.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace NiX
{
    public class MainFormTests
    {
        /// <summary>
        /// Only non-public static methods are searched, and GetMethod returns null for an absent
        /// name, so Invoke then throws.
        /// </summary>
        static object Call(string name, params object[] args)
        {
            return typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, args);
        }

        static T Field<T>(MainForm form, string name)
        {
            return (T) typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void StartPicksTheNewestImageAndShowsThatDrivesCouldNotBeListed()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            string older = Path.Combine(dir, "nix-linux-old.iso"), newer = Path.Combine(dir, "nix-linux-new.iso");
            File.WriteAllBytes(older, new byte[16]);
            File.WriteAllBytes(newer, new byte[16]);
            File.SetLastWriteTime(older, new DateTime(2000, 1, 1));
            // Fifty years ahead keeps this file the newest even if other images already sit in the
            // folder.
            File.SetLastWriteTime(newer, DateTime.Now.AddYears(50));
            try
            {
                using (var form = new MainForm(false))
                {
                    // Showing the form and pumping messages lets its Load-time work run before the
                    // fields are read.
                    form.Show();
                    Application.DoEvents();
                    Assert.Equal(newer, Field<TextBox>(form, "isoBox").Text);
                    Assert.Empty(Field<ComboBox>(form, "driveBox").Items);
                    Assert.StartsWith("Couldn't list the drives: ", Field<Label>(form, "status").Text);
                    form.Close();
                }
            }
            finally { File.Delete(older); File.Delete(newer); }
        }

        /// <summary>
        /// 999999999 bytes stays in megabytes although it rounds to 1000; 8000000000 bytes is shown
        /// in gigabytes.
        /// </summary>
        [Theory]
        [InlineData(999999999L, "1000 MB")]
        [InlineData(8000000000L, "8 GB")]
        public void FormatSizeSwitchesToGigabytesAtOneBillion(long bytes, string text)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(text, Drive.FormatSize(bytes));
        }

        [Fact]
        public void DriveShowsLettersOnlyWhenItHasSome()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal("Stick  -  8 GB  (E: F:)", new Drive { Model = "Stick", Size = 8000000000L, Letters = "E: F:" }.ToString());
            Assert.Equal("Stick  -  8 GB", new Drive { Model = "Stick", Size = 8000000000L, Letters = "" }.ToString());
        }

        [Fact]
        public void PadRoundsUpToWholeSectorsAndZeroesOnlyThePadding()
        {
            var buf = Enumerable.Repeat((byte) 0xFF, 8192).ToArray();
            // An exact multiple of the sector size comes back unchanged, and no byte is touched.
            Assert.Equal(4096, Call("Pad", buf, 4096));
            Assert.All(buf, b => Assert.Equal(0xFF, b));

            // 5000 rounds up to two 4096-byte sectors, 8192, and only bytes 5000 onward are
            // zeroed.
            Assert.Equal(8192, Call("Pad", buf, 5000));
            Assert.All(buf.Take(5000), b => Assert.Equal(0xFF, b));
            Assert.All(buf.Skip(5000), b => Assert.Equal(0, b));
        }

        // Hands out at most three bytes a call, as a slow device or pipe may.
        class Trickle : MemoryStream
        {
            public Trickle(byte[] data) : base(data) { }
            public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 3)); }
        }

        [Fact]
        public void ReadFullLoopsOverShortReadsUntilCountOrTheEnd()
        {
            var source = new Trickle(Enumerable.Range(0, 20).Select(i => (byte) i).ToArray());
            var buf = new byte[16];
            Assert.Equal(16, Call("ReadFull", source, buf, 16));
            Assert.Equal(Enumerable.Range(0, 16).Select(i => (byte) i), buf);
            // The second call gets only the 4 bytes left of 20, so a count below the request marks
            // the end of the source.
            Assert.Equal(4, Call("ReadFull", source, buf, 16));
        }

        [Fact]
        public void FractionLeavesHalfTheBarForTheCheck()
        {
            // With the check, 2 of 4 gives 250 rather than 500, half of the plain ratio.
            Assert.Equal(250, Call("Fraction", 2L, 4L, true));
            Assert.Equal(500, Call("Fraction", 2L, 4L, false));
        }

        /// <summary>
        /// A new Stopwatch shows zero elapsed time, counted as 0.1 s, so 1 MB gives 10.0 MB/s. 1200
        /// MB left then takes 120 s, shown as about 2 min, and 1 MB left takes 0.1 s, shown as
        /// about 0 s.
        /// </summary>
        [Theory]
        [InlineData(1201000000L, "1 MB of 1.2 GB   10.0 MB/s   about 2 min left")]
        [InlineData(2000000L, "1 MB of 2 MB   10.0 MB/s   about 0 s left")]
        public void SpeedCountsAStoppedClockAsATenthOfASecond(long total, string text)
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            Assert.Equal(text, Call("Speed", 1000000L, total, new Stopwatch()));
        }
    }
}
