// Part of the simulated Jalbetor units (see JalbetorDevice.cs): the file system of the products that have one
// (AD528), in memory: folders and files under upper-case 8.3 names, one current folder, and the file commands.
// Names come NUL-padded to 13 bytes; an error command replies a 16-bit file system error (0 none). The starting
// files are the data file's "File.<path>=" keys: a .TXT file's value is its text (stored as UTF-16), any other
// file's value its bytes in hex.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZALNERO.Common.StandardCommunication;

namespace ZALNERO.Common.UsbCommunication
{
    public partial class JalbetorDevice
    {
        private const ushort ChangeDirName = 1042, MakeDirName = 1043, RemoveDirName = 1044, DeleteFileName = 1045,
            RenameFileOrDirName = 1046, DirOrFileExist = 1048, Dir = 0x4010, ReadFileName = 0x4011, WriteFileName = 0x8011;
        private const ushort NoError = 0, NotFound = 5, Duplicated = 6, NotEmpty = 14;
        private const byte FirstPart = 1, LastPart = 4;
        private const int NameLength = 13;

        // Paths from the root (""), '\' between names.
        private readonly HashSet<string> folders = new HashSet<string> { "" };
        private readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        private string currentFolder = "";

        /// <summary>The files the PC wrote, in order of their last part.</summary>
        public List<string> WrittenFiles { get; } = new List<string>();

        [Load]
        private void LoadFiles()
        {
            foreach (var key in values.Keys.Where(key => key.StartsWith("File.")))
                WriteFile(key.Substring(5), key.EndsWith(".TXT") ? Encoding.Unicode.GetBytes(Value(key)) : Hex(key));
        }

        [Start]
        private void StartFiles() => currentFolder = "";

        /// <summary>The file at the path, or null when there is none.</summary>
        public byte[] ReadFile(string path) => files.TryGetValue(path.ToUpperInvariant(), out var data) ? data : null;

        /// <summary>Stores a file as the unit itself does (making its folders).</summary>
        public void WriteFile(string path, byte[] data)
        {
            path = path.ToUpperInvariant();
            for (var folder = Parent(path); folders.Add(folder); folder = Parent(folder))
            {
            }
            files[path] = data;
        }

        /// <summary>"\" is the root, ".." the parent folder.</summary>
        [Command(ChangeDirName, AD528)]
        private void OnChangeDirName(ref Parameters parameters, byte[] data)
        {
            var name = ReadName(ref parameters);
            var folder = name == "\\" ? "" : name == ".." ? Parent(currentFolder) : PathOf(name);
            if (folders.Contains(folder))
                currentFolder = folder;
            Reply(ref parameters, folders.Contains(folder) ? NoError : NotFound);
        }

        [Command(DirOrFileExist, AD528)]
        private void OnDirOrFileExist(ref Parameters parameters, byte[] data)
        {
            var path = PathOf(ReadName(ref parameters));
            parameters.Clear();
            parameters.Write(folders.Contains(path) || files.ContainsKey(path) ? (byte)1 : (byte)0);
        }

        [Command(MakeDirName, AD528)]
        private void OnMakeDirName(ref Parameters parameters, byte[] data)
        {
            var path = PathOf(ReadName(ref parameters));
            var error = folders.Contains(path) || files.ContainsKey(path) ? Duplicated : NoError;
            if (error == NoError)
                folders.Add(path);
            Reply(ref parameters, error);
        }

        [Command(RemoveDirName, AD528)]
        private void OnRemoveDirName(ref Parameters parameters, byte[] data)
        {
            var path = PathOf(ReadName(ref parameters));
            var error = !folders.Contains(path) ? NotFound : Entries(path).Any() ? NotEmpty : NoError;
            if (error == NoError)
                folders.Remove(path);
            Reply(ref parameters, error);
        }

        [Command(DeleteFileName, AD528)]
        private void OnDeleteFileName(ref Parameters parameters, byte[] data)
        {
            Reply(ref parameters, files.Remove(PathOf(ReadName(ref parameters))) ? NoError : NotFound);
        }

        /// <summary>Renames a file or a folder (with all it holds) in the current folder.</summary>
        [Command(RenameFileOrDirName, AD528)]
        private void OnRenameFileOrDirName(ref Parameters parameters, byte[] data)
        {
            var path = PathOf(ReadName(ref parameters));
            var newPath = PathOf(ReadName(ref parameters, 1));
            var error = !folders.Contains(path) && !files.ContainsKey(path) ? NotFound
                : folders.Contains(newPath) || files.ContainsKey(newPath) ? Duplicated : NoError;
            if (error == NoError)
            {
                string Moved(string item) => newPath + item.Substring(path.Length);
                foreach (var folder in folders.Where(folder => folder == path || folder.StartsWith(path + "\\")).ToList())
                {
                    folders.Remove(folder);
                    folders.Add(Moved(folder));
                }
                foreach (var file in files.Keys.Where(file => file == path || file.StartsWith(path + "\\")).ToList())
                {
                    files[Moved(file)] = files[file];
                    files.Remove(file);
                }
            }
            Reply(ref parameters, error);
        }

        /// <summary>The current folder as ASCII lines: date, name (padded), size or &lt;DIR&gt;, tab-separated;
        /// below the root "." and ".." come first.</summary>
        [Command(Dir, AD528)]
        private byte[] OnDir(ref Parameters parameters)
        {
            parameters.Clear();
            var date = Clock.ToString("yyyy-MM-dd HH:mm");
            var lines = (currentFolder == "" ? new string[0] : new[] { ".", ".." }).Select(name => (name, "<DIR>"))
                .Concat(Entries(currentFolder).Select(path => (Name(path), files.TryGetValue(path, out var file) ? file.Length.ToString() : "<DIR>")))
                .Select(entry => $"{date}\t{entry.Item1.PadRight(12)}\t{entry.Item2}\r\n");
            return Encoding.ASCII.GetBytes(string.Concat(lines));
        }

        /// <summary>Up to the length asked for (Int32, after a byte) from the offset (Int32); none from a missing
        /// file.</summary>
        [Command(ReadFileName, AD528)]
        private byte[] OnReadFileName(ref Parameters parameters)
        {
            var path = PathOf(ReadName(ref parameters));
            parameters.ReadByte();
            var length = parameters.ReadInt32();
            var offset = parameters.ReadInt32();
            parameters.Clear();
            return files.TryGetValue(path, out var file) ? file.Skip(offset).Take(length).ToArray() : new byte[0];
        }

        /// <summary>A part of a file (its flags: 1 first, 4 last; then its length and offset, Int32); the first
        /// part starts the file anew.</summary>
        [Command(WriteFileName, AD528)]
        private void OnWriteFileName(ref Parameters parameters, byte[] data)
        {
            var path = PathOf(ReadName(ref parameters));
            var flags = parameters.ReadByte();
            var length = parameters.ReadInt32();
            var offset = parameters.ReadInt32();
            if (folders.Contains(path))
            {
                Reply(ref parameters, Duplicated);
                return;
            }
            var file = (flags & FirstPart) != 0 || !files.ContainsKey(path) ? new byte[0] : files[path];
            if (file.Length < offset + length)
                Array.Resize(ref file, offset + length);
            Array.Copy(data, 0, file, offset, length);
            files[path] = file;
            if ((flags & LastPart) != 0)
                WrittenFiles.Add(path);
            Reply(ref parameters, NoError);
        }

        private IEnumerable<string> Entries(string folder) =>
            folders.Where(path => path != "" && Parent(path) == folder).Concat(files.Keys.Where(path => Parent(path) == folder));

        private string PathOf(string name) => currentFolder == "" ? name : currentFolder + "\\" + name;

        private static string Parent(string path) => path.Contains('\\') ? path.Substring(0, path.LastIndexOf('\\')) : "";

        private static string Name(string path) => path.Substring(path.LastIndexOf('\\') + 1);

        /// <summary>The index-th name of the command (the names come first).</summary>
        private static string ReadName(ref Parameters parameters, int index = 0)
        {
            parameters.Skip(NameLength);
            return Encoding.ASCII.GetString(parameters.Parameters8, index * NameLength, NameLength).TrimEnd('\0');
        }

        private static void Reply(ref Parameters parameters, ushort error)
        {
            parameters.Clear();
            parameters.Write(error);
        }
    }
}
