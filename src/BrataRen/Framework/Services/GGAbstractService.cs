/*
 * Base for services with a lifecycle status. Pre and post hooks for awake, start and destroy move
 * the status through its transitional and settled values, and each hook logs to the Unity console.
 * preAwake also creates the logger and injects dependencies. Any instance field, at any level of
 * the class chain, marked with ServiceDependencyAttribute is filled with the service that
 * ServiceLocator returns for the attribute's type. A lookup that returns null throws error 10003.
 */
using System;
using System.Reflection;
using BrataRen.Framework.Logger;
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services
{
    public abstract class AbstractService
    {
        EnumServiceStatus status;
        /// <summary>
        /// Subclasses may set the status, but the next lifecycle hook overwrites it.
        /// </summary>
        public EnumServiceStatus Status { 
            get { return status; } 
            protected set { status = value; } 
        }

        protected LogWriter logger;

        protected AbstractService()
        {

        }

        internal void preAwake()
        {
            status = EnumServiceStatus.AWAKING;
            UnityEngine.Debug.Log("----------------------------> preAwake "+GetType().FullName);
            // The logger must exist before resolveDependencies runs, because injection logs each
            // service it sets.
            logger = GGLogger.GetLogWriter(this.GetType(), false);
            resolveDependencies();
        }

        internal void postAwake()
        {
            UnityEngine.Debug.Log("----------------------------> postAwake "+ GetType().FullName);
            status = EnumServiceStatus.AWAKE;
        }

        internal void preStart()
        {
            status = EnumServiceStatus.STARTING;
            UnityEngine.Debug.Log("----------------------------> preStart "+GetType().FullName);
        }

        internal void postStart()
        {
            UnityEngine.Debug.Log("----------------------------> postStart "+GetType().FullName);
            status = EnumServiceStatus.STARTED;
        }

        internal void preDestroy()
        {
            status = EnumServiceStatus.DESTROYING;
            UnityEngine.Debug.Log("----------------------------> preDestroy "+GetType().FullName);
        }

        internal void postDestroy()
        {
            UnityEngine.Debug.Log("----------------------------> postDestroy "+GetType().FullName);
            status = EnumServiceStatus.DESTROYED;
        }

        //This method search for dependencies and inject
        //them in service instance
        private void resolveDependencies()
        {
            // Walks from the concrete type up through each base type. DeclaredOnly visits every
            // field exactly once, and it also reaches private fields of base classes, which
            // GetFields on the derived type alone would not return.
            for (var type = this.GetType(); type != null; type = type.BaseType)
            foreach (var fieldInfo in type.GetFields(BindingFlags.Public | 
            	BindingFlags.NonPublic | 
            	BindingFlags.Instance | BindingFlags.DeclaredOnly))
            {
            	var dependencyAttribute = (ServiceDependencyAttribute[])fieldInfo.
            	GetCustomAttributes(typeof(ServiceDependencyAttribute), false);

            	ServiceDependencyAttribute dependency = null;
                try
                {
                    foreach (var i_dependency in dependencyAttribute)
                    {
                        dependency = i_dependency;
                        var svc = ServiceLocator.Instance.GetService(dependency.Dependency);
                        // A missing service throws 10003 with the requested type's full name.
                        if (svc != null)
                        {
                            fieldInfo.SetValue(this, ServiceLocator.Instance.GetService(dependency.Dependency));
                            logger.Info(   "Injecting service \""+
                                                    svc.GetType().FullName+"\" as dependency to \""+
                                                    GetType().FullName+"\"");
                        }
                        else
                        {
                            throw GGExceptionHelper.CreateException(10003, 
                        this.GetType(), new string[]{ dependency.Dependency.FullName});
                        }
                    }

                }
                catch(GGException ggException)
                {
                    // A locator error with code 10002 is rethrown as 10003, naming the dependency
                    // when one was being resolved. Any other GGException propagates unchanged.
                    if(ggException.ErrorCode == 10002)
                        throw GGExceptionHelper.CreateException(10003, 
                        this.GetType(), dependency == null ? null : new string[]{ dependency.Dependency.FullName});
                    else
                        throw;
                }
            }
        }

        private bool checkContextParameters()
        {
            return false;
        }
    }

    /// <summary>
    /// Marks a field for injection by preAwake; the field is allowed only once per field.
    /// Dependency is the type passed to ServiceLocator as the lookup key.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class ServiceDependencyAttribute : Attribute
    {
        public ServiceDependencyAttribute(Type i_dependency)
        {
            Dependency = i_dependency;
        }

        public Type Dependency { get; set; }
    }
}
