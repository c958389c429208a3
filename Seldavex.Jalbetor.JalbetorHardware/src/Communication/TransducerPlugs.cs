/*
 * Plug slots numbered 0–7. FilterSetup maps them through TransducerPlugsConverter, and
 * CustomMaximum reads FreeField's theoretical levels.
 */
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;

namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    enum TransducerPlugs
    {
        Phone = 0,

        InsertPhone = 1,

        InsertMasking = 2,

        Bone = 3,

        FreeField = 4,

        PatientResponse = 5,

        RoomMonitorMicrophone = 6,

        OscarMicrophones = 7
    }
}
