/*
 * Shares a texture with a title and message through an Android Java class. The image is
 * PNG-encoded, converted to Base64 and passed as text.
 */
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
            using (AndroidJavaClass nativeShareClass = new AndroidJavaClass("ralvetro.com.nativeshare.NativeShare"))
            {
                // The three strings go as one array to the static shareImage method. The using
                // block releases the Java class reference.
                nativeShareClass.CallStatic("shareImage", new []{title, message, text});
            }
        }
    }
}
