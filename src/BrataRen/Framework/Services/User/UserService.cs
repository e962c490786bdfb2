/*
 * Produces a user id and keeps it across runs in the persistency service under
 * "userService_UserId". Start makes a fresh generated id, then loads the stored id or creates one.
 * It replaces an id found in UserServiceConsts.KNOWN_DUPLICATE_USER_ID_MAP, writes the result back
 * with a flush and publishes it as UserID in the CoreApp context. Ids come from the Android device
 * id, or from a random GUID when that id is empty or blacklisted, passed through
 * MD5Tool.CalculateMD5Hash.
 */
using UnityEngine;
using System;
using BrataRen.Framework.Core;
using BrataRen.Framework.Context;
using BrataRen.Framework.Services.Database;

namespace BrataRen.Framework.Services.User
{
	public class UserService : AbstractService, IUserService
	{
		private string userID;
		private string generatedUserID;
		/// <summary>
		/// True only after a Start that found no stored id; it stays false before Start.
		/// </summary>
		private bool firstInstallFlag;

        [ServiceDependency(typeof(IPersistencyService))]
		private readonly IPersistencyService dataStoreProvider;

		public UserService() { }

		public void Awake()
		{}

		public void Start()
		{
            logger.Info("UserID generation for user_id_sync event -- START");
            // Overwritten on every Start, even if GetGeneratedUserID already filled it.
            this.generatedUserID = generateUserId();
            logger.Info("UserID generation for user_id_sync event -- END");

            startWithDataProvider();

            // Runs after the load so that the stored or new id is published. With no data store
            // provider, userID is whatever GetUserID set, possibly null.
            Context.Context.GetInstance().PutData("CoreApp", "UserID", userID);
        }

		public void Destroy()
		{}

        public string GetUserID()
		{
            // Generates the id lazily without saving it. If this runs before Start on a first
            // install, startWithDataProvider keeps and stores this id unless it is in the
            // duplicate map.
            if (string.IsNullOrEmpty(this.userID))
            {
                this.userID = generateUserId();
            }
            return this.userID;
		}
		public string GetIDFA()
		{
			return getAndroidIDFA();
		}

		public bool IsFirstInstall () {
			return firstInstallFlag;
		}

        public string GetGeneratedUserID()
        {
            if(string.IsNullOrEmpty(this.generatedUserID))
            {
                this.generatedUserID = generateUserId();
            }
            return this.generatedUserID;
        }

        private void startWithDataProvider()
        {
            if (this.dataStoreProvider != null)
            {
                if (this.dataStoreProvider.HasKey("userService_UserId"))
                {
                    // A stored empty string still counts as found and keeps firstInstallFlag
                    // false, but it is replaced below.
                    this.userID = this.dataStoreProvider.GetString("userService_UserId", string.Empty);
                    logger.Info("User found in data storage. Reading userId from database: " + this.userID);
                    this.firstInstallFlag = false;
                }
                else
                {
                    this.firstInstallFlag = true;
                }

                if (string.IsNullOrEmpty(this.userID) ||
                  isUserIDInKnownDuplicateUserIDsMap(this.userID))
                {
                    string oldUserId = this.userID;
                    // Only one new id is generated; the map check below only chooses which line is
                    // logged.
                    this.userID = generateUserId();

                    if (isUserIDInKnownDuplicateUserIDsMap(this.userID))
                    {
                        logger.Info("User id is in known duplicate user id's map, so regenerating [oldUserId:" + oldUserId + ", newUserId:" + this.userID + "]");
                    }
                    else
                    {
                        logger.Info("User cannot be found in data storage (firstInstall:true). Generating userId: " + this.userID);
                    }
                }
                // Written with flush on every Start, even when the id did not change.
                dataStoreProvider.SetString("userService_UserId", this.userID, true);
            }
        }
		private string getiOSIDFA(){
			string idfa = string.Empty;
			return idfa;
		}
		private string getAndroidIDFA()
		{
			return "";
		}

        private string generateUserId()
        {
            string idSource = getDeviceID();
            if (string.IsNullOrEmpty(idSource) || isDeviceIDBlacklisted(idSource))
            {
                logger.Info("Device id is blacklisted not using for user id generation [deviceID:" + idSource + "]");
                // The GUID fallback gives a different source on every call, while a usable device
                // id gives the same source each time.
                idSource = System.Guid.NewGuid().ToString();
            }
            string toReturn = MD5Tool.CalculateMD5Hash(idSource);

            logger.Info("Generated Id for user: " + toReturn);

            return toReturn;
        }

        private static string getDeviceID()
        {
            string toReturn = null;

            // Gets the current Android activity through Unity's Java bridge and asks a static
            // GetAndroidID helper for the device id.
            AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject currActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaClass ggup = new AndroidJavaClass("com.brataren.utilitylibrary.Utilities");
            toReturn = ggup.CallStatic<string>("GetAndroidID", currActivity);

            return toReturn;
        }
        private static bool isDeviceIDBlacklisted(string i_deviceIdFromUnity)
        {
            return (!string.IsNullOrEmpty(i_deviceIdFromUnity)) 
                && UserServiceConsts.BLACKLISTED_DEVICE_ID_MAP.Contains(i_deviceIdFromUnity);
        }

        private static bool isUserIDInKnownDuplicateUserIDsMap(string i_ggUserId)
        {
            return (!string.IsNullOrEmpty(i_ggUserId))
                && UserServiceConsts.KNOWN_DUPLICATE_USER_ID_MAP.Contains(i_ggUserId);
        }
    }
}
