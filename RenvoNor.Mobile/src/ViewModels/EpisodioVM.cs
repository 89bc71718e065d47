/*
 * Builds the per-episode view models for the episode list and handles the taps on each row's
 * buttons. The static loaders fetch episodes through IEpisodioBll, set which buttons each one
 * shows, and wrap each in an EpisodioVM. When the device is online and the server returns
 * downloadable episodes, episode 1 and any episode in the user's list get the content buttons and
 * the rest get the purchase button; otherwise the local list is used with every content button on.
 * The play, clip, record and activity handlers share one busy flag and check the network, and clip
 * and record also ask for permissions before calling Player.Show. Purchase taps use a separate
 * flag, ask the API whether the episode can be bought and open a modal Purchase page that receives
 * the static list-refresh callback.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Utils;
using Xamanimation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Collections.Generic;
using System.Linq;
using Renvonor.Ioc.Injection;
using RenvoNor.Mobile.Pages;
using RenvoNor.Mobile.Helpers;
using Acr.UserDialogs;

using Plugin.Permissions.Abstractions;
using Plugin.Permissions;

namespace RenvoNor.Mobile.ViewModels
{
    public class EpisodioVM : ObservableObject
    {
        /// <summary>
        /// The wrapped entity. Numero and Nome read and write straight through to it, and the Local
        /// and MostrarBotao properties read from it, so the loaders must set those entity fields
        /// before the view model is built.
        /// </summary>
        public Episodio EpisodioInVM;
        /// <summary>
        /// Static, so one value covers every row. StartRecord_Clicked refuses to record while it is
        /// true.
        /// </summary>
        public static bool IsLoginAnonimo { get; set; }
        /// <summary>
        /// Busy flag for purchase taps only, kept apart from _isPlayerClicked so a purchase does
        /// not block playback and the reverse.
        /// </summary>
        bool _isPurchaseClicked = false;
        /// <summary>
        /// Static callback handed to each Purchase page opened from any row.
        /// </summary>
        public static Action UpdateEpisodiosListaCallback { get; set; }
        /// <summary>
        /// Busy flag shared by the four content handlers of this row. Each handler sets it before
        /// its first await and clears it when done, so a second tap on the same row is ignored
        /// while one is in progress.
        /// </summary>
        bool _isPlayerClicked = false;
        public int Numero
        {
            get => EpisodioInVM.Numero;
            set => EpisodioInVM.Numero = value;
        }

        public string Nome
        {
            get => EpisodioInVM.Nome;
            set => EpisodioInVM.Nome = value;
        }

        public string UrlImagem { get; private set; }
        public string UrlImagemAtividade { get; private set; }
        public string UrlVideo { get; private set; }
        public string UrlClip { get; private set; }
        public string LocalImagem => EpisodioInVM.LocalImagem;
        public string LocalAtividade => EpisodioInVM.LocalAtividade;
        public string LocalVideo => EpisodioInVM.LocalVideo;
        public string LocalClip => EpisodioInVM.LocalClip;
        /// <summary>
        /// These getters raise no change notification, so the button visibility they expose is what
        /// the entity held when the page bound to it.
        /// </summary>
        public bool MostrarBotaoClip => EpisodioInVM.MostrarBotaoClip;
        public bool MostrarBotaoVideo => EpisodioInVM.MostrarBotaoVideo;
        public bool MostrarBotaoAtividade => EpisodioInVM.MostrarBotaoAtividade;
        public bool MostrarBotaoCompra => EpisodioInVM.MostrarBotaoCompra;
        public bool MostrarBotaoPlayClipe => EpisodioInVM.MostrarBotaoPlayClipe;

        string _LabelPercentageDownload;

        /// <summary>
        /// Set through SetProperty, so the view is notified; the constructor starts it at "0%".
        /// </summary>
        public string LabelPercentageDownload
        {
            get => _LabelPercentageDownload;
            set => SetProperty(ref _LabelPercentageDownload, value);
        }

        bool _IsPercentageVisible;

        /// <summary>
        /// Notifying flag for showing the percentage label; the constructor starts it hidden.
        /// </summary>
        public bool IsPercentageVisible
        {
            get => _IsPercentageVisible;
            set => SetProperty(ref _IsPercentageVisible, value);
        }

        EpisodioVM _currentEpisodeDownloadVM;

        /// <summary>
        /// Returns one view model per episode and chooses between the server lists and the local
        /// list. Network failures inside the online branch fall back to the local list, but a
        /// failure in that fallback, or anywhere in the offline branch, propagates to the caller
        /// after the loading dialog is closed.
        /// </summary>
        public static async Task<IList<EpisodioVM>> CarregaEpisodios()
        {
            List<EpisodioVM> vms = new List<EpisodioVM>();
            // The loading dialog is disposed in the finally block, so it closes on both success
            // and exception.
            var dialog = UserDialogs.Instance.Loading("Carregando...", null, null, true, MaskType.Black);
            try
            {

                if (ContextoRenvonor.IsNetworkConnected())
                {
                    try
                    {
                        // The first list is what can be downloaded; the second, filtered by the
                        // logged-in user's code, is used below to decide which episodes count as
                        // bought.
                        var episodiosDisponiveis = await Injector.Resolver<IEpisodioBll>().ListaEpisodioDisponivelDownload();
                        var episodiosDownload = await Injector.Resolver<IEpisodioBll>().ListaEpisodioDisponivelUsuario(ContextoRenvonor.UsuarioLogado.CodigoUsuario);

                        // Fetched up front but only used when the server returns no downloadable
                        // episodes.
                        var todosEpisodios = await Injector.Resolver<IEpisodioBll>().ListarEpisodiosLocal();


                        // The null-conditional makes a null list compare false, so both null and
                        // empty lists take the local path.
                        if (episodiosDisponiveis?.Count > 0)
                            foreach (var disponivel in episodiosDisponiveis)
                            {
                                // Episode 1 always gets the content buttons and never the purchase
                                // button, whatever the user's list holds.
                                if (disponivel.Numero == 1)
                                {
                                    disponivel.MostrarBotaoVideo = true;
                                    disponivel.MostrarBotaoClip = true;
                                    disponivel.MostrarBotaoAtividade = true;
                                    disponivel.MostrarBotaoCompra = false;
                                    disponivel.MostrarBotaoPlayClipe = true;
                                }
                                else
                                {
                                    // For example, if the user's list holds episodes 2 and 5,
                                    // episode 5 gets video, clip, activity and play buttons, while
                                    // episode 3 shows only the purchase button. A null user list
                                    // makes Count throw, which lands in the catch below.
                                    var isComprado = episodiosDownload.Count(x => x.Numero == disponivel.Numero) > 0;
                                    disponivel.MostrarBotaoVideo = isComprado;
                                    disponivel.MostrarBotaoClip = isComprado;
                                    disponivel.MostrarBotaoAtividade = isComprado;
                                    disponivel.MostrarBotaoCompra = !isComprado;
                                    disponivel.MostrarBotaoPlayClipe = isComprado;
                                }
                                // Server episodes are wrapped as returned, without the
                                // CarregarInformacoesEpisodio step the local episodes go through.
                                vms.Add(new EpisodioVM(disponivel));
                            }
                        else
                            foreach (var episodio in todosEpisodios)
                            {
                                episodio.MostrarBotaoVideo = true;
                                episodio.MostrarBotaoClip = true;
                                episodio.MostrarBotaoAtividade = true;
                                episodio.MostrarBotaoCompra = false;
                                episodio.MostrarBotaoPlayClipe = true;
                                // Each local episode is filled in one at a time, so the loading
                                // dialog stays up until every call has finished.
                                await Injector.Resolver<IEpisodioBll>().CarregarInformacoesEpisodio(episodio);
                                vms.Add(new EpisodioVM(episodio));
                            }
                    }
                    catch (Exception)
                    {
                        // Entries already added by the try block are dropped, and the local list
                        // takes their place. No message is shown on this path.
                        vms.Clear();
                        var todosEpisodios = await Injector.Resolver<IEpisodioBll>().ListarEpisodiosLocal();
                        foreach (var episodio in todosEpisodios)
                        {
                            episodio.MostrarBotaoVideo = true;
                            episodio.MostrarBotaoClip = true;
                            episodio.MostrarBotaoAtividade = true;
                            episodio.MostrarBotaoCompra = false;
                            episodio.MostrarBotaoPlayClipe = true;
                            await Injector.Resolver<IEpisodioBll>().CarregarInformacoesEpisodio(episodio);
                            vms.Add(new EpisodioVM(episodio));
                        }
                    }
                }
                else
                {
                    // Offline path: the local episodes are built first, then the warning is shown.
                    var todosEpisodios = await Injector.Resolver<IEpisodioBll>().ListarEpisodiosLocal();
                    foreach (var episodio in todosEpisodios)
                    {
                        episodio.MostrarBotaoVideo = true;
                        episodio.MostrarBotaoClip = true;
                        episodio.MostrarBotaoAtividade = true;
                        episodio.MostrarBotaoCompra = false;
                        episodio.MostrarBotaoPlayClipe = true;
                        await  Injector.Resolver<IEpisodioBll>().CarregarInformacoesEpisodio(episodio);
                        vms.Add(new EpisodioVM(episodio));
                    }

                    // This call is awaited inside the try block, so the loading dialog is disposed
                    // only after it completes.
                    await DialogService.Instance.ShowMessageBox(" Não foi encontrado nenhuma conexão com a internet ! " +
                                                          "Para carregar os outros episódios conecte-se a internet e reinicie a aplicação!",
                        "Atenção");
                }
            }
            finally
            {
                dialog.Dispose();
                dialog = null;
            }
            return vms;
        }

        /// <summary>
        /// Despite the name, this returns every local episode, each with all content buttons on and
        /// no purchase button, and it does no network check. It has no catch, so errors reach the
        /// caller once the dialog is closed.
        /// </summary>
        public static async Task<IList<EpisodioVM>> CarregaPrimeiroEpisodio()
        {
            List<EpisodioVM> vms = new List<EpisodioVM>();
            var dialog = UserDialogs.Instance.Loading("Carregando...", null, null, true, MaskType.Black);

            try
            {
                    var episodeos = await Injector.Resolver<IEpisodioBll>().ListarEpisodiosLocal();
                    foreach (var disponivel in episodeos)
                    {
                        disponivel.MostrarBotaoVideo = true;
                        disponivel.MostrarBotaoClip = true;
                        disponivel.MostrarBotaoAtividade = true;
                        disponivel.MostrarBotaoCompra = false;
                        disponivel.MostrarBotaoPlayClipe = true;
                        await Injector.Resolver<IEpisodioBll>().CarregarInformacoesEpisodio(disponivel);
                    vms.Add(new EpisodioVM(disponivel));
                }

            }
            
            finally
            {
                dialog.Dispose();
                dialog = null;
            }


            return vms;
        }

        /// <summary>
        /// Returns true only when both camera and storage end up granted. Only the permissions not
        /// already granted are requested; for example, with camera granted and storage denied, only
        /// storage is requested, and if it is refused again the list keeps one item and the result
        /// is false.
        /// </summary>
        private async Task<bool> ObterPermissao()
        {
            var cameraStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageStatus = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            List<Permission> lst = new List<Permission>();
            if (cameraStatus != PermissionStatus.Granted)
                lst.Add(Permission.Camera);
            if (storageStatus != PermissionStatus.Granted)
                lst.Add(Permission.Storage);
            if (lst.Count > 0)
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(lst.ToArray());


                // Loops over a copy because items are removed from lst inside the loop, and
                // removing from a list while enumerating that same list would throw.
                foreach (var item in lst.ToArray())
                {
                    if (results[item] == PermissionStatus.Granted)
                    {
                        lst.Remove(item);
                        continue;
                    }
                }
            }

            var Permissao = lst.Count == 0;

            if (!Permissao)
            {
                // Shown on denial; the callback opens the app's system settings when the first
                // button is chosen.
                await DialogService.Instance.ShowMessage(
                    "Você deve permitir acesso à camera para visualizar o vídeo", "Permissão negada",
                    "Abrir configurações", "Voltar", (obj) =>
                    {
                        if (obj)
                            CrossPermissions.Current.OpenAppSettings();
                    });
            }

            return Permissao;
        }

        public ICommand Play { get; protected set; }
        public ICommand PlayClip { get; protected set; }
        public ICommand StartRecord { get; protected set; }
        public ICommand ShowActivity{ get; protected set; }

        /// <summary>
        /// Commands are bound to the handlers here. The bound properties dereference EpisodioInVM,
        /// so the entity passed in must be non-null.
        /// </summary>
        public EpisodioVM(Episodio episodio)
        {
            EpisodioInVM = episodio;
            Play = new Command(Play_Clicked);
            PlayClip = new Command(PlayClip_Clicked);
            StartRecord = new Command(StartRecord_Clicked);
            ShowActivity = new Command(ShowActivity_Clicked);
            LabelPercentageDownload = "0%";
            IsPercentageVisible = false;
        }

        /// <summary>
        /// Runs as async void from the command, so exceptions are not returned to the caller, and
        /// the flag is only cleared at the end of the non-throwing paths.
        /// </summary>
        public async void Play_Clicked(object args)
        {
            if (!_isPlayerClicked)
            {
                _isPlayerClicked = true;

                // A network connection is required before the local video path is handed to the
                // player.
                if (ContextoRenvonor.IsNetworkConnected())
                {
                    if (!string.IsNullOrEmpty(LocalVideo))
                    {
                        await Player.Show(EpisodioInVM, false, EpisodioInVM.LocalVideo);
                    }
                    else
                    {
                        await DialogService.Instance.ShowMessageBox(
                            "Esse episódio ainda não tem video.", "Atenção");
                    }
                }
                else
                {
                    await DialogService.Instance.ShowMessageBox(
                        " Verifique sua conexão com a internet !", "Atenção");
                }
                _isPlayerClicked = false;
            }
        }

        /// <summary>
        /// Same gate as Play, plus the permission check before the clip opens in the player in
        /// non-recording mode.
        /// </summary>
        public async void PlayClip_Clicked(object args)
        {
            if (!_isPlayerClicked)
            {
                _isPlayerClicked = true;

                if (ContextoRenvonor.IsNetworkConnected())
                {
                    if (!string.IsNullOrEmpty(LocalClip))
                    {
                        bool permissao = await ObterPermissao();

                        if (permissao)
                        {
                            await Player.Show(EpisodioInVM, false, EpisodioInVM.LocalClip);
                        }
                        else 
                        { 
                            // On denial ObterPermissao has already shown this same prompt, so the
                            // user sees it a second time from here.
                            await DialogService.Instance.ShowMessage(
                                "Você deve permitir acesso à camera para visualizar o vídeo", "Permissão negada",
                                "Abrir configurações", "Voltar", (obj) =>
                            {
                                if (obj)
                                    CrossPermissions.Current.OpenAppSettings();
                            });
                        }
                        _isPlayerClicked = false;

                    }
                    else
                    {
                        await DialogService.Instance.ShowMessageBox(
                            "Esse episódio ainda não tem clip.", "Atenção");
                        _isPlayerClicked = false;
                    }
                }
                else
                {
                    await DialogService.Instance.ShowMessageBox(
                        " Verifique sua conexão com a internet !", "Atenção");
                    _isPlayerClicked = false;
                }
            }
        }

        /// <summary>
        /// Recording mode: anonymous users are turned away before the network or the clip is
        /// checked.
        /// </summary>
        public async void StartRecord_Clicked(object args)
        {
            if (!_isPlayerClicked)
            {
                _isPlayerClicked = true;

                if (IsLoginAnonimo)
                {
                   await DialogService.Instance.ShowMessageBox(
                        "Para gravar videos é necessário realizar o login !", "Atenção");
                    _isPlayerClicked = false;
                    // The flag is cleared before this early return so later taps still work.
                    return;
                }

                if (ContextoRenvonor.IsNetworkConnected())
                {
                  
                    if (!string.IsNullOrEmpty(LocalClip))
                    {
                        bool permissao = await ObterPermissao();

                        if (permissao)
                        {
                            // The second argument is true here, unlike the false passed by Play,
                            // PlayClip and ShowActivity.
                            await Player.Show(EpisodioInVM, true, EpisodioInVM.LocalClip);
                            _isPlayerClicked = false;
                        }
                        else
                        { 
                            await DialogService.Instance.ShowMessage(
                                "Você deve permitir acesso à camera para visualizar o vídeo", "Permissão negada",
                                "Abrir configurações", "Voltar", (obj) =>
                                {
                                    if (obj)
                                        CrossPermissions.Current.OpenAppSettings();
                                });
                            _isPlayerClicked = false;
                        }



                    }
                    else
                    {
                        await DialogService.Instance.ShowMessageBox(
                            "Esse episódio ainda não tem clip.", "Atenção");
                        _isPlayerClicked = false;
                    }
                }
                else
                {
                    await DialogService.Instance.ShowMessageBox(
                        " Verifique sua conexão com a internet !", "Atenção");
                    _isPlayerClicked = false;
                }
            }
        }

        /// <summary>
        /// Opens the activity in the player; unlike the clip handlers, no permission is requested.
        /// </summary>
        public async void ShowActivity_Clicked(object args)
        {
            if (!_isPlayerClicked)
            {
                _isPlayerClicked = true;

                if (ContextoRenvonor.IsNetworkConnected())
                {
                    if (!string.IsNullOrEmpty(LocalAtividade))
                    {
                        await Player.Show(EpisodioInVM, false, EpisodioInVM.LocalAtividade);
                        _isPlayerClicked = false;
                    }
                    else
                    {
                        await DialogService.Instance.ShowMessageBox(
                            "Esse episódio ainda não tem atividade.", "Atenção");
                        _isPlayerClicked = false;
                    }
                }
                else
                {
                    await DialogService.Instance.ShowMessageBox(
                        " Verifique sua conexão com a internet !", "Atenção");
                    _isPlayerClicked = false;
                }
            }
        }
        /// <summary>
        /// An event handler rather than a Command: the episode comes from args.Parameter, not from
        /// this instance, and element is the tapped image to animate, which may be null.
        /// </summary>
        public async void PushToPurchase_Clicked(object sender, TappedEventArgs args, Image element)
        {
            try
            {
                if (ContextoRenvonor.IsNetworkConnected())
                {
                    if (!_isPurchaseClicked)
                    {
                        _isPurchaseClicked = true;
                        if(element != null)
                        {
                            // The animation is awaited, so navigation starts only after it ends.
                            await element.Animate(new HeartAnimation
                            {
                                Duration = "750"
                            });
                        }

                        // Yields null when the parameter is not an EpisodioVM, in which case
                        // nothing further happens.
                        var episodeToBuy = (args.Parameter as EpisodioVM)?.Numero;
                        if (episodeToBuy != null)
                        {
                            // Asks the server whether this episode number can be bought yet; an
                            // exception here or in navigation goes to the catch below.
                            var episodelibdisponivel = await Injector.Resolver<IEpisodioApiCore>().VerificarEpisodioDisponivel((int)episodeToBuy);
                            if (episodelibdisponivel)
                            {
                                // For example, episode 3 gives "renvonor_episode_3".
                                var productId = $"renvonor_episode_{episodeToBuy}";
                                // The modal receives the product id, the episode number and the
                                // static refresh callback.
                                await App.Navigation.PushModalAsync(new Purchase(productId, (int)episodeToBuy, UpdateEpisodiosListaCallback));
                                _isPurchaseClicked = false;
                               
                            }
                            else
                            {
                                await DialogService.Instance.ShowMessageBox("Episódio ainda não disponível para Compra.", "Atenção");
                                _isPurchaseClicked = false;
                            }
                        }
                    }
                }
                else
                {
                    await DialogService.Instance.ShowMessageBox(
                        " Verifique sua conexão com a internet !", "Atenção");
                }
            }
            catch (Exception)
            {
                // Clears the flag so the purchase button can be tapped again after an error.
                _isPurchaseClicked = false;
                await DialogService.Instance.ShowMessageBox("Ocorreu um problema na comunicação com o servidor, tente mais tarde !", "Atenção");
            }
        }
    }
}
