/*
 * Records one process id as a JSON number in TempFile/WordProcess.json so it can be read back
 * later, and deletes that file on Clear.
 */
using Newtonsoft.Json;
using System;
using System.IO;

namespace milefen.Court.Client.Service
{
    public static class WordProcessManager
    {
        private  static string filePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TempFile/WordProcess.json");
        public static void Save(int processId)
        {
            // CreateText replaces any earlier id; the TempFile folder must already exist.
            using (StreamWriter writer = File.CreateText(filePath))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(writer, processId);
            }
        }


        public static void Clear()
        {
            if (File.Exists(filePath))
            {
                File.Delete(filePath);
            }
        }

        public static int? GetProcessId()
        {
            if (!File.Exists(filePath)) { return null; }
            try
            {
                using (StreamReader reader = File.OpenText(filePath))
                {
                    JsonSerializer serializer = new JsonSerializer();
                    // A missing, empty or unreadable file gives null instead of an exception; an
                    // empty file deserializes to null, and the cast to int then throws into the
                    // catch.
                    return (int)serializer.Deserialize(reader, typeof(int));
                }
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
