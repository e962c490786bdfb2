/*
 * Wraps an IService so that each lifecycle call (Awake, Start, Destroy) is bracketed by pre and
 * post hooks when the wrapped service derives from AbstractService. For any other service it only
 * forwards the call. The wrapped instance stays reachable through getOriginalService.
 */
namespace BrataRen.Framework.Services
{
	internal class ServiceDecorator : IService
	{
		private readonly IService serviceToDecorate;
		/// <summary>
		/// Cast once in the constructor. It is null when the service is not an AbstractService,
		/// which turns every hook off.
		/// </summary>
		private readonly AbstractService serviceAsAbstractService;

		private ServiceDecorator() { }

		public ServiceDecorator(IService i_serviceToDecorate)
		{
			serviceToDecorate = i_serviceToDecorate;
			serviceAsAbstractService = serviceToDecorate as AbstractService;
		}

		public IService getOriginalService()
		{
			return serviceToDecorate;
		}

		public void Awake()
		{
			// Added to allow a service to have something done before an
			// Awake, much like what can be done with Start.
			if( serviceAsAbstractService != null )
				serviceAsAbstractService.preAwake();

			serviceToDecorate.Awake();

			if( serviceAsAbstractService != null )
				serviceAsAbstractService.postAwake();
		}

		public void Start()
		{
			if( serviceAsAbstractService != null )
				serviceAsAbstractService.preStart();

			serviceToDecorate.Start();

			if( serviceAsAbstractService != null )
				serviceAsAbstractService.postStart();
		}

		public void Destroy()
		{
			if( serviceAsAbstractService != null )
				serviceAsAbstractService.preDestroy();

			// Each lifecycle method runs in the same order: pre hook, the service's own method,
			// then post hook.
			serviceToDecorate.Destroy();

			if( serviceAsAbstractService != null )
				serviceAsAbstractService.postDestroy();
		}
	}
}
