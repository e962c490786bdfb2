/*
 * Imitates the AB test API adapter without any network call. Each method serializes its request,
 * builds the URL it would call, and logs them. It then calls the error handler synchronously with
 * an empty ErrorResponse and null. The success handlers are never invoked, so callers always take
 * the failure path.
 */
namespace BrataRen.Framework.Services.ABTest
{
	internal class MockABTestAPIAdapter : IABTestAPIAdapter
	{
		private BrataRen.Framework.Logger.LogWriter logger = BrataRen.Framework.Logger.GGLogger.GetLogWriter(typeof(MockABTestAPIAdapter));
		public void Register(RegisterRequest i_request, ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler)
		{
			string requestString = Newtonsoft.Json.JsonConvert.SerializeObject(i_request);
			byte[] postDataBytes = (string.IsNullOrEmpty(requestString))? null: System.Text.Encoding.UTF8.GetBytes(requestString);
			string URL = getRegisterURL();
			logger.Log(BrataRen.Framework.Logger.LogLevel.Custom, "[MOCK] Calling ABTest service <POST> \"register\" \n\t-Endpoint: " + URL + "\n\t-Data: " + requestString , "#ff00ffff");
			// The error handler runs before Register returns, so callers receive the callback
			// during the call itself.
			i_errorHandler(new ErrorResponse(), null);
		}

		public void NotifyStatus(NotifyStatusRequest i_request, ABTestServiceConsts.InternalNotifyStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalNotifyStatusErrorHandler i_errorHandler)
		{
			string requestString = Newtonsoft.Json.JsonConvert.SerializeObject(i_request);
			byte[] postDataBytes = (string.IsNullOrEmpty(requestString))? null: System.Text.Encoding.UTF8.GetBytes(requestString);
			// i_request must be non-null, since its TestKey is read directly.
			string URL = getNotifyStatusURL(i_request.TestKey);
			logger.Log(BrataRen.Framework.Logger.LogLevel.Custom, "[MOCK] Calling ABTest service <POST> \"notify-status\" \n\t-Endpoint: " + URL + "\n\t-Data: " + requestString , "#ff00ffff");
			i_errorHandler(new ErrorResponse(), null);
		}

		public void GetTestStatus(GetTestStatusRequest i_request, ABTestServiceConsts.InternalGetTestStatusSuccessHandler i_successHandler, ABTestServiceConsts.InternalGetTestStatusErrorHandler i_errorHandler)
		{
			string URL = getGetTestStatusURL(i_request.TestKey);
			string requestString = Newtonsoft.Json.JsonConvert.SerializeObject(i_request);
			// Only the URL is logged for this GET; the serialized request is left out of the log
			// line.
			logger.Log(BrataRen.Framework.Logger.LogLevel.Custom, "[MOCK] Calling ABTest service <GET> \"get-test-status\" \n\t-Endpoint: " + URL , "#ff00ffff");
			i_errorHandler(new ErrorResponse(), null);
		}
		private static string getAPIEndpoint()
		{
			return "mock://gram_ab_mock";
		}
		private static string getRegisterURL()
		{
			return getAPIEndpoint() + "/v2/register";
		}
		private static string getNotifyStatusURL(string i_testKey)
		{
			return string.Format(getAPIEndpoint() + "/v2/test/{0}/notify-status", i_testKey);
		}
		private static string getGetTestStatusURL(string i_testKey)
		{
			return string.Format(getAPIEndpoint() + "/v2/test/{0}", i_testKey);
		}
	}
}
