/*
 * Turns the device's PatientResponse event into two PatientResponseChanged notifications per
 * message, both chosen by one boolean in the event parameters. The first reports the response
 * state and the second reports the button state.
 */
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore
{
    internal class PatientResponseHandler : IPatientResponse
    {
        /// <summary>
        /// The empty default handler means the event can be raised without a null check.
        /// </summary>
        public event System.Action<PatientResponse> PatientResponseChanged = a => { };

        public PatientResponseHandler(CommunicationHelper communicationHelper)
        {
            communicationHelper.SetEventReceiver(Event.PatientResponse, this.OnPatientResponse);
        }
        
        private void OnPatientResponse(ushort command, ZALNERO.Common.StandardCommunication.Parameters parameters, System.IO.Stream data, int datalength)
        {
            // true gives ManualResponse then ResponseButtonDown; false gives PatientResponseEnd
            // then ResponseButtonUp.
            var response = parameters.ReadBoolean();
            this.PatientResponseChanged(response ? PatientResponse.ManualResponse : PatientResponse.PatientResponseEnd);
            this.PatientResponseChanged(response ? PatientResponse.ResponseButtonDown : PatientResponse.ResponseButtonUp);
        }
    }
}
