/*
 * Operations on a file system reached through the device. It covers reading and writing file parts
 * at byte offsets, where a write is flagged as first or last part, plus directory, rename, delete,
 * listing and existence calls.
 */
using System.Collections.Generic;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    interface IFileOperations
    {
        int DataInSize { get; }

        int DataOutSize { get; }

        byte[] GetFilePart(string name, int offset);

        void SetFilePart(byte[] array, string name, int offset, bool isFirst, bool isLast);

        void DeleteFileInternal(string name);

        void DeleteDirectoryInternal(string name);

        void RenameDirectoryOrFileInternal(string name, string newName);

        void CreateDirectory(string name);

        void SendChangeDirectory(string path);

        IEnumerable<string> ParseDir(bool returnFiles);

        bool FileOrDirectoryExists(string name);
    }
}
