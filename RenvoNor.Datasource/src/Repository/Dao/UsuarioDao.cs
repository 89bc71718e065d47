/*
 * Implements IUsuarioDao but adds no members of its own.
 */
using RenvoNor.Datasource.Interfaces;
using RenvoNor.Datasource.Repository.Base;
using RenvoNor.Datasource.Repository.Entity;
using SQLite;

namespace RenvoNor.Datasource.Repository.Dao
{
    public class UsuarioDao : IUsuarioDao
    {
    }
}
