/*
 * Keeps the PC control mode the device should be in, starting at FullControl, and sends it with
 * the SetPcControlled command. The stored mode is sent again each time the helper reports an
 * established connection. None is sent on disconnecting without changing the stored value, so a
 * reconnect restores the previous mode.
 */
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;
using static Seldavex.Jalbetor.JalbetorHardware.Communication.Command;

namespace Seldavex.Jalbetor.JalbetorHardware
{
  internal class JalbetorPcControlMode : IPcControlMode
  {
    private readonly CommunicationHelper communicationHelper;
    private ZALNERO.Common.GeneralHardware.Auxiliary.PcControlMode pcControlMode = ZALNERO.Common.GeneralHardware.Auxiliary.PcControlMode.FullControl;

    public JalbetorPcControlMode(CommunicationHelper communicationHelper)
    {
      this.communicationHelper = communicationHelper;
      communicationHelper.ConnectionEstablished += () => SendPcControlMode(pcControlMode);

      communicationHelper.Disconnecting += () => SendPcControlMode(ZALNERO.Common.GeneralHardware.Auxiliary.PcControlMode.None);
    }

    public ZALNERO.Common.GeneralHardware.Auxiliary.PcControlMode PcControlMode
    {
      get => pcControlMode;
      set => TrySetPcControlMode(value);
    }

    public bool TrySetPcControlMode(ZALNERO.Common.GeneralHardware.Auxiliary.PcControlMode newPcControlMode)
    {
      // Setting the current value again returns true without sending anything, even while
      // disconnected.
      if (PcControlMode == newPcControlMode) return true;

      pcControlMode = newPcControlMode;

      // While disconnected the new mode is kept but false is returned; the mode goes out on the
      // next established connection.
      if (!communicationHelper.IsConnected) return false;
      SendPcControlMode(newPcControlMode);
      return true;
    }

    private void SendPcControlMode(ZALNERO.Common.GeneralHardware.Auxiliary.PcControlMode newPcControlMode, bool showHud = false)
    {
      communicationHelper.SendCommand(SetPcControlled, (byte)newPcControlMode, showHud);
    }
  }
}
