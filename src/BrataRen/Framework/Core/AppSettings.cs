/*
 * Reads the Android app's version name, version code and package name through Unity's Java bridge.
 * Each property calls GetPackageInfo anew, so every read makes a fresh chain of Java calls rather
 * than using a cached value. The badge number always reads zero and ignores anything assigned to
 * it.
 */
using System;

namespace BrataRen.Framework.Core {
    public static class AppSettings {
        public static string version {
            get {
                string version = null;

        		UnityEngine.AndroidJavaObject packageInfo = GetPackageInfo();
        		// versionName is read as a Java field of the PackageInfo object, not through a
        		// getter call.
        		version = packageInfo.Get<string>("versionName");

                return version;
            }
        }

        public static int buildNumber {
            get {
                int buildNumber = 0;
                
        		UnityEngine.AndroidJavaObject packageInfo = GetPackageInfo();
        			
                // versionCode is read as a Java int field, so it maps directly to the C# int
                // returned.
                buildNumber = packageInfo.Get<int>("versionCode");
                
                return buildNumber;
            }
        }
        
        public static int applicationIconBadgeNumber {
            get {
                return 0;
            }
            set {
            }
        }
        
        public static string bundleIdentifier {
            get {
                string packageName = String.Empty;

                packageName = GetPackageInfo().Get<string>("packageName");
                
                return packageName;
            }
        }

        private static UnityEngine.AndroidJavaObject GetPackageInfo() {
            // The path runs from the current activity to the application context. Its package
            // manager is then asked for this app's own package, named by the context.
            UnityEngine.AndroidJavaClass    unityPlayer     = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");
            UnityEngine.AndroidJavaObject   activity        = unityPlayer.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");
            UnityEngine.AndroidJavaObject   context         = activity.Call<UnityEngine.AndroidJavaObject>("getApplicationContext");
            UnityEngine.AndroidJavaObject   packageManager  = context.Call<UnityEngine.AndroidJavaObject>("getPackageManager");
            string   packageName    = context.Call<string>("getPackageName");
            
            // Flags 0 asks for the basic PackageInfo without any optional sections.
            return packageManager.Call<UnityEngine.AndroidJavaObject>("getPackageInfo", packageName, 0);
        }
    }
}
