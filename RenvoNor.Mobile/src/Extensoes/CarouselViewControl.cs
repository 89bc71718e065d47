using System;
using System.Collections;
using Xamarin.Forms;

namespace RenvoNor.Mobile.Extensoes
{
    /// <summary>
    /// The episode carousel. The platform renderer creates one card per item of ItemsSource from
    /// ItemTemplate, reports each one through ItemCriado, and sets UpdateItems to rebuild them.
    /// </summary>
    public class CarouselViewControl : View
    {
        public event EventHandler<ItemCarouselArgs> CriandoItem;

        public IList ItemsSource { get; set; }

        public DataTemplate ItemTemplate { get; set; }

        public double ItemHeight { get; set; }

        public double ItemWidth { get; set; }

        public Action UpdateItems { get; set; }

        public void ItemCriado(object item, View view) => CriandoItem?.Invoke(this, new ItemCarouselArgs { DataItem = item, Element = view });
    }

    public class ItemCarouselArgs : EventArgs
    {
        public object DataItem { get; set; }

        public View Element { get; set; }
    }
}
