/*
 * Builds IVerifier instances. The overload taking a coroutine controller wraps it in an
 * HttpAdapterUnityImpl and passes that to the overload taking an HTTP adapter.
 */
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Http;

namespace BrataRen.Framework.Services.Verification
{
    public class VerifierFactory
    {
        public VerifierFactory ()
        {}
		public static IVerifier create(string platform, IHttpAdapter httpAdapter)
		{
				IVerifier verifier = null;

				// The platform argument is not read; every call returns a GooglePlayVerifier.
				verifier = new GooglePlayVerifier(httpAdapter);
            return verifier;
        }

		public static IVerifier create(string platform, ICoroutineController coroutineController)
		{
			// Uses the Unity HTTP adapter's default request timeout of 5 seconds.
			return create (platform, new HttpAdapterUnityImpl (coroutineController, HttpAdapterUnityImpl.DEFAULT_REQUEST_TIMEOUT));
		}
    }
}
