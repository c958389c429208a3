/*
 * 16-bit file system result codes numbered consecutively from 0 to 40, where NoError is 0. Casting
 * a received value above 40 gives an enum value with no named member, so code that switches on
 * these members needs a default case.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    enum FileSystemError : ushort
    {
        NoError = 0,
        InvalidDrive = 1,
        NotFormatted = 2,
        InvalidDir = 3,
        InvalidName = 4,
        NotFound = 5,
        Duplicated = 6,
        NoMoreEntry = 7,
        NotOpen = 8,
        Eof = 9,
        Reserved = 10,
        NotUseable = 11,
        Locked = 12,
        AccessDenied = 13,
        NotEmpty = 14,
        InitFunc = 15,
        CardRemoved = 16,
        OnDrive = 17,
        InvalidSector = 18,
        Read = 19,
        Write = 20,
        InvalidMedia = 21,
        Busy = 22,
        WriteProtect = 23,
        InvalidFatType = 24,
        MediaTooSmall = 25,
        MediaTooLarge = 26,
        NotSuppSectorSize = 27,
        Unknown = 28,
        DrvAlreadyMnt = 29,
        TooLongName = 30,
        NotForRead = 31,
        DelFunc = 32,
        Allocation = 33,
        InvalidPos = 34,
        NoMoreTask = 35,
        NotAvailable = 36,
        TaskNotFound = 37,
        Unusable = 38,
        CrcError = 39,
        CardChanged = 40
    }
}
