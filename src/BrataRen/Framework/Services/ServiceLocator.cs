using System;
using System.Collections.Generic;
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services
{
	/// <summary>
	/// Process-wide registry of services, keyed by the type they are looked up with.
	/// </summary>
	public class ServiceLocator
	{
		private static ServiceLocator s_instance;

		private readonly Dictionary<Type, ServiceDecorator> services = new Dictionary<Type, ServiceDecorator>();

		private ServiceLocator()
		{
		}

		public static ServiceLocator Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new ServiceLocator();
				}

				return s_instance;
			}
		}

		/// <summary>
		/// Registers every service first, replacing one already registered under the same key,
		/// so that services of the batch can depend on each other. Then wakes them all and starts
		/// them all, in the order given, and calls i_onLoaded when it is set.
		/// </summary>
		public void LoadServices(Dictionary<Type, IService> i_services, Action i_onLoaded)
		{
			List<ServiceDecorator> loaded = new List<ServiceDecorator>();
			foreach (KeyValuePair<Type, IService> service in i_services)
			{
				ServiceDecorator decorator = new ServiceDecorator(service.Value);
				this.services[service.Key] = decorator;
				loaded.Add(decorator);
			}

			foreach (ServiceDecorator service in loaded)
			{
				service.Awake();
			}

			foreach (ServiceDecorator service in loaded)
			{
				service.Start();
			}

			if (i_onLoaded != null)
			{
				i_onLoaded();
			}
		}

		public bool HasService<T>()
		{
			return this.services.ContainsKey(typeof(T));
		}

		public T GetService<T>()
		{
			return (T)this.GetService(typeof(T));
		}

		/// <summary>
		/// Throws a GGException with error code 10002 for a type that is not registered.
		/// </summary>
		public object GetService(Type i_type)
		{
			ServiceDecorator service;
			if (!this.services.TryGetValue(i_type, out service))
			{
				throw GGExceptionHelper.CreateException(10002, typeof(ServiceLocator), new string[] { i_type.FullName });
			}

			return service.getOriginalService();
		}
	}
}
