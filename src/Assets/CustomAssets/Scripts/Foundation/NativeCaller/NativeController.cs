using System;
using System.Collections.Generic;
using Assets.CustomAssets.Scripts.Foundation.Common;
using UnityEngine;

namespace Assets.CustomAssets.Scripts.Foundation.NativeCaller
{
    /// <summary>
    /// Calls into the device's native code. This machine has no native side: the device id is made
    /// once and kept in PlayerPrefs, there is no advertising id and no splash screen, and no native
    /// callback ever comes.
    /// </summary>
    public class NativeController : NoObjSingleton<NativeController>
    {
        private const string DeviceIdKey = "NativeDeviceId";

        private readonly Dictionary<string, Action<List<List<string>>>> _nativeCallbacks = new Dictionary<string, Action<List<List<string>>>>();

        public string GetUUID()
        {
            if (!PlayerPrefs.HasKey(DeviceIdKey))
            {
                PlayerPrefs.SetString(DeviceIdKey, Guid.NewGuid().ToString());
            }
            return PlayerPrefs.GetString(DeviceIdKey);
        }

        public string GetGAID()
        {
            return string.Empty;
        }

        public void RegisterNativeCallback(string name, Action<List<List<string>>> callback)
        {
            _nativeCallbacks[name] = callback;
        }

        public void DestoryLoadingSplash()
        {
        }
    }
}
