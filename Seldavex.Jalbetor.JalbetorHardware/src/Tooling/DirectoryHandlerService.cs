/*
 * Moves the device's working directory through IFileOperations, walking from the root one
 * component at a time and optionally creating missing folders. CurrentDirectory caches the path
 * reached, without a leading separator, so a repeated move to the same string is skipped. Public
 * calls split a path into a parent and a last component, move to the parent, then check or create
 * the last part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;

namespace Seldavex.Jalbetor.JalbetorHardware.Tooling
{
    /// <summary>
    /// Contains interface and tools for working with directory on JALBETOR's drive
    /// </summary>
    internal class DirectoryHandlerService
    {
        private readonly IFileOperations fileOperations;
        internal const string RootPath = "\\";

        public DirectoryHandlerService(IFileOperations fileOperations)
        {
            this.fileOperations = fileOperations;
        }

        public string CurrentDirectory { get; private set; }

        public string ChangeToParentDirectory(String path, Boolean createIfMissing)
        {
            // Only the exact string of a single backslash counts as root; "/" splits to nothing,
            // and this method then returns null.
            if (path == RootPath) {
                ChangeDirectoryNoCreate(RootPath);
                return "";
            }

            // Separators are dropped, so "\a\b" and "a\b" both split to ["a", "b"].
            var paths = Split(path);
            if (createIfMissing) {
                ChangeDirectoryCreate(FindParentFolder(paths));
            }
            else {
                if (!ChangeDirectoryNoCreate(FindParentFolder(paths))) {
                    // Returns null when a parent folder is missing; CurrentDirectory then holds
                    // the part of the path that was reached.
                    return null;
                }
            }
            // Returns the last component, which the caller checks or creates inside the parent.
            return paths.LastOrDefault();
        }

        public string ChangeToParentDirectory(String path)
        {
            string filename = ChangeToParentDirectory(path, false);
            if (!fileOperations.FileOrDirectoryExists(filename))
            {
                return null;
            }

            return filename;
        }

        private Boolean ChangeDirectoryNoCreate(String newPath)
        {
            // The comparison is an exact string match with the cached path, so "a/b" and the same
            // path written with a backslash differ, and the second walks again from the root.
            if (newPath == CurrentDirectory) return true;
            fileOperations.SendChangeDirectory(RootPath);

            string path = "";

            foreach (var s in Split(newPath)) {
                if (!fileOperations.FileOrDirectoryExists(s)) {
                    CurrentDirectory = path;
                    return false;
                }
                fileOperations.SendChangeDirectory(s);
                path = Path.Combine(path, s);
            }

            CurrentDirectory = path;
            return true;
        }

        private void ChangeDirectoryCreate(String newPath)
        {
            if (newPath == CurrentDirectory) return;
            fileOperations.SendChangeDirectory(RootPath);

            foreach (var s in Split(newPath)) {
                if (!fileOperations.FileOrDirectoryExists(s)) {
                    fileOperations.CreateDirectory(s);
                }
                fileOperations.SendChangeDirectory(s);
            }
            // The path is trimmed of a leading backslash so it compares equal with the paths
            // ChangeDirectoryNoCreate builds.
            CurrentDirectory = newPath.TrimStart(RootPath[0]);
        }

        private static string[] Split(string path)
        {
            // Paths are joined with Path.Combine, whose separator is '/' outside Windows.
            return path.Split(new[] {'\\', '/'}, StringSplitOptions.RemoveEmptyEntries);
        }

        private static string FindParentFolder(ICollection<string> paths)
        {
            if (paths.Count > 1)
            {
                // Keeps all but the last component, so ["a","b","c"] gives a and b combined; a
                // single component gives the empty string, meaning the root.
                return Path.Combine(paths.Take(paths.Count - 1).ToArray());
            }
            return "";
        }

        public Boolean ChangeDirectory(String path)
        {
            // Fails unless the parent exists and the last component exists in it; only then is the
            // full path walked.
            if (ChangeToParentDirectory(path) == null) return false;
            ChangeDirectoryNoCreate(path);
            return true;
        }

        public void CreateDirectory(String path)
        {
            var directoryName = ChangeToParentDirectory(path, true);
            if (!fileOperations.FileOrDirectoryExists(directoryName))
            {
                fileOperations.CreateDirectory(directoryName);
            }
        }

        public static IEnumerable<String> ParseDir(IEnumerable<String> dirs, String filter)
        {
            // A null or empty filter returns every entry.
            if (String.IsNullOrEmpty(filter)) return dirs;

            // Regex.Escape turns ? and * into escaped forms, which are replaced by . and .*
            // respectively. So *.WAV becomes ^.*\.WAV$, which matches a.wav because the match
            // ignores case.
            var rex = new Regex("^" + Regex.Escape(filter).Replace("\\?", ".").Replace("\\*", ".*") + "$", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
            return dirs.Where(name => rex.IsMatch(name));
        }
    }
}
