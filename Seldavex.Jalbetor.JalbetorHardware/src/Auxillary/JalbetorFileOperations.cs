/*
 * Carries out device file-system operations as commands over CommunicationHelper. File names are
 * sent as fixed-form upper-case byte arrays, and every reply status passes through CheckErrorCode,
 * which turns failures into exceptions. On each connection, packet sizes are refreshed from the
 * link and the current directory is reset to the root. Slow writes, deletes and renames run under
 * SendWithLongTimeout with longer limits.
 */
using System;
using System.IO;
using System.Linq;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.TextTools;
using ZALNERO.Common.CommunicationTools;
using Seldavex.Jalbetor.JalbetorHardware.Communication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    class JalbetorFileOperations : IFileOperations
    {
        readonly CommunicationHelper communicationHelper;

        public JalbetorFileOperations(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
            communicationHelper.ConnectionEstablished += () =>
            {
                // Packet sizes are only valid after a connection and stay zero before the first
                // one.
                DataInSize = this.communicationHelper.Communication.DataInSize;
                DataOutSize = this.communicationHelper.Communication.DataOutSize;
                SendChangeDirectory("\\");
            };
        }

        #region IFileOperations Members

        public int DataInSize { get; private set; }

        public int DataOutSize { get; private set; }

        public byte[] GetFilePart(string name, int offset)
        {
            return communicationHelper.SendCommandGetData(Command.ReadFileName, GetFilenameBytes(name), (byte) 0, DataInSize, offset);
        }

        public void SetFilePart(byte[] array, string name, int offset, bool isFirst, bool isLast)
        {
            // Bit 2 is always set, bit 1 marks the first packet and bit 4 marks the last. A
            // single-packet file sends 7.
            byte packetInfo = 2;

            if (isFirst)
                packetInfo |= 1;

            if (isLast)
                packetInfo |= 4;

            // The write is wrapped in a 4000 long timeout, while deletion below uses 6000.
            CheckErrorCode(
                communicationHelper.SendWithLongTimeout(4000,
                    () =>
                        communicationHelper.SendCommandSetData<FileSystemError>(Command.WriteFileName, array, GetFilenameBytes(name), packetInfo, array.Length,
                            offset)), name);
        }

        public void DeleteFileInternal(string name)
        {
            CheckErrorCode(
                communicationHelper.SendWithLongTimeout(6000,
                    () => communicationHelper.SendCommand<FileSystemError>(Command.DeleteFileName, GetFilenameBytes(name))), name);
        }

        public void DeleteDirectoryInternal(string name)
        {
            CheckErrorCode(
                communicationHelper.SendWithLongTimeout(4000,
                    () => communicationHelper.SendCommand<FileSystemError>(Command.RemoveDirName, GetFilenameBytes(name))), name);
        }

        public void RenameDirectoryOrFileInternal(string name, string newName)
        {
            CheckErrorCode(
                communicationHelper.SendWithLongTimeout(4000,
                    () =>
                        communicationHelper.SendCommand<FileSystemError>(Command.RenameFileOrDirName, GetFilenameBytes(name), GetFilenameBytes(newName)))
                    , name, newName);
        }

        public void CreateDirectory(string name)
        {
            CheckErrorCode(communicationHelper.SendCommand<FileSystemError>(Command.MakeDirName, GetFilenameBytes(name)), name);
        }


        public void SendChangeDirectory(String path)
        {
            // Paths longer than 8 characters are rejected locally, before anything is sent.
            if (path.Length > 8)
                throw new IndexOutOfRangeException();

            CheckErrorCode(communicationHelper.SendCommand<FileSystemError>(Command.ChangeDirName, GetFilenameBytes(path)), path);
        }


        public System.Collections.Generic.IEnumerable<string> ParseDir(bool returnFiles)
        {
            // The Dir command runs immediately, but the lines are parsed only when the result is
            // enumerated.
            var stream = communicationHelper.SendCommandGetData(Command.Dir);

            // The second tab-separated field is the name with trailing spaces trimmed. An entry
            // whose last field is "<DIR>" counts as a directory.
            return TextHelper.ReadLines(stream)
                .Select(line => new {line, split = line.Split('\t')})
                .Select(a => new {parts = a, filename = a.split[1].TrimEnd(' ')})

                //Remove "."
                .Where(a => a.filename != ".")

                //Remove ".."
                .Where(a => a.filename != "..")

                //Expand into isFile
                .Select(a => new {entry = a, isFile = a.parts.split.LastOrDefault() != "<DIR>"})

                //Filter results
                .Where(a => a.isFile == returnFiles)

                //Return filename
                .Select(a => a.entry.filename);
        }


        public bool FileOrDirectoryExists(string name)
        {
            // An empty name means the current directory and counts as existing without asking the
            // device. A null name counts as missing.
            if (name == "")
                return true;

            if (name == null)
                return false;

            return communicationHelper.SendCommand<bool>(Command.DirOrFileExist, GetFilenameBytes(name));
        }

        #endregion

        /// <summary>
        /// NoError returns. NotFound and Duplicated get specific messages, with Duplicated naming
        /// the new name when one is given, and any other code becomes a generic IOException.
        /// </summary>
        static void CheckErrorCode(FileSystemError errorCode, string filename, string newFilename = null)
        {
            switch (errorCode)
            {
                case FileSystemError.NoError:
                    return;
                case FileSystemError.NotFound:
                    if (!string.IsNullOrEmpty(filename))
                        throw new FileNotFoundException("File not found", filename);

                    throw new FileNotFoundException("File not found");

                case FileSystemError.Duplicated:
                    throw new IOException("File " + (newFilename ?? filename) + " already exists");
                default:
                    throw new IOException(string.Format("Error occured: {0}", errorCode));
            }
        }


        internal static byte[] GetFilenameBytes(string name)
        {
            // Casting each char to byte keeps only its low 8 bits. The result is then passed
            // through AlwaysTake(13).
            return name.ToUpperInvariant().Select(c => (byte) c).AlwaysTake(13).ToArray();
        }
    }
}
