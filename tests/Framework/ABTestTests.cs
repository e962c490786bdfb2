/*
 * Checks the A/B test service and its HTTP API adapter. The service tests boot the service through
 * the service locator, with a persistency service, a fake user and a chosen backend adapter. The
 * `calls` list records, in order, which of the service's four callbacks fired. The adapter tests
 * drive the real API adapter over a fake HTTP transport that answers at once. Each test then
 * checks the request URL and body and how replies and failures map to response objects.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using BrataRen.Framework.Http;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;
using Newtonsoft.Json.Linq;
using Xunit;
using Ctx = BrataRen.Framework.Context.Context;

namespace Tests.Framework
{
    public class ABTestTests
    {
        /// <summary>
        /// IsFirstInstall is what the register request's user type follows: true gives "new" in the
        /// second test. FirstInstall is a public field so a test can flip it between boots.
        /// </summary>
        class FakeUser : IUserService
        {
            public bool FirstInstall = true;
            public void Awake() { }
            public void Start() { }
            public void Destroy() { }
            public string GetUserID() => "user-1";
            public string GetIDFA() => "";
            public bool IsFirstInstall() => FirstInstall;
        }

        /// <summary>
        /// Answers every Register synchronously with success, so the service's callbacks have
        /// already run when Boot returns. Each request is kept for inspection, and the canned
        /// instance is test "test-a", variant "B", with variantData {"speed":2}.
        /// </summary>
        class SucceedingAdapter : IABTestAPIAdapter
        {
            public readonly List<RegisterRequest> Registered = new List<RegisterRequest>();
            public void Register(RegisterRequest i_request, ABTestServiceConsts.InternalRegisterSuccessHandler i_successHandler, ABTestServiceConsts.InternalRegisterErrorHandler i_errorHandler)
            {
                Registered.Add(i_request);
                i_successHandler(new RegisterResponse(new ABTestInstanceData("test-a", "B", JObject.Parse("{\"speed\":2}"), "running", "1", null, "0", "9", "active", "1.0", "1")), "{}");
            }
        }

        /// <summary>
        /// Shared by all callbacks set up in Boot, so its order is the order the service fired
        /// them: "success:&lt;key&gt;", "error:&lt;code&gt;:&lt;message&gt;", "exit" or
        /// "completed".
        /// </summary>
        readonly List<string> calls = new List<string>();

        ABTestService Boot(IABTestAPIAdapter adapter, FakeUser user)
        {
            ABTestService service = new ABTestService("app-id", adapter,
                data => calls.Add("success:" + data.TestKey), (code, message) => calls.Add("error:" + code + ":" + message),
                (key, payload) => calls.Add("exit"), () => calls.Add("completed"));
            // Loading the services is what starts the A/B test flow; the asserts right after Boot
            // rely on the adapter having answered within this call.
            ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService>
            {
                { typeof(IPersistencyService), new PersistencyService(new IDataStoreAdapter[] { new PlayerPrefsAdapter() }) },
                { typeof(IUserService), user },
                { typeof(IABTestService), service },
            }, null);
            return service;
        }

        /// <summary>
        /// Reads the current test instance that the service publishes in the shared context; null
        /// when no test was registered or restored.
        /// </summary>
        static object CurrentInstance() => Ctx.GetInstance().GetData(ABTestService.CONTEXT_NAME, ABTestService.CONTEXT_KEY__CURRENT_TEST_INSTANCE);

        [Fact]
        public void Boot_With_The_Mock_Backend_Reports_The_Error_And_Completes()
        {
            using (new FrameworkTestEnv())
            {
                // The mock backend fails with error code 0 and an empty message. The service still
                // fires "completed" afterwards and leaves nothing in the context.
                ABTestService service = Boot(new MockABTestAPIAdapter(), new FakeUser());
                Assert.False(service.IsABTestLoading());
                Assert.Equal(new[] { "error:0:", "completed" }, calls);
                Assert.Null(CurrentInstance());
            }
        }

        [Fact]
        public void Registered_Test_Is_Stored_Put_In_Context_And_Kept_On_Next_Boot()
        {
            using (new FrameworkTestEnv())
            {
                SucceedingAdapter adapter = new SucceedingAdapter();
                FakeUser user = new FakeUser();
                Boot(adapter, user);
                Assert.Equal(new[] { "success:test-a", "completed" }, calls);
                RegisterRequest request = Assert.Single(adapter.Registered);
                Assert.Equal(new[] { "app-id", "user-1", "new", "android" }, new[] { request.AppID, request.UserID, request.UserType, request.Platform });
                Assert.Equal("B", ((ABTestInstanceData)CurrentInstance()).VariantKey);

                calls.Clear();
                // The context is cleared before the second boot, so the instance found afterwards
                // cannot come from it. It must be restored from what the first boot stored through
                // the persistency service, with its variant data intact, and no second
                // registration is made.
                Ctx.Destroy();
                user.FirstInstall = false;
                ABTestService again = Boot(adapter, user);
                Assert.Single(adapter.Registered);
                Assert.Equal(new[] { "completed" }, calls);
                ABTestInstanceData restored = (ABTestInstanceData)CurrentInstance();
                Assert.Equal("test-a", restored.TestKey);
                Assert.Equal(2, (int)restored.VariantData["speed"]);
                Assert.False(again.IsABTestLoading());
            }
        }

        /// <summary>
        /// Builds the real API adapter and puts the fake transport into its private httpAdapter
        /// field by reflection. It returns whatever the callback passed to `call` delivered, or
        /// null if that callback did not run before returning.
        /// </summary>
        static T Call<T>(Action<BrataRenABTestAPIAdapter, Action<T>> call, FakeHttpAdapter http) where T : class
        {
            BrataRenABTestAPIAdapter adapter = new BrataRenABTestAPIAdapter();
            typeof(BrataRenABTestAPIAdapter).GetField("httpAdapter", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(adapter, http);
            T result = null;
            call(adapter, r => result = r);
            return result;
        }

        /// <summary>
        /// Argument order matches the body checks below: app id, version, platform, user id ("u")
        /// and user type ("new").
        /// </summary>
        static RegisterRequest NewRegister() => new RegisterRequest("app", "1.0", "android", "u", "new");

        /// <summary>
        /// Runs a registration that is expected to fail and returns the ErrorResponse given to the
        /// error handler; the success handler does nothing.
        /// </summary>
        static ErrorResponse RegisterError(FakeHttpAdapter http) =>
            Call<ErrorResponse>((a, done) => a.Register(NewRegister(), (r, raw) => { }, (e, payload) => done(e)), http);

        [Fact]
        public void Api_Adapter_Parses_A_Registration()
        {
            FakeHttpAdapter http = new FakeHttpAdapter { Text = "{\"testKey\":\"t\",\"variantKey\":\"A\",\"variantData\":{\"x\":1}}" };
            RegisterResponse response = Call<RegisterResponse>((a, done) => a.Register(NewRegister(), (r, raw) => done(r), (e, p) => { }), http);
            // The reply has no status field, yet the parsed response reports "ok".
            Assert.Equal("ok", response.ResponseStatus);
            Assert.Equal("A", response.TestData.VariantKey);
            Assert.EndsWith("/v2/register", http.Urls[0]);
            JObject body = JObject.Parse(Encoding.UTF8.GetString(http.Payloads[0]));
            Assert.Equal("new", (string)body["type"]);
            Assert.Equal("u", (string)body["userId"]);

            FakeHttpAdapter statusHttp = new FakeHttpAdapter { Text = "{\"status\":\"ok\",\"testKey\":\"t\",\"testInstanceStatus\":\"left\"}" };
            NotifyStatusResponse status = Call<NotifyStatusResponse>((a, done) => a.NotifyStatus(new NotifyStatusRequest("app", "1", "android", "u", "t", "left", "why"), (r, raw) => done(r), (e, p) => { }), statusHttp);
            Assert.Equal("left", status.TestInstanceStatus);
            Assert.EndsWith("/v2/test/t/notify-status", statusHttp.Urls[0]);
            // The test key travels only in the URL path; the notify-status body must not carry it.
            Assert.DoesNotContain("testKey", Encoding.UTF8.GetString(statusHttp.Payloads[0]));
        }

        [Fact]
        public void Api_Adapter_Maps_Transport_And_Server_Errors()
        {
            // An empty reply and a literal JSON null both count as unparseable and give the
            // message INVALID_JSON.
            Assert.Equal("INVALID_JSON", RegisterError(new FakeHttpAdapter { Text = "" }).ErrorMessage);
            Assert.Equal("INVALID_JSON", RegisterError(new FakeHttpAdapter { Text = "null" }).ErrorMessage);
            ErrorResponse server = RegisterError(new FakeHttpAdapter { Error = HttpError.Client, ErrorPayload = "{\"status\":\"error\",\"errorCode\":42,\"errorMessage\":\"TEST_OVER\"}" });
            Assert.Equal(42, server.ErrorCode);
            Assert.Equal("TEST_OVER", server.ErrorMessage);
            // When the error payload is not JSON, the code falls back to -1 and the message to the
            // HTTP text; a timeout gives the message UNKNOWN.
            ErrorResponse garbled = RegisterError(new FakeHttpAdapter { Error = HttpError.Client, Text = "Bad Gateway", ErrorPayload = "<html>" });
            Assert.Equal(-1, garbled.ErrorCode);
            Assert.Equal("Bad Gateway", garbled.ErrorMessage);
            Assert.Equal("UNKNOWN", RegisterError(new FakeHttpAdapter { Error = HttpError.Timeout }).ErrorMessage);
        }
    }
}
