// Stand-in for an SDK's native side handing its callbacks back to the engine's main loop on later frames.
using System;
using System.Collections.Generic;
using UnityEngine;

internal sealed class SdkLoop : MonoBehaviour
{
    static SdkLoop s_Runner;
    static readonly List<KeyValuePair<int, Action>> s_Queue = new List<KeyValuePair<int, Action>>();

    static SdkLoop()
    {
        Engine.Resetting += () =>
        {
            s_Queue.Clear();
            s_Runner = null;
        };
    }

    public static void Later(Action action, int frames = 1)
    {
        if (s_Runner == null)
        {
            var go = new GameObject("SdkLoop");
            DontDestroyOnLoad(go);
            s_Runner = go.AddComponent<SdkLoop>();
        }
        s_Queue.Add(new KeyValuePair<int, Action>(Time.frameCount + Math.Max(1, frames), action));
    }

    void Update()
    {
        int now = Time.frameCount, i;
        while ((i = s_Queue.FindIndex(e => e.Key <= now)) >= 0)
        {
            Action action = s_Queue[i].Value;
            s_Queue.RemoveAt(i);
            action();
        }
    }
}
