/*
 * Sets up the local SQLite store through PlatformDatabase. CreateDatabase opens the shared
 * connection, and CreateTables must come after it, since each table call uses that connection.
 */
using RenvoNor.Datasource.Interfaces;
using RenvoNor.Datasource.Repository;
using RenvoNor.Datasource.Repository.Entity;

namespace RenvoNor.Datasource.Helpers
{
    public class DatabaseHelper : IDatabaseHelper
    {
        /// <summary>
        /// With DATABASE_NAME this gives the file path &lt;MyDocuments&gt;/renvonor/renvonor.db.
        /// </summary>
        private readonly string DATABASE_FOLDER = "renvonor";

        private readonly string DATABASE_NAME = "renvonor.db";

        public void CreateDatabase() => PlatformDatabase.CreateDatabase(DATABASE_FOLDER, DATABASE_NAME);

        /// <summary>
        /// Each call returns once its table exists.
        /// </summary>
        public void CreateTables()
        {
            PlatformDatabase.CreateTable<Arquivo>();
            PlatformDatabase.CreateTable<DadosApp>();
            PlatformDatabase.CreateTable<Episodio>();
            PlatformDatabase.CreateTable<EpisodioCompra>();
            PlatformDatabase.CreateTable<MeuVideo>();
            PlatformDatabase.CreateTable<Usuario>();
        }
    }

}
