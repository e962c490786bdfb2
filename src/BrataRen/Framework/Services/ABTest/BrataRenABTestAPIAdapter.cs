/*
 * Makes the three A/B test service calls over HTTP and turns the replies into typed responses.
 * Each call logs its request, builds its URL from an environment-dependent base, sends the
 * request, and logs the reply. The reply then goes through checkIfErrorResponse: a non-null result
 * goes to the error handler with the raw error payload. Otherwise the body is deserialized and
 * passed, together with the raw text, to the success handler. Register and NotifyStatus POST the
 * request as UTF-8 JSON, while GetTestStatus uses GET and sends no body.
 */
using System;
using System.Text;
using BrataRen.Framework.Http;
using BrataRen.Framework.CoroutineController;
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Logger;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    internal class BrataRenABTestAPIAdapter : IABTestAPIAdapter
    {
        private readonly IHttpAdapter httpAdapter;
        private readonly LogWriter logger = GGLogger.GetLogWriter(typeof(BrataRenABTestAPIAdapter), false);

        public BrataRenABTestAPIAdapter()
        {
            ICoroutineController coroutineController = new CoroutineContollerImpl();
            // Each adapter instance owns its own coroutine controller and HTTP adapter, and all
            // three calls share them.
            this.httpAdapter = new HttpAdapterUnityImpl(coroutineController, 15f);
        }

        public void Register(
            RegisterRequest i_request,
            ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, 
            ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler)
        {
            FixRequestPlatform(i_request);

            String requestJson = JsonConvert.SerializeObject(i_request);
            // A null or empty JSON string is sent as a null body rather than as zero bytes.
            Byte[] requestData = String.IsNullOrEmpty(requestJson) ? null : Encoding.UTF8.GetBytes(requestJson);

            string registerURL = getRegisterURL();
            logger.Info("Calling ABTest service <POST> \"register\" " +
                "\n\t-Endpoint: " + registerURL +
                "\n\t-Data: " + requestJson);

            this.httpAdapter.Post(registerURL, requestData, (responseAsText, httpError, responseAsBytes, errorPayload) => 
            {
                logger.Info("Response to ABTest service \"register\" " +
                    "\n\t-Endpoint: " + registerURL +
                    "\n\t-ResponseText: " + responseAsText +
                    "\n\t-HttpError: " + httpError +
                    "\n\t-ErrorPayload: " + errorPayload);
                
                ErrorResponse error = checkIfErrorResponse(responseAsText, httpError, errorPayload);
                // Returning here means the success path never runs for a reply classed as an
                // error.
                if(error != null)
                {
                    i_errorHandler.Invoke(error, errorPayload);
                    return;
                }
                
                // The register body is the test instance itself, not a response envelope. It is
                // wrapped in a RegisterResponse locally, and "ok" is set by hand because the body
                // carries no status field.
                ABTestInstanceData testData = JsonConvert.DeserializeObject<ABTestInstanceData> (responseAsText);

                RegisterResponse response = new RegisterResponse();
                response.ResponseStatus = "ok";
                response.TestData = testData;
                
                i_successHandler.Invoke(response, responseAsText);
            });
        }

        public void NotifyStatus(
            NotifyStatusRequest i_request, 
            ABTestServiceConsts.InternalNotifyStatusSuccessHandler i_successHandler, 
            ABTestServiceConsts.InternalNotifyStatusErrorHandler i_errorHandler)
        {
            FixRequestPlatform(i_request);

            // The test key goes into the URL path; being ignored by JSON, it is absent from the
            // body.
            string notifyStatusURL = getNotifyStatusURL(i_request.TestKey);

            String requestJson = JsonConvert.SerializeObject(i_request);
            Byte[] requestData = String.IsNullOrEmpty(requestJson) ? null : Encoding.UTF8.GetBytes(requestJson);

            logger.Info("Calling ABTest service <POST> \"notify-status\" " +
                "\n\t-Endpoint: " + notifyStatusURL +
                "\n\t-Data: " + requestJson);

            this.httpAdapter.Post(notifyStatusURL, requestData, (responseAsText, httpError, responseAsBytes, errorPayload) => 
            {
                logger.Info("Response to ABTest service \"notify-status\" " +
                    "\n\t-Endpoint: " + notifyStatusURL +
                    "\n\t-ResponseText: " + responseAsText +
                    "\n\t-HttpError: " + httpError +
                    "\n\t-ErrorPayload: " + errorPayload);

                ErrorResponse error = checkIfErrorResponse(responseAsText, httpError, errorPayload);
                if(error != null)
                {
                    i_errorHandler.Invoke(error, errorPayload);
                    return;
                }

                // Unlike Register, the notify-status body is parsed directly as the response type,
                // status field included.
                NotifyStatusResponse response = JsonConvert.DeserializeObject<NotifyStatusResponse> (responseAsText);
                i_successHandler.Invoke(response, responseAsText);
            });
        }

        public void GetTestStatus(
            GetTestStatusRequest i_request,
            ABTestServiceConsts.InternalGetTestStatusSuccessHandler i_successHandler, 
            ABTestServiceConsts.InternalGetTestStatusErrorHandler i_errorHandler)
        {
            FixRequestPlatform(i_request);

            string getTestStatusURL = getGetTestStatusURL(i_request.TestKey);

            String requestJson = JsonConvert.SerializeObject(i_request);
            logger.Info("Calling ABTest service <GET> \"get-test-status\" " +
                "\n\t-Endpoint: " + getTestStatusURL );

            this.httpAdapter.Get(getTestStatusURL, (responseAsText, httpError, responseAsBytes, errorPayload) => 
            {
                logger.Info("Response to ABTest service \"get-test-status\" " +
                    "\n\t-Endpoint: " + getTestStatusURL +
                    "\n\t-ResponseText: " + responseAsText +
                    "\n\t-HttpError: " + httpError +
                    "\n\t-ErrorPayload: " + errorPayload);

                ErrorResponse error = checkIfErrorResponse(responseAsText, httpError, errorPayload);
                if(error != null)
                {
                    i_errorHandler.Invoke(error, errorPayload);
                    return;
                }

                GetTestStatusResponse response = JsonConvert.DeserializeObject<GetTestStatusResponse> (responseAsText);
                i_successHandler.Invoke(response, responseAsText);
            }, false);
        }

        private static string getAPIEndpoint()
        {
            string endpoint = null;
            // Staging and production share one base. UNKNWON, and any other value, yields null.
            switch(GGApp.Environment)
            {
                case GGEnvironment.UNKNWON:
                    endpoint = null;
                    break;
                case GGEnvironment.STAGING:
                case GGEnvironment.PRODUCTION:
                    endpoint = "https://ab.backend.example";
                    break;
                default:
                    endpoint = null;
                    break;
            }
            return endpoint;
        }

        private static string getRegisterURL()
        {
            // String concatenation treats null as empty, so with no base the result is just the
            // relative path "/v2/register".
            return getAPIEndpoint() + "/v2/register";
        }

        private static string getNotifyStatusURL(string i_testKey)
        {
            // For test key "abc" this gives the base followed by "/v2/test/abc/notify-status".
            // With a null base it gives only the path.
            return String.Format(getAPIEndpoint() + "/v2/test/{0}/notify-status",i_testKey);
        }
        
        private static string getGetTestStatusURL(string i_testKey)
        {
            return String.Format(getAPIEndpoint() + "/v2/test/{0}",i_testKey);
        }

        private static void FixRequestPlatform(BaseRequest i_request)
        {
        }

        /// <summary>
        /// Classifies a reply into one of three cases. With no HTTP error, the body must
        /// deserialize to a non-null ABTestInstanceData, even for the notify-status and
        /// get-test-status calls; otherwise the error message is INVALID_JSON. With an HTTP error
        /// and a payload, the payload is parsed as an ErrorResponse. With an HTTP error and no
        /// payload, the message is UNKNOWN. Errors built here always use code -1. A null return
        /// means success.
        /// </summary>
        private static ErrorResponse checkIfErrorResponse(string i_responseText, HttpError i_httpError, string i_errorPayload)
        {
            ErrorResponse result = null;

            if(i_httpError == HttpError.None)
            {
                if(!string.IsNullOrEmpty(i_responseText))
                {
                    ABTestInstanceData testInstance = null;
                    try
                    {
                        // Only JsonException is caught here, so any other exception thrown during
                        // parsing propagates out of the HTTP callback.
                        testInstance = JsonConvert.DeserializeObject<ABTestInstanceData> (i_responseText);
                    }
                    catch (JsonException)
                    {
                        testInstance = null;
                    }
                    // Covers malformed text as well as a body that is the JSON literal null, since
                    // both leave testInstance null.
                    if(testInstance == null)
                    {
                        result = new ErrorResponse();
                        result.ResponseStatus = "error";
                        result.ErrorCode = -1;
                        result.ErrorMessage = "INVALID_JSON";
                    }
                }
                else
                {
                    result = new ErrorResponse();
                    result.ResponseStatus = "error";
                    result.ErrorCode = -1;
                    result.ErrorMessage = "INVALID_JSON";
                }
            }
            else if(!string.IsNullOrEmpty(i_errorPayload))
            {
                try
                {
                    // Every exception is caught here. If the payload cannot be parsed, the
                    // fallback message below is the response text, not the payload.
                    result = JsonConvert.DeserializeObject<ErrorResponse>(i_errorPayload);
                }
                catch (System.Exception)
                {
                    result = new ErrorResponse();
                    result.ResponseStatus = "error";
                    result.ErrorCode = -1;
                    result.ErrorMessage = i_responseText;
                }
            }
            else
            {
                result = new ErrorResponse();
                result.ResponseStatus = "error";
                result.ErrorCode = -1;
                result.ErrorMessage = "UNKNOWN";
            }

            return result;
        }
    }
}
