// Stand-in for the player's native-to-script message queue (UnitySendMessage and the SDKs' main-thread
// callbacks), not the player: what a native plugin sends is delivered in the next frame, before Update,
// as on a device. Used by the Android bridge and the ad SDK stand-ins.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class NativeMessages
    {
        private static readonly List<Action> queue = new List<Action>();

        /// <summary>Runs action on the main thread in the next frame.</summary>
        internal static void Post(Action action)
        {
            queue.Add(action);
        }

        /// <summary>UnitySendMessage: SendMessage(methodName, argument) to the object of that name.</summary>
        internal static void Send(string objectName, string methodName, object argument)
        {
            Post(() =>
            {
                GameObject target = GameObject.Find(objectName);
                if (target == null)
                {
                    Debug.LogWarning("SendMessage: object " + objectName + " not found for " + methodName);
                    return;
                }
                target.SendMessage(methodName, argument);
            });
        }

        /// <summary>EngineHost calls this once a frame, before Update: what was posted until now is delivered.</summary>
        internal static void Deliver()
        {
            Action[] due = queue.ToArray();
            queue.Clear();
            foreach (Action action in due)
            {
                action();
            }
        }
    }
}
