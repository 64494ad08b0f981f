using System;
using UnityEngine;

namespace Services.API
{
    /**
     * For android native share
     */
    public class ShareAPI
    {

        /**
         * Share image and text
         */
        public static void ShareImage(string title, string message, Texture2D texture)
        {
            byte[] bytes = texture.EncodeToPNG();
            string text = Convert.ToBase64String(bytes);
            AndroidJavaClass @class = new AndroidJavaClass("ralvetro.com.nativeshare.NativeShare");
            using (@class)
            {
                @class.CallStatic("shareImage", new []{title, message, text});
            }
        }
    }
}
