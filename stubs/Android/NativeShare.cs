// Stand-in for the Android share plugin (Java class ralvetro.com.nativeshare.NativeShare, reached through
// AndroidJavaClass): prints the share sheet with the title, the message and the PNG image's size.
using System;

namespace ralvetro.com.nativeshare
{
    public static class NativeShare
    {
        public static void shareImage(string title, string message, string base64png)
        {
            byte[] png = Convert.FromBase64String(base64png);
            string image = png.Length >= 24
                ? ((png[16] << 24) | (png[17] << 16) | (png[18] << 8) | png[19]) + "x" + ((png[20] << 24) | (png[21] << 16) | (png[22] << 8) | png[23])
                : "none";
            Console.WriteLine("[share] \"" + title + "\" \"" + message + "\" with image " + image + " (" + png.Length + " bytes)");
        }
    }
}
