/*
 * Boots the whole app once through ContextInitializer and GGApp.Init, then checks what that leaves
 * behind: the context entries, the core services in the ServiceLocator, and the order in which the
 * config callbacks fire.
 */
using System.Collections.Generic;
using BrataRen.Framework.Core;
using BrataRen.Framework.Core.App;
using BrataRen.Framework.Services;
using BrataRen.Framework.Services.ABTest;
using BrataRen.Framework.Services.Analytics;
using BrataRen.Framework.Services.Database;
using BrataRen.Framework.Services.User;
using Xunit;
using Ctx = BrataRen.Framework.Context.Context;

namespace Tests.Framework
{
    public class AppBootTests
    {
        [Fact]
        public void Init_Fills_The_Contexts_And_Starts_The_Core_Services()
        {
            using (new FrameworkTestEnv())
            {
                List<string> abTest = new List<string>();
                ContextInitializer.Initialize();
                // Each callback appends its own label to abTest, so the list records which ones
                // ran and in what order; the third callback does nothing.
                GGApp.Init(new GGAppConfig("app", d => abTest.Add("registered"), (code, message) => abTest.Add("register failed"), (k, p) => { }, () => abTest.Add("completed"), null), null);

                Assert.Equal(GGEnvironment.PRODUCTION, GGApp.Environment);
                Assert.Equal(GGMode.PRODUCTION, Ctx.GetInstance().GetData("CoreApp", "AppRunMode"));
                Assert.Equal("android", Ctx.GetInstance().GetData("CoreApp", "PlatformStr"));
                Assert.Equal(GGEnvironment.PRODUCTION, Ctx.GetInstance().GetData("AnalyticsService", "Environment"));

                string userID = ServiceLocator.Instance.GetService<IUserService>().GetUserID();
                // The generated user ID is 32 lowercase hex characters, persisted under
                // userService_UserId and mirrored into the CoreApp context.
                Assert.Matches("^[0-9a-f]{32}$", userID);
                Assert.Equal(userID, ServiceLocator.Instance.GetService<IPersistencyService>().GetString("userService_UserId"));
                Assert.Equal(userID, Ctx.GetInstance().GetData("CoreApp", "UserID"));
                Assert.True(((AnalyticsService)ServiceLocator.Instance.GetService<IAnalyticsService>()).IsReady());
                Assert.False(ServiceLocator.Instance.GetService<IABTestService>().IsABTestLoading());
                // Registration reports a failure in this environment, yet the completion callback
                // still runs after it, and the success callback never does.
                Assert.Equal(new[] { "register failed", "completed" }, abTest);
            }
        }
    }
}
