using System;
using System.IO;

namespace Selnetor.OfflineData
{
    /// <summary>
    /// Reads and writes the offline store at DataFilePath with the delegates the scene sets.
    /// </summary>
    public static class DataSerializer
    {
        public static string DataFilePath { get; set; }

        public static Func<string, OfflineDataStore> DeserializeDataMethod { get; set; }

        public static Func<OfflineDataStore, string> SerializeDataMethod { get; set; }

        /// <summary>
        /// Null when there is no file yet.
        /// </summary>
        public static OfflineDataStore Load()
        {
            return File.Exists(DataFilePath) ? DeserializeDataMethod(File.ReadAllText(DataFilePath)) : null;
        }

        public static void Save(OfflineDataStore data)
        {
            File.WriteAllText(DataFilePath, SerializeDataMethod(data));
        }
    }
}
