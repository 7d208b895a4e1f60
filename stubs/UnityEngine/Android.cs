// Stand-in for UnityEngine.Android.Permission, written for this project: there is no device and
// no dialog, so a requested permission counts as granted by the player.
using System.Collections.Generic;

namespace UnityEngine.Android
{
    public struct Permission
    {
        public const string ExternalStorageRead = "android.permission.READ_EXTERNAL_STORAGE";
        public const string ExternalStorageWrite = "android.permission.WRITE_EXTERNAL_STORAGE";

        private static readonly HashSet<string> Granted = new HashSet<string>();

        static Permission()
        {
            Engine.Resetting += Granted.Clear;
        }

        public static bool HasUserAuthorizedPermission(string permission) => Granted.Contains(permission);

        public static void RequestUserPermission(string permission) => Granted.Add(permission);
    }
}
