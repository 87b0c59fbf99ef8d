// Stand-in for FMOD's Unity integration (FMODUnity): no sound here; a one-shot prints the event
// it plays to the log, and an event path that names nothing is reported as FMOD does.
using System;
using UnityEngine;

namespace FMODUnity
{
    public static class RuntimeManager
    {
        public static void PlayOneShot(string path, Vector3 position = default)
        {
            if (string.IsNullOrEmpty(path)) Debug.LogWarning("[FMOD] Event not found: " + path);
            else Debug.Log("Sound: " + path);
        }
    }

    /// <summary>Marks a string field as an FMOD event path, for the inspector.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class EventRefAttribute : Attribute
    {
    }
}
