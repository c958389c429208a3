namespace Seldavex.Jalbetor.JalbetorHardware
{
    /// <summary>
    /// Device product ids; the numbers must match what the device reports.
    /// </summary>
    public enum Pids
    {
        MA33 = 4104,
        /// <summary>
        /// Pilot
        /// </summary>
        Pilot = 4123,
        /// <summary>
        /// AD528
        /// </summary>
        AD528 = 19,
        /// <summary>
        /// RA360
        /// </summary>
        RA360 = 49155
    }
}
