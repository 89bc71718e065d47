/*
 * Shows one video's local thumbnail and, when tapped, raises OnTap with the video given to the
 * constructor.
 */
using RenvoNor.Datasource.Repository.Entity;
using System;
using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace RenvoNor.Mobile.Views
{
    public partial class MeuVideoView : ContentView
    {
        MeuVideo _meuVideo;

        public event EventHandler<MeuVideo> OnTap;

        public MeuVideoView(MeuVideo meuVideo)
        {
            // Must run before imgMiniatura is used, because it creates the elements named in the
            // XAML.
            InitializeComponent();

            _meuVideo = meuVideo;

            imgMiniatura.Source = _meuVideo.EndMiniaturaLocal;
        }

        /// <summary>
        /// Passes this view as sender and does nothing when no handler is subscribed.
        /// </summary>
        void TapClip_Tapped(object sender, EventArgs e) => OnTap?.Invoke(this, _meuVideo);
    }
}
