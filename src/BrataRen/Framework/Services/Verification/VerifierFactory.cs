using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Http;

namespace BrataRen.Framework.Services.Verification
{
    public class VerifierFactory
    {
        public VerifierFactory ()
        {}
		/// <summary>
		/// The platform argument is ignored; a Google Play verifier is always returned.
		/// </summary>
		public static IVerifier create(string platform, IHttpAdapter httpAdapter)
		{
				IVerifier verifier = null;

				verifier = new GooglePlayVerifier(httpAdapter);
            return verifier;
        }

		public static IVerifier create(string platform, ICoroutineController coroutineController)
		{
			// Uses a 5-second value for the Unity HTTP adapter.
			return create (platform, new HttpAdapterUnityImpl (coroutineController, 5f));
		}
    }
}
