namespace RenvoNor.Datasource.Interfaces
{
    /// <summary>
    /// Implemented by EpisodioDao; declares no members of its own.
    /// </summary>
    public interface IEpisodioDao
    {
    }
}
