/*
 * Builds a table of filter coefficients per transducer from the hardware's transducer-filter XML,
 * and writes one entry to the device on request. The constructor makes two passes. Linearization
 * nodes set the linear gain and biquads, and then EquivalentFreeField nodes add the equivalent
 * gain and biquads to the entry for the same type. SendFilter marshals the entry for a transducer
 * type and sends it with the plug index from TransducerPlugsConverter.
 */
using Seldavex.Jalbetor.JalbetorHardware.Communication;
using Seldavex.Jalbetor.JalbetorHardware.Communication.HardwareStructures;
using ZALNERO.Common.AudiometerCore.Calibration;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.MarshalTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.XmlTools;
using System;
using System.Xml;

namespace Seldavex.Jalbetor.JalbetorHardware.AudiometerCore.Calibration
{
    class FilterSetup : IFilterSetup
    {
        readonly CommunicationHelper communicationHelper;
        readonly SimpleDictionary<TransducerType, FilterStructure> filters;
        readonly TransducerPlugsConverter transducerPlugsConverter = new TransducerPlugsConverter();

        public FilterSetup(CommunicationHelper communicationHelper, HardwareFeatures hardwareFeatures)
        {
            this.communicationHelper = communicationHelper;
            // The table is configured with FilterStructure.Create as DefaultValueCreator and
            // AddIfMissing false. The second pass and SendFilter may look up types that the first
            // pass never stored.
            filters = new SimpleDictionary<TransducerType, FilterStructure>
            {
                DefaultValueCreator = FilterStructure.Create,
                AddIfMissing = false
            };
            XmlDocument document = new XmlDocument();
            document.LoadXml(hardwareFeatures.GetTransducerFilters());
            XmlElement root = document.DocumentElement;
            foreach (XmlElement transducerNode in XmlHelper.SelectNodes(root, "Transducer[@Type='Linearization']"))
            {
                // A missing or Undefined name reads as Undefined, and that node is skipped.
                TransducerType transducerType = transducerNode.ReadValue("@Name", TransducerType.Undefined);
                if (transducerType == TransducerType.Undefined)
                {
                    continue;
                }
                FilterStructure transducerFilter = FilterStructure.Create();
                transducerFilter.linearGain = transducerNode.ReadValue("Filter[@Type='IIR']/b0", 1.0f);
                // Biquads fill slots in document order starting at 0. More BiQuad nodes than the
                // array holds make the indexing throw.
                int i = 0;
                foreach (XmlElement filterNode in XmlHelper.SelectNodes(transducerNode, "Filter[@Type='BiQuad']"))
                {
                    transducerFilter.linearBiQuads[i++] = ReadBiquadFilter(filterNode);
                }
                // Writing the entry back stores the new gain and coefficients. A later node with
                // the same name replaces it.
                filters[transducerType] = transducerFilter;
            }
            foreach (XmlElement transducerNode in XmlHelper.SelectNodes(root, "Transducer[@Type='EquivalentFreeField']"))
            {
                TransducerType transducerType = transducerNode.ReadValue("@Name", TransducerType.Undefined);
                if (transducerType == TransducerType.Undefined)
                {
                    continue;
                }
                // Starts from the linearization entry for this type, so both halves end up in one
                // structure.
                FilterStructure transducerFilter = filters[transducerType];
                transducerFilter.equGain = transducerNode.ReadValue("Gain", 1.0f);
                int i = 0;
                foreach (XmlElement filterNode in XmlHelper.SelectNodes(transducerNode, "Filter[@Type='BiQuad']"))
                {
                    transducerFilter.equBiQuads[i++] = ReadBiquadFilter(filterNode);
                }
                filters[transducerType] = transducerFilter;
            }
        }

        public void SendFilter(TransducerType transducerType, TransducerPlugs transducerPlugs)
        {
            communicationHelper.SendCommandSetData16Bit(Command.WriteFilterCoef, MarshalHelper.WriteStructure(filters[transducerType]), transducerPlugsConverter[transducerPlugs]);
        }

        public bool HasLinearFilter(TransducerType transducerType)
        {
            // Decided from the transducer type alone, not from whether the XML supplied
            // linearization data.
            return (transducerType != TransducerType.Jalbetor) && AudiometerStandard.IsPhone(transducerType);
        }

        /// <summary>
        /// Missing coefficients default to b0 = 1 and the rest to 0, which makes a pass-through
        /// filter with y[n] = x[n].
        /// </summary>
        static BiquadFilter ReadBiquadFilter(XmlElement filterElement)
        {
            return new BiquadFilter
            {
                a1 = filterElement.ReadValue("a1", 0.0f),
                a2 = filterElement.ReadValue("a2", 0.0f),
                b0 = filterElement.ReadValue("b0", 1.0f),
                b1 = filterElement.ReadValue("b1", 0.0f),
                b2 = filterElement.ReadValue("b2", 0.0f)
            };
        }
    }
}
