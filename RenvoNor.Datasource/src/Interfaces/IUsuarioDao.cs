namespace RenvoNor.Datasource.Interfaces
{
    /// <summary>
    /// Implemented by UsuarioDao; declares no members of its own.
    /// </summary>
    public interface IUsuarioDao
    {
    }
}
