/*
 * Maps path-based file and directory calls onto the device's file commands.
 * DirectoryHandlerService moves the device's current directory to the target's parent and returns
 * the final name, and IFileOperations sends commands relative to that directory. Most calls
 * therefore change the device's current directory as a side effect. Files move in packets sized by
 * DataInSize for reads and DataOutSize for writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Tooling;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    internal class FileHandler : IFileHandler
    {
        readonly DirectoryHandlerService directoryHandlerService;
        readonly IFileOperations fileOperations;


        public FileHandler(IFileOperations fileOperations, DirectoryHandlerService directoryHandlerService)
        {
            this.fileOperations = fileOperations;
            this.directoryHandlerService = directoryHandlerService;
        }

        public bool UsesRemoteFileBrowser
        {
            get { return false; }
        }

        /// <summary>
        /// All three listed areas map to the root, which is an empty string, and any other location
        /// gives null.
        /// </summary>
        public string GetFolderPath(DirectoryLocation location)
        {
            switch (location)
            {
                case (DirectoryLocation.FirstHearingArea):
                case (DirectoryLocation.FixtureArea):
                case (DirectoryLocation.LanguageArea):
                    return "";
            }
            return null;
        }

        public string[] GetDirectoryNames(string path)
        {
            // A failed directory change yields an empty list rather than an exception.
            if (!directoryHandlerService.ChangeDirectory(path))
                return new string[0];

            return fileOperations.ParseDir(false).ToArray();
        }

        public string[] GetFileNames(string path)
        {
            return GetFileNames(path, "");
        }

        public string[] GetFileNames(string path, string filter)
        {
            if (!directoryHandlerService.ChangeDirectory(path))
                return new string[0];


            // The filter is applied locally to the names the device returned.
            return DirectoryHandlerService.ParseDir(fileOperations.ParseDir(true), filter).ToArray();
        }

        public byte[] GetFile(string path)
        {
            var filename = directoryHandlerService.ChangeToParentDirectory(path);

            // A null name means the parent directory could not be reached, and an empty array is
            // returned.
            if (filename == null)
                return new byte[0];

            var offset = 0;
            var list = new List<byte[]>();

            // Count starts at the full packet size so the loop runs at least once. Reading stops
            // at the first short packet.
            var count = fileOperations.DataInSize;

            // Example with DataInSize 512 and a 1100-byte file: reads return 512, 512 and 76
            // bytes. A 1024-byte file needs a third read that returns 0 bytes.
            while (count == fileOperations.DataInSize)
            {
                var buffer = fileOperations.GetFilePart(filename, offset);
                count = buffer.Length;
                offset += count;

                list.Add(buffer);
            }


            return list.SelectMany(bytes => bytes).ToArray();
        }

        public void SetFile(string path, byte[] data)
        {
            var filename = directoryHandlerService.ChangeToParentDirectory(path, true);

            // Any existing file is deleted first, so the write always starts a new file.
            if (fileOperations.FileOrDirectoryExists(filename))
                fileOperations.DeleteFileInternal(filename);

            var packets = data.Split(fileOperations.DataOutSize).Select(packet => packet.ToArray()).ToArray();

            var first = packets.FirstOrDefault();
            var last = packets.LastOrDefault();

            var offset = 0;

            foreach (var packet in packets)
            {
                // First and last are found by reference. A single packet is both, so both flags
                // are set on it.
                fileOperations.SetFilePart(packet, filename, offset, packet == first, packet == last);
                offset += packet != null ? packet.Length : 0;
            }
        }

        public void DeleteFile(string path)
        {
            var filename = directoryHandlerService.ChangeToParentDirectory(path);

            if (filename != null)
                fileOperations.DeleteFileInternal(filename);
        }

        public void CreateDirectory(string path)
        {
            directoryHandlerService.CreateDirectory(path);
        }

        public void DeleteDirectory(string path)
        {
            var filename = directoryHandlerService.ChangeToParentDirectory(path);

            if (filename != null)
                fileOperations.DeleteDirectoryInternal(filename);
        }

        public void RenameDirectoryOrFile(string path, string newName)
        {
            var filename = directoryHandlerService.ChangeToParentDirectory(path);

            if (filename != null)
                fileOperations.RenameDirectoryOrFileInternal(filename, newName);
        }


        public void Run(string exePath, bool exitMain)
        {
            throw new NotSupportedException();
        }
    }
}
