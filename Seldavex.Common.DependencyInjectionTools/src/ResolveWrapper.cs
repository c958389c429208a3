/*
 * Builds a T by reflection from the arguments a subclass passes to the protected constructor and
 * exposes it as Value. Candidate constructors are produced lazily in order of preference, and
 * FirstNotNull picks the one to invoke. Missing trailing parameters are filled from their
 * defaults. The static helpers register factories that resolve the wrapper and hand out its Value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZALNERO.Common.CommonTools;
using ZALNERO.Common.CommonTools.CollectionTools;
using Unity;
using Unity.Resolution;

namespace Seldavex.Common.DependencyInjectionTools
{
	public class ResolveWrapper<T> where T : class
	{
		protected ResolveWrapper(params object[] constructorParameters)
		{
			// A null argument array becomes one null argument, e.g. from base(null).
			constructorParameters = constructorParameters ?? new object[1];

			this.Value = InvokeConstructor(constructorParameters, GetConstructors(constructorParameters).FirstNotNull());
		}

		public T Value { get; }

		private static IEnumerable<System.Reflection.ConstructorInfo> GetConstructors(object[] constructorParameters)
		{
			var types = constructorParameters.Select(argument => argument?.GetType()).ToArray();
			// Exact lookup by argument types, skipped when any argument is null because its type
			// is then unknown.
			yield return types.Any(argumentType => argumentType == null) ? null : type.GetConstructor(types);

			var constructorInfos = type.GetConstructors();
			yield return constructorInfos.SingleOrDefaultIfNoneOrMultiple();
			// IsMatch demands exact type equality, so a derived-type or null argument never
			// matches.
			yield return constructorInfos.Where(info => IsMatch(constructorParameters, info)).SingleOrDefaultIfNoneOrMultiple();
			yield return constructorInfos.OrderByDescending(info => info.GetParameters().Length).FirstOrDefault();
		}

		private static bool IsMatch(object[] constructorParameters, System.Reflection.ConstructorInfo info)
		{
			var parameterInfos = info.GetParameters();
			if (parameterInfos.Length != constructorParameters.Length)
				return false;

			return parameterInfos.Select((parameterInfo, i) => new Tuple<Type, Type>(parameterInfo.ParameterType, constructorParameters[i]?.GetType())).All(tuple => tuple.Item1 == tuple.Item2);
		}

		private static T InvokeConstructor(object[] parameters, System.Reflection.ConstructorInfo constructorInfo)
		{
			// Parameters without a default get DBNull.Value here; e.g. for (int a, string b = "x")
			// with arguments [5], the call receives [5, "x"].
			var actualParameters = constructorInfo.GetParameters().Select(info => info.DefaultValue).ToArray();
			parameters.ForEach((value, i) => actualParameters[i] = value);
			return (T)constructorInfo.Invoke(actualParameters);
		}

		public static void Register<TResolveWrapper>(IUnityContainer unityContainer) where TResolveWrapper : ResolveWrapper<T>
		{
			unityContainer.RegisterFactory<T>(container => container.Resolve<TResolveWrapper>().Value, null);
		}

		public static void RegisterPublicInterface<TInterface, TResolveWrapper>(HardwareFactory hardwareFactory) where TInterface : class where TResolveWrapper : ResolveWrapper<T>
		{
			hardwareFactory.RegisterPrivateSingleType<TResolveWrapper>();
			hardwareFactory.RegisterPrivateSingleFactory<T>(unityContainer => unityContainer.Resolve<TResolveWrapper>().Value);
			// The as cast yields null when Value does not implement TInterface.
			hardwareFactory.RegisterSingleFactory(unityContainer => unityContainer.Resolve<TResolveWrapper>().Value as TInterface);
		}

		private static readonly Type type = typeof(T);
	}
}
