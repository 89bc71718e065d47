/*
 * Collects a child-age selection and an access key, then reports them to the hosting page through
 * events. Each age image button toggles its integer in Idades, and selecting one also raises
 * Descer. The OK button packs the key and the comma-joined ages into a LoginUsuarioDTO and raises
 * Concluido. The back button only raises Voltar.
 */
using RenvoNor.Core.DTO;
using Xamarin.Forms;
using RenvoNor.Mobile.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenvoNor.Mobile.Views
{
    public partial class DadosFilhos : ContentView
    {
        public List<int> Idades { get; set; }
        public EventHandler Descer;
        public EventHandler Voltar;
        public EventHandler<LoginUsuarioDTO> Concluido;

        public DadosFilhos()
        {
            this.InitializeComponent();

            Idades = new List<int>();

            // Displays 1080 high or shorter give txtChave two grid rows; taller ones give it one.
            if (DSHelper.Display.Height <= 1080)
            {
                txtChave.SetValue(Grid.RowSpanProperty, 2);
            }
            else
            {
                txtChave.SetValue(Grid.RowSpanProperty, 1);
            }
        }


        void Idade_Clicked(object sender, EventArgs e)
        {
            var btn = (RenvoNor.Mobile.Extensoes.ImageAttribute)sender;
            // The Contains check keeps each age in the list at most once, so a second tap removes
            // it.
            if (Idades.Contains(btn.IntValue))
            {
                Idades.Remove(btn.IntValue);
                btn.Image = "ckbOff.png";
            }
            else
            {
                Idades.Add(btn.IntValue);
                btn.Image = "ckbOn.png";
                // Descer is raised only when an age is selected, not when one is cleared.
                Descer?.Invoke(this, EventArgs.Empty);
            }
        }

        void Ok_Clicked(object sender, EventArgs e)
        {
            LoginUsuarioDTO model = new LoginUsuarioDTO();
            model.ChaveAcesso = txtChave.Text;
            // Ages join in tap order, so tapping 3 then 7 gives "3,7". An empty list gives an
            // empty string.
            model.IdadeFilhos = string.Join(",", Idades);
            Concluido?.Invoke(this, model);
        }

        void Voltar_Clicked(object sender, EventArgs e)
        {
            Voltar?.Invoke(this, EventArgs.Empty);
        }
    }
}
