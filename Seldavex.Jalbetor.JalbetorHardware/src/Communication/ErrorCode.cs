/*
 * InvalidIndex and NotOnToneScreen share the value 1, so a code of 1 matches both.
 */
namespace Seldavex.Jalbetor.JalbetorHardware.Communication
{
    enum ErrorCode
    {
        NoError = 0,

        InvalidIndex = 1,

        NotOnToneScreen = 1,

        OneWireError = 2
    }
}
