// Stand-in for a USB flash drive on machines where no drive is reported removable (Mono on
// Linux never reports one). It lists the machine's own drives and, when INFDATASAVER_UFD names
// an existing folder, that folder as one more drive of type Removable.
using System;
using System.Collections.Generic;
using System.IO;

namespace InfDataSaver
{
    public class DriveInfo
    {
        private System.IO.DriveInfo drive;
        private bool removable;

        public string Name { get; private set; }
        public DriveType DriveType { get { return removable ? DriveType.Removable : drive.DriveType; } }
        public long AvailableFreeSpace { get { return drive.AvailableFreeSpace; } }

        public static DriveInfo[] GetDrives()
        {
            List<DriveInfo> drives = new List<DriveInfo>();
            foreach (System.IO.DriveInfo d in System.IO.DriveInfo.GetDrives())
            {
                drives.Add(new DriveInfo { drive = d, Name = d.Name });
            }
            string ufd = Environment.GetEnvironmentVariable("INFDATASAVER_UFD");
            if (!String.IsNullOrEmpty(ufd) && Directory.Exists(ufd))
            {
                string root = Path.GetFullPath(ufd).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                drives.Add(new DriveInfo { drive = new System.IO.DriveInfo(root), Name = root, removable = true });
            }
            return drives.ToArray();
        }
    }
}
