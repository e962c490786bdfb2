using System;
using System.Collections.Generic;
using UnityEngine;
using BrataRen.Framework.Core;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook
{
	/// <summary>
	/// Caches profile pictures per Facebook user id for one hour; a failed download caches nothing.
	/// </summary>
	public class PictureImplementation
	{
		public PictureImplementation() {}

		public void WarmupCache(string[] facebookIds)
		{
			for(int i=0; i<facebookIds.Length; i++)
			{
				// Empty callbacks: this call only fills the cache. Each id that is missed starts
				// its own request, even if requests for it are already running.
				GetPicture(facebookIds[i], (UnityEngine.Texture2D res) => {}, () => {});
			}
		}

		public void GetPicture(string facebookId, System.Action<Texture2D> successCallback, System.Action failureCallback)
		{
            TextureCache cache = GetCached(facebookId);
            if (cache != null)
            {
                successCallback.Invoke(cache.Texture);
            }
            else
            {
				new GetPicture(facebookId, picture => {
					UpdateCache(facebookId, picture);
					successCallback.Invoke(picture);
				}, failureCallback);
            }
        }
		
		/// <summary>
		/// Adds a texture to the cache with the provided user Id key. Initialized the cache if doesn't exist
		/// </summary>
		/// <param name="userId">The User Id, used as the dictionary Key</param>
		/// <param name="texture">The texture to store in cache.</param>
        private void UpdateCache(string userId, Texture2D texture)
        {
            // Overwrites any existing entry and restarts its one-hour lifetime.
            if (_pictureCache.ContainsKey(userId))
            {
                _pictureCache[userId].Texture = texture;
                _pictureCache[userId].Timestamp = TimeUtils.GetTime();
            }
            else
            {
                TextureCache cache = new TextureCache {Texture = texture, Timestamp = TimeUtils.GetTime()};
                _pictureCache.Add(userId, cache);
            }
        }

		private TextureCache GetCached(string userId)
		{
			TextureCache cache = null;
			if (_pictureCache.ContainsKey(userId) && IsStillValid(_pictureCache[userId]))
				cache = _pictureCache[userId];
				
			return cache;
        }

		private bool IsStillValid(TextureCache cachedTexture){
			// An entry stamped at t=0 is still returned at t=3599 and refetched from t=3600.
			bool ret = TimeUtils.GetTime() - cachedTexture.Timestamp < PICTURE_CACHE_EXPIRATION_DURATION;
			return ret;
		}
		
		/// <summary>
		/// Number of seconds until the cache is considered invalid
		/// </summary>
		private const long PICTURE_CACHE_EXPIRATION_DURATION = 3600L;
		
		/// <summary>
		/// The dictionary that caches the pictures
		/// </summary>
		private readonly Dictionary<string, TextureCache> _pictureCache =
            new Dictionary<string, TextureCache>();
        
        /// <summary>
        /// Internal container for a texture and timestamp
        /// </summary>
        private class TextureCache
        {
            public Texture2D Texture;
            public long Timestamp;
        }
	}
}
