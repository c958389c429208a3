/*
 * Drives the simulated AD528 and Pilot units through the library's interfaces and checks each
 * result against the simulated unit itself. Connect gives the connected hardware, and Unit gives
 * the simulated unit, whose files and state are read directly. The tests cover the file handler
 * from end to end: listing, reading, writing, renaming, deleting, recursive listing, and how
 * missing paths and refusals come back. Print logos are converted and stored, ManagerModel manages
 * speech materials from zip archives, and Pilot data blocks are written and read in chunks with
 * percentage progress.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Seldavex.Common.HardwareTools.Handlers;
using Seldavex.Jalbetor.JalbetorHardware.Extentions;
using Seldavex.Jalbetor.JalbetorHardware.Models;
using Seldavex.Jalbetor.JalbetorHardware.Models.ManageSpeech;
using Xunit;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.UsbCommunication;

namespace JalbetorHardware.Tests
{
    // The unit's storage: its file system (AD528), print logo and speech materials, and data blocks (Pilot).
    public class DeviceFilesTests : UnitTests
    {
        [Fact]
        public void FileHandler_ListsReadsWritesRenamesAndDeletesFilesAndFolders()
        {
            // The simulated unit is read directly, apart from the handler, so each check sees what
            // really reached the unit's storage.
            var unit = Unit(JalbetorDevice.AD528);
            var files = Connect(JalbetorDevice.AD528).GetInterface<IFileHandler>();
            // The root is written as a single backslash. The order of names from the unit is not
            // relied on, so each list is sorted before it is compared.
            Assert.Equal(new[] { "CLIENTS", "WF" }, files.GetDirectoryNames("\\").OrderBy(name => name));
            Assert.Equal(new[] { "001.WAV", "002.WAV", "CDTITLE.TXT" }, files.GetFileNames(@"WF\NUMBERS").OrderBy(name => name));
            // The lower-case pattern "*.wav" matches the upper-case names, so the filter ignores
            // case, and it leaves out CDTITLE.TXT.
            Assert.Equal(new[] { "001.WAV", "002.WAV" }, files.GetFileNames(@"WF\NUMBERS", "*.wav").OrderBy(name => name));
            Assert.Equal(unit.ReadFile(@"WF\NUMBERS\001.WAV"), files.GetFile(@"WF\NUMBERS\001.WAV"));

            // 150 bytes go in three parts.
            var data = Enumerable.Range(0, 150).Select(i => (byte)i).ToArray();
            // A single CreateDirectory call makes both test and sub, which the SetFile below
            // needs, and test is later listed as a folder in its own right.
            files.CreateDirectory(@"test\sub");
            files.SetFile(@"test\sub\a.bin", data);
            // The unit keeps names in upper case. Reading the raw file by its upper-case path
            // shows that all 150 bytes arrived in order after the split transfer.
            Assert.Equal(data, unit.ReadFile(@"TEST\SUB\A.BIN"));
            Assert.Equal(data, files.GetFile(@"test\sub\a.bin"));
            // RenameDirectoryOrFile takes the full old path but only the new name, so the file
            // stays in its folder.
            files.RenameDirectoryOrFile(@"test\sub\a.bin", "b.bin");
            // The folder is renamed after its file, which shows that the renamed file moves with
            // it.
            files.RenameDirectoryOrFile(@"test\sub", "other");
            Assert.Equal(new[] { "B.BIN" }, files.GetFileNames(@"test\other"));
            Assert.Equal(data, files.GetFile(@"test\other\b.bin"));
            files.DeleteFile(@"test\other\b.bin");
            files.DeleteDirectory(@"test\other");
            // Only other is removed. The test folder stays, now empty, and the raw read gives null
            // for a file that no longer exists.
            Assert.Empty(files.GetDirectoryNames("test"));
            Assert.Null(unit.ReadFile(@"TEST\OTHER\B.BIN"));
        }

        [Fact]
        public void FileHandler_AMissingFileOrFolderGivesNothing_TheUnitsRefusalsAreIOExceptions()
        {
            var files = Connect(JalbetorDevice.AD528).GetInterface<IFileHandler>();
            // A missing file, or a file in a missing folder, gives an empty array rather than an
            // exception.
            Assert.Empty(files.GetFile(@"WF\NUMBERS\NONE.WAV"));
            Assert.Empty(files.GetFile(@"NONE\001.WAV"));
            Assert.Empty(files.GetFileNames("NONE"));
            // Deleting a file that does not exist is allowed to pass without an error.
            files.DeleteFile(@"WF\NONE.WAV");

            // A refusal from the unit comes back as an IOException whose message holds the unit's
            // reason.
            Assert.Equal("File 002.WAV already exists",
                Assert.Throws<IOException>(() => files.RenameDirectoryOrFile(@"WF\NUMBERS\001.WAV", "002.WAV")).Message);
            // DeleteDirectory takes only empty folders. DeleteDirectoryRecursive clears the
            // contents first, which leaves _SPONDEE as the only folder under WF.
            Assert.Equal("Error occured: NotEmpty", Assert.Throws<IOException>(() => files.DeleteDirectory(@"WF\NUMBERS")).Message);
            files.DeleteDirectoryRecursive(@"WF\NUMBERS");
            Assert.Equal(new[] { "_SPONDEE" }, files.GetDirectoryNames("WF"));
        }

        [Fact]
        public void TransferPrintLogo_StoresTheImageAsTheUnits576x96MonochromeBmp()
        {
            var unit = Unit(JalbetorDevice.AD528);
            var transfer = Connect(JalbetorDevice.AD528).GetInterface<IImageFilesTransfer>();
            // The 48x8 image has its left 24 columns black. It is saved as PNG, so the transfer
            // must decode and convert it rather than copy bytes.
            using (var image = new Bitmap(48, 8))
            using (var stream = new MemoryStream())
            {
                using (var graphics = Graphics.FromImage(image))
                {
                    graphics.Clear(Color.White);
                    graphics.FillRectangle(Brushes.Black, 0, 0, 24, 8);
                }
                image.Save(stream, ImageFormat.Png);
                // The stream is rewound after the save. Otherwise TransferPrintLogo would start
                // reading at its end.
                stream.Position = 0;
                transfer.TransferPrintLogo(stream);
            }

            // The converted logo is stored at the root as LOGO.BMP.
            var logo = unit.ReadFile("LOGO.BMP");
            // The file is the bitmap, as long as its header says.
            Assert.Equal(logo.Length, BitConverter.ToInt32(logo, 2));
            using (var bitmap = new Bitmap(new MemoryStream(logo)))
            {
                // With a factor of 12, the 48x8 source becomes 576x96, and its 24 black columns
                // become columns 0 to 287.
                Assert.Equal(new Size(576, 96), bitmap.Size);
                Assert.Equal(PixelFormat.Format1bppIndexed, bitmap.PixelFormat);
                // Scaled 12 times from the top left: black up to x = 288.
                Assert.Equal(Color.Black.ToArgb(), bitmap.GetPixel(280, 90).ToArgb());
                // Column 296 lies past 287, the last black column, so it must be white. Colors are
                // compared as ARGB values, so palette entries match the named colors.
                Assert.Equal(Color.White.ToArgb(), bitmap.GetPixel(296, 5).ToArgb());
            }
        }

        [Fact]
        public async Task ManagerModel_ListsHidesAndShowsTheMaterials_AddsFromAZipWritingOnlyWhatChanged_AndVerifies()
        {
            // The zip's 001.WAV is the unit's own copy. It is therefore unchanged and should not
            // be written again.
            var unit = Unit(JalbetorDevice.AD528);
            // A new version of a material on the unit, and a new one.
            var numbers = Zip(new Dictionary<string, byte[]>
            {
                ["NUMBERS/CDTITLE.TXT"] = Encoding.Unicode.GetBytes("Numbers, male voice"),
                ["NUMBERS/001.WAV"] = unit.ReadFile(@"WF\NUMBERS\001.WAV"),
                ["NUMBERS/002.WAV"] = new byte[] { 1, 2, 3 },
                ["NUMBERS/003.WAV"] = new byte[] { 4, 5 }
            });
            var words = Zip(new Dictionary<string, byte[]> { ["WORDS/CDTITLE.TXT"] = Encoding.Unicode.GetBytes("Words"), ["WORDS/001.WAV"] = new byte[] { 6 } });
            // ManagerModel reads the materials once the model has connected in the background,
            // hence the wait for two entries.
            var model = new JalbetorHardwareModel(new ProductIdList(new[] { JalbetorDevice.AD528 }));
            try
            {
                var manager = new ManagerModel(model);
                WaitUntil(() => manager.Materials.Length == 2);
                // Item2 is the shown title. A hidden material carries the "(Hidden)" suffix.
                Assert.Equal(new[] { "Numbers, male voice", "Spondee words (Hidden)" }, manager.Materials.Select(material => material.Item2));
                // Hiding NUMBERS leaves every material hidden, since SPONDEE starts out hidden.
                await manager.Hide(manager.Materials.Where(material => material.Item1 == "NUMBERS"));
                Assert.All(manager.Materials, material => Assert.True(material.IsHidden));
                await manager.Show(manager.Materials);
                // Item1 is the material's folder name under WF.
                Assert.Equal(new[] { "NUMBERS", "SPONDEE" }, manager.Materials.Select(material => material.Item1));

                // Zip entries under NUMBERS/ and WORDS/ land in WF\NUMBERS and WF\WORDS. 001.WAV
                // matches the unit byte for byte, so it is the one file left out of WrittenFiles.
                await manager.Add(new[] { numbers, words });
                Assert.Equal(new[] { @"WF\NUMBERS\002.WAV", @"WF\NUMBERS\003.WAV", @"WF\NUMBERS\CDTITLE.TXT", @"WF\WORDS\001.WAV", @"WF\WORDS\CDTITLE.TXT" },
                    unit.WrittenFiles.OrderBy(file => file));
                // SPONDEE has lost its suffix since the Show above, and the new WORDS material
                // shows the title from its CDTITLE.TXT.
                Assert.Equal(new[] { "Numbers, male voice", "Spondee words", "Words" }, manager.Materials.Select(material => material.Item2));

                // Verify gives null when the unit matches the archive. Once 003.WAV holds 4, 7
                // against the archive's 4, 5, it reports the first difference, at index 1.
                Assert.Null(await manager.Verify(numbers));
                unit.WriteFile(@"WF\NUMBERS\003.WAV", new byte[] { 4, 7 });
                Assert.StartsWith("Data different at index 1, device: 7, pc: 5", await manager.Verify(numbers));
            }
            finally
            {
                // Disconnecting the model and deleting the temporary zips happen in finally, so
                // they also run when an assertion fails.
                model.Disconnect();
                File.Delete(numbers);
                File.Delete(words);
            }
        }

        [Fact]
        public async Task ManagerModel_AnArchiveThatCannotBeRead_FailsTheAddAndTheVerify_AndEndsTheBusyState()
        {
            // The zip path is unique and never created, so reading it must fail.
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".zip");
            var model = new JalbetorHardwareModel(new ProductIdList(new[] { JalbetorDevice.AD528 }));
            try
            {
                var manager = new ManagerModel(model);
                WaitUntil(() => manager.Materials.Length == 2);
                // ThrowsAnyAsync also accepts IOException subtypes. IsBusy is checked after each
                // failure to show that the busy state ends on the error path too.
                await Assert.ThrowsAnyAsync<IOException>(() => manager.Add(new[] { missing }));
                Assert.False(manager.IsBusy);
                await Assert.ThrowsAnyAsync<IOException>(() => manager.Verify(missing));
                Assert.False(manager.IsBusy);
                // Progress ends at 1 even though the operations failed.
                Assert.Equal(1, manager.Progress);
            }
            finally
            {
                model.Disconnect();
            }
        }

        [Fact]
        public void FileHandler_FilesAndDirectoriesRecursive_GivesEachItemOnce_ChildrenBeforeTheirFolder()
        {
            var files = Connect(JalbetorDevice.AD528).GetInterface<IFileHandler>();
            files.CreateDirectory(@"test\sub");
            files.SetFile(@"test\a.bin", new byte[] { 1 });
            files.SetFile(@"test\sub\b.bin", new byte[] { 2 });
            // Item2 is true for a file. Paths are normalised to backslashes and upper case before
            // they are compared.
            var items = files.GetFilesAndDirectoriesRecursive("test").Select(item => (item.Item1.Replace('/', '\\').ToUpper(), item.Item2)).ToArray();
            // Files and subfolders come before the folder that holds them, so deleting in the
            // given order only ever removes empty folders with the non-recursive DeleteDirectory.
            Assert.Equal(new[] { (@"TEST\A.BIN", true), (@"TEST\SUB\B.BIN", true), (@"TEST\SUB", false), ("TEST", false) }, items);
            foreach (var (path, isFile) in items)
            {
                if (isFile) files.DeleteFile(path);
                else files.DeleteDirectory(path);
            }
            Assert.DoesNotContain("TEST", files.GetDirectoryNames("\\"));
        }

        /// <summary>
        /// Zip writes each key as an archive entry, with "/" marking folders, into a new temporary
        /// file and returns its path. The caller deletes the file.
        /// </summary>
        private static string Zip(Dictionary<string, byte[]> entries)
        {
            var zip = Path.GetTempFileName();
            // Disposing the archive writes its central directory and closes the file. This must be
            // done before the path is returned, or the zip cannot be read.
            using (var archive = new ZipArchive(File.Create(zip), ZipArchiveMode.Create))
                foreach (var entry in entries)
                    using (var stream = archive.CreateEntry(entry.Key).Open())
                        stream.Write(entry.Value, 0, entry.Value.Length);
            return zip;
        }

        [Fact]
        public void DataBlocks_SetThenGetOfASlot_GiveItsBytes_WithProgress()
        {
            var blocks = Connect(JalbetorDevice.Pilot).GetInterface<IDataBlocks>();
            // Two chunks to write, 19 to read, the last ones short.
            var data = new byte[0x48123];
            // The fixed seed makes the data the same on every run.
            new Random(5).NextBytes(data);
            var written = new List<int>();
            var read = new List<int>();
            // The callbacks receive percentages. Writing reports once per chunk, ending at 100.
            blocks.SetBlock(2, data, written.Add);
            Assert.Equal(data, blocks.GetBlock(2, data.Length, read.Add));
            Assert.Equal(new[] { 88, 100 }, written);
            Assert.Equal(19, read.Count);
            // The read percentages never go down, and the last one is 100.
            Assert.Equal(read.OrderBy(percent => percent), read);
            Assert.Equal(100, read.Last());

            // The unit refuses a slot it holds nothing in.
            Assert.Empty(blocks.GetBlock(3, 16));
        }
    }
}
