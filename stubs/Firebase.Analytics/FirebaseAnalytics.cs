// Stand-in for Firebase Analytics: prints logged events with their parameters and the user properties; records the events.
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    public class Parameter
    {
        internal readonly string name;
        internal readonly object value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, long parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public Parameter(string parameterName, double parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            LogEvent(name, new Parameter[0]);
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var p = new Dictionary<string, object>();
            foreach (var x in parameters)
            {
                p[x.name] = x.value;
            }
            System.Console.WriteLine("[Firebase] LogEvent " + name + string.Concat(p.Select(kv => " " + kv.Key + "=" + kv.Value)));
            FirebaseStandIn.Events.Add(new FirebaseStandIn.LoggedEvent { Name = name, Parameters = p });
        }

        /// <summary>
        /// Only prints; nothing is stored, unlike Firebase, which keeps the property for later
        /// events.
        /// </summary>
        public static void SetUserProperty(string name, string property)
        {
            System.Console.WriteLine("[Firebase] SetUserProperty " + name + "=" + property);
        }
    }

    public static class FirebaseStandIn
    {
        public class LoggedEvent
        {
            public string Name;
            public Dictionary<string, object> Parameters;
        }

        public static readonly List<LoggedEvent> Events = new List<LoggedEvent>();

        static FirebaseStandIn()
        {
            UnityEngine.Engine.Resetting += Events.Clear;
        }
    }
}
