/*
 * Maps control names to replacement texts: the constructor takes name/text pairs as two-element
 * arrays, and SetName replaces a setup control's Text when its Name has an entry.
 */
using System.Collections.Generic;
using ZALNERO.Common.CommonTools.CollectionTools;

namespace Seldavex.Common.CalibrationUiWpf.Audiometer
{
    public class TransducerPlugNameOverride
    {
        private readonly Dictionary<string, string> nameOverrides = new Dictionary<string, string>();

        public TransducerPlugNameOverride(params string[][] textMap)
        {
            // A duplicate name makes Dictionary.Add throw.
            textMap.ForEach(strings => nameOverrides.Add(strings[0], strings[1]));
        }

        public void SetName(SingleTransducerSetupControl transducerSetup)
        {
            string newName;
            if (nameOverrides.TryGetValue(transducerSetup.Name, out newName))
                transducerSetup.Text = newName;
        }
    }
}
