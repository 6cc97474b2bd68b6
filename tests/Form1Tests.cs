/*
 * Runs Form1 through reflection as its buttons would. Each test builds a Form1, invokes its
 * private handlers and reads back the text box, the media label, the private file lists and the
 * shared log file. Environment variables supply the inputs: TEMP fixes where the log goes,
 * COMPUTERNAME fixes the machine name, and INFDATASAVER_UFD decides whether DriveInfo.GetDrives
 * reports the test's folder as a removable drive. The order of calls matters: Start comes first,
 * ListLocal must run before Compare, Copy or Print, and a drive must be found before anything is
 * copied.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

// Form1 keeps the drive, folders and log file in static fields, so its tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InfDataSaver.Tests
{
    /// <summary>
    /// Runs each job through Form1's own handlers, as its buttons do, in a temporary folder that
    /// is also the working folder. On Linux "\" is an ordinary file-name character, so the local
    /// files lie under a relative folder named "C:\ProgramData\Agilent\Infiniium" there, which
    /// Compare, Copy and Restore map to and from the drive.
    /// </summary>
    public class Form1Tests : IDisposable
    {
        /// <summary>
        /// Covers private and public members, both instance and static, so one set of flags reaches
        /// the private handlers as well as static helpers such as FileCompare.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        /// <summary>
        /// Local joins further parts with Path.Combine, so on Linux the separator after this prefix
        /// is '/', as in "C:\ProgramData\Agilent\Infiniium/cal/framecal1".
        /// </summary>
        const string App = "C:\\ProgramData\\Agilent\\Infiniium";
        static readonly string Temp = Path.Combine(Path.GetTempPath(), "InfDataSaverTests");
        /// <summary>
        /// Help is expected to name this path, because the static constructor points TEMP at Temp
        /// before any Form1 exists.
        /// </summary>
        static readonly string Log = Path.Combine(Temp, "InfDataSaver.log");
        readonly string oldDir = Directory.GetCurrentDirectory();
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own random working
        /// folder.
        /// </summary>
        readonly string work = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        readonly string ufd;
        Form1 form;

        /// <summary>
        /// Runs once, before any test builds a Form1. SCOPE1 then appears in the "ComputerName:"
        /// lines and in the per-machine folder that Mapped expects on the drive.
        /// </summary>
        static Form1Tests()
        {
            Directory.CreateDirectory(Temp);
            Environment.SetEnvironmentVariable("TEMP", Temp);
            Environment.SetEnvironmentVariable("COMPUTERNAME", "SCOPE1");
        }

        /// <summary>
        /// The drive folder starts out empty. The log is deleted so that log assertions see only
        /// this test's lines; File.Delete does not throw when the file is missing.
        /// </summary>
        public Form1Tests()
        {
            ufd = Path.Combine(work, "ufd");
            Directory.CreateDirectory(ufd);
            Directory.SetCurrentDirectory(work);
            File.Delete(Log);
        }

        /// <summary>
        /// Clearing INFDATASAVER_UFD makes the next Form1 find no drive unless it asks for one. The
        /// current folder is restored before the work folder is deleted, so the delete does not
        /// target the folder still in use.
        /// </summary>
        public void Dispose()
        {
            form?.Dispose();
            Environment.SetEnvironmentVariable("INFDATASAVER_UFD", null);
            Directory.SetCurrentDirectory(oldDir);
            Directory.Delete(work, true);
        }

        /// <summary>
        /// Has the trailing separator that DriveInfo.GetDrives adds to the root, so it matches the
        /// drive name Form1 prints.
        /// </summary>
        string Drive => ufd + Path.DirectorySeparatorChar;
        string Text => Field<TextBox>("textBox1").Text;
        List<string> UserDataFiles => Field<List<string>>("UserDataFiles");

        static string Local(params string[] parts) => Path.Combine(App, Path.Combine(parts));
        /// <summary>
        /// Example: with ufd at /t/ufd, Local("license.dat") maps to
        /// "/t/ufd/InfDataSaver\SCOPE1\ProgramData\Agilent\Infiniium/license.dat".
        /// </summary>
        string Mapped(string local) => local.Replace("C:\\", Drive + "InfDataSaver\\SCOPE1\\");

        T Field<T>(string name) => (T)typeof(Form1).GetField(name, Any).GetValue(form);
        void Set(string name, object value) => typeof(Form1).GetField(name, Any).SetValue(form, value);
        /// <summary>
        /// Passes a null sender. An exception inside a handler surfaces wrapped in
        /// TargetInvocationException.
        /// </summary>
        void Click(string handler) => typeof(Form1).GetMethod(handler, Any).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// The fill byte lets two files of equal length differ in content, which Compare must
        /// report.
        /// </summary>
        static void Write(string path, int size, byte fill = 0)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            byte[] data = new byte[size];
            for (int i = 0; i < size; i++) data[i] = fill;
            File.WriteAllBytes(path, data);
        }

        /// <summary>
        /// The variable is set before the form is built and loaded, so Form1_Load already sees the
        /// drive when media is true, as List UFD Files shows without any Find Media step.
        /// </summary>
        void Start(bool media)
        {
            Environment.SetEnvironmentVariable("INFDATASAVER_UFD", media ? ufd : null);
            form?.Dispose();
            form = new Form1();
            Click("Form1_Load");
        }

        void FindMedia()
        {
            Environment.SetEnvironmentVariable("INFDATASAVER_UFD", ufd);
            Click("btnFindMedia_Click");
        }

        /// <summary>Makes the instrument's files and runs "List Local Files" on them.</summary>
        void ListLocal()
        {
            // Only framecal1, license.dat and a.pset are meant to be listed: 1200 + 10 + 24 = 1234
            // bytes, the required space checked later. The other files lie outside the include
            // patterns or are excluded.
            Write(Local("cal", "framecal1"), 1200);
            Write(Local("cal", "other.txt"), 5);
            Write(Local("cal", "framecalDir", "framecal2"), 5);
            Write(Local("license.dat"), 10);
            Write(Local("other.dat"), 5);
            Write(Local("probes", "a.pset"), 24);
            Write(Local("probes", "default.pset"), 5);
            Write(Local("probes", "b.txt"), 5);
            // Mono puts the application-data folder under /usr/share; the test's own folder stands in.
            Set("commonAppFolder", App);
            // Runs after commonAppFolder is set, because the handler searches under that field.
            Click("btnListLocalFiles_Click");
        }

        [Fact]
        public void StartShowsTheHomeScreenAndHomeShowsItAgain()
        {
            Start(false);
            Assert.StartsWith("ComputerName: SCOPE1", Text);
            Assert.Contains("Save User Files:", Text);
            Assert.Equal("Media: <none>", Field<Label>("mediaLbl").Text);
            Click("btnHelp_Click");
            Assert.DoesNotContain("Save User Files:", Text);
            Click("btnHome_Click");
            Assert.Contains("Save User Files:", Text);
        }

        [Fact]
        public void HelpShowsTheLogFileAndTheIncludePatterns()
        {
            Start(false);
            Click("btnHelp_Click");
            Assert.Contains("Log information saved to: " + Log, Text);
            // Built from the real application-data folder rather than commonAppFolder, because
            // Help is shown before ListLocal changes that field.
            string app = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Agilent\\Infiniium");
            Assert.Contains(app + "\\cal\\framecal*", Text);
            Assert.Contains(app + "\\probes\\*.pset", Text);
            Assert.Contains(app + "\\license.dat", Text);
        }

        [Fact]
        public void ListLocalFilesListsTheUserFilesLessTheExcludedOnes()
        {
            Start(false);
            ListLocal();
            // Assert.Equal checks the order too: the cal match, then license.dat, then the probe
            // settings.
            string[] listed = { Local("cal", "framecal1"), Local("license.dat"), Local("probes", "a.pset") };
            Assert.Equal(listed, UserDataFiles);
            // 1234 is shown as "1,234", grouped by addCommas.
            Assert.Contains("List 3 local Infiniium User Files - Required Space: 1,234", Text);
            Assert.Contains(Local("probes", "a.pset"), Text);
            Assert.Contains("List Local Files - Found 3 User Files", File.ReadAllText(Log));
        }

        [Fact]
        public void FindMediaReportsTheDriveOrNone()
        {
            Start(false);
            Click("btnFindMedia_Click");
            Assert.Contains("Found NO removable media", Text);
            FindMedia();
            Assert.Contains("Found Removable Media: " + Drive + "   FreeSpace = ", Text);
            Assert.StartsWith("Media: " + Drive + " (", Field<Label>("mediaLbl").Text);
            Assert.Contains("Found removable media: " + Drive, File.ReadAllText(Log));
        }

        [Fact]
        public void ListUfdFilesListsTheFilesInTheSubfoldersOfTheDrivesFolder()
        {
            // Files two levels below InfDataSaver are listed for every machine folder, including
            // SCOPE2. A file lying directly in InfDataSaver is not.
            string a = Path.Combine(ufd, "InfDataSaver", "SCOPE1", "license.dat");
            string b = Path.Combine(ufd, "InfDataSaver", "SCOPE2", "cal", "framecal1");
            Write(a, 1);
            Write(b, 1);
            Write(Path.Combine(ufd, "InfDataSaver", "top.txt"), 1);
            Start(true);
            Click("btnListUFD_Click");
            Assert.Contains("List 2 UFD Files:", Text);
            Assert.Contains(a, Text);
            Assert.Contains(b, Text);
            Assert.DoesNotContain("top.txt", Text);

            Environment.SetEnvironmentVariable("INFDATASAVER_UFD", null);
            Click("btnFindMedia_Click");
            // The failed run without a drive leaves the UFD list empty, so Restore then reports
            // the empty list.
            Click("btnListUFD_Click");
            Assert.StartsWith("Removable media is not set... insert media and re-run.", Text);
            Click("btnRestore_Click");
            Assert.Contains("UFD File list is empty", Text);
        }

        [Fact]
        public void CompareReportsEachLocalFileAgainstItsCopy()
        {
            Start(false);
            Click("btnCompare_Click");
            // The empty local list is reported before the missing drive is checked.
            Assert.StartsWith("Local file list is empty", Text);
            ListLocal();
            Click("btnCompare_Click");
            Assert.StartsWith("Removable media is not set", Text);

            FindMedia();
            // license.dat matches in size and bytes. framecal1 matches in size but not in content.
            // a.pset has no copy, so it counts as NOT_FOUND.
            Write(Mapped(Local("license.dat")), 10);
            Write(Mapped(Local("cal", "framecal1")), 1200, 1);
            Click("btnCompare_Click");
            Assert.Contains("IDENTICAL: " + Mapped(Local("license.dat")), Text);
            Assert.Contains("DIFFERENT: " + Mapped(Local("cal", "framecal1")), Text);
            Assert.Contains("NOT_FOUND: " + Mapped(Local("probes", "a.pset")), Text);
        }

        [Fact]
        public void CopyToUfdCopiesMissingFilesAndNeverOverwrites()
        {
            Start(false);
            Click("btnCopy_Click");
            Assert.Contains("File list is empty", Text);
            ListLocal();
            Click("btnCopy_Click");
            Assert.Contains("Removable media is not set", Text);

            FindMedia();
            // A 3-byte copy already on the drive stays 3 bytes after the copy, showing that an
            // existing file is reported and not replaced.
            Write(Mapped(Local("license.dat")), 3);
            Click("btnCopy_Click");
            Assert.Contains("PASS_COPY: " + Mapped(Local("cal", "framecal1")), Text);
            Assert.Equal(1200, new FileInfo(Mapped(Local("cal", "framecal1"))).Length);
            Assert.Contains("DIFFERENT: " + Mapped(Local("license.dat")), Text);
            Assert.Equal(3, new FileInfo(Mapped(Local("license.dat"))).Length);
            Assert.Contains("File differences were found during the copy operation.", Text);

            // No drive here has so little room; equal sizes count as insufficient.
            Set("removableFreeSpace", 1234L);
            // The check reads the removableFreeSpace field rather than asking the drive again, so
            // the value set above decides it.
            Click("btnCopy_Click");
            Assert.Contains("Insufficient space on destination media: " + Drive, Text);
            Assert.Contains("Required: 1234, Available: 1234", Text);
        }

        [Fact]
        public void RestoreCopiesMissingFilesBackAndKeepsExistingOnes()
        {
            Start(true);
            Click("btnRestore_Click");
            Assert.Contains("UFD File list is empty... run \"List UFD Files\"", Text);
            ListLocal();
            Click("btnCopy_Click");
            // On Linux the copies lie beside <drive>/InfDataSaver, where List UFD Files does not
            // look, so the list is the one it gives on Windows.
            Set("UFDFiles", UserDataFiles.ConvertAll(Mapped));
            // Removes framecal1 locally while license.dat and a.pset stay, so only one of the
            // three listed files is restored, giving "Files copied: 1".
            Directory.Delete(Local("cal"), true);
            Click("btnRestore_Click");
            Assert.Contains("AVOID/EXISTS: " + Local("license.dat"), Text);
            Assert.Contains("PASS Copy: " + Mapped(Local("cal", "framecal1")), Text);
            Assert.Contains("Files copied: 1", Text);
            Assert.Equal(1200, new FileInfo(Local("cal", "framecal1")).Length);
            Assert.Contains("Existing Infiniium files were found", Text);

            // The drive is taken out and Find Media finds none; the listed files stay.
            Environment.SetEnvironmentVariable("INFDATASAVER_UFD", null);
            Click("btnFindMedia_Click");
            Click("btnRestore_Click");
            Assert.Contains("Removable media is not set... insert media and re-run.", Text);
        }

        [Fact]
        public void PrintAppendsTheListToAFileOnTheDrive()
        {
            Start(true);
            Click("btnPrint_Click");
            Assert.StartsWith("Local file list is empty", Text);
            ListLocal();
            Click("btnPrint_Click");
            // The second print appends, so the file ends up with two blocks of four lines: the
            // computer name, then the three listed files.
            Click("btnPrint_Click");
            string printed = Path.Combine(ufd, "InfDataSaver_SCOPE1.txt");
            Assert.StartsWith("List of files has been written to: " + printed, Text);
            string[] lines = File.ReadAllLines(printed);
            Assert.Equal(8, lines.Length);
            // Index 4 is the first line of the second block, which shows that the first block was
            // kept.
            Assert.Equal("ComputerName: SCOPE1", lines[4]);
            Assert.Equal(Local("license.dat"), lines[6]);
        }

        [Fact]
        public void FileCompareDecidesByPathThenLengthThenBytes()
        {
            MethodInfo compare = typeof(Form1).GetMethod("FileCompare", Any);
            // FileCompare is static, so the invoke target is null. The files are written with
            // relative names in the work folder.
            Func<string, string, bool> same = (x, y) => (bool)compare.Invoke(null, new object[] { x, y });
            File.WriteAllText("a", "abc");
            File.WriteAllText("b", "abcd");
            File.WriteAllText("c", "abd");
            File.WriteAllText("d", "abc");
            // Equal paths count as the same without either file being opened, so a missing file
            // still compares equal to itself.
            Assert.True(same("missing", "missing"));
            Assert.False(same("a", "b"));
            Assert.False(same("a", "c"));
            Assert.True(same("a", "d"));
        }

        [Fact]
        public void AddCommasGroupsDigitsInThrees()
        {
            // addCommas needs only a constructed form; Form1_Load is not run.
            form = new Form1();
            Func<string, string> commas = s => (string)typeof(Form1).GetMethod("addCommas", Any).Invoke(form, new object[] { s });
            Assert.Equal("123", commas("123"));
            Assert.Equal("1,234", commas("1234"));
            Assert.Equal("123,456,789", commas("123456789"));
        }

        [Fact]
        public void GetObjectFromStreamReadsAnExclusionListAndWrapsFailures()
        {
            Type type = typeof(Form1.ExclusionList);
            string xml = "<ExclusionList><ExcludedFiles><ExcludedFile>a.pset</ExcludedFile></ExcludedFiles></ExclusionList>";
            // The root ExclusionList with ExcludedFiles/ExcludedFile elements fills FileNames. The
            // third argument is passed as null.
            var list = (Form1.ExclusionList)Form1.GetObjectFromStream(type, new MemoryStream(Encoding.UTF8.GetBytes(xml)), null);
            Assert.Equal(new[] { "a.pset" }, list.FileNames);

            // A document with the wrong root fails. The thrown message names the target type, and
            // the cause is kept as an InvalidOperationException inner exception.
            Exception e = Assert.ThrowsAny<Exception>(() => Form1.GetObjectFromStream(type, new MemoryStream(Encoding.UTF8.GetBytes("<Other/>")), null));
            Assert.Contains("Type: ExclusionList", e.Message);
            Assert.IsType<InvalidOperationException>(e.InnerException);
        }
    }
}
