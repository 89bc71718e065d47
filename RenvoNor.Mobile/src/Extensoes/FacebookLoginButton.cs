using Xamarin.Forms;

namespace RenvoNor.Mobile.Extensoes
{
    /// <summary>
    /// The Facebook login button drawn by iOS; Android uses the btnFacebook image, so it stays
    /// hidden there.
    /// </summary>
    public class FacebookLoginButton : View
    {
    }
}
