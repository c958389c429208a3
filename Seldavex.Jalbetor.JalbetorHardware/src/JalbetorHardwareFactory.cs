using ZALNERO.Common.GeneralHardware;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware
{
  public static class JalbetorHardwareFactory
  {
    /// <summary>
    /// The default pid 19 is the one GetInterface reports as HardwareId.JalbetorHardware.
    /// </summary>
    public static IGeneralHardware CreateHardware(int pid = (int)Pids.AD528)
    {
      return new JalbetorHardware(pid);
    }

    public static IGeneralHardware CreateHardware(int pid, IStandardCommunication communication)
    {
      return new JalbetorHardware(pid, communication);
    }
  }
}
