using Xamarin.Forms;

namespace RenvoNor.Mobile.Pages
{
    /// <summary>
    /// A page that shows a web address, such as the parents' area.
    /// </summary>
    public class WebView : ContentPage
    {
        public string Url { get; }

        public WebView(string url)
        {
            Url = url;
            Content = new Xamarin.Forms.WebView { Source = url };
        }

        public static void Abrir(string url) => App.Navigation.PushModalAsync(new WebView(url));
    }
}
