// Stand-in for Fabric Answers: a custom event is written to the log with its attributes.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Fabric.Answers
{
    public static class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes)
            => Debug.Log("Answers event " + eventName + ": " + string.Join(", ", customAttributes.Select(p => p.Key + " = " + p.Value)));
    }
}
