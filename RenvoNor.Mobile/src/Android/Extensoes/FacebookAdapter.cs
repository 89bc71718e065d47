using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Acr.UserDialogs;
using RenvoNor.Core.DTO;
using RenvoNor.Core.Interfaces;
using RenvoNor.Mobile.Android;
using Xamarin.Facebook;
using Xamarin.Facebook.Login;

namespace RenvoNor.Mobile.Android.Extensoes
{
    public class FacebookAdapter : IFacebookAdapter
    {
        /// <summary>
        /// The result arrives later through MainActivity.FacebookCallback, which is set before
        /// login starts. The loading dialog is disposed as soon as the login screen is launched.
        /// </summary>
        public void Logar(Action<LoginUsuarioDTO> callback)
        {
            using (var d = UserDialogs.Instance.Loading("Carregando Facebook...", null, null, true, MaskType.Clear))
            {
                // Requires Forms.Context to be MainActivity; otherwise act is null and the
                // assignment throws.
                var act = Xamarin.Forms.Forms.Context as MainActivity;
                var permissions = new[] { "public_profile", "email" };

                act.FacebookCallback = callback;
                LoginManager.Instance.LogInWithReadPermissions(act, permissions);
            }
        }

        public void Compartilhar(string urlVideo)
        {
            // Copies the video to the root of external storage under the same name, overwriting
            // any file there; the share intent points at this copy. My videos are kept in that
            // root already (Pasta.MeusVideos), and a file is not copied onto itself.
            string path = global::Android.OS.Environment.ExternalStorageDirectory.AbsolutePath;

            path = System.IO.Path.Combine(path, System.IO.Path.GetFileName(urlVideo));
            if (path != urlVideo)
                System.IO.File.Copy(urlVideo, path, true);

            var filepath = new Java.IO.File(path);

            var uri = global::Android.Net.Uri.FromFile(filepath);
            Intent share = new Intent(Intent.ActionSend);
            // The share targets only the package com.facebook.katana.
            share.SetPackage("com.facebook.katana");
            share.SetType("video/*");
            share.PutExtra(Intent.ExtraStream, uri);
            share.PutExtra(Intent.ExtraText, "#renvonor");
            share.PutExtra(Intent.ExtraSubject, "RenvoNor");
            var intent = Intent.CreateChooser(share, "RenvoNor");
            intent.SetFlags(ActivityFlags.ClearTop);
            intent.AddFlags(ActivityFlags.NewTask);
            
            Xamarin.Forms.Forms.Context.StartActivity(intent);
        }
    }
}
