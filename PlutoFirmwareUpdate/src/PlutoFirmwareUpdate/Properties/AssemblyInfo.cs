using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("PlutoFirmwareUpdate.Tests")]
