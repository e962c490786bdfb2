/*
 * Checks that ServiceLocator.LoadServices injects fields marked with ServiceDependency, runs each
 * service's Awake and Start, and calls the completion callback. Lookups of unregistered types and
 * unmet dependencies must throw GGException with an error code. The locator instance is shared by
 * all tests, and IMissing is never registered, so those lookups fail whatever ran before.
 */
using System;
using System.Collections.Generic;
using BrataRen.Framework.Core;
using BrataRen.Framework.Services;
using Xunit;

namespace Tests.Framework
{
    public class ServiceLocatorTests
    {
        public interface IFirst : IService { }
        public interface ISecond : IService { }
        public interface IMissing : IService { }

        public class First : AbstractService, IFirst
        {
            public readonly List<string> Calls = new List<string>();
            /// <summary>
            /// Records the status seen at each lifecycle call. The test expects AWAKING during
            /// Awake, STARTING during Start, and STARTED afterwards.
            /// </summary>
            public void Awake() { Calls.Add("Awake:" + Status); }
            public void Start() { Calls.Add("Start:" + Status); }
            public void Destroy() { }
        }

        public class Second : AbstractService, ISecond
        {
            [ServiceDependency(typeof(IFirst))]
            public IFirst first;
            public void Awake() { }
            public void Start() { }
            public void Destroy() { }
        }

        public class NeedsMissing : AbstractService, ISecond
        {
            /// <summary>
            /// IMissing is never registered, so loading this service fails on this field.
            /// </summary>
            [ServiceDependency(typeof(IMissing))]
            private IMissing missing;
            public void Awake() { }
            public void Start() { }
            public void Destroy() { }
        }

        [Fact]
        public void LoadServices_Injects_Dependencies_And_Runs_The_Lifecycle()
        {
            First first = new First();
            Second second = new Second();
            bool loaded = false;
            // ISecond is listed before IFirst, so the injection into Second does not rely on the
            // dictionary's order.
            ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService> { { typeof(ISecond), second }, { typeof(IFirst), first } }, () => loaded = true);

            Assert.True(loaded);
            Assert.Same(first, second.first);
            Assert.Same(first, ServiceLocator.Instance.GetService<IFirst>());
            Assert.True(ServiceLocator.Instance.HasService<ISecond>());
            Assert.Equal(new[] { "Awake:AWAKING", "Start:STARTING" }, first.Calls);
            Assert.Equal(EnumServiceStatus.STARTED, first.Status);
        }

        [Fact]
        public void Missing_Service_And_Missing_Dependency_Raise_Coded_Errors()
        {
            GGException missing = Assert.Throws<GGException>(() => ServiceLocator.Instance.GetService<IMissing>());
            Assert.Equal(10002, missing.ErrorCode);
            Assert.Contains(typeof(IMissing).FullName, missing.Message);

            GGException dependency = Assert.Throws<GGException>(() =>
                ServiceLocator.Instance.LoadServices(new Dictionary<Type, IService> { { typeof(ISecond), new NeedsMissing() } }, null));
            Assert.Equal(10003, dependency.ErrorCode);
            // The message starts with the error code in brackets.
            Assert.StartsWith("[10003] ", dependency.Message);
        }
    }
}
