/*
 * Base class for entities whose integer Codigo key SQLite assigns on insert.
 */
using SQLite;

namespace RenvoNor.Datasource.Repository.Base
{
    [Preserve(AllMembers=true)]
    public class EntityBase
    {
        [PrimaryKey, AutoIncrement, Column("Codigo")]
        public int Codigo { get; set; }
    }
}
