/*
 * Recursive helpers over IFileHandler, which lists only one directory level at a time. They walk a
 * tree through GetFileNames and GetDirectoryNames and build full paths with Path.Combine. The
 * enumerating helpers are lazy iterators, so the device is queried only as results are consumed.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using ZALNERO.Common.CommonTools.TextTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Extentions
{
    public static class FileHandlerExtentions
    {
        public static void DeleteDirectoryRecursive(this IFileHandler fileHandler, string path)
        {
            // A null path is ignored. Files go first and subdirectories next, so each directory is
            // already empty when DeleteDirectory removes it.
            if (path == null) return;
            foreach (var filename in fileHandler.GetFileNames(path))
            {
                fileHandler.DeleteFile(Path.Combine(path, filename));
            }
            foreach (var directory in fileHandler.GetDirectoryNames(path))
            {
                DeleteDirectoryRecursive(fileHandler, Path.Combine(path, directory));
            }
            fileHandler.DeleteDirectory(path);
        }

        public static IEnumerable<string> GetFilesRecursive(this IFileHandler fileHandler, string path)
        {
            foreach (var filename in fileHandler.GetFileNames(path))
            {
                yield return Path.Combine(path, filename);
            }
            foreach (var directory in fileHandler.GetDirectoryNames(path))
            {
                foreach (var filepath in fileHandler.GetFilesRecursive(Path.Combine(path, directory)))
                {
                    yield return filepath;
                }
            }
        }

        /// <summary>
        /// Yields files flagged true and directories flagged false. The starting path comes last,
        /// so deleting items in this order never meets a non-empty directory.
        /// </summary>
        public static IEnumerable<(string, bool)> GetFilesAndDirectoriesRecursive(this IFileHandler fileHandler, string path)
        {
            foreach (var filename in fileHandler.GetFileNames(path))
            {
                yield return (Path.Combine(path, filename), true);
            }
            foreach (var directory in fileHandler.GetDirectoryNames(path))
            {
                var itemPath = Path.Combine(path, directory);
                // The subdirectory comes last of its own items.
                foreach (var item in fileHandler.GetFilesAndDirectoriesRecursive(itemPath))
                {
                    yield return item;
                }
            }
            yield return (path, false);
        }

        public static string[] ReadAllLines(this IFileHandler fileHandler, string filename, Encoding encoding)
        {
            // The whole file is fetched into memory and decoded with the given encoding; ToArray
            // reads every line while the reader is still open.
            using (var reader = new StreamReader(new MemoryStream(fileHandler.GetFile(filename)), encoding))
                return reader.ReadAllLines().ToArray();
        }
    }
}
