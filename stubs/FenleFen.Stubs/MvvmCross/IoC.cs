// Stand-in for MvvmCross's IoC container (MvvmCross.Platform / .IoC): constructor injection, singletons,
// lazy singletons and the CreatableTypes() registration scan.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform.IoC
{
	public class MvxIoCResolveException : Exception
	{
		public MvxIoCResolveException(string message) : base(message) { }
	}

	public interface IMvxIoCProvider
	{
		bool CanResolve(Type type);
		T Resolve<T>() where T : class;
		object IoCConstruct(Type type);
		void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
		void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class;
		void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class;
		void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class;
		void RegisterSingleton(Type type, Func<object> constructor);
		void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
	}

	public class MvxIoCContainer : IMvxIoCProvider
	{
		readonly Dictionary<Type, Func<object>> factories = new Dictionary<Type, Func<object>>();

		public bool CanResolve(Type type)
		{
			lock (factories)
				return factories.ContainsKey(type);
		}

		public object Resolve(Type type)
		{
			Func<object> factory;
			lock (factories)
				factories.TryGetValue(type, out factory);
			if (factory == null)
				throw new MvxIoCResolveException("Failed to resolve type " + type.FullName);
			return factory();
		}

		public T Resolve<T>() where T : class => (T)Resolve(typeof(T));

		/// <summary>Uses the constructor with the most parameters; each is resolved, or takes its default when optional.</summary>
		public object IoCConstruct(Type type)
		{
			var constructor = type.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.Where(c => !c.IsPrivate)
				.OrderByDescending(c => c.GetParameters().Length)
				.FirstOrDefault() ?? throw new MvxIoCResolveException("No constructor for " + type.FullName);
			var arguments = constructor.GetParameters().Select(p =>
			{
				if (CanResolve(p.ParameterType))
					return Resolve(p.ParameterType);
				if (p.IsOptional)
					return p.DefaultValue;
				throw new MvxIoCResolveException($"Failed to resolve parameter {p.Name} of type {p.ParameterType.Name} when creating {type.FullName}");
			}).ToArray();
			return constructor.Invoke(arguments);
		}

		void Set(Type type, Func<object> factory)
		{
			lock (factories)
				factories[type] = factory;
		}

		public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));
		public void RegisterType<TInterface>(Func<TInterface> constructor) where TInterface : class => Set(typeof(TInterface), constructor);
		public void RegisterType(Type from, Type to) => Set(from, () => IoCConstruct(to));
		public void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class => Set(typeof(TInterface), () => instance);
		public void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class => RegisterSingleton(typeof(TInterface), constructor);

		public void RegisterSingleton(Type type, Func<object> constructor)
		{
			var lazy = new Lazy<object>(constructor);
			Set(type, () => lazy.Value);
		}

		public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
		{
			RegisterSingleton(typeof(TInterface), () => IoCConstruct(typeof(TType)));
		}
	}

	public class ServiceTypeAndImplementationTypePair
	{
		public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
		{
			ServiceTypes = serviceTypes;
			ImplementationType = implementationType;
		}

		public List<Type> ServiceTypes { get; }
		public Type ImplementationType { get; }
	}

	public static class MvxTypeExtensions
	{
		public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
		{
			return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
				&& t.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(c => !c.IsPrivate));
		}

		public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix) => types.Where(t => t.Name.EndsWith(suffix));

		public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
		{
			return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
		}

		/// <summary>One shared instance per implementation, made on the first resolve of any of its interfaces.</summary>
		public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
		{
			foreach (var pair in pairs)
			{
				if (pair.ServiceTypes.Count == 0)
					continue;
				var implementation = pair.ImplementationType;
				var lazy = new Lazy<object>(() => Mvx.IoCProvider.IoCConstruct(implementation));
				foreach (var service in pair.ServiceTypes)
					Mvx.IoCProvider.RegisterSingleton(service, () => lazy.Value);
			}
		}
	}
}

namespace MvvmCross.Platform
{
	using MvvmCross.Platform.IoC;

	public static class Mvx
	{
		public static IMvxIoCProvider IoCProvider { get; set; } = new MvxIoCContainer();

		public static T Resolve<T>() where T : class => IoCProvider.Resolve<T>();
		public static bool CanResolve<T>() where T : class => IoCProvider.CanResolve(typeof(T));
		public static void RegisterSingleton<T>(T instance) where T : class => IoCProvider.RegisterSingleton(instance);
		public static void RegisterSingleton<T>(Func<T> constructor) where T : class => IoCProvider.RegisterSingleton(constructor);
		public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
			=> IoCProvider.LazyConstructAndRegisterSingleton<TInterface, TType>();

		/// <summary>
		/// This stub writes straight to standard error with an "mvx: " prefix. MvvmCross routes
		/// Mvx.Error through its own trace and logging.
		/// </summary>
		public static void Error(string message, params object[] args) => Console.Error.WriteLine("mvx: " + (args.Length > 0 ? string.Format(message, args) : message));
	}
}

namespace MvvmCross.Platform.WeakSubscription
{
	internal static class NamespacePlaceholder { }
}
