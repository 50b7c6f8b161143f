// Stand-in for UnityEngine's frame services: Time, Input, Screen, Resources, Debug, LayerMask and Assert.
using System;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get { return 1f / 60f; } }
        public static float time { get { return Engine.fTime; } }
        public static float realtimeSinceStartup { get { return Engine.fTime; } }
    }

    public static class Input
    {
        public static bool anyKey { get { return Engine.setKeysHeld.Count > 0 || Engine.strInput.Length > 0; } }
        public static string inputString { get { return Engine.strInput; } }

        public static bool GetKey(string strName)
        {
            return Engine.setKeysHeld.Contains(strName);
        }

        public static bool GetKeyDown(string strName)
        {
            return Engine.setKeysHeld.Contains(strName) && !Engine.setKeysLastFrame.Contains(strName);
        }
    }

    public static class Screen
    {
        public static int width { get { return 1280; } }
        public static int height { get { return 720; } }
    }

    public static class Resources
    {
        public static Object Load(string strPath)
        {
            return Engine.dictResources.TryGetValue(strPath, out Object obj) ? obj : null;
        }

        public static T Load<T>(string strPath) where T : Object
        {
            return Load(strPath) as T;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public struct LayerMask
    {
        public static int NameToLayer(string strName)
        {
            return strName == null ? -1 : Array.IndexOf(Engine.arrLayerNames, strName);
        }
    }
}

namespace UnityEngine.Assertions
{
    public static class Assert
    {
        public static void IsTrue(bool bCondition)
        {
            if (!bCondition)
                Debug.LogError("Assertion failed. Value was False\nExpected: True\n" + Environment.StackTrace);
        }
    }
}
