// Stand-in for the Android permission plugin (Java class com.ralvetro.unitynative.Permission, reached
// through AndroidJavaClass): every request is granted, remembered in a file in persistentDataPath, and
// answered on the next frame with SendMessage("_OnPermissionGranted") to the NativeActivity object.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace com.ralvetro.unitynative
{
    public static class Permission
    {
        static string FilePath => Path.Combine(Application.persistentDataPath, "android-permissions.txt");

        public static bool hasPermission(string permission) =>
            File.Exists(FilePath) && File.ReadAllLines(FilePath).Contains(permission);

        public static bool isPermissionDeniedForever(string permission) => false;

        public static void requestPermission(string permission)
        {
            if (!hasPermission(permission))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.AppendAllLines(FilePath, new[] { permission });
            }
            Console.WriteLine("[android] permission " + permission + " granted");
            OutsideServices.Later(() =>
            {
                GameObject activity = GameObject.Find("NativeActivity");
                if (activity != null)
                    activity.SendMessage("_OnPermissionGranted", permission);
            });
        }
    }
}
