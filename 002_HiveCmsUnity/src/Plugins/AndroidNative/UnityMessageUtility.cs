/*
 * Sets a Java-side Android object's game-object name to a Unity GameObject's name, or clears it,
 * through the Java method setGameObjectName.
 */
using UnityEngine;

namespace Hive
{

    public static class UnityMessageUtility
    {
        public static void Link(AndroidJavaObject jobj, MonoBehaviour mb)
        {
            jobj.Call("setGameObjectName", mb.gameObject.name);
        }

        public static void Unlink(AndroidJavaObject jobj)
        {
            jobj.Call("setGameObjectName", (object[])null);
        }
    }
}
