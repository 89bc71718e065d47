/*
 * Wraps the cross-platform InAppBilling plugin for in-app items: buying one, checking whether one
 * is already owned, consuming past purchases so they can be bought again, and reading store
 * product details. Each public operation opens its own store connection with Connect and closes it
 * in a finally block with Disconnect, so callers do not manage the connection themselves. Billing
 * exceptions become Portuguese dialog messages through InAppBillingExcetiponThreat, while any
 * other exception is rethrown to the caller. Product details are copied into DTOs carrying only
 * name, description, localized price and product id.
 */
using RenvoNor.Mobile.Utils;
using RenvoNor.Core.DTO;
using Plugin.InAppBilling;
using Plugin.InAppBilling.Abstractions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace RenvoNor.Mobile.Helpers
{
    public class InAppBillingHelper
    {
        /// <summary>
        /// Set from ConnectAsync's result on every Connect; Disconnect does not reset it, so it
        /// reflects the last connection attempt rather than the current state.
        /// </summary>
        public bool IsConnected { get; private set; }

        #region GenericsFuncsIAP
        public async Task Connect()
        {
            IsConnected = await CrossInAppBilling.Current.ConnectAsync();
        }

        public async Task Disconnect()
        {
            await CrossInAppBilling.Current.DisconnectAsync();
        }

        #endregion

        #region PurchaseFunctionsIAP
        public async Task<InAppBillingPurchase> PurchaseProduct(string productId)
        {
            // If a billing exception is handled, this empty purchase object is what the caller
            // receives instead of an exception.
            var result = new InAppBillingPurchase();

            try
            {
                await Connect();

                // Testing mode is set explicitly on every purchase, so a value left on the shared
                // plugin instance does not carry into it.
                CrossInAppBilling.Current.InTestingMode = false;

                result = await CrossInAppBilling.Current.PurchaseAsync(productId, ItemType.InAppPurchase, "renvonor", null);
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                InAppBillingExcetiponThreat(purchaseEx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                await Disconnect();
            }

            return result;
        }

        public async Task<bool> VerifyItemAlreadyPurchased(string productId)
        {
            try
            {
                await Connect();

                var listPurchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);

                // Ownership is decided by an exact ProductId match against the returned purchases;
                // a null list counts as not owned.
                if (listPurchases != null && listPurchases.Any(p => p.ProductId == productId))
                {
                    // The user is told here, so a caller that gets true does not need to show its
                    // own message.
                    await DialogService.Instance.ShowMessage("Você já adquiriu esse episódio.", "Compra de Episódio");
                    return true;
                }

                return false;
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                InAppBillingExcetiponThreat(purchaseEx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                await Disconnect();
            }

            // Reached only after a billing exception was handled, so in that case the item is
            // reported as already purchased.
            return true;
        }

        /// <summary>
        /// Returns void, so callers cannot await it and it hands control back at its first await.
        /// </summary>
        public async void ConsumeProductsToBuyAgain()
        {
            try
            {
                await Connect();

                var listPurchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase);

                foreach (var purchase in listPurchases)
                {
                    // Consumption needs both the product id and the purchase token of each
                    // purchase the store returned.
                    await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken);
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                InAppBillingExcetiponThreat(purchaseEx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                await Disconnect();
            }
        }

        public async Task<List<InAppBillingDTO>> GetProductsInfoToPurchase(string[] productsToInfo)
        {
            List<InAppBillingDTO> listInAppBillingDTO = new List<InAppBillingDTO>();

            try
            {
                await Connect();

                var productsItemInfo = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, productsToInfo);

                // A null or empty result from the store leaves the returned list empty rather than
                // failing.
                if (productsItemInfo != null && productsItemInfo.Count() > 0)
                {
                    foreach (var item in productsItemInfo)
                    {
                        InAppBillingDTO iAppBillingDTO = new InAppBillingDTO
                        {
                            Name = item.Name,
                            Description = item.Description,
                            LocalizedPrice = item.LocalizedPrice,
                            ProductId = item.ProductId
                        };

                        listInAppBillingDTO.Add(iAppBillingDTO);
                    }
                }
            }
            catch (InAppBillingPurchaseException purchaseEx)
            {
                InAppBillingExcetiponThreat(purchaseEx);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                await Disconnect();
            }

            return listInAppBillingDTO;
        }
        #endregion

        /// <summary>
        /// Maps each listed PurchaseError to a Portuguese message for the user; an error not listed
        /// takes the default branch, leaves the message empty and a generic fallback message is
        /// shown instead. It is async void and the callers do not await it, so their finally blocks
        /// call Disconnect while the dialog may still be open.
        /// </summary>
        private async void InAppBillingExcetiponThreat(InAppBillingPurchaseException purchaseEx)
        {
            string messageToShow = string.Empty;

            switch (purchaseEx.PurchaseError)
            {
                case PurchaseError.BillingUnavailable:
                    {
                        messageToShow = "API de pagamento inválida para a versão do Android/IOS! Contate o Administrador !";
                        break;
                    }
                case PurchaseError.DeveloperError:
                    {
                        messageToShow = "Ocorreu um erro de desenvolvimento na aplicação ! Contate o Administrador !";
                        break;
                    }
                case PurchaseError.ItemUnavailable:
                    {
                        messageToShow = "O produto selecionado não está disponível na Google/Apple Store !";
                        break;
                    }
                case PurchaseError.GeneralError:
                    {
                        messageToShow = "Ocorreu um erro genérico! Contate o Administrador !";
                        break;
                    }
                case PurchaseError.UserCancelled:
                    {
                        messageToShow = "A compra foi cancelada pelo usuário !";
                        break;
                    }
                case PurchaseError.AppStoreUnavailable:
                    {
                        messageToShow = "A AppleStore não está disponível no momento, tente mais tarde !";
                        break;
                    }
                case PurchaseError.PaymentNotAllowed:
                    {
                        messageToShow = "O usuário cadastrado na Google/Apple Store não esta autorizado a realizar esta operação !";
                        break;
                    }
                case PurchaseError.PaymentInvalid:
                    {
                        messageToShow = "Ocorreu um problema ao processar o pagamento, verifique sua conta !";
                        break;
                    }
                case PurchaseError.InvalidProduct:
                    {
                        messageToShow = "O produto selecionado está inválido para aquisição! Contate o Administrador !";
                        break;
                    }
                case PurchaseError.ProductRequestFailed:
                    {
                        messageToShow = "O produto requisitado não foi encontrado! Contate o Administrador !";
                        break;
                    }
                case PurchaseError.RestoreFailed:
                    {
                        messageToShow = "Ocorreu um erro ao tentar restaurar a transação! Contate o Administrador !";
                        break;
                    }
                case PurchaseError.ServiceUnavailable:
                    {
                        messageToShow = "Não existe conexão com a internet ou a loja do aplicativo está indisponível no momento! Tente mais tarde!";
                        break;
                    }
                case PurchaseError.AlreadyOwned:
                    {
                        messageToShow = "O produto selecionado já foi adquirido para o usuário cadastradado na Google/Apple Store";
                        break;
                    }
                case PurchaseError.NotOwned:
                    {
                        messageToShow = "O produto selecionado ainda não foi adquirido, mas está ocorrendo um problema na solicitação! Contate o Administrador !";
                        break;
                    }
                default: break;
            }

            if(!string.IsNullOrEmpty(messageToShow))
                await DialogService.Instance.ShowMessage(messageToShow, "Compra de Episódio");
            else
                await DialogService.Instance.ShowMessage("Ocorreu um erro genérico não reconhecido !", "Compra de Episódio");
        }     
        
    }
}
