/*
 * Decides the user's A/B test during boot. Awake creates the "ABTestService" context. Start then
 * reads the stored user data and either publishes the saved instance at once or asks the adapter
 * to register. Registration ends in one of two private handlers: success saves and publishes the
 * new instance, failure only reports it. Both handlers call CompleteBootFlow, which clears the
 * loading flag and notifies the app. Awake has to run before Start, because every publish writes
 * into the context that Awake creates.
 */
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;
using Newtonsoft.Json;

namespace BrataRen.Framework.Services.ABTest
{
    /// <summary>
    /// Places the user in an A/B test. On Start, a user who is not in a test yet is registered
    /// with the A/B backend; a user who is keeps their test. The test instance is stored in the
    /// local database and put into the "ABTestService" context under "CurrentTestInstance", then
    /// the boot flow completes.
    /// </summary>
    public class ABTestService : AbstractService, IABTestService
    {
        public delegate void RegisterSuccessCallback(ABTestInstanceData i_testInstanceData);
        public delegate void RegisterErrorCallback(int i_errorCode, string i_errorMessage);
        public delegate void ExitTestCallback(string i_testKey, string i_extraPayload = null);
        public delegate void ABTestBootFlowCompletedCallback();

        public const string CONTEXT_NAME = "ABTestService";
        public const string CONTEXT_KEY__CURRENT_TEST_INSTANCE = "CurrentTestInstance";
        private const string DB_KEY__USER_DATA = "abTestService_UserData";
        private const string USER_TYPE__NEW = "new";
        private const string USER_TYPE__EXISTING = "existing";

        /// <summary>
        /// Neither db nor userService is assigned in this class. Start and the registration
        /// handlers read both, so they must be set before Start runs.
        /// </summary>
        [ServiceDependency(typeof(IPersistencyService))]
        private IPersistencyService db;

        [ServiceDependency(typeof(IUserService))]
        private IUserService userService;

        private readonly string appID;
        private readonly IABTestAPIAdapter apiAdapter;
        private readonly RegisterSuccessCallback onRegisterSuccess;
        private readonly RegisterErrorCallback onRegisterError;
        private readonly ABTestBootFlowCompletedCallback onBootFlowCompleted;
        private ABTestUserData userData;
        /// <summary>
        /// True from the beginning of Start until CompleteBootFlow runs on either path, and false
        /// before Start is called.
        /// </summary>
        private bool isLoading;

        /// <remarks>No flow of this client leaves a test, so i_onExitTest is taken but never called.</remarks>
        internal ABTestService(string i_appID, IABTestAPIAdapter i_apiAdapter, RegisterSuccessCallback i_onRegisterSuccess, RegisterErrorCallback i_onRegisterError,
            ExitTestCallback i_onExitTest, ABTestBootFlowCompletedCallback i_onBootFlowCompleted)
        {
            appID = i_appID;
            apiAdapter = i_apiAdapter;
            onRegisterSuccess = i_onRegisterSuccess;
            onRegisterError = i_onRegisterError;
            onBootFlowCompleted = i_onBootFlowCompleted;
        }

        public bool IsABTestLoading()
        {
            return isLoading;
        }

        public void Awake()
        {
            Context.Context.GetInstance().CreateContext(CONTEXT_NAME);
        }

        public void Start()
        {
            isLoading = true;
            userData = ReadUserData();

            if (userData.currentInstance != null)
            {
                logger.Info("User is in the test " + userData.currentInstance.TestKey + ", no registration needed.");
                PutCurrentInstanceToContext();
                CompleteBootFlow();
                return;
            }

            // The platform is always sent as "android". The user type is "new" when IsFirstInstall
            // is true and "existing" otherwise.
            RegisterRequest request = new RegisterRequest(appID, GGApp.AppVersion, "android", userService.GetUserID(),
                userService.IsFirstInstall() ? USER_TYPE__NEW : USER_TYPE__EXISTING);
            // Start returns here with isLoading still true. The flag clears only when the adapter
            // calls one of the two handlers, so an adapter that never answers leaves the boot flow
            // pending.
            apiAdapter.Register(request, OnRegisterSuccess, OnRegisterError);
        }

        public void Destroy()
        {
        }

        private void OnRegisterSuccess(RegisterResponse i_response, string i_rawResponse)
        {
            // The instance is saved before anything else, so the next Start finds currentInstance
            // set and skips registration.
            userData.currentInstance = i_response.TestData;
            db.SetString(DB_KEY__USER_DATA, JsonConvert.SerializeObject(userData), true);
            PutCurrentInstanceToContext();

            // The app's callback runs after the context already holds the new instance and before
            // the boot flow completes.
            if (onRegisterSuccess != null)
                onRegisterSuccess(i_response.TestData);
            CompleteBootFlow();
        }

        private void OnRegisterError(ErrorResponse i_error, string i_errorPayload)
        {
            // Nothing is saved on failure, so currentInstance stays as it was and the next Start
            // registers again. The boot flow still completes, so a failed registration does not
            // hold the app up.
            logger.Warning("Registration to A/B test failed: [" + i_error.ErrorCode + "] " + i_error.ErrorMessage);
            if (onRegisterError != null)
                onRegisterError(i_error.ErrorCode, i_error.ErrorMessage);
            CompleteBootFlow();
        }

        private void CompleteBootFlow()
        {
            isLoading = false;
            if (onBootFlowCompleted != null)
                onBootFlowCompleted();
        }

        private void PutCurrentInstanceToContext()
        {
            Context.Context.GetInstance().PutData(CONTEXT_NAME, CONTEXT_KEY__CURRENT_TEST_INSTANCE, userData.currentInstance, true);
        }

        /// <summary>
        /// Stored data that cannot be read counts as none, so the user registers again.
        /// </summary>
        private ABTestUserData ReadUserData()
        {
            ABTestUserData stored = null;
            string json = db.GetString(DB_KEY__USER_DATA, null);
            if (!string.IsNullOrEmpty(json))
            {
                try
                {
                    stored = JsonConvert.DeserializeObject<ABTestUserData>(json);
                }
                catch (JsonException e)
                {
                    logger.Warning("Stored A/B test data could not be read: " + e.Message);
                }
            }

            // Never returns null, so Start can read currentInstance without a check. A missing key
            // gives null from GetString, empty text is skipped, and the JSON text "null"
            // deserializes to null; all three end in a fresh ABTestUserData. Only JsonException is
            // caught, so any other exception from deserializing passes on to Start.
            return stored ?? new ABTestUserData();
        }
    }
}
