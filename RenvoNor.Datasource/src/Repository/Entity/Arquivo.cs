/*
 * Maps a row of the Arquivo table, keyed by Codigo from EntityBase. Each property is stored in a
 * column of the same name.
 */
using SQLite;
using RenvoNor.Datasource.Repository.Base;

namespace RenvoNor.Datasource.Repository.Entity
{
    [Table("Arquivo")]
    public class Arquivo : EntityBase
    {
        /// <summary>
        /// Nullable, so this column may hold NULL.
        /// </summary>
        [Column("NumeroEpisodio")] public int? NumeroEpisodio { get; set; }
        [Column("Identificador")] public string Identificador { get; set; }
        [Column("Nome")] public string Nome { get; set; }
        [Column("Url")] public string Url { get; set; }
        [Column("UrlLocal")] public string UrlLocal { get; set; }
        [Column("Tipo")] public string Tipo { get; set; }
        [Column("TipoRelacao")] public int TipoRelacao { get; set; }
        [Column("Tamanho")] public decimal Tamanho { get; set; }
        [Column("CarimboData")] public long CarimboData { get; set; }
        [Column("Alterado")] public bool Alterado { get; set; }
    }
}
