/*
 * Drives in-app purchase of episodes. It asks the episode API for store product ids, fetches their
 * store info through InAppBillingHelper and, after a successful store purchase, records each
 * bought episode with the API. A package product is expanded into one record per episode it
 * contains, all sharing one purchase token. The two caller-supplied callbacks run only after
 * success, reload first and close second.
 */
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Helpers;
using RenvoNor.Mobile.Utils;
using Renvonor.Ioc.Injection;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenvoNor.Mobile.ViewModels
{
    public class PurchaseVM
    {
        public InAppBillingHelper InAppBilling { get; set; }
        /// <summary>
        /// Runs after the purchase is recorded and the success message is shown, before
        /// CloseScreenCallback; either callback may be null.
        /// </summary>
        public Action LoadEpisodesCallback { get; set; }
        public Action CloseScreenCallback { get; set; }

        public PurchaseVM(Action LoadEpisodesCallback, Action CloseScreenCallback)
        {
            InAppBilling = new InAppBillingHelper();
            this.LoadEpisodesCallback = LoadEpisodesCallback;
            this.CloseScreenCallback = CloseScreenCallback;
        }

        /// <summary>
        /// Returns store info for the product ids the API lists for this episode number, or null
        /// when offline, when the API returns null, or after an error dialog.
        /// </summary>
        public async Task<List<InAppBillingDTO>> GetProductsInfoToPurchase(int numeroEpisodio)
        {
            try
            {
                if (ContextoRenvonor.IsNetworkConnected())
                {
                    var episodios = await Injector.Resolver<IEpisodioCompraApiCore>().ListarEpisodiosStore(numeroEpisodio);
                    List<string> items = new List<string>();
                    if (episodios != null)
                    {
                        foreach (var episodio in episodios)
                            items.Add(episodio.IdEpisodioLoja);

                        return await InAppBilling.GetProductsInfoToPurchase(items.ToArray());
                    }
                }
            }
            catch (Exception)
            {
                // Errors are shown in a dialog instead of being rethrown, so the caller only sees
                // null.
                await DialogService.Instance.ShowMessage("Ocorreu um problema ao solicitar a requisição. Tente novamente mais tarde.", "Compra de Episódio");
            }
            return null;
        }

        public async Task ExecutaCompra(string episodioProduct, int episodioNumero)
        {
            try
            {
                // An item already owned is not bought again; nothing is recorded and no callback
                // runs.
                if (!await InAppBilling.VerifyItemAlreadyPurchased(episodioProduct))
                {
                    InAppBillingPurchase purchasedEpisode = await InAppBilling.PurchaseProduct(episodioProduct);
                    // A null purchase or a missing token counts as not bought, so no record,
                    // message or callback follows.
                    if (purchasedEpisode != null && purchasedEpisode.PurchaseToken != null)
                    {
                        // Ids containing this marker are packages: the API maps the id to its
                        // episodes, and episodioNumero is not used.
                        if (episodioProduct.Contains("renvonor_package_episodes"))
                        {
                            var episodiosPack = await Injector.Resolver<IEpisodioCompraApiCore>().ListarEpisodiosByIdProduct(episodioProduct);
                            // A null or empty list records nothing, but the success message and
                            // callbacks still run.
                            if (episodiosPack?.Count > 0)
                            {
                                foreach (var ep in episodiosPack)
                                {
                                    EpisodioCompra episodio = new EpisodioCompra
                                    {
                                        NumeroEpisodio = ep.NumeroEpisodio,
                                        IdUsuario = ContextoRenvonor.UsuarioLogado.CodigoUsuario,
                                        OrigemCompra = Device.RuntimePlatform.ToString(),
                                        ProdutoId = episodioProduct,
                                        TokenCompra = purchasedEpisode.PurchaseToken,
                                        DataCompra = DateTime.Now
                                    };
                                    // Records are added one at a time; a failure stops the loop
                                    // and leaves earlier records in place.
                                    await Injector.Resolver<IEpisodioCompraApiCore>().AdicionaCompraEpisodio(episodio);
                                }
                            }
                        }
                        else
                        {
                            EpisodioCompra episodio = new EpisodioCompra
                            {
                                NumeroEpisodio = episodioNumero,
                                IdUsuario = ContextoRenvonor.UsuarioLogado.CodigoUsuario,
                                OrigemCompra = Device.RuntimePlatform.ToString(),
                                ProdutoId = episodioProduct,
                                TokenCompra = purchasedEpisode.PurchaseToken,
                                DataCompra = DateTime.Now
                            };
                            await Injector.Resolver<IEpisodioCompraApiCore>().AdicionaCompraEpisodio(episodio);
                        }

                        await DialogService.Instance.ShowMessage("Compra Efetuada com Sucesso. Após o carregamento o episódio estará disponível.", "Compra de Episódio");
                        LoadEpisodesCallback?.Invoke();
                        CloseScreenCallback?.Invoke();
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions from billing or the API reach the caller, unlike in
                // GetProductsInfoToPurchase.
                throw ex;
            }
        }
    }
}
