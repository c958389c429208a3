/*
 * Opens a zip archive of speech material, splits it by the first folder of each entry's path and
 * creates one analyzer per folder. The analyzers' progresses are joined into one. Transfer builds
 * every executer before running them one after another. The archive stays open until Dispose,
 * because executers open entries from it.
 */
using System;
using System.IO.Compression;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.ProgressTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    class TransferManager : IDisposable
    {
        private readonly ZipArchive archive;
        private readonly TransferAnalyzer[] analyzers;
        private TransferExecuter[] executers;

        public TransferManager(IFileHandler fileHandler, string filename, string[] directoryNames )
        {
            archive = ZipFile.Open(filename, ZipArchiveMode.Read);
            var keys = archive.Entries.Select(entry => entry.GetFullName().Split('\\', '/').FirstOrDefault()).Distinct().ToArray();
            analyzers = keys.Select(key => new TransferAnalyzer(key, fileHandler, archive, directoryNames)).ToArray();
            // OfType keeps only analyzer progresses that are IScaledProgress, skipping any that
            // are not, or that are null.
            Progress = new MultiProgress(analyzers.Select(analyzer => analyzer.Progress).OfType<IScaledProgress>().ToArray());
        }

        public IScaledProgress Progress { get; }

        public void Transfer()
        {
            executers = analyzers.Select(analyzer => analyzer.CreateExecuter()).ToArray();
            executers.ForEach(executer => executer.Transfer());
        }

        public void Dispose()
        {
            archive.Dispose();
        }
    }
}
