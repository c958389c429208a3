/*
 * Exposes the device's setup and daily-check values as a read-only settings table keyed by name.
 * The constructor registers each wrapper property with its type and builds ValueTypes from those
 * entries. It also hooks Load to each new connection, which refreshes both wrappers. The indexer
 * then reads the wrappers' current values, while writing and saving are refused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures.RA360;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommonTools.ReflectionTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using ZALNERO.Common.StandardCommunication;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary.RA360Settings
{
    internal class RA360ReadSettings : IHardwareSetup
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly SetupWrapper setupWrapper = new SetupWrapper();
        private readonly DailyCheckWrapper dailyCheckWrapper = new DailyCheckWrapper();
        /// <summary>
        /// Keyed by the property name taken from each registration expression; Dictionary.Add
        /// throws if two registrations share a name.
        /// </summary>
        private readonly Dictionary<string, (Type valueType, Func<object> getter)> settingsDatas =
            new Dictionary<string, (Type valueType, Func<object> getter)>();

        public RA360ReadSettings(CommunicationHelper communicationHelper)
        {
            this.communicationHelper = communicationHelper;
            Add<int[]>(() => setupWrapper.Frequencies);

            Add(() => dailyCheckWrapper.LastBioCheck);
            Add(() => dailyCheckWrapper.BioCheckLevelsLeft);
            Add(() => dailyCheckWrapper.BioCheckLevelsRight);
            Add(() => dailyCheckWrapper.BioCheckResult);

            Add(() => dailyCheckWrapper.LastListeningCheck);
            Add(() => dailyCheckWrapper.ListeningCheckResult);

            // A snapshot taken after all registrations, so an entry added after this line could be
            // read through the indexer but would be missing here.
            ValueTypes = settingsDatas.ToDictionary(pair => pair.Key, pair => pair.Value.valueType);

            communicationHelper.ConnectionEstablished += Load;
        }

        #region IHardwareSetup Members

        public IDictionary<string, Type> ValueTypes { get; }

        public object this[string name]
        {
            get
            {
                // An unknown name gives null rather than throwing.
                return settingsDatas.TryGetValue(name, out var item) ? item.getter() : null;
            }
            set => throw new NotSupportedException();
        }

        public void Load()
        {
            // Setup is read first; if that read throws, the daily check is not reloaded on this
            // call.
            setupWrapper.Load(communicationHelper);
            dailyCheckWrapper.Load(communicationHelper);
        }

        public void Save()
        {
            throw new NotSupportedException();
        }

        #endregion IHardwareSetup Members

        private void Add<T>(System.Linq.Expressions.Expression<Func<T>> getExpression)
        {
            // The stored getter compiles and runs the expression on every read, so it returns
            // whatever the wrapper holds at that moment, including values from the latest Load.
            settingsDatas.Add(getExpression.GetPropertyMemberName(), (typeof(T), () => getExpression.Compile()()));
        }
    }
}
