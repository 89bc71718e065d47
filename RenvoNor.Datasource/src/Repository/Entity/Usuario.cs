/*
 * Maps the Usuario table. Unlike the other entities it does not inherit EntityBase and has its own
 * auto-increment Id key.
 */
using System;

using SQLite;

namespace RenvoNor.Datasource.Repository.Entity
{
    [Table("Usuario")]
    public class Usuario
    {
        [PrimaryKey, Column("Id"), AutoIncrement] public int Id { get; set; }
        /// <summary>
        /// The CodigoUsuario property is stored in a column named Codigo. Raw SQL must use Codigo,
        /// while LINQ queries use CodigoUsuario.
        /// </summary>
        [Column("Codigo")] public int CodigoUsuario { get; set; }
        [Column("Email")] public string Email { get; set; }
        [Column("Nome")] public string Nome { get; set; }
        [Column("Senha")] public string Senha { get; set; }
        [Column("Token")] public string Token { get; set; }
        [Column("Logado")] public bool Logado { get; set; }
        [Column("ChaveAcesso")] public string ChaveAcesso { get; set; }
        [Column("IdadeFilhos")] public string IdadeFilhos { get; set; }
        [Column("FacebookIdUsuario")] public string FacebookIdUsuario { get; set; }
        [Column("FacebookToken")] public string FacebookToken { get; set; }
        [Column("FacebookPermissoes")] public string FacebookPermissoes { get; set; }
        /// <summary>
        /// Nullable, so this column holds NULL when no expiry is set.
        /// </summary>
        [Column("FacebookDataExpiracao")] public DateTime? FacebookDataExpiracao { get; set; }
        [Column("VideoRotativoAtivado")] public bool VideoRotativoAtivado { get; set; }
    }
}
