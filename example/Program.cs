// Does Android's part and no more: gives the app its data folder, launches MainActivity as
// Android does (OnCreate, then the main page appears) and prints what the screen shows.
// The app talks to the server named by RENVONOR_API_URL (see the README).
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Android.App;
using Android.OS;
using RenvoNor.Mobile.Android;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.ViewModels;
using Xamarin.Forms;

var dados = Path.Combine(Path.GetTempPath(), "renvonor-dispositivo");
Directory.CreateDirectory(Path.Combine(dados, "Documents"));
System.Environment.SetEnvironmentVariable("HOME", dados);

Instrumentation.StartActivitySync<MainActivity>();
Instrumentation.WaitForIdleSync(TimeSpan.FromSeconds(30));

Looper.MainLooper.Run(() =>
{
    var pagina = Application.Current.MainPage;
    var entrada = pagina.FindByName<View>("vEntrada");
    var carrossel = pagina.FindByName<ContentView>("vEpisodios").FindByName<CarouselViewControl>("carrosel");
    Console.WriteLine($"Página: {pagina.GetType().Name}");
    Console.WriteLine($"Login: {(entrada.IsVisible ? "aberto" : "fechado")}");
    var episodios = carrossel.ItemsSource?.Cast<EpisodioVM>().ToList();
    Console.WriteLine($"Episódios no carrossel: {episodios?.Count ?? 0}");
    foreach (var episodio in episodios ?? Enumerable.Empty<EpisodioVM>())
        Console.WriteLine($"  {episodio.Numero} {episodio.Nome} {(episodio.MostrarBotaoCompra ? "(comprar)" : "(assistir)")}");
    return true;
});
