namespace RenvoNor.Datasource.Interfaces {

    // Interface com os métodos para criar o banco e as tabelas do sqlite3
    public interface IDatabaseHelper {

        // Método para criar o banco de dados
        void CreateDatabase();

        // Método para criar as tabelas
        void CreateTables();
    }
}
