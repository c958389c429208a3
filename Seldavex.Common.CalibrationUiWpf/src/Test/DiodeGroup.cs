/*
 * Maps option names to LED bit patterns sized by the diode count; setting Option writes the
 * matching pattern to the group, or only stores the name when there is no group.
 */
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.GeneralHardware.Auxiliary;

namespace Seldavex.Common.CalibrationUiWpf.Test
{
    public class DiodeGroup
    {
        readonly ILedGroup ledGroup;

        readonly Dictionary<string, int> optionsMap = new Dictionary<string, int>();

        string option;

        public DiodeGroup(ILedGroup ledGroup, int index)
        {
            this.Index = index;

            this.ledGroup = ledGroup;
            if (ledGroup != null)
            {
                // Clears every diode before the first option is applied.
                ledGroup.BitPattern = 0;
                this.Count = ledGroup.DiodeCount;
            }
            else
            {
                // Eight diodes are assumed, so the options exist without hardware.
                this.Count = 8;
            }

            this.optionsMap.Add("Off", 0);
            var bitValue = 1;
            for (int i = 0; i < this.Count; i++)
            {
                this.optionsMap.Add("Single: " + i, bitValue);
                // After the loop bitValue is 1 << Count: with three diodes the singles are 1, 2, 4
                // and "All" is 8 - 1 = 7.
                bitValue = bitValue << 1;
            }

            this.optionsMap.Add("All", bitValue - 1);
            this.Options = this.optionsMap.Keys;
            this.Option = this.Options.FirstOrDefault();
        }

        public int Index { get; private set; }

        public int Count { get; private set; }

        public IEnumerable<string> Options { get; private set; }

        public string Option
        {
            get { return this.option; }

            set
            {
                // The name is stored before the lookup, so an unknown name is kept even though the
                // indexer below throws KeyNotFoundException.
                this.option = value;
                if (this.ledGroup != null)
                {
                    this.ledGroup.BitPattern = this.optionsMap[value];
                }
            }
        }
    }
}
