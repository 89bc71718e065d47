/*
 * Maps the Episodio table. Numero, Nome, PreVenda and Ativo have explicit Column attributes, and
 * Codigo comes from EntityBase.
 */
using RenvoNor.Datasource.Repository.Base;
using SQLite;
namespace RenvoNor.Datasource.Repository.Entity
{
    [Table("Episodio")]
    public class Episodio : EntityBase
    {
        [Column("Numero")] public int Numero { get; set; }
        [Column("Nome")] public string Nome { get; set; }
        [Column("PreVenda")] public bool PreVenda { get; set; }
        [Column("Ativo")] public bool Ativo { get; set; }

        /// <summary>
        /// This property and those below have no Column attribute. sqlite-net still maps public
        /// get/set properties under their own names unless they are marked Ignore, so they are
        /// stored as columns too.
        /// </summary>
        public string LocalImagemClipe { get; set; }

        public string LocalImagemPromocional { get; set; }

        public string LocalImagemPrevenda { get; set; }

        public string LocalImagem { get; set; }

        public string LocalAtividade { get; set; }

        public string LocalVideo { get; set; }

        public string LocalClip { get; set; }

        public bool MostrarBotaoVideo { get; set; }

        public bool MostrarBotaoClip { get; set; }

        public bool MostrarBotaoAtividade { get; set; }

        public bool MostrarBotaoCompra{ get; set; }

        public bool MostrarBotaoPlayClipe { get; set; }
    }
}
