/*
 * Keeps a small set of broadcast texts in a JSON file under the application's base directory. Save
 * overwrites the file with exactly five entries, each pairing a BroadcastType with a value.
 * GetText reads the file back and returns the value of the first entry whose Type matches, and
 * GetInt parses that text as a number. A missing file gives an empty string from GetText and 0
 * from GetInt.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace milefen.Court.Client.Service
{
    public class BroadcastManager
    {
        /// <summary>
        /// Resolved once, relative to the application base directory rather than the current
        /// working directory.
        /// </summary>
        static string configPath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "TempFile/broadcast.json");
        public BroadcastManager()
        {
        }

        public static string GetText(BroadcastType bType)
        {
            if (System.IO.File.Exists(configPath))
            {
                using (System.IO.StreamReader file = System.IO.File.OpenText(configPath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    var list = serializer.Deserialize(file, typeof(IList<object>)) as IList<dynamic>;
                    dynamic o = list.Where(x => x.Type == bType).FirstOrDefault();
                    // When no entry has a matching Type, the result is an empty string, not null.
                    return o != null ? o.Value : string.Empty;
                }
            }
            else
                return string.Empty;
        }

        public static int GetInt(BroadcastType bType)
        {
            var str = GetText(bType);

            int value;
            // Empty or non-numeric text falls through to 0: "42" returns 42, while "" or "abc"
            // returns 0.
            if (int.TryParse(str, out value))
            {
                return value;
            }

            return 0;
        }

        /// <summary>
        /// 广播内容最大化个数
        /// </summary>
        public static int MaxLength { get { return 1000; } }

        public static void Save(string trailRules, string witnessesArrived, string jugeArrived, string speak, int role = 0)
        {
            List<object> list = new List<object>();
            list.Add(new { Type = BroadcastType.TrailRules, Value = trailRules });
            list.Add(new { Type = BroadcastType.WitnessesArrived, Value = witnessesArrived });
            list.Add(new { Type = BroadcastType.JugeArrived, Value = jugeArrived });
            list.Add(new { Type = BroadcastType.Speak, Value = speak });
            list.Add(new { Type = BroadcastType.Role, Value = role });

            // CreateText replaces any existing file, so every call rewrites all five entries
            // together; the TempFile folder must already exist, because CreateText does not create
            // directories.
            using (System.IO.StreamWriter file = System.IO.File.CreateText(configPath))
            {
                JsonSerializer serializer = new JsonSerializer();

                serializer.Serialize(file, list);
            }
        }
    }
}
