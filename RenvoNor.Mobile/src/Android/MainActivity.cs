/*
 * Hosts the Xamarin.Forms app on Android and connects it to platform services. OnCreate registers
 * the platform implementations with DependencyService, starts the Facebook SDK and App Center,
 * hands this activity to the billing plugin, asks for runtime permissions in the background and
 * only then loads App. Activity results go to in-app billing and the Facebook callback manager,
 * and permission results go to Plugin.Permissions. A Facebook login runs in two steps that share
 * FacebookLoginDTO: OnSuccess stores the token data and starts a Graph request, then OnCompleted
 * adds the name and e-mail and calls FacebookCallback, which must be set before a login starts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Org.Json;
using Plugin.CurrentActivity;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using RenvoNor.Datasource;
using Renvonor.Ioc;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;
using static Android.Provider.Settings;
using Microsoft.AppCenter;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System.Linq;
using Acr.UserDialogs;
using RenvoNor.Mobile.Android.Extensoes;
using Plugin.InAppBilling;
using DTO = RenvoNor.Core.DTO;

namespace RenvoNor.Mobile.Android
{
    /// <summary>
    /// Orientation and screen-size changes are declared as handled, so rotating or resizing does
    /// not recreate the activity or rerun OnCreate; the screen is also locked to landscape.
    /// </summary>
    [Activity(Label = "RenvoNor", Icon = "@drawable/icon", Theme = "@style/MyTheme", MainLauncher = false, ConfigurationChanges = global::Android.Content.PM.ConfigChanges.Orientation | global::Android.Content.PM.ConfigChanges.ScreenSize, ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Landscape)]
    public class MainActivity : global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity, IFacebookCallback, GraphRequest.IGraphJSONObjectCallback
    {
        /// <summary>
        /// Created in IniciaComponentes; OnActivityResult uses it, so it must exist before any
        /// activity result arrives.
        /// </summary>
        public ICallbackManager FacebookCallbackManager;
        /// <summary>
        /// Per-instance guard for IniciaConteiner; a newly created activity starts with false and
        /// registers the services again.
        /// </summary>
        private bool resolveSetted;

        /// <summary>
        /// Receives the login outcome: a DTO with Cancelado set on cancel or error, or the filled
        /// FacebookLoginDTO once the Graph request completes.
        /// </summary>
        public Action<DTO.LoginUsuarioDTO> FacebookCallback;
        /// <summary>
        /// Shared between OnSuccess, which creates it with the token data, and OnCompleted, which
        /// adds name and e-mail; each new successful login replaces it.
        /// </summary>
        public DTO.LoginUsuarioDTO FacebookLoginDTO;

        protected override void OnCreate(Bundle bundle)
        {
            // Keeps the display awake while this activity is visible and turns the screen on when
            // it is shown.
            Window.AddFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn | global::Android.Views.WindowManagerFlags.TurnScreenOn);
            Window.SetFlags(global::Android.Views.WindowManagerFlags.KeepScreenOn, global::Android.Views.WindowManagerFlags.KeepScreenOn);

            // These layouts are set before base.OnCreate because the Forms activity reads them
            // when it builds its tab bar and toolbar.
            global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.TabLayoutResource = Resource.Layout.Tabbar;
            global::Xamarin.Forms.Platform.Android.FormsAppCompatActivity.ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Services are registered and plugins prepared before LoadApplication, so they can be
            // resolved once new App() runs.
            IniciaConteiner();
            IniciaComponentes();
            IniciaInAppPurchase();
            Acr.UserDialogs.UserDialogs.Init(this);

            // Returns at once; the permission prompts run on a background task while Forms starts.
            CheckRequestPermissions();
            Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new App());
        }

        private void IniciaConteiner()
        {
            if (resolveSetted)
                return;

            Xamarin.Forms.DependencyService.Register<DeviceImpl>();
            Xamarin.Forms.DependencyService.Register<NetworkImpl>();
            Xamarin.Forms.DependencyService.Register<DisplayImpl>();
            Xamarin.Forms.DependencyService.Register<FacebookAdapter>();
            Xamarin.Forms.DependencyService.Register<FileWrapper>();
            Xamarin.Forms.DependencyService.Register<UtilsImpl>();
            Xamarin.Forms.DependencyService.Register<FontManagerImpl>();
            Xamarin.Forms.DependencyService.Register<RenvoNor.Mobile.Android.Utils.AndroidDownloader>();
            Xamarin.Forms.DependencyService.Register<RenvoNor.Mobile.Android.Utils.DownloadManagerHelper>();

            resolveSetted = true;
        }

        private void IniciaComponentes()
        {
            FacebookSdk.SdkInitialize(this);

            // Login results registered here come back to this activity through OnSuccess, OnCancel
            // and OnError.
            FacebookCallbackManager = CallbackManagerFactory.Create();
            LoginManager.Instance.RegisterCallback(FacebookCallbackManager, this);

            Microsoft.AppCenter.Push.Push.SetSenderId("YOUR_PUSH_SENDER_ID");

            // App Center starts with Analytics, Crashes and Push; the push sender id is set just
            // before this call.
            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes), typeof(Microsoft.AppCenter.Push.Push));
        }

        /// <summary>
        /// The billing plugin reads the current activity from CrossCurrentActivity, so this must
        /// run before any purchase.
        /// </summary>
        public void IniciaInAppPurchase()
        {
            // Initialize Current Activity (for Purchasing)
            CrossCurrentActivity.Current.Activity = this;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            // Every result is passed to both in-app billing and the Facebook callback manager,
            // whichever of them started the request.
            base.OnActivityResult(requestCode, resultCode, data);

            // In-App Billing
            InAppBillingImplementation.HandleActivityResult(requestCode, resultCode, data);

            // Passing the data back to the CallbackManager to invoke the callback
            // if Facebook sent the result.
            FacebookCallbackManager.OnActivityResult(requestCode, (int)resultCode, data);
        }

        public void OnCancel()
        {
            // A cancelled login and an error both report Cancelado = true, so the DTO alone does
            // not tell them apart.
            var loginDTO = new DTO.LoginUsuarioDTO { Cancelado = true };
            FacebookCallback(loginDTO);
        }

        public void OnError(FacebookException error)
        {
            var loginDTO = new DTO.LoginUsuarioDTO { Cancelado = true };
            FacebookCallback(loginDTO);
        }

        public void OnSuccess(Java.Lang.Object result)
        {
            var token = (LoginResult)result;
            // Permissions are joined with semicolons, so public_profile and email become
            // "public_profile;email"; Expires holds Java milliseconds and goes through
            // FromUnixTime.
            FacebookLoginDTO = new DTO.LoginUsuarioDTO
            {
                IdUsuario = token.AccessToken.UserId,
                Token = token.AccessToken.Token,
                Permissoes = string.Join(";", token.AccessToken.Permissions),
                DataExpiracao = MainActivity.FromUnixTime(token.AccessToken.Expires.Time),
            };

            // FacebookCallback is not called here; it fires from OnCompleted once the name and
            // e-mail arrive.
            ObterDadosUsuario(token);
        }

        private void ObterDadosUsuario(LoginResult result)
        {
            // Requests the logged-in user from the Graph /me endpoint, asking only for name and
            // email, and the answer arrives asynchronously in this activity's OnCompleted.
            var facebookRequest = GraphRequest.NewMeRequest(result.AccessToken, this);
            var parameters = new Bundle();
            parameters.PutString("fields", "name,email");
            facebookRequest.Parameters = parameters;
            facebookRequest.ExecuteAsync();
        }

        public void OnCompleted(JSONObject @object, GraphResponse response)
        {
            // Reads from response.JSONObject rather than the @object argument; Get throws if
            // "name" is absent.
            FacebookLoginDTO.Nome = response.JSONObject.Get("name").ToString();
            // Without the e-mail permission there is no "email": OptString gives "" and the login
            // shows its message instead of failing here.
            FacebookLoginDTO.Email = response.JSONObject.OptString("email");

            FacebookCallback(FacebookLoginDTO);
        }

        /// <summary>
        /// Converts milliseconds since the Unix epoch to a UTC DateTime; for example, 86,400,000
        /// gives 2 January 1970 00:00 UTC.
        /// </summary>
        public static DateTime FromUnixTime(long unixTimeMillis)
        {
            var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            return epoch.AddMilliseconds(unixTimeMillis);
        }

        public override void OnRequestPermissionsResult(int requestCode, String[] permissions, [GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
        {
            // Plugin.Permissions needs this result to complete the task that
            // RequestPermissionsAsync is awaiting.
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        private void CheckRequestPermissions()
        {
            var arrPermission = new List<Permission>
            {
                Permission.Storage,
                Permission.Photos,
                Permission.MediaLibrary,
                Permission.Camera,
                Permission.Location,
                Permission.Microphone
            };

            // Runs off the UI thread and is not awaited; each permission is checked and, if not
            // granted, requested on its own, one after another, so only one prompt is open at a
            // time.
            Task.Run(async () =>
            {
                // Check Permissions
                foreach (var permission in arrPermission)
                {
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);
                    if (status != PermissionStatus.Granted)
                    {
                        var results = await CrossPermissions.Current.RequestPermissionsAsync(permission);

                        status = results[permission];
                    }
                }
            });
        }
    }
}
