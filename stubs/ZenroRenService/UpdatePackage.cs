// Stand-in for the supplier platform's assistant update package: a zip of the new version's files
// (a folder given on the stand-in's command line) plus Updater\EvmetorScmAssistant.Updater.exe, the
// stand-in updater built beside this program.
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;

namespace ZenroRenService
{
    public class UpdatePackage
    {
        public string Version { get; private set; }
        public byte[] Zip { get; private set; }

        /// <param name="folder">files of the new version, sub-folders kept</param>
        /// <param name="version">the new version; empty: the file version of ZenroRen.exe in the folder</param>
        public UpdatePackage(string folder, string updaterPath, string version)
        {
            if (string.IsNullOrEmpty(version))
            {
                string exe = Path.Combine(folder, "ZenroRen.exe");
                if (!File.Exists(exe))
                {
                    throw new ArgumentException("no version given and no ZenroRen.exe in " + folder);
                }
                version = FileVersionInfo.GetVersionInfo(exe).FileVersion;
            }
            Version = version;
            folder = Path.GetFullPath(folder);
            using (MemoryStream stream = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
                {
                    foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    {
                        string name = file.Substring(folder.Length).TrimStart('\\', '/').Replace('\\', '/');
                        if (!name.StartsWith("Updater/", StringComparison.OrdinalIgnoreCase))
                        {
                            zip.CreateEntryFromFile(file, name);
                        }
                    }
                    zip.CreateEntryFromFile(updaterPath, "Updater/EvmetorScmAssistant.Updater.exe");
                }
                Zip = stream.ToArray();
            }
        }
    }
}
