/*
 * Fetches an image of the device display and returns it as a BMP byte array, mirrored along one of
 * two axes. When a file system is supported, each new connection checks whether a file named
 * "upside" exists on the device and stores the answer in flipped, which picks the mirroring axis.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
	internal class ScreenCapture : IScreenCapture
	{
		private readonly CommunicationHelper communicationHelper;
		/// <summary>
		/// Stays false when no file system is supported, because the check is never registered.
		/// </summary>
		private bool flipped;

		public ScreenCapture(CommunicationHelper communicationHelper, bool supportFileSystem)
		{
			this.communicationHelper = communicationHelper;
			if (supportFileSystem)
			{
				communicationHelper.ConnectionEstablished +=
					delegate { flipped = communicationHelper.SendCommand<bool>(Command.DirOrFileExist, JalbetorFileOperations.GetFilenameBytes("upside")); };
			}
		}

		#region IScreenCapture Members

		public byte[] GetDisplay()
		{
			try
			{
				byte[] data = communicationHelper.SendCommandGetData(Command.ReadDisplayDump);
				if (data.Length == 0)
				{
					// An empty dump yields null, as does DeviceNotFoundException below; any other
					// exception propagates to the caller.
					return null;
				}
				using (MemoryStream dataStream = new MemoryStream(data))
				{
					using (Bitmap bitmap = new Bitmap(dataStream))
					{
						using (MemoryStream bitmapStream = new MemoryStream())
						{
							// With flipped set, the image is mirrored left to right; otherwise it
							// is mirrored top to bottom.
							bitmap.RotateFlip(flipped ? RotateFlipType.RotateNoneFlipX : RotateFlipType.RotateNoneFlipY);
							bitmap.Save(bitmapStream, ImageFormat.Bmp);
							return bitmapStream.ToArray();
						}
					}
				}
			}
			catch (DeviceNotFoundException)
			{
				return null;
			}
		}

		#endregion IScreenCapture Members
	}
}
