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
        /// The path is built with a backslash; on other systems that separator is swapped, so the
        /// file lands inside the data folder.
        /// </summary>
        private static string FilePath
        {
            get { return DataFilePath.Replace('\\', Path.DirectorySeparatorChar); }
        }

        /// <summary>
        /// Null when there is no file yet.
        /// </summary>
        public static OfflineDataStore Load()
        {
            return File.Exists(FilePath) ? DeserializeDataMethod(File.ReadAllText(FilePath)) : null;
        }

        public static void Save(OfflineDataStore data)
        {
            File.WriteAllText(FilePath, SerializeDataMethod(data));
        }
    }
}
