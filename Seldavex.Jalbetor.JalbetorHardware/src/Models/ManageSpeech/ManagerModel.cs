/*
 * Manages the speech materials kept as directories under the device's wave-file directory. It
 * lists them, hides or shows them by renaming, uploads new ones from files and checks a zip
 * archive against the device. On each connection it fetches a file handler from the hardware and
 * rereads the list, and a disconnection clears the list. Add and Verify set IsBusy while they run
 * and report a Progress from 0 to 1, doing the heavy work on a thread-pool task. Hide, Show and
 * Add reread the list afterwards, so Materials shows the renamed or added directories.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using Seldavex.Common.HardwareTools.Auxillary;
using Seldavex.Common.HardwareTools.Extentions;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.CeTools;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.General;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.CommonTools.ProgressTools;
using ZALNERO.Common.CommonTools.StreamTools;
using ZALNERO.Common.CommonTools.TextTools;
using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication.Tools;

namespace Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech
{
    public class ManagerModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Share of progress shown before any data work. Verify starts at this value, and
        /// TransferAll reserves this share of the combined transfer total twice: one slot before
        /// the transfers and one after them.
        /// </summary>
        private const double StartedProgress = 0.01;
        /// <summary>
        /// Share of progress that Verify spreads over the archive entries by byte length. Together
        /// with StartedProgress the loop ends at 0.99, and the finally block supplies the last step
        /// to 1.
        /// </summary>
        private const double RangeProgress = 0.98;

        private readonly IHardwareModel hardwareModel;
        private bool isBusy;
        private IFileHandler fileHandler;
        private double progress;
        /// <summary>
        /// Starts as an empty array, so Materials is not null before the first connection. A
        /// disconnection resets it to an empty array again.
        /// </summary>
        private Material[] materials = new Material[0];
        /// <summary>
        /// Milliseconds that Add waits after rereading the materials, before it clears IsBusy. The
        /// public constructor passes 500.
        /// </summary>
        private readonly int finalDelay;

        public ManagerModel(IHardwareModel hardwareModel) : this(hardwareModel, 500)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        /// <summary>
        /// Registers one handler for IsConnected turning true, which fetches the file handler and
        /// reads the list. A second handler, for IsConnected turning false, empties Materials.
        /// </summary>
        internal ManagerModel(IHardwareModel hardwareModel, int finalDelay)
        {
            this.hardwareModel = hardwareModel;
            this.finalDelay = finalDelay;
            hardwareModel.SubscribeInvoked(() => hardwareModel.IsConnected, true, async () => await OnConnected());
            hardwareModel.SubscribeInvoked(() => hardwareModel.IsConnected, false, () => { Materials = new Material[0]; });
        }

        public bool IsBusy
        {
            get => isBusy;
            private set
            {
                if (value == isBusy)
                    return;
                isBusy = value;
                OnPropertyChanged();
            }
        }

        public Material[] Materials
        {
            get => materials;
            set
            {
                // Arrays compare by reference here, so any newly built array raises
                // PropertyChanged even when its content is the same.
                if (Equals(value, materials))
                    return;
                materials = value;
                OnPropertyChanged();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Renames each material directory to its name with a leading underscore, which
        /// GetSpeechNames treats as hidden, then rereads the list. It uses fileHandler without a
        /// null check, so it expects a connection to have set it.
        /// </summary>
        public async Task Hide(IEnumerable<Material> values)
        {
            values.Select(material => material.Item1).ForEach(name => fileHandler.RenameDirectoryOrFile(ManagerSpeechHelper.GetMaterialPath(name), "_" + name));
            await ReadMaterials();
        }

        /// <summary>
        /// Reverses Hide: it strips the leading underscores from each name, renames the hidden path
        /// back to the plain name and rereads the list.
        /// </summary>
        public async Task Show(Material[] values)
        {
            values.Select(material => material.Item1.TrimStart('_')).ForEach(name => fileHandler.RenameDirectoryOrFile(ManagerSpeechHelper.GetHiddenMaterialPath(name), name));
            await ReadMaterials();
        }

        /// <summary>
        /// Reads the CD title file of one material directory as UTF-16 text. The lines are copied
        /// into an array before the reader is disposed, because a lazy sequence would only be read
        /// after the stream had been closed.
        /// </summary>
        private IEnumerable<string> GetCdTitleLines(string directoryName)
        {
            byte[] bytes = fileHandler.GetFile(Path.Combine(ManagerSpeechHelper.WaveFileDirectory, directoryName, ManagerSpeechHelper.CdTitleFilename));
            using (StreamReader sr = new StreamReader(new MemoryStream(bytes), Encoding.Unicode))
            {
                return sr.ReadAllLines().ToArray();
            }
        }

        /// <summary>
        /// Lazily yields one Material per directory under the wave-file directory, and nothing
        /// while no file handler is set. The title is the first line of the CD title file. If the
        /// file has no lines or that line is empty, the directory name without underscores plus "
        /// [Corrupt]" is used instead. A leading underscore marks the material hidden and appends "
        /// (Hidden)", so "_A1" with an empty title file gives "A1 [Corrupt] (Hidden)".
        /// </summary>
        private IEnumerable<Material> GetSpeechNames()
        {
            if (fileHandler == null)
                yield break;
            string[] directoryNames = fileHandler.GetDirectoryNames(ManagerSpeechHelper.WaveFileDirectory);
            foreach (string dirName in directoryNames)
            {
                string title = GetCdTitleLines(dirName).FirstOrDefault();
                if (string.IsNullOrEmpty(title))
                    title = dirName.TrimStart('_') + " [Corrupt]";
                bool isHidden = dirName.StartsWith("_");
                if (isHidden)
                    title += " (Hidden)";
                yield return new Material(dirName, title, isHidden);
            }
        }

        /// <summary>
        /// Uploads the given files as new materials, and does nothing without a file handler.
        /// Otherwise it sets IsBusy and passes the sorted current directory names to every
        /// TransferManager. It runs the transfers on a thread-pool task with device logging
        /// disabled, then rereads the list and waits finalDelay. IsBusy is cleared in the finally
        /// block even if a transfer throws.
        /// </summary>
        public async Task Add(string[] filenames)
        {
            if (fileHandler == null)
                return;
            IsBusy = true;
            try
            {
                Progress = 0;
                string[] directoryNames = fileHandler.GetDirectoryNames(ManagerSpeechHelper.WaveFileDirectory).SortToArray();
                Progress = 0;
                using (DisableRestoreLoggingWrapper.Create(hardwareModel.Hardware.GetInterface<ILoggerManager>()))
                {
                    await Task.Run(
                        () =>
                        {
                            TransferAll(filenames, directoryNames);
                        });
                    await ReadMaterials();
                    await Task.Delay(finalDelay);
                }
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Creates one TransferManager per file and disposes the ones that are IDisposable when
        /// done. Progress comes from a MultiProgress over all the transfers plus two SingleProgress
        /// slots, each 1% of the combined transfer total. One slot is incremented before the
        /// transfers, which run one after another, and one after them. Transfer totals of 400 and
        /// 600 give two slots of 10 each.
        /// </summary>
        private void TransferAll(string[] filenames, string[] directoryNames)
        {
            TransferManager[] transferManagers = filenames.Select(filename => new TransferManager(fileHandler, filename, directoryNames)).ToArray();
            using (new MultiDisposables(transferManagers.OfType<IDisposable>()))
            {
                IScaledProgress[] scaledProgresses = transferManagers.Select(transferManager => transferManager.Progress).ToArray();
                double total = scaledProgresses.Sum(scaledProgress => scaledProgress.Total);
                double reservedProgress = total * StartedProgress;
                MultiProgress multiProgress = new MultiProgress(scaledProgresses.Prepend<IScaledProgress>(new SingleProgress(reservedProgress)).Append<IScaledProgress>(new SingleProgress(reservedProgress)));
                multiProgress.NormalizedProgressChanged += value => { Progress = value; };
                multiProgress.Increment(reservedProgress);
                transferManagers.ForEach(transferManager => transferManager.Transfer());
                multiProgress.Increment(reservedProgress);
            }
        }
        /// <summary>
        /// Compares each entry of the zip file with the file of the same path under the device's
        /// wave-file directory. It returns null if all of them match, or a message for the first
        /// difference in length or bytes. While no file handler is set it returns a message at
        /// once. The comparison runs on a thread-pool task with device logging disabled.
        /// </summary>
        public async Task<string> Verify(string fileName)
        {
            if (fileHandler == null)
            {
                return "No file selected";
            }

            IsBusy = true;
            Task<string> verification = Task.Run(
                () =>
                {
                    Progress = 0;
                    return hardwareModel.Hardware.DisableRestoreLogging(() =>
                    {
                        double total = 0;
                        // The tracer's message reads total, which is filled in only once the
                        // archive has been opened.
                        using (new TimingTracer(time => $"Time: {time / 1000} s, bandwidth: {total / 1024 / (time / 1000d):0} KB/s"))
                            using (ZipArchive archive = ZipFile.Open(fileName, ZipArchiveMode.Read))
                            {
                                total = archive.Entries.Sum(entry => entry.Length);
                                Progress = StartedProgress;
                                foreach (ZipArchiveEntry entry in archive.Entries)
                                {
                                    // Progress advances by each entry's byte share before that
                                    // entry is compared. Entries of 300 and 700 bytes move it from
                                    // 0.01 to 0.304 and then to 0.99.
                                    Progress += entry.Length / total * RangeProgress;
                                    byte[] pcArray = entry.Open().SafeReadAndClose();
                                    string name = entry.GetFullName();
                                    byte[] deviceArray = fileHandler.GetFile($@"{ManagerSpeechHelper.WaveFileDirectory}\{name}");
                                    int deviceLength = deviceArray.Length;
                                    int pcLength = pcArray.Length;
                                    // Lengths are checked before the byte loop, so the loop can
                                    // index both arrays up to deviceLength.
                                    if (deviceLength > pcLength) return $"Too much data on device: {deviceLength} bytes on device, {pcLength} bytes on PC ({name})";
                                    if (deviceLength < pcLength) return $"Too little data on device: {deviceLength} bytes on device, {pcLength} bytes on PC ({name})";
                                    for (int i = 0; i < deviceLength; i++)
                                    {
                                        byte deviceByte = deviceArray[i];
                                        byte pcByte = pcArray[i];
                                        if (deviceByte != pcByte) return $"Data different at index {i}, device: {deviceByte}, pc: {pcByte}, ({name})";
                                    }
                                }

                                return null;
                            }
                    });
                });

            try
            {
                return await verification;
            }
            finally
            {
                // Progress is set to 1 whether verification passed, stopped early at a mismatch or
                // failed.
                Progress = 1;
                IsBusy = false;
            }
        }

        public double Progress
        {
            get => progress;
            set
            {
                if (value.Equals(progress))
                    return;
                progress = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The list is built on a thread-pool task, sorted by Item2, and assigned to Materials
        /// after the await.
        /// </summary>
        private async Task ReadMaterials()
        {
            Materials = await GetMaterials();
        }

        private async Task<Material[]> GetMaterials()
        {
            return await Task.Run(() => GetSpeechNames().OrderBy(material => material.Item2).ToArray());
        }


        /// <summary>
        /// Runs on each connection. It takes the hardware's file handler and reads the list only
        /// when that handler is not null.
        /// </summary>
        private async Task OnConnected()
        {
            fileHandler = hardwareModel.Hardware.GetInterface<IFileHandler>();
            if (fileHandler != null)
                await ReadMaterials();
        }
    }
}
