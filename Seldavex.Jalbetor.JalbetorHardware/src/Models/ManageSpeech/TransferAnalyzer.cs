/*
 * Plans the upload of a zip archive into the wave file directory for one key. The constructor maps
 * each entry to an upper-case path under WF and orders the entries. It also lists the existing
 * contents of the hidden directory WF\_key when directoryNames reports that directory, then builds
 * the delete, read and write progress parts. CreateExecuter passes these same lists and progress
 * objects to TransferExecuter, so Progress follows the executer's work.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.ProgressTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    internal class TransferAnalyzer
    {
        private readonly string key;
        private readonly IFileHandler fileHandler;

        private readonly string[] directoryNames;

        private readonly List<(ZipArchiveEntry entry, string relativePath)> addedFiles;
        private readonly IScaledProgress deleteProgress;
        private readonly IScaledProgress readProgress;
        private readonly IScaledProgress writeProgress;

        private readonly (string path, bool isFile)[] filesToDelete;
        private readonly string hiddenDirectoryName;

        public TransferAnalyzer(string key, IFileHandler fileHandler, ZipArchive archive, string[] directoryNames)
        {
            this.key = key;
            hiddenDirectoryName = "_" + key;

            this.fileHandler = fileHandler;
            this.directoryNames = directoryNames;

            addedFiles = archive.Entries.Select(entry => (entry, GetEntryPath(entry)))
                .ToList();
            addedFiles.Sort(RootFirstComparison);
            filesToDelete = GetHiddenFilesToDelete();

            // This is the total number of uncompressed entry bytes. Read and write progress both
            // run up to this total, and delete progress is built from it and the delete count.
            var sum = (double) addedFiles.Sum(tuple => tuple.entry.Length);
            deleteProgress = CountScaledProgress.Create(sum, filesToDelete.Length);
            readProgress = new SingleProgress(sum);
            writeProgress = new SingleProgress(sum);

            // Delete and read progress are scaled by 0.25 and write progress is passed unscaled.
            Progress = new MultiProgress(deleteProgress.Scale(0.25), readProgress.Scale(0.25), writeProgress);
        }

        public IScaledProgress Progress { get; }

        public TransferExecuter CreateExecuter()
        {
            return new TransferExecuter(fileHandler, key, addedFiles, filesToDelete, deleteProgress, readProgress, writeProgress);
        }

        private static string GetEntryPath(ZipArchiveEntry entry)
        {
            var name = entry.GetFullName().ToUpperInvariant();
            // The name is upper-cased first, then split on either slash. Any rooted name or '..'
            // segment throws, so 'A/../../X.WAV' is rejected.
            if (Path.IsPathRooted(name) || name.Split('\\', '/').Any(part => part.Trim() == ".."))
            {
                throw new InvalidDataException("Archive entry '" + name + "' lies outside the wave file directory.");
            }

            return Path.Combine(ManagerSpeechHelper.WaveFileDirectory, name);
        }

        /// <summary>
        /// Depth is counted on backslashes and the deepest paths come first. WF\A\B.WAV (depth 3)
        /// sorts before WF\C.WAV (depth 2) because 2.CompareTo(3) is -1. Paths of equal depth sort
        /// ordinally.
        /// </summary>
        private static int RootFirstComparison((ZipArchiveEntry entry, string relativePath) tuple1, (ZipArchiveEntry entry, string relativePath) tuple2)
        {
            var path1 = tuple1.relativePath;
            var path2 = tuple2.relativePath;

            var depth1 = path1.Split('\\').Length;
            var depth2 = path2.Split('\\').Length;

            return depth1 == depth2 ? string.Compare(path1, path2, StringComparison.Ordinal) : depth2.CompareTo(depth1);
        }

        private (string path, bool isFile)[] GetHiddenFilesToDelete()
        {
            // WF\_key is listed recursively only when directoryNames reports the hidden name.
            // Otherwise an empty array gives zero deletions.
            return directoryNames.AnyHasValue(hiddenDirectoryName)
                ? fileHandler.GetFilesAndDirectoriesRecursive(ManagerSpeechHelper.GetMaterialPath(hiddenDirectoryName)).ToArray()
                : new (string path, bool isFile)[0];
        }
    }
}
