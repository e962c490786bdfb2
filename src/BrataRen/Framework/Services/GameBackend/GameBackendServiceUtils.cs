/*
 * Static helpers that read backend-related values from services in the ServiceLocator and from the
 * Context configuration. The ID getters fetch the local persistency service and then read stored
 * strings by key. They return null when the service or the key is missing, and lookup failures are
 * logged rather than thrown. IsAvailable and IsAuthenticated both read the "gameBackendAdapter"
 * entry of "Context_GameBackend" and branch on it: GameSparks state for "Gamesparks", true for
 * "Mock", and an exception for any other value.
 */
using System;

namespace BrataRen.Framework.Services.GameBackend
{
   using Context = Framework.Context.Context;
   using User;
   using Database;

   public static class GameBackendServiceUtils
   {
      #region GameBackend
      /// <summary>
      /// Returns null instead of throwing when the locator fails, so callers must null-check, as
      /// the two getters below do.
      /// </summary>
      public static IPersistencyService GetLocalDBProvider()
      {
         try
         {
            return ServiceLocator.Instance.GetService<IPersistencyService>();
         }
         catch (Exception e)
         {
            GameBackendService.Log("Could not get local database provider. Error details: " + e.Message);
         }

         return null;
      }

      public static string GetGameSparksDeviceAuthPlayerID()
      {
         IPersistencyService database = GetLocalDBProvider();
         if (database == null)
         {
            GameBackendService.Log("Could not get GameSparks Device Auth Player ID; because local DB Provider is null.");
            return null;
         }

         // The null default makes a missing key look the same to callers as a missing provider.
         return database.GetString("gamesparksPlayerID", null);
      }

      public static string GetStoredDeviceID()
      {
         IPersistencyService database = GetLocalDBProvider();
         if (database == null)
         {
            GameBackendService.Log("Could not get the store device ID; because local DB Provider is null.");
            return null;
         }

         return database.GetString("gamesparksDeviceID", null);
      }

      public static string GetServogramUserID()
      {
         try
         {
            // An exception from either the service lookup or GetUserID is caught and turns into a
            // null result.
            return ServiceLocator.Instance.GetService<IUserService>().GetUserID();
         }
         catch (Exception e)
         {
            GameBackendService.Log($"Could not get the Servogram User ID from the UserService. Error details: {e.Message}");
         }

         return null;
      }

      public static bool IsAvailable()
      {
         // If GetData returns null, ToString throws here before any branch is reached.
         string type = Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter").ToString();

         // The comparison is case-sensitive, so "gamesparks" or "mock" would reach the exception
         // below.
         if (type.Equals("Gamesparks"))
         {
            return GameSparks.Core.GS.Available;
         }
         else if (type.Equals("Mock"))
         {
            return true;
         }

         throw new GameBackendServiceException("You should implement the 'GameBackendServiceUtils.IsAvailable' method for the " + type + " adapter.");
      }

      public static bool IsAuthenticated()
      {
         string type = Context.GetInstance().GetData("Context_GameBackend", "gameBackendAdapter").ToString();

         if (type.Equals("Gamesparks"))
         {
            return GameSparks.Core.GS.Authenticated;
         }
         else if (type.Equals("Mock"))
         {
            return true;
         }

         throw new GameBackendServiceException("You should implement the 'GameBackendServiceUtils.IsAuthenticated' method for the " + type + " adapter.");
      }
      #endregion

      public static string GetPlatform()
      {
         // The value is constant and does not depend on the running platform.
         return "android";
      }
   }
}
