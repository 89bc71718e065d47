namespace RenvoNor.Datasource.Interfaces
{
    /// <summary>
    /// Implemented by MeuVideoDao; declares no members of its own.
    /// </summary>
    public interface IMeuVideoDao
    {
    }
}
