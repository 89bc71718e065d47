/*
 * Shows the logged-in user's videos as tappable views and deletes one after the user confirms.
 * Carregar fetches the list through an injected service and rebuilds the layout's children. Each
 * tap raises OnTap with its video. Excluir asks first, and ExcluirInterno deletes and then
 * reloads.
 */
using Renvonor.Ioc.Injection;
using RenvoNor.Core.Interfaces;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Utils;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoNor.Mobile.Views{
	[XamlCompilation(XamlCompilationOptions.Compile)]

	public partial class MeusVideos : ContentView {

		public event EventHandler<MeuVideo> OnTap;

		public MeusVideos() {
			InitializeComponent();
		}

		public async void Carregar() {
			
			// With no logged-in user, the current children are left as they are.
			if (ContextoRenvonor.UsuarioLogado == null) {
				return;
			}

			var meuVideos = await Injector.Resolver<IMeuVideoBll>().ListarVideosByUsuario(ContextoRenvonor.UsuarioLogado);

			// A null result changes nothing, while an empty list hides the whole view.
			if (meuVideos != null) {

				this.IsVisible = meuVideos.Count > 0;
				slMeusVideos.Children.Clear();

				foreach (var item in meuVideos) {
					var meuVideoView = new MeuVideoView(item);
					// Each lambda captures its own loop item, so every tap reports the video it
					// was built for.
					meuVideoView.GestureRecognizers.Add(new TapGestureRecognizer((v, o) => {
						OnTap?.Invoke(this, item);
					}));
					slMeusVideos.Children.Add(meuVideoView);
				}

			}

		}

		public async void Excluir(MeuVideo meuVideo) {
			await DialogService.Instance.Confirmar("Tem certeza que deseja excluir este vídeo?", "Atenção", excluir => {
				ExcluirInterno(excluir, meuVideo);
			});
		}

		public void ExcluirInterno(bool excluir, MeuVideo meuVideo) {
			if (excluir) {
				Injector.Resolver<IMeuVideoBll>().Excluir(meuVideo);
				// Reloading rebuilds every child from a fresh list rather than removing one view.
				Carregar();
			}
		}

		public void CleanMyVideos() {

			slMeusVideos?.Children?.Clear();

		}

	}
}
