namespace RenvoNor.Datasource.Interfaces
{
    /// <summary>
    /// Implemented by ArquivoDao; declares no members of its own.
    /// </summary>
    public interface IArquivoDao
    {
    }
}
