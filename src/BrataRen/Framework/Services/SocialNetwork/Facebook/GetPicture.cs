/*
 * Downloads a Facebook user's profile picture at 200 by 200 pixels. A coroutine is started as soon
 * as the object is constructed, and the result is reported through the success or failure
 * callback.
 */
using System;
using System.Collections;
using BrataRen.Framework.Core;
using BrataRen.Framework.SceneAttach;
using UnityEngine;

namespace BrataRen.Framework.Services.SocialNetwork.Facebook {
    internal class GetPicture {
        private const int PIC_SIZE = 200;

        private readonly Action _failureCallback;

        private readonly Action<Texture2D> _successCallback;

        public GetPicture(string facebookId, Action<Texture2D> successCallback, Action failureCallback) {
            _successCallback = successCallback;
            _failureCallback = failureCallback;

            // The request starts in the constructor, so creating the object is enough to begin the
            // download.
            SceneAttachment.AttachCoroutine(WaitForPicture(new WWW("https://graph.facebook.com/" + facebookId + "/picture?width=" + PIC_SIZE + "&height=" + PIC_SIZE)));
        }

        private IEnumerator WaitForPicture(WWW www) {
            yield return www;

            // A transport error calls the failure callback and no texture is read.
            if (www.error != null) {
                _failureCallback.Invoke();
            } else {
                Texture2D texture = www.texture;
                // An unnamed 8x8 texture is treated as no picture. It is destroyed before the
                // failure callback so the unused texture does not stay in memory.
                if (texture && texture.name == string.Empty && texture.height == 8 && texture.width == 8) {
                    UnityEngine.Object.Destroy(texture);
                    _failureCallback.Invoke();
                } else if (texture != null) {
                    _successCallback.Invoke(texture);
                }
            }
        }
    }
}
