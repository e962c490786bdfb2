// Stands in for the engine's Java bridge (UnityEngine.AndroidJavaObject / AndroidJavaClass), through which scripts
// call the Android device's Java classes. A plain stand-in: there is no Java side. The one chain a device always
// answers, the player activity's context, package manager and package info (its name, versionName and versionCode
// from Application), is answered; every other call returns the default value of its type (null for objects and
// strings, 0, false), getters likewise, and calls without a result do nothing.
using System;

namespace UnityEngine
{
	public class AndroidJavaObject : IDisposable
	{
		private readonly string _className;

		public AndroidJavaObject(string className, params object[] args)
		{
			_className = className;
		}

		public void Call(string methodName, params object[] args)
		{
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			switch (_className + "." + methodName)
			{
				case "android.app.Activity.getApplicationContext": return Answer<ReturnType>(new AndroidJavaObject("android.content.Context"));
				case "android.content.Context.getPackageManager": return Answer<ReturnType>(new AndroidJavaObject("android.content.pm.PackageManager"));
				case "android.content.Context.getPackageName": return Answer<ReturnType>(Application.identifier);
				case "android.content.pm.PackageManager.getPackageInfo": return Answer<ReturnType>(new AndroidJavaObject("android.content.pm.PackageInfo"));
			}
			return default(ReturnType);
		}

		private static T Answer<T>(object value)
		{
			return value is T t ? t : default(T);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
		{
			return default(ReturnType);
		}

		public FieldType Get<FieldType>(string fieldName)
		{
			if (_className == "android.content.pm.PackageInfo")
			{
				switch (fieldName)
				{
					case "versionName": return Answer<FieldType>(Application.version);
					case "packageName": return Answer<FieldType>(Application.identifier);
					case "versionCode": return Answer<FieldType>(1);
				}
			}
			return default(FieldType);
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
				return Answer<FieldType>(new AndroidJavaObject("android.app.Activity"));
			return default(FieldType);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
