/*
 * Carries out the device side of a speech-material transfer for one key's folder. Transfer first
 * removes the CD title file, the listed hidden entries and every device file not named in the
 * archive. It then compares each archive entry with its device file and writes only the files that
 * differ. Deletes advance their progress by one per item, while reads and writes advance theirs by
 * bytes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommonTools.ProgressTools;
using ZALNERO.Common.CommonTools.StreamTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    class TransferExecuter
    {
        private readonly IFileHandler fileHandler;
        private readonly List<(ZipArchiveEntry Entry, string FilenameOnDevice)> addedFiles;
        private readonly (string path, bool isFile)[] hiddenFilesToDelete;
        private readonly IScaledProgress deleteProgress;
        private readonly IScaledProgress readProgress;
        private readonly IScaledProgress writeProgress;
        private readonly string directory;

        public TransferExecuter(IFileHandler fileHandler, string key, List<(ZipArchiveEntry, string)> addedFiles, (string path, bool isFile)[] hiddenFilesToDelete, IScaledProgress deleteProgress, IScaledProgress readProgress, IScaledProgress writeProgress)
        {
            this.fileHandler = fileHandler;
            this.addedFiles = addedFiles;
            this.hiddenFilesToDelete = hiddenFilesToDelete;
            // Only deleteProgress falls back to a no-op; readProgress and writeProgress are used
            // directly and must be supplied.
            this.deleteProgress = deleteProgress ?? new DummyProgress();
            this.readProgress = readProgress;
            this.writeProgress = writeProgress;
            directory = ManagerSpeechHelper.GetMaterialPath(key);
        }

        public void Transfer()
        {
            fileHandler.DeleteFile(Path.Combine(directory, ManagerSpeechHelper.CdTitleFilename));
            DeleteHidden();
            DeleteExtraFiles();

            var filesToWrite = new List<(string filename, byte[] data)>();
            var filesIdentical = new List<(string filename, byte[] data)>();
            
            foreach (var (entry, destFilename) in addedFiles)
            {
                var srcData = entry.Open().SafeReadAndClose();
                var destData = fileHandler.GetFile(destFilename);
                // Identical files are not written again. For example, an unchanged 3000-byte file
                // adds 3000 to both read and write progress here, while a changed file adds its
                // size to write progress only after SetFile.
                var isIdentical = srcData.SequenceEqual(destData);
                (isIdentical ? filesIdentical : filesToWrite).Add((destFilename, srcData));

                var progress = srcData.Length;
                // A differing file is replaced when it is written (SetFile deletes it first).
                if (isIdentical) writeProgress.Increment(progress);
                readProgress.Increment(progress);
            }

            // Writes happen only after every comparison has finished, so a read failure leaves the
            // device files as they were.
            foreach (var (filename, data) in filesToWrite)
            {
                fileHandler.SetFile(filename, data);
                writeProgress.Increment(data.Length);
            }
        }

        private void DeleteHidden()
        {
            // Directories are removed with DeleteDirectory alone, so each directory's contents
            // must come before it in the array, in the order GetFilesAndDirectoriesRecursive
            // yields them.
            foreach (var (path, isFile) in hiddenFilesToDelete)
            {
                if (isFile) fileHandler.DeleteFile(path);
                else fileHandler.DeleteDirectory(path);
                deleteProgress.Increment(1);
            }
        }

        private void DeleteExtraFiles()
        {
            // Matching uses exact, case-sensitive string equality of full device paths, so archive
            // paths must be built the same way as those from GetFilesRecursive. Only files are
            // deleted; empty folders stay.
            var archiveFiles = addedFiles.Select(tuple => tuple.FilenameOnDevice).ToArray();
            // ToArray finishes listing the folder before any deletion starts.
            var currentFiles = fileHandler.GetFilesRecursive(directory).ToArray();
            var extraFiles = currentFiles.Except(archiveFiles).ToArray();
            foreach (var filename in extraFiles)
            {
                fileHandler.DeleteFile(filename);
            }
        }
    }
}
