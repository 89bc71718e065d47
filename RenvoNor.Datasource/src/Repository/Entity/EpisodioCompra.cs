/*
 * Holds purchase data for an episode. It has no table or key attribute, so sqlite-net names the
 * table after the class and creates it without a primary key.
 */
using System;

namespace RenvoNor.Datasource.Repository.Entity
{
  public class EpisodioCompra
  {
    public int NumeroEpisodio { get; set; }
    public int IdUsuario { get; set; }
    public string TokenCompra { get; set; }
    public string OrigemCompra  { get; set; }
    public string ProdutoId  { get; set; }
    public DateTime DataCompra  { get; set; }
  }
}
