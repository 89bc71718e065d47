/*
 * Maps the DadosApp table: an int VersaoAtual and a TokenUsuario string, beside the inherited
 * Codigo key.
 */
using RenvoNor.Datasource.Repository.Base;
using SQLite;
namespace RenvoNor.Datasource.Repository.Entity
{
    [Preserve(AllMembers=true)]
    [Table("DadosApp")]
    public class DadosApp : EntityBase
    {
        [Column("VersaoAtual")]    public int VersaoAtual { get; set; }
        [Column("TokenUsuario")]    public string TokenUsuario { get; set; }
    }
}
