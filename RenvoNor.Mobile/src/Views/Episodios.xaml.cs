/*
 * Loads episode view models into a carousel and connects each generated item's tap gestures to
 * actions on its EpisodioVM. The constructor gives EpisodioVM a callback, so the view model can
 * ask for a full reload through LoadCarrousel. LoadCarrousel fetches either the first episode only
 * or all episodes, binds them, sizes items on iOS and then refreshes the carousel.
 * Carrosel_CriandoItem runs for each created item and can replace ApresentarVideo.
 */
using RenvoNor.Mobile.ViewModels;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoNor.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Episodios : ContentView
	{
		public Episodios()
		{
			InitializeComponent();
			// Lets EpisodioVM trigger a reload of this carousel.
			EpisodioVM.UpdateEpisodiosListaCallback = UpdateEpisodiosListaCallback;
		}

		/// <summary>
		/// Starts as a no-op so it can be invoked before any item exists.
		/// </summary>
		public Action ApresentarVideo = () => { };

		public async Task LoadCarrousel(bool loadOnlyFirstEpisode = false)
		{
			// Records the mode on EpisodioVM before either load runs.
			EpisodioVM.IsLoginAnonimo = loadOnlyFirstEpisode;

			var episodios = loadOnlyFirstEpisode
				? await EpisodioVM.CarregaPrimeiroEpisodio()
				: await EpisodioVM.CarregaEpisodios();

			// On a null result, the carousel keeps its current items, handler and sizes.
			if (episodios != null)
			{
				var observableCollection = new ObservableCollection<EpisodioVM>(episodios);
				// The handler is removed before it is added, so a reload runs Carrosel_CriandoItem
				// once per created item.
				carrosel.CriandoItem -= Carrosel_CriandoItem;
				carrosel.CriandoItem += Carrosel_CriandoItem;
				carrosel.BindingContext = observableCollection;
				carrosel.ItemsSource = observableCollection;

				if (Device.RuntimePlatform == Device.iOS)
				{
					// The shorter screen side is used. For example, 1536x2048 at scale 2 gives
					// 1536*0.8/2 = 614.4 for square phone items, or 460.8 with the desktop factor
					// 0.6.
					int realSize = (DSHelper.Display.Height > DSHelper.Display.Width) ? DSHelper.Display.Width : DSHelper.Display.Height;
					if (Device.Idiom == TargetIdiom.Desktop)
					{
						carrosel.ItemHeight = ((realSize * 0.6) / DSHelper.Display.Scale);
						carrosel.ItemWidth = ((realSize * 0.6) / DSHelper.Display.Scale);
					}
					else
					{
						carrosel.ItemHeight = ((realSize * 0.8) / DSHelper.Display.Scale);
						carrosel.ItemWidth = ((realSize * 0.8) / DSHelper.Display.Scale); 
					}
				}

				// Skipped when the carousel has no UpdateItems action set.
				carrosel.UpdateItems?.Invoke();
			}
		}

		protected void Carrosel_CriandoItem(object sender, ItemCarouselArgs e)
		{
			// Controls are looked up by name in the item's element, and a name that isn't found
			// leaves that gesture unwired.
			EpisodioVM vm = e.DataItem as EpisodioVM;
			var tapPlayVideo = e.Element.FindByName<TapGestureRecognizer>("tapPlay");
			var tapPlayClip = e.Element.FindByName<TapGestureRecognizer>("tapPlayClip");
			var tapRecord = e.Element.FindByName<TapGestureRecognizer>("tapRecord");
			var tapActivity = e.Element.FindByName<TapGestureRecognizer>("tapActivity");
			var tapPurchase = e.Element.FindByName<TapGestureRecognizer>("tapPurchase");
			var tapDownload = e.Element.FindByName<TapGestureRecognizer>("tapDownload");

			if (tapPlayVideo != null)
			{
				tapPlayVideo.Tapped += (isender, ie) =>
				{
					vm.Play_Clicked(ie);
				};
			}

			if (tapPlayClip != null)
			{
				// ApresentarVideo keeps its earlier value when this item shows no clip button.
				if (vm.MostrarBotaoClip)
				{
					ApresentarVideo = () =>
					{
						vm.PlayClip_Clicked(EventArgs.Empty);
					};
				}

				tapPlayClip.Tapped += (isender, ie) =>
				{
					vm.PlayClip_Clicked(ie);
				};
			}

			if (tapRecord != null)
			{
				tapRecord.Tapped += (isender, ie) =>
				{
					vm.StartRecord_Clicked(ie);
				};
			}

			if (tapActivity != null)
			{
				tapActivity.Tapped += (isender, ie) =>
				{
					vm.ShowActivity_Clicked(ie);
				};
			}

			if (tapPurchase != null)
			{
				// btnPurchase is looked up once here and passed along on every tap.
				if (vm.MostrarBotaoCompra)
				{
					var btnPurchase = e.Element.FindByName<Image>("btnPurchase");

					tapPurchase.Tapped += (isender, ie) =>
					{
						vm.PushToPurchase_Clicked(isender, (TappedEventArgs)ie, btnPurchase);
					};
				}
			}
		}

		/// <summary>
		/// Reloads all episodes, because LoadCarrousel's default clears the first-episode-only
		/// mode.
		/// </summary>
		public async void UpdateEpisodiosListaCallback()
		{
			await LoadCarrousel();
		}
	}
}
