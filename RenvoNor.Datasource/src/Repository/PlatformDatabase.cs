/*
 * Holds the one static SQLite connection the data layer shares. CreateDatabase records the folder
 * and file name, creates the folder under MyDocuments when it is missing, and opens the
 * connection. CreateTable and Dispose both use that connection, so CreateDatabase must run first.
 */
using System;
using System.IO;
using SQLite;

namespace RenvoNor.Datasource.Repository
{
    public static class PlatformDatabase
    {
        static string _databaseFolder;

        public static string DatabaseName { get; private set; }

        public static SQLiteAsyncConnection SQLiteConnection { get; private set; }

        /// <summary>
        /// Folder under MyDocuments, for example &lt;MyDocuments&gt;/renvonor for the values
        /// DatabaseHelper uses.
        /// </summary>
        public static string DatabasePath => $"{Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments)}/{_databaseFolder}";

        public static void CreateDatabase(string databaseFolder, string databaseName)
        {
            _databaseFolder = databaseFolder;
            DatabaseName = databaseName;

            // When the folder or name is null or empty, both are still stored, but no folder is
            // made and SQLiteConnection keeps its previous value.
            if (!string.IsNullOrEmpty(databaseFolder) && !string.IsNullOrEmpty(databaseName))
            {
                if (!Directory.Exists(DatabasePath))
                {
                    Directory.CreateDirectory(DatabasePath);
                }

                // Path.Combine receives a single string that is already joined, so the separator
                // is the "/" written in the interpolation.
                SQLiteConnection = new SQLiteAsyncConnection(
                    Path.Combine($"{DatabasePath}/{DatabaseName}"));
            }
        }

        public static void CreateTable<T>() where T : class, new()
        {
            // Waits for the table, so queries made right after CreateTables find it.
            SQLiteConnection.CreateTableAsync<T>().Wait();
        }

        public static void Dispose()
        {
            // The close task is not awaited, so Dispose returns before the connection has finished
            // closing.
            SQLiteConnection.CloseAsync();
        }
    }
}
