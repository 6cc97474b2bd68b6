/*
 * Backs up a fixed set of calibration, probe and license files from the local application-data
 * folder to a removable drive, and copies them back after a reinstall. Form1_Load resolves the
 * folders and the log path, finds the first removable drive and reads the embedded exclusion list,
 * so it must run before any button is used. "List Local Files" fills UserDataFiles, which Compare,
 * Copy and Print then read; "List UFD Files" fills UFDFiles, which Restore then reads. Local and
 * backup paths are mapped onto each other by swapping the "C:\" prefix with the media root plus
 * ufdHeaderPath. Results are written to the read-only text box, and some events are appended to a
 * log file in TEMP.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace InfDataSaver
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Root of the first removable drive, such as "F:\", or null when none was found; set by
        /// Form1_Load and Find Media, and checked by every operation that touches the drive.
        /// </summary>
        private static string removableMedia = null;
        /// <summary>
        /// Free bytes on the removable drive. It is only updated when a drive is found, so after a
        /// rescan that finds nothing it keeps the earlier value.
        /// </summary>
        private static long removableFreeSpace = 0;
        private static string tempDir = Environment.GetEnvironmentVariable("TEMP");
        private static string computerNm = Environment.GetEnvironmentVariable("COMPUTERNAME");
        /// <summary>
        /// Relative backup root, "InfDataSaver\&lt;COMPUTERNAME&gt;\". Combined with the media
        /// root, it replaces "C:\" in local paths to give backup paths, and Restore swaps it back
        /// the other way.
        /// </summary>
        private static string ufdHeaderPath = "InfDataSaver\\" + computerNm + "\\";
        /// <summary>
        /// Stays null unless Form1_Load finds an existing TEMP folder; while it is null, LogInfo
        /// writes nothing.
        /// </summary>
        private static string logFile = null;
        private static string commonAppFolder = null;
        private static string commonDocFolder = null;
        /// <summary>
        /// Chooses the narrow file patterns in GetAppDataFiles when true, and whole folders when
        /// false; only the checkbox handler changes it.
        /// </summary>
        private static bool simpleAlg = true;

        /// <summary>
        /// Full local paths found by List Local Files; the input to Compare, Copy, Print and
        /// calcRequiredSpace, so those report an empty list until the listing has been run.
        /// </summary>
        private List<String> UserDataFiles = new List<string>();
        private List<String> OtherFiles = new List<string>();
        /// <summary>
        /// Every file found under &lt;media&gt;\InfDataSaver by GetUFDFiles, including the folders
        /// of other computers; Restore walks this list.
        /// </summary>
        private List<String> UFDFiles = new List<string>();
        /// <summary>
        /// File names read from the embedded XML at load; any file whose name matches one of them
        /// is left out of the listings.
        /// </summary>
        private List<String> AgilentList = new List<string>();

        public Form1()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Groups digits in threes by recursing on all but the last three characters. For example,
        /// "1234567" becomes addCommas("1234") + ",567", then "1" + ",234" + ",567", giving
        /// "1,234,567". Strings of three characters or fewer are returned unchanged.
        /// </summary>
        private string addCommas(string inString)
        {
            int l = inString.Length;
            if (l > 3)
            {
                string appendStr = inString.Substring(l - 3);
                string remainingStr = inString.Substring(0, l - 3);
                return addCommas(remainingStr) + "," + appendStr;
            }
            return inString;
        }

        private void btnCompare_Click(object sender, EventArgs e)
        {
            CompareFiles();
        }

        private void btnCopy_Click(object sender, EventArgs e)
        {
            CopyFilesToUFD();
        }


        private void btnFindMedia_Click(object sender, EventArgs e)
        {
            // The text box is replaced, not appended to, so each rescan starts from a clean
            // display.
            textBox1.Text = "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Find Media..." + System.Environment.NewLine + System.Environment.NewLine;
            // Rescanning also refreshes removableFreeSpace, which the label and the Copy space
            // check both use.
            removableMedia = FindRemovableMedia();
            if (String.IsNullOrEmpty(removableMedia))
            {
                mediaLbl.Text = "Media: <none>";
                textBox1.Text += "Found NO removable media" + Environment.NewLine;
            }
            else
            {
                mediaLbl.Text = "Media: " + removableMedia + " (" + addCommas(removableFreeSpace.ToString()) + ")";
                textBox1.Text += "Found Removable Media: " + removableMedia + "   FreeSpace = " + addCommas(removableFreeSpace.ToString());
            }
            mediaLbl.Update();
            textBox1.Update();
        }

        /// <summary>
        /// Replaces the display with the help text. The INCLUDE lines at the end mirror the
        /// simpleAlg patterns in GetAppDataFiles, so they need to change together.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            textBox1.Text = "Infiniium Data Saver - Copy Infiniium user files to removable media for restoring to a new image" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "List Local Files - List Infiniium User files beneath AppData and DocsFolder" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "List UFD Files - List files beneath \\InfDataSaver\\<ComputerName> on a connected Universal Flash Device (UFD)" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Compare - Compare Infiniium User Files against saved files on UFD:\\InfDataSaver\\<ComputerName>" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Copy to UFD - Copy Infiniium User Files to UFD:\\InfDataSaver\\<ComputerName> for transporting to a newly installed OS (on same Infiniium)" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Restore to Inf - Restore files from UFD:\\DataSaver\\<ComputerName> to Infiniium file system" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Find Media - Click to re-scan for a removable media device that you have inserted." + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Print - Write list of user files to UFD:\\InfDataSaver.txt" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Log information saved to: " + logFile + System.Environment.NewLine + System.Environment.NewLine;

            textBox1.Text += "Basic Algorithm:" + System.Environment.NewLine;
            textBox1.Text += "INCLUDE:" + System.Environment.NewLine;
            textBox1.Text += commonAppFolder + "\\cal\\framecal*" + System.Environment.NewLine;
            textBox1.Text += commonAppFolder + "\\probes\\*.pset" + System.Environment.NewLine;
            textBox1.Text += commonAppFolder + "\\license.dat" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.SelectionStart = 0;
            textBox1.SelectionLength = 0;
            textBox1.Update();
        }

        private void btnHome_Click(object sender, EventArgs e)
        {
            writeInitialScreen();
        }

        private void btnPrint_Click(object sender, EventArgs e)
        {

            // Printing needs a prior List Local Files run, because only UserDataFiles is written.
            if (UserDataFiles.Count < 1)
            {
                textBox1.Text = "Local file list is empty... run \"List Local Files\"" + System.Environment.NewLine;
                textBox1.Update();
                return;
            }

            // write the list of files to file on PC (and UFD, if present)
            string filePath = null;
            // When no removable drive is set, the bare file name is a relative path, so the list
            // lands in the process's current working directory.
            if (!String.IsNullOrEmpty(removableMedia))
            {
                filePath = Path.Combine(removableMedia, "InfDataSaver_" + computerNm + ".txt");
            }
            else
            {
                filePath = "InfDataSaver_" + computerNm + ".txt";
            }
            if (!String.IsNullOrEmpty(filePath))
            {
                try
                {
                    // The writer opens in append mode, so each Print adds another ComputerName
                    // header and list to the end of any existing file.
                    using (TextWriter tw = new StreamWriter(filePath, true))
                    {
                        tw.WriteLine("ComputerName: " + computerNm);
                        foreach (string path in UserDataFiles)
                        {
                            tw.WriteLine(path);
                        }
                        tw.Close();
                    }
                    textBox1.Text = "List of files has been written to: " + filePath + System.Environment.NewLine;
                }
                catch (Exception ee)
                {
                    textBox1.Text = ee.Message;
                }
            }
        }

        private void btnRestore_Click(object sender, EventArgs e)
        {
            RestoreFilesToInf();
        }

        // List the UFD Files
        private void btnListUFD_Click(object sender, EventArgs e)
        {
            // Clearing here and again in GetUFDFiles means a failed media check leaves Restore
            // with an empty list.
            UFDFiles.Clear();
            string computerN = "";
            string oldComputerN = null;
            bool multipleMachines = false;

            if (String.IsNullOrEmpty(removableMedia))
            {
                textBox1.Text = "Removable media is not set... insert media and re-run." + System.Environment.NewLine;
                textBox1.Update();
                return;
            }

            GetUFDFiles();
            textBox1.Text = "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "List " + UFDFiles.Count + " UFD Files:" + System.Environment.NewLine + System.Environment.NewLine;
            foreach (string fileName in UFDFiles)
            {
                // The pattern captures the second path segment. For
                // "F:\InfDataSaver\PC1\ProgramData\x", the first backslash follows "F:", the lazy
                // ".*?" takes "InfDataSaver", and the capture stops at the next backslash, giving
                // "PC1".
                string s = "\\\\.*?\\\\(?'machinenm'.*?)\\\\";
                Regex r = new Regex(s);
                Match m = r.Match(fileName);
                if (m.Success)
                {
                    computerN = m.Groups["machinenm"].Value;
                    // A blank line is inserted each time the captured name differs from the one
                    // before it. These groups only stay together because the recursive search
                    // yields each computer's folder in turn.
                    if (String.IsNullOrEmpty(oldComputerN))
                    {
                        oldComputerN = computerN;
                    }
                    else if (computerN != oldComputerN)
                    {
                        textBox1.Text = textBox1.Text + System.Environment.NewLine;
                        oldComputerN = computerN;
                        multipleMachines = true;
                    }
                }
                textBox1.Text += fileName + System.Environment.NewLine;
            }

            // The restore mapping uses the current computer name, so files saved under another
            // name are never mapped back to C:, which is the reason for this warning.
            if (multipleMachines)
            {
                textBox1.Text += System.Environment.NewLine;
                textBox1.Text += "NOTE: Saved files from multiple machines were found." + System.Environment.NewLine;
                textBox1.Text += "      Be sure to rename your updated machine to its original name so that the correct files are restored." + System.Environment.NewLine;
            }
        }

        // List user files
        private void btnListLocalFiles_Click(object sender, EventArgs e)
        {
            // PrintHeaderInfo appends, so the text is cleared first so that the header lands at
            // the top.
            textBox1.Text = "";
            UserDataFiles.Clear();

            PrintHeaderInfo();
            Cursor.Current = Cursors.WaitCursor;
            textBox1.Text += "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;
            // Files in AppData folder
            UserDataFiles = GetAppDataFiles(commonAppFolder);

            // The total is computed by opening every listed file. An exception from any file ends
            // this handler before the list is shown.
            long reqSpace = calcRequiredSpace();

            textBox1.Text += "List " + UserDataFiles.Count + " local Infiniium User Files - Required Space: " + addCommas(reqSpace.ToString()) + System.Environment.NewLine + System.Environment.NewLine;

            LogInfo("List Local Files - Found " + UserDataFiles.Count + " User Files");
            foreach (string path in UserDataFiles)
            {
                textBox1.Text = textBox1.Text + path + System.Environment.NewLine;
            }
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Adds up the byte lengths of all files in UserDataFiles by opening each one for reading.
        /// A missing or locked file throws to the caller. An empty list returns 0.
        /// </summary>
        private long calcRequiredSpace()
        {
            long space = 0;
            foreach (string path in UserDataFiles)
            {
                FileStream infile = File.OpenRead(path);
                long filesize = infile.Length;
                infile.Close();
                space = space + filesize;
            }
            return space;
        }

        /// <summary>
        /// Reports, for each local file, whether its mapped backup copy is identical, different or
        /// absent. It does not write anything to the drive.
        /// </summary>
        private void CompareFiles()
        {
            if (UserDataFiles.Count < 1)
            {
                textBox1.Text = "Local file list is empty... run \"List Local Files\"" + System.Environment.NewLine;
                textBox1.Update();
                return;
            }

            if (String.IsNullOrEmpty(removableMedia))
            {
                textBox1.Text = "Removable media is not set... insert media and run \"List UFD Files\"" + System.Environment.NewLine;
                textBox1.Update();
                return;
            }

            textBox1.Text = "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Compare Infiniium User Files against removable media:" + System.Environment.NewLine + System.Environment.NewLine;

            textBox1.Text = textBox1.Text + "IDENTICAL: Local file and file on UFD are identical" + System.Environment.NewLine;
            textBox1.Text = textBox1.Text + "DIFFERENT: Local file is found on UFD but is different" + System.Environment.NewLine;
            textBox1.Text = textBox1.Text + "NOT_FOUND: Local file is not found on UFD" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Update();

            foreach (string infFile in UserDataFiles)
            {
                // String.Replace is ordinal and case-sensitive, and it replaces every occurrence.
                // With media "F:\" and computer PC1, "C:\ProgramData\a\license.dat" becomes
                // "F:\InfDataSaver\PC1\ProgramData\a\license.dat". A path written with a lowercase
                // "c:\" would be left unchanged.
                string ufdFile = infFile.Replace("C:\\", Path.Combine(removableMedia, ufdHeaderPath));
                if (File.Exists(ufdFile))
                {
                    bool fileIsSame = FileCompare(infFile, ufdFile);
                    if (fileIsSame)
                    {
                        textBox1.Text = textBox1.Text + "IDENTICAL: " + ufdFile + System.Environment.NewLine;
                    }
                    else
                    {
                        textBox1.Text = textBox1.Text + "DIFFERENT: " + ufdFile + System.Environment.NewLine;
                    }
                }
                else
                {
                    textBox1.Text = textBox1.Text + "NOT_FOUND: " + ufdFile + System.Environment.NewLine;
                }
                textBox1.Update();
            }
        }

        /// <summary>
        /// Copies each listed local file to its mapped path on the drive, but only when the drive
        /// has no file there yet. Existing backups are compared and never overwritten.
        /// </summary>
        private void CopyFilesToUFD()
        {
            bool differencesFound = false;
            textBox1.Text = "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;

            if (UserDataFiles.Count < 1)
            {
                textBox1.Text = textBox1.Text + "File list is empty... run \"List Local Files\"" + System.Environment.NewLine;
            }
            else if (String.IsNullOrEmpty(removableMedia))
            {
                textBox1.Text = textBox1.Text + "Removable media is not set... insert media and re-run." + System.Environment.NewLine;
                textBox1.Update();
            }
            else
            {
                textBox1.Text = textBox1.Text + "Copy " + UserDataFiles.Count + " Infiniium User Files to removable media:" + System.Environment.NewLine + System.Environment.NewLine;
                long reqSpace = calcRequiredSpace();
                // The space check is strict and counts every listed file, including ones that will
                // be skipped as already present. For example, 10,000 bytes required against 10,000
                // free is refused.
                if (reqSpace < removableFreeSpace)
                {
                    foreach (string infFile in UserDataFiles)
                    {
                        string ufdFile = infFile.Replace("C:\\", Path.Combine(removableMedia, ufdHeaderPath));
                        // An existing backup is only compared, and any difference is just flagged
                        // for the summary at the end.
                        if (File.Exists(ufdFile))
                        {
                            bool fileIsSame = FileCompare(infFile, ufdFile);
                            if (fileIsSame)
                            {
                                textBox1.Text = textBox1.Text + "IDENTICAL: " + ufdFile + System.Environment.NewLine;
                            }
                            else
                            {
                                textBox1.Text = textBox1.Text + "DIFFERENT: " + ufdFile + System.Environment.NewLine;
                                differencesFound = true;
                            }
                        }
                        else
                        {
                            // copy to UFD
                            string dirPath = Path.GetDirectoryName(ufdFile);
                            // A failure to create the folder is reported, and the second
                            // Directory.Exists check then skips the copy for that file instead of
                            // trying it.
                            if (!Directory.Exists(dirPath))
                            {
                                try
                                {
                                    Directory.CreateDirectory(dirPath);
                                }
                                catch (Exception ee)
                                {
                                    textBox1.Text = textBox1.Text + "FAIL: " + ee.ToString() + System.Environment.NewLine;
                                }
                            }
                            if (Directory.Exists(dirPath))
                            {
                                try
                                {
                                    // With this overload File.Copy throws if the target exists;
                                    // the catch turns that, or any other failure, into a FAIL_COPY
                                    // line.
                                    File.Copy(infFile, ufdFile);
                                    textBox1.Text = textBox1.Text + "PASS_COPY: " + ufdFile + System.Environment.NewLine;
                                }
                                catch (Exception ee)
                                {
                                    textBox1.Text = textBox1.Text + "FAIL_COPY: " + ee.ToString() + System.Environment.NewLine;
                                }
                            }
                        }
                        textBox1.Update();
                    }
                }
                else
                {
                    textBox1.Text = textBox1.Text + "Insufficient space on destination media: " + removableMedia + System.Environment.NewLine;
                    textBox1.Text = textBox1.Text + "Required: " + reqSpace + ", Available: " + removableFreeSpace + System.Environment.NewLine;
                }
            }

            // This summary is also reached after the empty-list, missing-media and
            // insufficient-space branches, but the flag can only be set inside the copy loop.
            if (differencesFound)
            {
                textBox1.Text = textBox1.Text + System.Environment.NewLine + "File differences were found during the copy operation." + System.Environment.NewLine;
                textBox1.Text = textBox1.Text + "Overwriting is not provided here. Please manually assess and edit your removable media." + System.Environment.NewLine;
            }
            textBox1.Update();
        }

        /// <summary>
        /// Returns true when both files have the same length and the same bytes. Identical path
        /// strings short-circuit without opening either file. Both files must exist, or the
        /// FileStream constructor throws.
        /// </summary>
        static bool FileCompare(string file1, string file2)
        {
            if (file1 == file2)
            {
                return true;
            }
            int file1byte;
            int file2byte;

            using (FileStream fs1 = new FileStream(file1, FileMode.Open, FileAccess.Read))
            using (FileStream fs2 = new FileStream(file2, FileMode.Open, FileAccess.Read))
            {
                // Files of different lengths cannot match, so this avoids reading them.
                if (fs1.Length != fs2.Length)
                {
                    fs1.Close();
                    fs2.Close();

                    return false;
                }

                // Reads both streams one byte at a time until a pair differs or the first stream
                // reaches its end (-1). With equal lengths, both end together.
                do
                {
                    file1byte = fs1.ReadByte();
                    file2byte = fs2.ReadByte();
                }
                while ((file1byte == file2byte) && (file1byte != -1));
                fs1.Close();
                fs2.Close();
            }

            // At the end both reads are -1, so the difference is zero; when a pair differs, it is
            // nonzero.
            return ((file1byte - file2byte) == 0);
        }


        /// <summary>Get the path to removable media (eg. F:\)</summary>
        private String FindRemovableMedia()
        {
            DriveInfo[] dInfos = DriveInfo.GetDrives();

            string rm = null;

            // Only the first drive reported as Removable is used; any other removable drives are
            // ignored.
            foreach (DriveInfo dInfo in dInfos)
            {
                if (dInfo.DriveType == DriveType.Removable)
                {
                    rm = dInfo.Name;
                    // The free space is recorded as a side effect, which keeps the static field in
                    // step with the returned root.
                    removableFreeSpace = dInfo.AvailableFreeSpace;
                    break;
                }
            }
            if (!String.IsNullOrEmpty(rm))
            {
                LogInfo("Found removable media: " + rm + " (" + addCommas(removableFreeSpace.ToString()) + ")");
            }

            return rm;
        }

        /// <summary>
        /// Sets up the shared static paths, the log file, the media and the exclusion list before
        /// any button is used. A failure to load the exclusion list is rethrown from here.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            commonAppFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            commonAppFolder = Path.Combine(commonAppFolder, "Agilent\\Infiniium");
            var version = Environment.OSVersion.Version.Major;
            // A major version above 5 selects the public documents path under C:\Users; otherwise
            // the path under Documents and Settings is used.
            if (version > 5)
            {
                commonDocFolder = "C:\\Users\\Public\\Documents\\Infiniium";
                textBox1.Text += "Documents Folder [" + commonDocFolder + "]" + Environment.NewLine;
            }
            else
            {
                commonDocFolder = "C:\\Documents and Settings\\All Users\\Documents\\Infiniium";
            }

            // Logging is enabled only when TEMP is set and the folder exists. Without it, logFile
            // stays null and LogInfo does nothing.
            if (!String.IsNullOrEmpty(tempDir))
            {
                if (Directory.Exists(tempDir))
                {
                    logFile = Path.Combine(tempDir, "InfDataSaver.log");
                }
            }

            // This runs before the exclusion list is loaded, so its LogInfo call already needs
            // logFile to be set, which the step above does.
            removableMedia = FindRemovableMedia();
            if (String.IsNullOrEmpty(removableMedia))
            {
                mediaLbl.Text = "Media: <none>";
            }
            else
            {
                mediaLbl.Text = "Media: " + removableMedia + " (" + addCommas(removableFreeSpace.ToString()) + ")";
            }
            mediaLbl.Update();

            writeInitialScreen();

            // extract data structure from embedded xml resource
            try
            {
                Assembly _assembly = Assembly.GetExecutingAssembly();
                // The resource name is the default namespace followed by the file name. A null
                // stream means the XML was not embedded under that name.
                Stream _xmlStream = _assembly.GetManifestResourceStream("InfDataSaver.InfDataSaver.xml");
                using (_xmlStream)
                {
                    if (_xmlStream == null)
                    {
                        throw new FileNotFoundException("Embedded Resource File not found", "InfDataSaver.xml");
                    }
                    XmlSerializer serializer = new XmlSerializer(typeof(ExclusionList));
                    // The XML is expected to hold an ExcludedFiles element with ExcludedFile
                    // items. A null FileNames array throws inside the loop, and that is then
                    // wrapped below.
                    ExclusionList xmlEx = serializer.Deserialize(_xmlStream) as ExclusionList;

                    for (int j = xmlEx.FileNames.Length, i = 0; i < j; i++)
                    {
                        AgilentList.Add(xmlEx.FileNames[i].ToString());
                    }
                }
            }
            catch (Exception ee)
            {
                // Every failure in this block, including the not-found case above, is rethrown
                // with the resource name and the original exception as the inner exception.
                throw new Exception("Error reading embedded resource file InfDataSaver.xml:\n" + ee.Message, ee);
            }
        }

        /// <summary>
        /// Collects the non-excluded files in chosen subfolders of rootPath; each dictionary entry
        /// maps a relative folder to a search pattern. The search does not recurse, and missing
        /// folders are skipped. The empty key stands for rootPath itself, since Path.Combine
        /// returns rootPath unchanged.
        /// </summary>
        List<string> GetAppDataFiles(string rootPath)
        {
            List<string> filenames = new List<String>();
            Dictionary<string, string> childDirs = new Dictionary<string, string>();

            // The keys must be distinct, because Dictionary.Add throws on a duplicate. Each folder
            // therefore gets exactly one pattern.
            if (simpleAlg)
            {
                childDirs.Add("cal", "framecal*");
                childDirs.Add("", "license.dat");
                childDirs.Add("probes", "*.pset");
            }
            else
            {
                childDirs.Add("cal", "*.*");
                childDirs.Add("", "*.*");
                childDirs.Add("cal\\Filters", "*.*");
                childDirs.Add("cal\\PrecCable", "*.*");
                childDirs.Add("cal\\PrecProbe", "*.*");
                childDirs.Add("cal\\AcqCorrFilters", "*.*");
                childDirs.Add("probes", "*.*");
            }

            foreach (var fi in childDirs)
            {
                String origDirPath = Path.Combine(rootPath, fi.Key);
                if (Directory.Exists(origDirPath))
                {
                    DirectoryInfo dir = new DirectoryInfo(origDirPath);
                    FileInfo[] rgFiles = dir.GetFiles(fi.Value);
                    foreach (FileInfo file in rgFiles)
                    {
                        // Matching is on the bare file name and is case-sensitive, so an excluded
                        // name is skipped in any of the listed folders.
                        if (!AgilentList.Contains(file.Name))
                        {
                            filenames.Add(Path.Combine(origDirPath, file.Name));
                        }
                    }
                }
            }
            return filenames;
        }

        /// <summary>
        /// Collects files with these patterns from every subfolder below the users root into
        /// OtherFiles, clearing any earlier results first.
        /// </summary>
        void GetOtherFiles()
        {
            OtherFiles.Clear();
            string rootPath = null;
            if (Environment.OSVersion.Version.Major > 5)
            {
                rootPath = "C:\\Users";
            }
            else
            {
                rootPath = "C:\\Documents and Settings";
            }

            SearchOtherFiles(rootPath, "*.wfm");
            SearchOtherFiles(rootPath, "*.set$");
            SearchOtherFiles(rootPath, "*.bin");
            SearchOtherFiles(rootPath, "*.hdf5");
        }

        /// <summary>
        /// Works like GetAppDataFiles over a fixed set of document subfolders. The root entry "*.*"
        /// takes only files directly in rootPath, and the subfolder entries add their own files.
        /// </summary>
        List<string> GetUserDocumentFiles(string rootPath)
        {
            List<string> filenames = new List<String>();
            Dictionary<string, string> childDirs = new Dictionary<string, string>();

            childDirs.Add("", "*.*");
            childDirs.Add("data", "*.*");
            childDirs.Add("filters", "*.*");
            childDirs.Add("PrecisionProbe", "*.*");
            childDirs.Add("setups", "*.set");
            childDirs.Add("User-Defined Functions", "*.*");

            foreach (var fi in childDirs)
            {
                String origDirPath = Path.Combine(rootPath, fi.Key);
                if (Directory.Exists(origDirPath))
                {
                    DirectoryInfo dir = new DirectoryInfo(origDirPath);
                    FileInfo[] rgFiles = dir.GetFiles(fi.Value);
                    foreach (FileInfo file in rgFiles)
                    {
                        if (!AgilentList.Contains(file.Name))
                        {
                            filenames.Add(Path.Combine(origDirPath, file.Name));
                        }
                    }
                }
            }
            return filenames;
        }

        /// <summary>
        /// Searches the whole InfDataSaver folder, not just this computer's subfolder, so the list
        /// includes backups from other computer names.
        /// </summary>
        void GetUFDFiles()
        {
            UFDFiles.Clear();
            if (!String.IsNullOrEmpty(removableMedia))
            {
                string rootPath = Path.Combine(removableMedia, "InfDataSaver");
                SearchUFDFiles(rootPath, "*.*");
            }
        }

        /// <summary>
        /// Appends one line with a "yyyyMMdd.HHmmss " timestamp prefix, opening and closing the
        /// file on each call.
        /// </summary>
        public static void LogInfo(String text)
        {
            if (!String.IsNullOrEmpty(logFile))
            {
                TextWriter tw = new StreamWriter(logFile, true);
                tw.WriteLine(DateTime.Now.ToString("yyyyMMdd.HHmmss ") + text);
                tw.Close();
            }
        }

        /// <summary>
        /// Appends, rather than replaces, the two folder lines to the current text.
        /// </summary>
        public void PrintHeaderInfo()
        {
            textBox1.Text = textBox1.Text + "  AppData Folder [" + commonAppFolder + "]" + Environment.NewLine;
            textBox1.Text = textBox1.Text + "Documents Folder [" + commonDocFolder + "]" + Environment.NewLine + Environment.NewLine;
        }

        /// <summary>
        /// Copies each UFD file back to the local path found by reversing the Copy mapping. Local
        /// files that already exist are never overwritten, only reported.
        /// </summary>
        public void RestoreFilesToInf()
        {
            int restoreCount = 0;
            bool existingFiles = false;

            textBox1.Text = "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;
            if (UFDFiles.Count < 1)
            {
                textBox1.Text = textBox1.Text + "UFD File list is empty... run \"List UFD Files\"" + System.Environment.NewLine;
            }
            else if (String.IsNullOrEmpty(removableMedia))
            {
                textBox1.Text = textBox1.Text + "Removable media is not set... insert media and re-run." + System.Environment.NewLine;
            }
            else
            {
                textBox1.Text = textBox1.Text + "Restore " + UFDFiles.Count + " UFD Files to Infiniium" + System.Environment.NewLine + System.Environment.NewLine;
                foreach (string ufdFile in UFDFiles)
                {
                    string infFile = ufdFile;
                    // Files under another computer's folder do not contain this prefix, so their
                    // path is left unchanged. That path already exists on the drive, so the file
                    // is reported as AVOID/EXISTS rather than copied.
                    string toStringReplace = Path.Combine(removableMedia, ufdHeaderPath);
                    infFile = infFile.Replace(toStringReplace, "C:\\");
                    if (File.Exists(infFile))
                    {
                        textBox1.Text = textBox1.Text + "AVOID/EXISTS: " + infFile + System.Environment.NewLine;
                        existingFiles = true;
                    }
                    else
                    {
                        // restore to Inf
                        string dirPath = Path.GetDirectoryName(infFile);
                        // A failure to create the folder is reported, and the check that follows
                        // then skips this file.
                        if (!Directory.Exists(dirPath))
                        {
                            try
                            {
                                Directory.CreateDirectory(dirPath);
                            }
                            catch (Exception ee)
                            {
                                textBox1.Text = textBox1.Text + "FAIL: " + ee.ToString() + System.Environment.NewLine;
                            }
                        }
                        if (Directory.Exists(dirPath))
                        {
                            try
                            {
                                File.Copy(ufdFile, infFile);
                                textBox1.Text = textBox1.Text + "PASS Copy: " + ufdFile + System.Environment.NewLine;
                                // Only successful copies are counted, so the final total leaves
                                // out both skipped files and failed files.
                                restoreCount++;
                            }
                            catch (Exception ee)
                            {
                                textBox1.Text = textBox1.Text + "FAIL Copy: " + ee.ToString() + System.Environment.NewLine;
                            }
                        }
                    }
                    textBox1.Update();
                }
                textBox1.Text = textBox1.Text + System.Environment.NewLine + "Files copied: " + restoreCount.ToString() + System.Environment.NewLine;
                if (existingFiles)
                {
                    textBox1.Text = textBox1.Text + System.Environment.NewLine + "Existing Infiniium files were found during the restore operation." + System.Environment.NewLine;
                    textBox1.Text = textBox1.Text + "These files were NOT restored from your removable media." + System.Environment.NewLine;
                }
                textBox1.Update();
            }
        }

        /// <summary>
        /// Recurses through each subfolder of sDir, adding the files that match the pattern; files
        /// directly in the starting folder are not searched. An exception at any level is logged
        /// and ends the remaining siblings at that level only, because each recursive call has its
        /// own catch.
        /// </summary>
        private void SearchOtherFiles(string sDir, string pattern)
        {
            try
            {
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    foreach (string f in Directory.GetFiles(d, pattern))
                    {
                        // Here the full path, not the bare file name, is checked against the
                        // exclusion names.
                        if (!AgilentList.Contains(f))
                        {
                            OtherFiles.Add(f);
                        }
                    }
                    SearchOtherFiles(d, pattern);
                }
            }
            catch (Exception ee)
            {
                LogInfo(ee.Message);
            }
        }

        /// <summary>
        /// Collects every file in the subfolders of sDir at any depth into UFDFiles; files sitting
        /// directly in sDir are not included. Errors go to the console and end the walk at that
        /// level.
        /// </summary>
        void SearchUFDFiles(string sDir, string pattern)
        {
            try
            {
                foreach (string d in Directory.GetDirectories(sDir))
                {
                    foreach (string f in Directory.GetFiles(d, pattern))
                    {
                        UFDFiles.Add(f);
                    }
                    SearchUFDFiles(d, pattern);
                }
            }
            catch (Exception excpt)
            {
                Console.WriteLine(excpt.Message);
            }
        }

        /// <summary>
        /// Deserializes an object of the given type from a stream, using the constructor that also
        /// takes the extra types when they are supplied. Any failure is wrapped with the type name
        /// and rethrown.
        /// </summary>
        public static Object GetObjectFromStream(Type type, Stream S, Type[] ExtraTypes)
        {
            Object ObjOut;

            try
            {
                XmlSerializer serializer;
                if (ExtraTypes == null)
                {
                    serializer = new XmlSerializer(type);
                }
                else
                {
                    serializer = new XmlSerializer(type, ExtraTypes);
                }
                ObjOut = serializer.Deserialize(S);
            }
            catch (Exception Xc)
            {
                throw (new Exception("Failed to Get Object from stream:  \n,Type: " + type.Name, Xc));
            }
            return ObjOut;
        }

        /// <summary>
        /// Changing the checkbox switches between narrow and whole-folder listing for the next List
        /// Local Files. The designer creates the checkbox hidden and disabled.
        /// </summary>
        private void checkBoxUser_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxUser.Checked)
            {
                simpleAlg = false;
            }
            else
            {
                simpleAlg = true;
            }
        }

        /// <summary>Displays the splash-screen on the form</summary>
        private void writeInitialScreen()
        {
            // Replaces the whole display with the fixed save, reinstall and restore instructions.
            // Form1_Load and the Home button both call it.
            textBox1.Text = "ComputerName: " + computerNm + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Agilent Infiniium Windows 7 Upgrade" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "NOTE: This upgrade process is intended only for Infiniium units with the M890 motherboard." + System.Environment.NewLine;
            textBox1.Text += "      The M890 motherboard has a Core 2 Duo processor listed in Computer->Properties" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "NOTE: The Windows 7 upgrade process will completely reformat the hard drive of your Infiniium oscilloscope." + System.Environment.NewLine;
            textBox1.Text += "      Please Save Important User Files Prior to the Windows 7 Upgrade Process." + Environment.NewLine;
            textBox1.Text += "      Use the InfDataSaver.exe tool to save/restore cal/license files when upgrading from Windows XP to Win7." + Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Save User Files:" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "+ Insert a writable/removable media into an available USB port. (Select 'Find Media')" + System.Environment.NewLine;
            textBox1.Text += "+ Run 'InfDataSaver.exe' and select 'List Local Files'." + System.Environment.NewLine;
            textBox1.Text += "+ After assuring adequate space on your removable media, select 'Copy to UFD'." + System.Environment.NewLine;
            textBox1.Text += "+ Select 'Compare' to verify the copy." + System.Environment.NewLine;
            textBox1.Text += "+ Copy additional important files to your removable media." + System.Environment.NewLine;
            textBox1.Text += System.Environment.NewLine;
            textBox1.Text += "Perform the Windows 7 upgrade:" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "+ Insert the Windows 7 Upgrade UFD into a USB port on your Infiniium." + System.Environment.NewLine;
            textBox1.Text += "+ Restart your Infiniium machine then press F12 during bootup." + System.Environment.NewLine;
            textBox1.Text += "+ Select the USB Flash Device for booting." + Environment.NewLine;
            textBox1.Text += "+ The process is complete when Windows Setup and necessary reboots have completed," + Environment.NewLine;
            textBox1.Text += "  and the Infiniium desktop background is displayed." + System.Environment.NewLine;
            textBox1.Text += "+ Rename your computer to its original name. Use Computer->Properties->Advanced Settings" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "Restore User Files:" + System.Environment.NewLine + System.Environment.NewLine;
            textBox1.Text += "+ Reinsert your removable media, select 'List UFD Files' and then 'Restore to Inf'." + System.Environment.NewLine;
            textBox1.Text += "+ Restore files that were previously saved.";
        }

        /// <summary>
        /// XmlSerializer needs this type to be public with a parameterless constructor. With no
        /// XmlRoot attribute, the root element is named ExclusionList.
        /// </summary>
        public class ExclusionList
        {
            [System.Xml.Serialization.XmlArrayItemAttribute("ExcludedFile", typeof(string))]
            [System.Xml.Serialization.XmlArray("ExcludedFiles")]
            public string[] FileNames { get; set; }
        }
    }

}
