using System;
using System.Linq;
using System.Threading;
using Acr.UserDialogs;
using Android.App;
using Android.OS;
using ViewGroup = Android.Views.ViewGroup;
using Plugin.InAppBilling;
using Plugin.Permissions;
using RenvoNor.Mobile;
using RenvoNor.Mobile.Android;
using RenvoNor.Mobile.Pages;
using RenvoNor.Mobile.Utils;
using RenvoNor.Mobile.ViewModels;
using Xamarin.Facebook.Login;
using RenvoNor.Mobile.Extensoes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs.Platform.Device;
using XLabs.Platform.Services;

namespace RenvoNor.Tests
{
    /// <summary>
    /// Drives the app as a user would, on the Android stand-in's main thread.
    /// </summary>
    static class Tela
    {
        public static UserDialogs Dialogos => (UserDialogs)UserDialogs.Instance;

        public static AndroidNetwork Rede => (AndroidNetwork)AndroidDevice.CurrentDevice.Network;

        public static Principal Principal => (Principal)Application.Current.MainPage;

        public static View Entrada => Achar<View>(Principal, "vEntrada");

        public static ContentView Login => Achar<ContentView>(Principal, "vEntrada", "vLogin");

        public static ContentView DadosFilhos => Achar<ContentView>(Principal, "vEntrada", "vDadosFilhos");

        /// <summary>The view of this type, among root's, whose condition holds.</summary>
        public static T Buscar<T>(Element raiz, Func<T, bool> condicao) where T : Element =>
            Looper.MainLooper.Run(() => ((IElementController)raiz).Descendants().OfType<T>().First(condicao));

        /// <summary>
        /// A new installation: new storage, a new process's static state, and a device that is
        /// online and answers as the stand-ins do by default.
        /// </summary>
        public static void NovaInstalacao()
        {
            _ = Ambiente.Servidor;
            Ambiente.NovoBanco();
            NovoProcesso();
        }

        /// <summary>The app's process starts again: its static state is gone, its storage stays.</summary>
        public static void NovoProcesso()
        {
            global::Android.OS.Environment.ExternalStoragePath = null;
            typeof(ContextoRenvonor).GetProperty(nameof(ContextoRenvonor.UsuarioLogado)).SetValue(null, null);
            typeof(App).GetField("onSleep", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            typeof(App).GetField("onResume", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
            EpisodioVM.IsLoginAnonimo = false;
            lock (Dialogos.Messages) Dialogos.Messages.Clear();
            Dialogos.ConfirmAnswer = true;
            CrossInAppBilling.Current.Products.Clear();
            CrossInAppBilling.Current.Purchases.Clear();
            CrossInAppBilling.Current.PaidProducts.Clear();
            CrossPermissions.Current.Answers.Clear();
            LoginManager.Instance.Account = null;
            Rede.Status = NetworkStatus.ReachableViaWiFiNetwork;
            global::Android.Widget.VideoView.Duration = TimeSpan.FromMilliseconds(300);
        }

        /// <summary>
        /// An account on the server's replacement, stored on this device as signed in.
        /// </summary>
        public static Datasource.Repository.Entity.Usuario UsuarioGuardado()
        {
            return Renvonor.Ioc.Injection.Injector.Resolver<Core.Interfaces.IUsuarioBll>()
                .Criar(new Core.DTO.LoginUsuarioDTO { Email = $"{Guid.NewGuid():N}@teste.com", Senha = "1234" }).Result;
        }

        /// <summary>The carousel's cards, as its Android adapter created them.</summary>
        public static View[] Cartoes()
        {
            var carrossel = Achar<CarouselViewControl>(Principal, "vEpisodios", "carrosel");
            var pager = (ViewGroup)((ViewGroup)Platform.GetRenderer(carrossel).View).GetChildAt(0);
            return Enumerable.Range(0, pager.ChildCount)
                .Select(i => pager.GetChildAt(i))
                .Select(c => ((ViewCell)c.GetType().GetProperty("ViewCell").GetValue(c)).View)
                .ToArray();
        }

        public static StackLayout FaixaMeusVideos => Achar<StackLayout>(Principal, "vMeusVideos", "slMeusVideos");

        public static ContentView AcoesMeuVideo => Achar<ContentView>(Principal, "vAcoesMeusVideos");

        public static Page PaginaNoTopo(MainActivity activity) => Looper.MainLooper.Run(() => activity.Platform.CurrentPage);

        public static View Cartao(int numero) => Cartoes().First(c => ((EpisodioVM)c.BindingContext).Numero == numero);

        /// <summary>Taps the card's recognizer of that name on the view that holds it.</summary>
        public static void TocarNoCartao(int numero, string toque, bool aguardar = true)
        {
            var reconhecedor = Achar<TapGestureRecognizer>(Cartao(numero), toque);
            Tocar((View)reconhecedor.Parent, reconhecedor, aguardar);
        }

        /// <summary>What the video view of the player on top is playing, or null.</summary>
        public static string VideoTocando(MainActivity activity) => Looper.MainLooper.Run(() =>
        {
            var player = activity.Platform.CurrentPage as Player;
            var controle = player == null ? null : ((IElementController)player).Descendants().OfType<VideoViewControl>().First();
            var video = controle == null ? null : (global::Android.Widget.VideoView)((ViewGroup)Platform.GetRenderer(controle).View).GetChildAt(0);
            return video?.IsPlaying == true ? video.VideoPath : null;
        });

        /// <summary>Launches MainActivity as Android does and waits for the start to settle.</summary>
        public static MainActivity Iniciar()
        {
            var activity = Instrumentation.StartActivitySync<MainActivity>();
            Ocioso();
            return activity;
        }

        public static void Ocioso() => Instrumentation.WaitForIdleSync(TimeSpan.FromSeconds(20));

        public static T Achar<T>(Element raiz, params string[] nomes) where T : Element
        {
            var elemento = raiz;
            foreach (var nome in nomes)
                elemento = elemento.FindByName<Element>(nome) ?? throw new InvalidOperationException($"{nome} não encontrado");
            return (T)elemento;
        }

        /// <summary>
        /// Runs a user's action on the main thread and, unless told not to (the action leaves
        /// something open, such as the player), waits for what it started to finish.
        /// </summary>
        public static void NaTela(Action acao, bool aguardar = true)
        {
            Instrumentation.RunOnMainSync(acao);
            if (aguardar) Ocioso();
        }

        public static void Tocar(View view, TapGestureRecognizer toque = null, bool aguardar = true) =>
            NaTela(() => (toque ?? view.GestureRecognizers.OfType<TapGestureRecognizer>().First()).SendTapped(view), aguardar);

        public static void Clicar(Button botao) => NaTela(() => ((IButtonController)botao).SendClicked());

        public static void Digitar(Entry campo, string texto) => NaTela(() => campo.Text = texto);

        public static string[] Mensagens
        {
            get { lock (Dialogos.Messages) return Dialogos.Messages.ToArray(); }
        }

        /// <summary>Waits for a condition of the screen, checked on the main thread.</summary>
        public static void Esperar(Func<bool> condicao, int segundos = 20)
        {
            var limite = DateTime.Now.AddSeconds(segundos);
            while (!Looper.MainLooper.Run(condicao))
            {
                if (DateTime.Now > limite) throw new TimeoutException("a tela não chegou ao estado esperado");
                Thread.Sleep(50);
            }
        }
    }
}
