/*
 * Mirrors the front-panel LED states reported by the connected hardware as bindable nullable-bool
 * properties. Connection subscriptions attach LedChange to the hardware's ILedStateUpdate on
 * connect and detach it on disconnect. LedChange maps each reported LED id to one property, whose
 * setter raises PropertyChanged only when the value actually changes. All properties start false,
 * and a null from the device is stored as-is as a third state.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using ZALNERO.Common.CommonTools.MvvmTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Jalbetor.JalbetorHardware.Models;

namespace ZALNERO.Jalbetor.Development.AD528Screenshot.Models
{
    internal sealed class LedStates : INotifyPropertyChanged
    {
        /// <summary>
        /// Kept so OnConnected can look up the LED interface again on every connection.
        /// </summary>
        private readonly JalbetorHardwareModel hardwareModel;
        /// <summary>
        /// Every LED field starts false, not null, so bindings show off until the device reports
        /// otherwise.
        /// </summary>
        private bool? extRange1 = false;
        private bool? speech2 = false;
        private bool? tone = false;
        private bool? warble = false;
        private bool? speech1 = false;
        private bool? ff1 = false;
        private bool? ff2 = false;
        private bool? rightPhone = false;
        private bool? rightInsert = false;
        private bool? leftPhone = false;
        private bool? leftInsert = false;
        private bool? rightBone = false;
        private bool? leftBone = false;
        private bool? monitor = false;
        private bool? talkback = false;
        /// <summary>
        /// The instance LedChange was attached to on the latest connect, kept so OnDisconnected
        /// detaches from that same object.
        /// </summary>
        private ILedStateUpdate ledStateUpdate;

        public LedStates(JalbetorHardwareModel hardwareModel)
        {
            this.hardwareModel = hardwareModel;
            // OnConnected runs when IsConnected turns true (at once if the model has connected already),
            // OnDisconnected when it turns false.
            hardwareModel.Subscribe(() => hardwareModel.IsConnected, true, OnConnected, true);
            hardwareModel.Subscribe(() => hardwareModel.IsConnected, false, OnDisconnected);
        }

        private void OnConnected()
        {
            // A null result leaves LED updates unhooked for this connection, and the properties
            // keep whatever values they last had.
            ledStateUpdate = hardwareModel.GetInterface<ILedStateUpdate>();
            if (ledStateUpdate != null)
                ledStateUpdate.LedChange += LedChange;
        }

        private void OnDisconnected()
        {
            // Detaching uses the instance saved on connect; if no interface was found, there is
            // nothing to remove.
            if (ledStateUpdate != null)
                ledStateUpdate.LedChange -= LedChange;
        }

        /// <summary>
        /// Called by the hardware for each LED change. For example, (true, CenturionLed.Tone) sets
        /// Tone to true and raises PropertyChanged for Tone if it was not already true, and (null,
        /// CenturionLed.Monitor) sets Monitor to null.
        /// </summary>
        private void LedChange(bool? value, Enum ledId)
        {
            switch ((CenturionLed)ledId)
            {
                case CenturionLed.Speech2: Speech2 = value; break;
                case CenturionLed.Speech1: Speech1 = value; break;
                case CenturionLed.Tone: Tone = value; break;
                case CenturionLed.Warble: Warble = value; break;
                case CenturionLed.LeftInsert: LeftInsert = value; break;
                case CenturionLed.LeftPhone: LeftPhone = value; break;
                case CenturionLed.RightInsert: RightInsert = value; break;
                case CenturionLed.RightPhone: RightPhone = value; break;
                case CenturionLed.LeftBone: LeftBone = value; break;
                case CenturionLed.RightBone: RightBone = value; break;
                case CenturionLed.Ff2: Ff2 = value; break;
                case CenturionLed.Ff1: Ff1 = value; break;
                case CenturionLed.ExtRange1: ExtRange1 = value; break;
                case CenturionLed.Monitor: Monitor = value; break;
                case CenturionLed.Talkback: Talkback = value; break;
                // ExtRange2 is accepted but has no property, so its changes are dropped rather
                // than thrown.
                case CenturionLed.ExtRange2: break;
                // Any LED id not listed above throws ArgumentOutOfRangeException back to whoever
                // raised LedChange.
                default:
                    throw new ArgumentOutOfRangeException(nameof(ledId), ledId, null);
            }
        }

        /// <summary>
        /// Each LED property follows the same pattern: the getter returns the field, and the setter
        /// stores and notifies only on a real change.
        /// </summary>
        public bool? Speech2
        {
            get => speech2;
            set
            {
                // Equals on nullable values treats two nulls as equal, so repeated null reports
                // raise no notification, while null versus false counts as a change.
                if (Equals(value, speech2)) return;
                speech2 = value;
                OnPropertyChanged();
            }
        }

        public bool? Tone
        {
            get => tone;
            set
            {
                if (Equals(value, tone)) return;
                tone = value;
                OnPropertyChanged();
            }
        }

        public bool? Warble
        {
            get => warble;
            set
            {
                if (Equals(value, warble)) return;
                warble = value;
                OnPropertyChanged();
            }
        }

        public bool? Speech1
        {
            get => speech1;
            set
            {
                if (Equals(value, speech1)) return;
                speech1 = value;
                OnPropertyChanged();
            }
        }

        public bool? Ff1
        {
            get => ff1;
            set
            {
                if (Equals(value, ff1)) return;
                ff1 = value;
                OnPropertyChanged();
            }
        }

        public bool? Ff2
        {
            get => ff2;
            set
            {
                if (Equals(value, ff2)) return;
                ff2 = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Only CenturionLed.ExtRange1 reaches this, and there is no ExtRange2 counterpart.
        /// </summary>
        public bool? ExtRange1
        {
            get => extRange1;
            set
            {
                if (Equals(value, extRange1)) return;
                extRange1 = value;
                OnPropertyChanged();
            }
        }

        public bool? RightPhone
        {
            get => rightPhone;
            set
            {
                if (Equals(value, rightPhone)) return;
                rightPhone = value;
                OnPropertyChanged();
            }
        }

        public bool? RightInsert
        {
            get => rightInsert;
            set
            {
                if (Equals(value, rightInsert)) return;
                rightInsert = value;
                OnPropertyChanged();
            }
        }

        public bool? LeftPhone
        {
            get => leftPhone;
            set
            {
                if (Equals(value, leftPhone)) return;
                leftPhone = value;
                OnPropertyChanged();
            }
        }

        public bool? LeftInsert
        {
            get => leftInsert;
            set
            {
                if (Equals(value, leftInsert)) return;
                leftInsert = value;
                OnPropertyChanged();
            }
        }

        public bool? RightBone
        {
            get => rightBone;
            set
            {
                if (Equals(value, rightBone)) return;
                rightBone = value;
                OnPropertyChanged();
            }
        }

        public bool? LeftBone
        {
            get => leftBone;
            set
            {
                if (Equals(value, leftBone)) return;
                leftBone = value;
                OnPropertyChanged();
            }
        }

        public bool? Monitor
        {
            get => monitor;
            set
            {
                if (Equals(value, monitor)) return;
                monitor = value;
                OnPropertyChanged();
            }
        }

        public bool? Talkback
        {
            get => talkback;
            set
            {
                if (Equals(value, talkback)) return;
                talkback = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Raised on whichever thread invokes LedChange, since the setters notify synchronously.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so Tone's setter raises the event
        /// for "Tone", the name bindings match on.
        /// </summary>
        private void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
