/*
 * Generic asynchronous contract for reading and writing entities of a reference type T. Reads are
 * offered as unfiltered, by id, or by predicate. Filters and ordering are passed as expression
 * trees, which an implementation can inspect rather than only invoke.
 */
namespace RenvoNor.Datasource.Repository.Base {
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Threading.Tasks;


    // Interface base com métodos assíncronos para criar e atualizar registros no banco sqlite
    public interface IPersistenceBase<T>
        where T : class {
        Task<List<T>> Get();
        Task<T> Get(int id);
        /// <summary>
        /// TValue is the type of the ordering key and can only be inferred from orderBy. A call
        /// that omits orderBy must therefore name TValue explicitly, for example Get&lt;int&gt;(x
        /// =&gt; x.Ativo).
        /// </summary>
        Task<ObservableCollection<T>> Get<TValue>(
            Expression<System.Func<T, bool>> predicate = null,
            Expression<System.Func<T, TValue>> orderBy = null);
        Task<T> Get(Expression<System.Func<T, bool>> predicate);
        Task<int> Insert(T entity);
        Task<int> InsertAll(IEnumerable<T> entity);
        Task<int> Update(T entity);
        Task<int> Delete(T entity);
        Task DeleteAll(IEnumerable<T> entity);
        Task<int> Count(Expression<System.Func<T, bool>> predicate = null);
        Task<List<T>> GetList(Expression<System.Func<T, bool>> predicate = null);
    }
}
