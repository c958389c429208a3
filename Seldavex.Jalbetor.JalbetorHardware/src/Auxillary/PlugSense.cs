/*
 * Records the inserted state of each named plug and raises PlugInserted or PlugRemoved only when
 * an update changes that state.
 */
using System;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Jalbetor.JalbetorHardware.Auxillary
{
    class PlugSense : IPlugSense
    {
        readonly SimpleDictionary<string, bool> states = new SimpleDictionary<string, bool>();

        #region IPlugSense Members

        public event Action<string> PlugInserted = a => { };

        public event Action<string> PlugRemoved = a => { };


        public void UpdateState(string plugName, bool state)
        {
            // A repeated state returns early, so handlers see only real transitions.
            if (state == states[plugName])
                return;

            states[plugName] = state;

            if (state)
                PlugInserted(plugName);
            else
                PlugRemoved(plugName);
        }

        public bool IsPlugInserted(string plugName)
        {
            // Returns the last stored state for the name, as read from the dictionary.
            return states[plugName];
        }

        #endregion
    }
}
