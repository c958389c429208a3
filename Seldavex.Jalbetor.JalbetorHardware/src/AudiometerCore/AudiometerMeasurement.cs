/*
 * Turns the unit's single response switch into the response events and observables of IAudiometer
 * and IAudiometer2. Start subscribes to IPatientResponse and Stop unsubscribes, so responses are
 * passed on only between the two calls; calling either one twice in a row does nothing. A button
 * going down or up sets the left ResponseState, which tells its observers only when the value
 * changes. It also raises OnPatientResponse with the left active or inactive value.
 */
using System;
using System.Collections.Generic;
using ZALNERO.Common.GeneralHardware.Audiometer;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore
{
    /// <summary>
    /// The running audiometer as the test screens see it (IAudiometer, IAudiometer2): while it runs, it tells the
    /// unit's patient response. The units have one response switch; it is told as the left response, the first of
    /// the two the screens show.
    /// </summary>
    internal class AudiometerMeasurement : IAudiometer, IAudiometer2
    {
        private readonly IPatientResponse patientResponse;
        private readonly ResponseState left = new ResponseState();
        private readonly ResponseState right = new ResponseState();

        public AudiometerMeasurement(IPatientResponse patientResponse)
        {
            this.patientResponse = patientResponse;
        }

        /// <summary>
        /// Starts with an empty handler, so the event can be raised without a null check.
        /// </summary>
        public event Action<PatientResponse> OnPatientResponse = a => { };

        public IObservable<bool> LeftPatientResponse => left;

        public IObservable<bool> RightPatientResponse => right;

        public bool Running { get; private set; }

        public void Start()
        {
            // The guard keeps the handler from being added twice, which would report every change
            // twice.
            if (Running)
                return;
            Running = true;
            patientResponse.PatientResponseChanged += OnPatientResponseChanged;
        }

        public void Stop()
        {
            if (!Running)
                return;
            Running = false;
            patientResponse.PatientResponseChanged -= OnPatientResponseChanged;
        }

        private void OnPatientResponseChanged(PatientResponse response)
        {
            // Other PatientResponse values are ignored.
            switch (response)
            {
                case PatientResponse.ResponseButtonDown:
                    // Observers hear a repeated button-down only once, but OnPatientResponse below
                    // is raised for every one.
                    left.Set(true);
                    OnPatientResponse(PatientResponse.LeftPatientResponseActive);
                    break;
                case PatientResponse.ResponseButtonUp:
                    left.Set(false);
                    OnPatientResponse(PatientResponse.LeftPatientResponseInactive);
                    break;
            }
        }

        /// <summary>
        /// A response's state, told to its observers on each change.
        /// </summary>
        private class ResponseState : IObservable<bool>
        {
            private readonly List<IObserver<bool>> observers = new List<IObserver<bool>>();
            private bool value;

            /// <summary>
            /// Subscribe does not send the current value, so an observer hears only later changes.
            /// Disposing the returned object removes the observer, and disposing it again does
            /// nothing, since List.Remove ignores a missing item.
            /// </summary>
            public IDisposable Subscribe(IObserver<bool> observer)
            {
                lock (observers)
                    observers.Add(observer);
                return new Unsubscriber(() => { lock (observers) observers.Remove(observer); });
            }

            public void Set(bool newValue)
            {
                if (newValue == value)
                    return;
                value = newValue;
                IObserver<bool>[] current;
                // Observers are copied under the lock and called outside it. One can then
                // subscribe or unsubscribe during OnNext without a deadlock or a
                // collection-changed error.
                lock (observers)
                    current = observers.ToArray();
                foreach (var observer in current)
                    observer.OnNext(newValue);
            }
        }

        private class Unsubscriber : IDisposable
        {
            private readonly Action dispose;

            public Unsubscriber(Action dispose)
            {
                this.dispose = dispose;
            }

            public void Dispose() => dispose();
        }
    }
}
