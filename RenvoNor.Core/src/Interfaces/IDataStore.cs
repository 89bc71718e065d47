/*
 * Hands out a SQLiteConnection only inside a callback, with or without a result of type X, and
 * offers a separate BancoExiste check.
 */
using SQLite;
using System;

namespace RenvoNor.Core.Interfaces
{
    public interface IDataStore
    {
        bool BancoExiste();

        void ExecutaDB(Action<SQLiteConnection> action);

        X ExecutaDB<X>(Func<SQLiteConnection, X> func);
    }
}
