/*
 * Maps the MeuVideo table, keyed by the inherited Codigo. A row holds remote URLs and local paths
 * for a video and its thumbnail, an episode number, integer resolution and state codes, and a
 * duration.
 */
using RenvoNor.Datasource.Repository.Base;
using SQLite;
using System;
namespace RenvoNor.Datasource.Repository.Entity
{
    [Preserve(AllMembers = true)]
    [Table("MeuVideo")]
    public class MeuVideo : EntityBase
    {
        [Column("Chave")]                    public string Chave { get; set; }
        [Column("TokenUsuario")]             public string TokenUsuario { get; set; }
        /// <summary>
        /// The connection is opened with the sqlite-net defaults, so this DateTime is stored as
        /// ticks rather than text.
        /// </summary>
        [Column("DataGeracao")]              public DateTime DataGeracao { get; set; }
        [Column("UrlVideoRemoto")]           public string UrlVideoRemoto { get; set; }
        [Column("UrlMiniaturaRemoto")]       public string UrlMiniaturaRemoto { get; set; }
        [Column("EndVideoOriginal")]         public string EndVideoOriginal { get; set; }
        [Column("EndMiniaturaLocal")]        public string EndMiniaturaLocal { get; set; }
        [Column("EndVideoLocal")]            public string EndVideoLocal { get; set; }
        [Column("NumeroEpisodio")]           public int NumeroEpisodio { get; set; }
        [Column("Resolucao")]                public int Resolucao { get; set; }
        [Column("Situacao")]                 public int Situacao { get; set; }
        [Column("TempoVideo")]               public double TempoVideo { get; set; }
    }
}
