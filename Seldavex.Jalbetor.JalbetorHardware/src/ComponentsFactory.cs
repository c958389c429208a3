/*
 * Maps interface types to constructor delegates and builds objects on demand, passing each new
 * object through the interface provider before it is returned. When the hardware features report
 * unique-id cables, the constructor registers builders for plug sense, the unique-id reader and
 * the programmer. Each later builder fetches the one before it through GetOrCreate, so an instance
 * the provider already holds is reused. The two monitor controls are chosen by the RA360 flag and
 * are not registered with the provider.
 */
using Seldavex.Jalbetor.JalbetorHardware.Auxillary;
using ZALNERO.Common.CommonTools.CollectionTools;
using ZALNERO.Common.CommonTools.InterfaceTools;
using ZALNERO.Common.CommunicationTools;
using ZALNERO.Common.GeneralHardware.Audiometer;
using ZALNERO.Common.GeneralHardware.Audiometer.Calibration;
using ZALNERO.Common.GeneralHardware.Auxiliary;
using Seldavex.Common.HardwareTools.Auxillary;
using Seldavex.Jalbetor.JalbetorHardware.Test;
using Seldavex.Jalbetor.JalbetorHardware.Test.JalbetorMonitorControl;
using System;

namespace Seldavex.Jalbetor.JalbetorHardware
{
    /// <summary>
    /// Creates and registers interfaces.
    /// </summary>
    internal class ComponentsFactory
    {
        private readonly CommunicationHelper communicationHelper;
        private readonly HardwareFeatures hardwareFeatures;
        private readonly InterfaceProvider interfaceProvider;
        private readonly SimpleDictionary<Type, Func<object>> constructors;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="communicationHelper"></param>
        /// <param name="hardwareFeatures"></param>
        /// <param name="interfaceProvider"></param>
        public ComponentsFactory(
            CommunicationHelper communicationHelper,
            HardwareFeatures hardwareFeatures,
            InterfaceProvider interfaceProvider)
        {
            // The default value is itself a constructor delegate, which is why the creator is a
            // lambda that returns a lambda.
            constructors = new SimpleDictionary<Type, Func<object>>
            {
                DefaultValueCreator = () => () => null, // Return null if constructor is unknown.
            };
            this.communicationHelper = communicationHelper;
            this.hardwareFeatures = hardwareFeatures;
            this.interfaceProvider = interfaceProvider;
            // Without this flag no builders are added, so Create for these three interfaces
            // reaches the default delegate.
            if (hardwareFeatures.HasUniqueIdCables)
            {
                Add<IPlugSense>(() => new PlugSense());
                // Dependencies are resolved only when the reader is built, not now; the as cast
                // yields null if the provider holds an IPlugSense that is not a PlugSense.
                Add<IUniqueIdReader>(() => new UniqueIdReader(communicationHelper,
                    GetOrCreate<IPlugSense>() as PlugSense));
                Add<IUniqueIdProgrammer>(() => new UniqueIdProgrammer(communicationHelper,
                    GetOrCreate<IUniqueIdReader>() as UniqueIdReader));
            }
        }

        /// <summary>
        /// Use the constructor registered for the type. This function ensures that the object is
        /// registered correctly before it is returned to the caller.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <returns></returns>
        public T Create<T>()
        {
            // The delegate's result is cast to T, so a builder that returns an object of another
            // type makes this cast throw.
            return Register((T)constructors[typeof(T)]());
        }

        private T Register<T>(T newObject)
        {
            // Create returns what the provider gives back, not newObject itself.
            return interfaceProvider.RegisterInterface(newObject);
        }

        private void Add<T>(Func<object> constructorFunc)
        {
            // Keys are interface types, so Create<IPlugSense> finds a builder but
            // Create<PlugSense> does not.
            constructors.Add(typeof(T), constructorFunc);
        }

        private T Get<T>()
        {
            return interfaceProvider.GetInterface<T>();
        }

        private T GetOrCreate<T>() where T : class
        {
            // Builds and registers a new object only when the provider returns null for T.
            return Get<T>() ?? Create<T>();
        }

        /// <summary>
        /// Create a control for the monitor output.
        /// </summary>
        /// <param name="updateAction"></param>
        /// <returns></returns>
        public IMonitorOutput CreateMonitorOutputControl(Action<MonitorOutput> updateAction)
        {
            // On RA360 the dummy control is returned and updateAction is never used.
            if (!hardwareFeatures.IsRA360)
            {
                return new MonitorOutputControl(updateAction);
            }

            return new DummyMonitorOutputControl();
        }

        /// <summary>
        /// Create a control for the monitor system.
        /// </summary>
        /// <returns></returns>
        public IJalbetorMonitorControl CreateJalbetorMonitorControl()
        {
            if (!hardwareFeatures.IsRA360)
            {
                return new GeneralMonitorControl(communicationHelper);
            }

            return new RA360MonitorControl(communicationHelper);
        }
    }
}
