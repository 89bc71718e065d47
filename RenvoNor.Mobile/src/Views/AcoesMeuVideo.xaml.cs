/*
 * Shows actions for one video: Carregar stores the video and shows the view, and each tap hides
 * the view and raises its event with that video.
 */
using System;
using RenvoNor.Datasource.Repository.Entity;
using RenvoNor.Mobile.Extensoes;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenvoNor.Mobile.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AcoesMeuVideo : ContentView
	{
		/// <summary>
		/// Cleared by Fechar_Clicked, so a tap after closing or before Carregar sends null to
		/// handlers.
		/// </summary>
		private MeuVideo _meuvideo;
		public event EventHandler<MeuVideo> OnTapFacebook;
		public event EventHandler<MeuVideo> OnTapExcluir;
		public event EventHandler<MeuVideo> OnTapPlay;

		public AcoesMeuVideo()
		{
			InitializeComponent ();
			tapPlay.Tapped += (sender, e) => { Invoke(OnTapPlay); };
			tapExcluir.Tapped += (sender, e) => { Invoke(OnTapExcluir); };
			tapCompartilhar.Tapped += (sender, e) => { Invoke(OnTapFacebook); };

		}

		public void Invoke(EventHandler<MeuVideo> evento)
		{
			// The view is hidden before handlers run, even when no handler is attached.
			this.IsVisible = false;
			evento?.Invoke(this, _meuvideo);
		}

		public void Carregar(MeuVideo meuVideo)
		{
			_meuvideo = meuVideo;
			this.IsVisible = true;
		}

		void Fechar_Clicked(System.Object sender, System.EventArgs e)
		{
			_meuvideo = null;
			this.IsVisible = false;
		}

	}



}
