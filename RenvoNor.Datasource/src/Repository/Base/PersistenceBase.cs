/*
 * Generic async data access for one mapped type T over the shared PlatformDatabase connection.
 * Each query method starts from Table<T>, adds an optional filter and order, then runs it. The
 * write methods pass entities straight to the connection. The constructor reads the connection
 * once, so PlatformDatabase.CreateDatabase must run before an instance is built, or _db stays
 * null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Threading.Tasks;
using RenvoNor.Datasource.Repository.Base;
using SQLite;

namespace RenvoNor.Datasource.Repository.Base
{
    public class PersistenceBase<T> : IPersistenceBase<T>
        where T : class, new()
    {
        private SQLiteAsyncConnection _db;

        public PersistenceBase()
        {
            _db = PlatformDatabase.SQLiteConnection;
        }

        public async Task<int> Count(Expression<System.Func<T, bool>> predicate = null)
        {
            var query = _db.Table<T>();

            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            return await query.CountAsync();
        }

        public async Task<int> Delete(T entity)
        {
            return await _db.DeleteAsync(entity);
        }

        /// <summary>
        /// Deletes one row per item, awaited in turn and with no transaction, so a failure partway
        /// leaves the earlier rows deleted.
        /// </summary>
        public async Task DeleteAll(IEnumerable<T> entity)
        {
            foreach (var item in entity)
            {
                await _db.DeleteAsync(item);
            }
        }

        public async Task<List<T>> Get()
        {
            return await _db.Table<T>().ToListAsync();
        }

        /// <summary>
        /// FindAsync returns the first row that matches, or null when none does.
        /// </summary>
        public async Task<T> Get(Expression<System.Func<T, bool>> predicate)
        {
            return await _db.FindAsync<T>(predicate);
        }

        /// <summary>
        /// Looks up by primary key and returns null when no row has that key.
        /// </summary>
        public async Task<T> Get(int id)
        {
            return await _db.FindAsync<T>(id);
        }

        public async Task<List<T>> GetItem<Tvalue>(Expression<System.Func<T, bool>> where = null, Expression<System.Func<T, Tvalue>> orderBy = null)
        {
            var query = _db.Table<T>();

            if (where != null)
            {
                query = query.Where(where);
            }

            if (orderBy != null)
            {
                query = query.OrderBy(orderBy);
            }

            return await query.ToListAsync();
        }

        /// <summary>
        /// Builds the same query as GetItem, then copies the results into an ObservableCollection.
        /// </summary>
        public async Task<ObservableCollection<T>> Get<TValue>(Expression<System.Func<T, bool>> predicate = null, Expression<System.Func<T, TValue>> orderBy = null)
        {
            var query = _db.Table<T>();

            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            if (orderBy != null)
            {
                query = query.OrderBy(orderBy);
            }

            var newObservableCollection = new ObservableCollection<T>();
            foreach (var item in await query.ToListAsync())
            {
                newObservableCollection.Add(item);
            }

            return newObservableCollection;
        }

        /// <summary>
        /// Returns the number of rows added. For an AutoIncrement key, sqlite-net writes the new
        /// key back into the entity.
        /// </summary>
        public async Task<int> Insert(T entity)
        {
            return await _db.InsertAsync(entity);
        }

        public async Task<int> InsertAll(IEnumerable<T> entity)
        {
            // The true argument runs all inserts in one transaction. The result is the count of
            // rows inserted.
            return await _db.InsertAllAsync(entity, true);
        }

        public async Task<int> Update(T entity)
        {
            return await _db.UpdateAsync(entity);
        }

        public async Task<List<T>> GetList(Expression<System.Func<T, bool>> predicate = null)
        {
            var query = _db.Table<T>();

            if (predicate != null)
            {
                query = query.Where(predicate);
            }

            var newList = new List<T>();
            foreach (var item in await query.ToListAsync())
            {
                newList.Add(item);
            }

            return newList;
        }
    }
}
