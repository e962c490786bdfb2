/*
 * Holds one social friend's fields and can build them from backend friend data.
 * GetSocialUserFromFriendData reads the nested data object as JSON into string pairs, treats
 * missing online and invited flags as false, and returns null if any required step throws. The two
 * optional fields are read in their own try blocks, so they can fail without losing the user.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using GameSparks.Core;

namespace BrataRen.Framework.Services.GameBackend.Social
{
    public class SocialUser : BrataRen.Framework.Services.GameBackend.Social.ISocialUser
    {
        public string Id { get; set; }
        public string SocialNetworkUserId { get; set; }

        /// <summary>
        /// The type of social network you are using (e.g. facebook, etc)
        /// </summary>
        public string SocialNetworkType { get; set; }

        public bool IsOnline { get; set; }
        public string Name { get; set; }
        public string AvatarUrl { get; set; }
        public bool IsInvited { get; set; }
        public IDictionary<string, string> Data { get; set; }






        public SocialUser()
        {
        }
        
        /// <summary>
        /// The optional arguments let callers pass only id and name; Data stays null with this
        /// constructor.
        /// </summary>
        public SocialUser(string id, string name, bool isOnline = false, string avatarUrl = null, bool isInvited = false)
        {
            Id = id;
            Name = name;
            IsOnline = isOnline;
            AvatarUrl = avatarUrl;
            IsInvited = isInvited;
        }

        /// <summary>
        /// The only constructor that sets Data, used by GetSocialUserFromFriendData.
        /// </summary>
        public SocialUser(string id, string name, bool isOnline, string avatarUrl, bool isInvited, IDictionary<string, string> data )
        {
            Id = id;
            Name = name;
            IsOnline = isOnline;
            AvatarUrl = avatarUrl;
            IsInvited = isInvited;
            Data = data;
        }

        /// <summary>
        /// Gets the social user from friend data.
        /// </summary>
        /// <returns>The social user from friend data.</returns>
        /// <param name="friend">Friend.</param>
        public static SocialUser GetSocialUserFromFriendData(GSData friend)
        {
            IDictionary<string, object> incdata = new Dictionary<string, object>();
            IDictionary<string, string> data = new Dictionary<string, string>();

            try
            {
                string customData = friend.GetGSData("data").JSON;

                // The cast requires the parsed JSON to be an object; any other shape throws, and
                // the outer catch turns that into a logged null result.
                incdata = (Dictionary<string, object>)GSJson.From(customData);

                foreach (string key in incdata.Keys)
                {
                    // Null values are skipped, and each other value is stored as its ToString
                    // text, so data only ever holds non-null strings.
                    if (incdata[key] != null)
                    {
                        data.Add(key, incdata[key].ToString());
                    }
                }

                bool? isOnline = friend.GetBoolean("isOnline");
                // A missing flag counts as false instead of failing the parse, so .Value below
                // never throws.
                if (!isOnline.HasValue)
                {
                    isOnline = false;
                }

                bool? isInvited = friend.GetBoolean("isInvited");
                if (!isInvited.HasValue)
                {
                    isInvited = false;
                }

                SocialUser su = new SocialUser(  friend.GetString("id"),
                                                 friend.GetString("name"),
                                                 isOnline.Value,
                                                 friend.GetString("avatarUrl"),
                                                 isInvited.Value,
                                                 data);
                //Optional extra data
                try
                {
                    // Each optional field has its own try, so a failure here is logged and the
                    // user is still returned without that value.
                    su.SocialNetworkType = friend.GetString("socialConnectionType");
                }
                catch (System.Exception ex)
                {
                    GameBackendService.Log("Could not get the social connection type from the 'GetSocialUserFromFriendData' call. Error details: " + ex.Message);
                }

                try
                {
                    su.SocialNetworkUserId = friend.GetString("socialUserID");
                }
                catch (System.Exception ex)
                {
                    GameBackendService.Log("Could not get the social user ID from the 'GetSocialUserFromFriendData' call. Error details: " + ex.Message);
                }

                return su;
            }
            catch (System.Exception ex)
            {
                GameBackendService.Log("Could not parse custom data for friend. Error details: " + ex.Message);

            }
            // Reached only when the outer try throws, so callers must handle a null user.
            return null;
        }

    }
}
