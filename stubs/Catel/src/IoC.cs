// Stand-in for Catel's service locator and type factory (Catel.IoC), written for this project;
// holds only the members the project calls. Registrations are singletons unless told otherwise,
// keyed by service type and tag; instances are built by constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Catel.IoC
{
    public enum RegistrationType
    {
        Singleton,
        Transient
    }

    public class TypeNotRegisteredException : Exception
    {
        public TypeNotRegisteredException(Type requestedType, string message)
            : base(message)
        {
            RequestedType = requestedType;
        }

        public Type RequestedType { get; }
    }

    public interface ITypeFactory
    {
        object CreateInstance(Type typeToConstruct);

        object CreateInstanceWithParameters(Type typeToConstruct, params object[] parameters);

        object CreateInstanceWithParametersAndAutoCompletion(Type typeToConstruct, params object[] parameters);

        /// <summary>
        /// Like CreateInstance, but each dependency registered under <paramref name="tag"/> is resolved with that tag.
        /// </summary>
        object CreateInstanceWithTag(Type typeToConstruct, object tag);

        /// <summary>
        /// The stand-in keeps no constructor cache: every instance it creates is new, so there is nothing to clear.
        /// </summary>
        void ClearCache();
    }

    public interface IServiceLocator : IServiceProvider
    {
        void RegisterType(Type serviceType, Type serviceImplementationType, object tag = null, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true);

        void RegisterType(Type serviceType, Func<IServiceLocator, object> createServiceFunc, object tag = null, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true);

        void RegisterInstance(Type serviceType, object instance, object tag = null);

        bool IsTypeRegistered(Type serviceType, object tag = null);

        object ResolveType(Type serviceType, object tag = null);

        IEnumerable<object> ResolveTypes(Type serviceType);

        void RemoveType(Type serviceType, object tag = null);
    }

    public class ServiceLocator : IServiceLocator
    {
        private sealed class Registration
        {
            public Type ImplementationType;
            public Func<IServiceLocator, object> Create;
            public RegistrationType RegistrationType;
            public object Instance;
            public bool HasInstance;
            public object Tag;
        }

        private static readonly Lazy<ServiceLocator> DefaultInstance = new Lazy<ServiceLocator>(() => new ServiceLocator());

        private readonly Dictionary<(Type, object), Registration> _registrations = new Dictionary<(Type, object), Registration>();
        private readonly object _lock = new object();

        public ServiceLocator()
        {
            TypeFactory = new TypeFactory(this);
            RegisterInstance(typeof(IServiceLocator), this);
            RegisterInstance(typeof(ITypeFactory), TypeFactory);
        }

        public static IServiceLocator Default => DefaultInstance.Value;

        internal TypeFactory TypeFactory { get; }

        public void RegisterType(Type serviceType, Type serviceImplementationType, object tag = null, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            Argument.IsNotNull(nameof(serviceType), serviceType);
            Argument.IsNotNull(nameof(serviceImplementationType), serviceImplementationType);

            Register(serviceType, tag, new Registration { ImplementationType = serviceImplementationType, RegistrationType = registrationType, Tag = tag }, registerIfAlreadyRegistered);
        }

        public void RegisterType(Type serviceType, Func<IServiceLocator, object> createServiceFunc, object tag = null, RegistrationType registrationType = RegistrationType.Singleton, bool registerIfAlreadyRegistered = true)
        {
            Argument.IsNotNull(nameof(createServiceFunc), createServiceFunc);

            Register(serviceType, tag, new Registration { Create = createServiceFunc, RegistrationType = registrationType }, registerIfAlreadyRegistered);
        }

        public void RegisterInstance(Type serviceType, object instance, object tag = null)
        {
            Argument.IsNotNull(nameof(instance), instance);

            Register(serviceType, tag, new Registration { ImplementationType = instance.GetType(), Instance = instance, HasInstance = true }, true);
        }

        public bool IsTypeRegistered(Type serviceType, object tag = null)
        {
            lock (_lock)
            {
                return _registrations.ContainsKey((serviceType, tag));
            }
        }

        public object ResolveType(Type serviceType, object tag = null)
        {
            Registration registration;
            lock (_lock)
            {
                if (!_registrations.TryGetValue((serviceType, tag), out registration))
                {
                    if (tag is not null || serviceType.IsAbstract || serviceType.IsInterface || serviceType.IsValueType || serviceType == typeof(string) || serviceType.ContainsGenericParameters)
                    {
                        throw new TypeNotRegisteredException(serviceType, $"The type '{serviceType.FullName}' is not registered");
                    }

                    // Concrete types resolve without registration, as singletons.
                    registration = new Registration { ImplementationType = serviceType };
                    _registrations[(serviceType, null)] = registration;
                }
            }

            return Resolve(registration);
        }

        public IEnumerable<object> ResolveTypes(Type serviceType)
        {
            List<Registration> registrations;
            lock (_lock)
            {
                registrations = _registrations.Where(x => x.Key.Item1 == serviceType).Select(x => x.Value).ToList();
            }

            return registrations.Select(Resolve).ToList();
        }

        public void RemoveType(Type serviceType, object tag = null)
        {
            lock (_lock)
            {
                _registrations.Remove((serviceType, tag));
            }
        }

        public object GetService(Type serviceType) => IsTypeRegistered(serviceType) ? ResolveType(serviceType) : null;

        private void Register(Type serviceType, object tag, Registration registration, bool registerIfAlreadyRegistered)
        {
            lock (_lock)
            {
                if (!registerIfAlreadyRegistered && _registrations.ContainsKey((serviceType, tag)))
                {
                    return;
                }

                _registrations[(serviceType, tag)] = registration;
            }
        }

        private object Resolve(Registration registration)
        {
            if (registration.HasInstance)
            {
                return registration.Instance;
            }

            // A type registered under a tag gets its own dependencies from that tag where they are registered there.
            var instance = registration.Create is not null
                ? registration.Create(this)
                : registration.Tag is null
                    ? TypeFactory.CreateInstance(registration.ImplementationType)
                    : TypeFactory.CreateInstanceWithTag(registration.ImplementationType, registration.Tag);

            if (registration.RegistrationType == RegistrationType.Singleton)
            {
                lock (_lock)
                {
                    if (registration.HasInstance)
                    {
                        return registration.Instance;
                    }

                    registration.Instance = instance;
                    registration.HasInstance = true;
                }
            }

            return instance;
        }
    }

    public class TypeFactory : ITypeFactory
    {
        private readonly IServiceLocator _serviceLocator;

        public TypeFactory(IServiceLocator serviceLocator)
        {
            _serviceLocator = serviceLocator;
        }

        public static ITypeFactory Default => ServiceLocator.Default.ResolveType<ITypeFactory>();

        public object CreateInstance(Type typeToConstruct) => CreateInstanceWithParametersAndAutoCompletion(typeToConstruct);

        public object CreateInstanceWithParameters(Type typeToConstruct, params object[] parameters)
        {
            parameters ??= Array.Empty<object>();
            foreach (var constructor in GetConstructors(typeToConstruct).Where(x => x.GetParameters().Length == parameters.Length))
            {
                var constructorParameters = constructor.GetParameters();
                if (constructorParameters.Select((p, i) => Fits(p, parameters[i])).All(x => x))
                {
                    var instance = constructor.Invoke(parameters);
                    (instance as INeedCustomInitialization)?.Initialize();
                    return instance;
                }
            }

            throw new InvalidOperationException($"No constructor of '{typeToConstruct.FullName}' takes the given parameters");
        }

        public object CreateInstanceWithParametersAndAutoCompletion(Type typeToConstruct, params object[] parameters)
            => CreateInstance(typeToConstruct, null, parameters);

        public object CreateInstanceWithTag(Type typeToConstruct, object tag) => CreateInstance(typeToConstruct, tag, null);

        public void ClearCache()
        {
        }

        /// <summary>
        /// No record is kept of the types being built, so constructors that depend on each other in
        /// a cycle (A takes B, B takes A) recurse here until the stack overflows, whereas Catel's
        /// TypeFactory throws a CircularDependencyException.
        /// </summary>
        private object CreateInstance(Type typeToConstruct, object tag, object[] parameters)
        {
            parameters ??= Array.Empty<object>();
            Exception lastError = null;
            foreach (var constructor in GetConstructors(typeToConstruct))
            {
                var constructorParameters = constructor.GetParameters();
                if (constructorParameters.Length < parameters.Length ||
                    !parameters.Select((p, i) => Fits(constructorParameters[i], p)).All(x => x))
                {
                    continue;
                }

                var values = new object[constructorParameters.Length];
                var ok = true;
                for (var i = 0; i < constructorParameters.Length; i++)
                {
                    if (i < parameters.Length)
                    {
                        values[i] = parameters[i];
                        continue;
                    }

                    var parameter = constructorParameters[i];
                    if (tag is not null && _serviceLocator.IsTypeRegistered(parameter.ParameterType, tag))
                    {
                        values[i] = _serviceLocator.ResolveType(parameter.ParameterType, tag);
                        continue;
                    }

                    if (_serviceLocator.IsTypeRegistered(parameter.ParameterType) || IsAutoResolvable(parameter.ParameterType))
                    {
                        try
                        {
                            values[i] = _serviceLocator.ResolveType(parameter.ParameterType);
                            continue;
                        }
                        catch (Exception ex) when (ex is TypeNotRegisteredException || ex is InvalidOperationException)
                        {
                            lastError = ex;
                        }
                    }

                    if (parameter.HasDefaultValue)
                    {
                        values[i] = parameter.DefaultValue;
                        continue;
                    }

                    ok = false;
                    break;
                }

                if (ok)
                {
                    try
                    {
                        var instance = constructor.Invoke(values);
                        (instance as INeedCustomInitialization)?.Initialize();
                        return instance;
                    }
                    catch (TargetInvocationException ex) when (ex.InnerException is not null)
                    {
                        System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    }
                }
            }

            throw new InvalidOperationException($"Cannot create an instance of '{typeToConstruct.FullName}': no constructor can be satisfied", lastError);
        }

        private static bool IsAutoResolvable(Type type)
            => type.IsClass && !type.IsAbstract && type != typeof(string) && !type.ContainsGenericParameters && !typeof(Delegate).IsAssignableFrom(type);

        private static IEnumerable<ConstructorInfo> GetConstructors(Type type)
            => type.GetConstructors().OrderByDescending(x => x.GetParameters().Length);

        private static bool Fits(ParameterInfo parameter, object value)
            => value is null ? !parameter.ParameterType.IsValueType || Nullable.GetUnderlyingType(parameter.ParameterType) is not null : parameter.ParameterType.IsInstanceOfType(value);
    }

    public static class ServiceLocatorExtensions
    {
        public static void RegisterType<TService, TServiceImplementation>(this IServiceLocator serviceLocator, RegistrationType registrationType = RegistrationType.Singleton)
            where TServiceImplementation : TService
            => serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), null, registrationType);

        public static void RegisterType<TService, TServiceImplementation>(this IServiceLocator serviceLocator, object tag, RegistrationType registrationType = RegistrationType.Singleton)
            where TServiceImplementation : TService
            => serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), tag, registrationType);

        public static void RegisterType<TService>(this IServiceLocator serviceLocator, Func<IServiceLocator, TService> createServiceFunc, RegistrationType registrationType = RegistrationType.Singleton)
            => serviceLocator.RegisterType(typeof(TService), x => createServiceFunc(x), null, registrationType);

        public static void RegisterTypeIfNotYetRegistered<TService, TServiceImplementation>(this IServiceLocator serviceLocator, RegistrationType registrationType = RegistrationType.Singleton)
            where TServiceImplementation : TService
            => serviceLocator.RegisterType(typeof(TService), typeof(TServiceImplementation), null, registrationType, false);

        public static void RegisterTypeIfNotYetRegistered(this IServiceLocator serviceLocator, Type serviceType, Type serviceImplementationType, RegistrationType registrationType = RegistrationType.Singleton)
            => serviceLocator.RegisterType(serviceType, serviceImplementationType, null, registrationType, false);

        public static void RegisterInstance<TService>(this IServiceLocator serviceLocator, TService instance, object tag = null)
            => serviceLocator.RegisterInstance(typeof(TService), instance, tag);

        public static TService RegisterTypeAndInstantiate<TService>(this IServiceLocator serviceLocator)
        {
            serviceLocator.RegisterType(typeof(TService), typeof(TService));
            return (TService)serviceLocator.ResolveType(typeof(TService));
        }

        public static bool IsTypeRegistered<TService>(this IServiceLocator serviceLocator, object tag = null)
            => serviceLocator.IsTypeRegistered(typeof(TService), tag);

        public static TService ResolveType<TService>(this IServiceLocator serviceLocator, object tag = null)
            => (TService)serviceLocator.ResolveType(typeof(TService), tag);

        public static IEnumerable<TService> ResolveTypes<TService>(this IServiceLocator serviceLocator)
            => serviceLocator.ResolveTypes(typeof(TService)).Cast<TService>();

        public static TService ResolveTypeUsingFactory<TService>(this IServiceLocator serviceLocator)
            => serviceLocator.ResolveType<TService>();

        public static void RemoveType<TService>(this IServiceLocator serviceLocator, object tag = null)
            => serviceLocator.RemoveType(typeof(TService), tag);
    }

    public static class TypeFactoryExtensions
    {
        public static T CreateInstance<T>(this ITypeFactory typeFactory) => (T)typeFactory.CreateInstance(typeof(T));

        public static T CreateInstanceWithParameters<T>(this ITypeFactory typeFactory, params object[] parameters)
            => (T)typeFactory.CreateInstanceWithParameters(typeof(T), parameters);

        public static T CreateInstanceWithParametersAndAutoCompletion<T>(this ITypeFactory typeFactory, params object[] parameters)
            => (T)typeFactory.CreateInstanceWithParametersAndAutoCompletion(typeof(T), parameters);
    }

    public static class ObjectExtensions
    {
        // Every object shares the default service locator here; Catel allows a locator per object.
        public static IServiceLocator GetServiceLocator(this object obj) => ServiceLocator.Default;

        public static ITypeFactory GetTypeFactory(this object obj) => ServiceLocator.Default.ResolveType<ITypeFactory>();
    }
}
