/*
 * Shows a purchase screen for an episode and buys the product the user selects. The constructor
 * hides the controls, builds the view model and starts loading store products without waiting for
 * them. The load fills the price labels and product IDs, turns on the found options and selects
 * one. Check taps change the selection, and the purchase tap buys the product ID for the selected
 * option.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Acr.UserDialogs;
using RenvoNor.Core.DTO;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.ViewModels;
using Plugin.InAppBilling;
using Xamanimation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace RenvoNor.Mobile.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Purchase : ContentPage
    {
        public PurchaseVM PurchaseVM { get; set; }
        public List<string> RadioButtonList { get; set; }
        /// <summary>
        /// Zero means nothing is selected. One is the single-episode option and two is the
        /// multiple-episode option.
        /// </summary>
        public int CheckSelectedIndex { get; set; }
        public const int CHECK_SINGLE_EPISODE = 1;
        public const int CHECK_MULTIPLE_EPISODE = 2;
        /// <summary>
        /// These stay empty until the product load finds the matching store product.
        /// </summary>
        public string PRODUCT_SINGLE_EPISODE = string.Empty;
        public string PRODUCT_MULTIPLE_EPISODE = string.Empty;
        public string _productToBuy = string.Empty;
        public int _episodeNumber;

        public Purchase(string productToBuy, int episodeNumber, Action loadEpisodedCallback)
        {
            InitializeComponent();
            // The controls stay hidden until the load finds a product to show.
            ChangeVisibiltyControls(false);
            _productToBuy = productToBuy;
            _episodeNumber = episodeNumber;
            // CloseScreen is passed in so the view model can close this page itself.
            PurchaseVM = new PurchaseVM(loadEpisodedCallback, CloseScreen);
            LoadProductsToPurchaseInfo();
            tapPurchaseEpisode.Tapped += BtnGesture_Clicked;
        }

        /// <summary>
        /// The sender is cast to StackLayout only when it is not null, so the handler can also be
        /// called directly with a null sender.
        /// </summary>
        public async void BtnGesture_Clicked(object sender, EventArgs e)
        {
            if (sender != null)
                await ((StackLayout)sender).Animate(new HeartAnimation { Duration = "750" });
            // With no selection, the tap only plays the animation.
            if (CheckSelectedIndex > 0)
            {
                if (CheckSelectedIndex == CHECK_SINGLE_EPISODE)
                    await PurchaseVM.ExecutaCompra(PRODUCT_SINGLE_EPISODE, _episodeNumber);
                else if (CheckSelectedIndex == CHECK_MULTIPLE_EPISODE)
                    await PurchaseVM.ExecutaCompra(PRODUCT_MULTIPLE_EPISODE, _episodeNumber);
            }
        }

        /// <summary>
        /// The sender must be an ImageAttribute. Its IntValue selects the option: value 1 turns off
        /// the 120-words check and value 2 turns off the 40-words check. Any other value changes
        /// only the index.
        /// </summary>
        public void Check_Clicked(object sender, EventArgs e)
        {
            var image = (ImageAttribute)sender;
            CheckSelectedIndex = image.IntValue;
            if (image.IntValue == CHECK_SINGLE_EPISODE)
            {
                image.Image = "ckbOn.png";
                Check_120Words.Image = "ckbOff.png";
            }
            else if (image.IntValue == CHECK_MULTIPLE_EPISODE)
            {
                image.Image = "ckbOn.png";
                Check_40Words.Image = "ckbOff.png";
            }
        }

        private async void LoadProductsToPurchaseInfo()
        {
            // The loading dialog stays up until the using block ends, after the await and the
            // label updates.
            using (UserDialogs.Instance.Loading("Carregando...", null, null, true, MaskType.None))
            {
                RadioButtonList = new List<string>();
                var ListaProdutosPurchase = await PurchaseVM.GetProductsInfoToPurchase(_episodeNumber);
                var lstSingleEpisode = "+ de 40 Palavras ";
                var lstMultipleEpisode = "+ de 120 Palavras ";
                if (ListaProdutosPurchase?.Count > 0)
                {
                    var price = string.Empty;
                    // The single product must match the requested ID exactly. The package only
                    // needs to contain the substring in its ID.
                    var productSingle = ListaProdutosPurchase.Where(s => s.ProductId.Equals(_productToBuy)).FirstOrDefault();
                    var productMultiple = ListaProdutosPurchase.Where(s => s.ProductId.Contains("renvonor_package_episodes")).FirstOrDefault();

                    if (productSingle.ProductId != null)
                    {
                        CheckSelectedIndex = CHECK_SINGLE_EPISODE;
                        btnPurchase.IsVisible = true;
                        Check_40Words.IsVisible = true;
                        Label_40Words.Text = lstSingleEpisode + productSingle.LocalizedPrice.ToString();
                        Label_Dsc40Words.Text = productSingle.Description;
                        Check_40Words.Image = "ckbOn.png";
                        PRODUCT_SINGLE_EPISODE = productSingle.ProductId;
                    }

                    if (productMultiple.ProductId != null)
                    {
                        // This block runs after the single-episode block, so when both products
                        // are found the package is the one left selected and checked.
                        CheckSelectedIndex = CHECK_MULTIPLE_EPISODE;
                        btnPurchase.IsVisible = true;
                        Check_120Words.IsVisible = true;
                        Label_120Words.Text = lstMultipleEpisode + productMultiple.LocalizedPrice.ToString();
                        Label_Dsc120Words.Text = productMultiple.Description;
                        Check_40Words.Image = "ckbOff.png";
                        Check_120Words.Image = "ckbOn.png";
                        PRODUCT_MULTIPLE_EPISODE = productMultiple.ProductId;
                    }
                    CalculateFontSize();
                }
                else
                {
                    // Hides the options again so that nothing can be bought when the store returns
                    // no products.
                    ChangeVisibiltyControls(false);
                    UserDialogs.Instance.Alert("Não existem produtos para compra ! Verifique se o login na Play/Apple Store foi feito corretamente !", "Compras", null);
                }
            }
        }

        private void ChangeVisibiltyControls(bool isVisible)
        {
            Check_120Words.IsVisible = isVisible;
            Check_40Words.IsVisible = isVisible;
            btnPurchase.IsVisible = isVisible;
        }

        public void btnVoltar_Clicked(object sender, EventArgs e)
        {
            CloseScreen();
        }
        public void CloseScreen()
        {
            OnBackButtonPressed();
        }

        private void CalculateFontSize()
        {
            var fator = 1.2;
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
                fator = 1.2;// para IOS e Android o fator é maior
            else
                fator = 1.3;
            var fatorString = 0.5;// taxa para reduzir o tamanho da letra de acordo com o tamanho do label de 40 e 120
            // Label_40Words.Text is used as the format string. The extra arguments only appear in
            // the result if the text has placeholders, and only the result's length is used.
            string myString = string.Format(Label_40Words.Text, fator, fatorString, this.Content.Width, this.Content.Height);
            int stringLength = myString.Length;
            // The font size is the square root of the content area divided by the weighted text
            // length. For example, 360×640 with length 20 and factor 1.2 gives √(230400/12) ≈ 138.
            int fontSize = (int)(Math.Sqrt(this.Content.Width * this.Content.Height / (stringLength * fator * fatorString)));
            // The division is between integers, so the example's 138 gives 138×12/72 = 23. Both
            // labels get the same size.
            Label_40Words.FontSize = fontSize * 12 / 72;
            Label_120Words.FontSize = fontSize * 12 / 72;
        }
    }
}
