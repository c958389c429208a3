namespace ZALNERO.Mars.CalibrationAD226
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    ///  Enumeration to define the hardware type to use. 
    /// </summary>
    /// <remarks>
    /// We have flexibility in adding new members to this
    /// enumeration as long as we do not change the existing
    /// values.
    /// </remarks>
    internal enum HardwareType
    {
        /// <summary>
        /// Use simulation hardware 
        /// </summary>
        #pragma warning disable 1591
        #pragma warning disable SA1602
        Simulation = 0,
        #pragma warning restore SA1602
        

        #pragma warning disable SA1602
        /// <summary>
        ///  Use real actual hardware
        /// </summary>
        Real = 1
        #pragma warning restore SA1602

        #pragma warning restore 1591
    }
}
