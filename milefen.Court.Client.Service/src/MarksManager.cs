/*
 * Keeps the hot-text marks as a JSON array of integers in TempFile/marks.json under the
 * application folder. Static methods read, overwrite and delete that file, and the constructor
 * holds no state.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
 

namespace milefen.Court.Client.Service
{
    public class MarksManager
    {
        private static string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory,"TempFile/marks.json");
        public MarksManager()
        {
        }

        /// <summary>
        /// 获取热字配置数组
        /// </summary>
        /// <returns>返回热字数组</returns>
        public static IList<int> GetHotText()
        {
            if (File.Exists(configPath))
            {
                using (StreamReader reader = File.OpenText(configPath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // A missing file gives null rather than an empty list, so callers must handle
                    // both.
                    return serializer.Deserialize(reader, typeof(IList<int>)) as IList<int>;
                }
            }
            else return null;
        }

        public static void SaveToFile(IList<int> marks)
        {
            // CreateText truncates an existing file, so each save replaces the whole list; the
            // TempFile folder must already exist.
            using (StreamWriter writer = File.CreateText(configPath))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, marks);
            }
        }
        public static void Clear()
        {
            if (File.Exists(configPath))
            {
                File.Delete(configPath);
            }
        }
    }
}
