/*
 * Shows a CarouselViewControl on Android as a ViewPager of cards. The renderer gives each new
 * element an adapter and a page transformer, and points the control's UpdateItems at the adapter's
 * NotifyDataSetChanged. For each position, the adapter inflates the ItemTemplate and binds it to
 * the matching ItemsSource entry inside a ViewCell. It wraps that cell in a ViewCellContainer
 * added to the pager, then passes the card to the element through ItemCriado.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Support.V4.View;
using Java.Lang;
using Android.Content;
using Android.Views;
using Android.Widget;
using RenvoNor.Mobile.Extensoes;
using RenvoNor.Mobile.Android.Extensoes;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CarouselViewControl), typeof(CarouselViewRenderer))]
namespace RenvoNor.Mobile.Android.Extensoes
{
    /// <summary>
    /// Renderer for CarouselViewControl: a ViewPager whose pages CarouselViewAdapter creates from
    /// the control's items. The control's UpdateItems rebuilds them.
    /// </summary>
    public class CarouselViewRenderer : ViewRenderer<CarouselViewControl, ViewPager>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<CarouselViewControl> e)
        {
            base.OnElementChanged(e);

            // When the element is detached (NewElement null), no pager or adapter is built.
            if (e.NewElement == null)
                return;

            var adapter = new CarouselViewAdapter { Element = e.NewElement };
            var viewPager = new ViewPager(Context) { Adapter = adapter };
            viewPager.SetPageTransformer(false, new CarouselEffectTransformer(Context));
            SetNativeControl(viewPager);
            // Calling UpdateItems runs NotifyDataSetChanged, and because GetItemPosition answers
            // PositionNone, every page is rebuilt from the current items.
            e.NewElement.UpdateItems = adapter.NotifyDataSetChanged;
        }
    }

    /// <summary>
    /// One page of the carousel: holds the ViewCell whose Forms view is the card.
    /// </summary>
    internal class ViewCellContainer : ViewGroup
    {
        public ViewCell ViewCell { get; }

        public ViewCellContainer(Context context, ViewGroup parent, ViewCell viewCell) : base(context)
        {
            ViewCell = viewCell;
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // ViewGroup bounds are in pixels while Forms layout uses device-independent units; at
            // density 2, a 720 px wide page lays the view out 360 units wide.
            ViewCell.View.Layout(new Rectangle(0, 0, Context.FromPixels(r - l), Context.FromPixels(b - t)));
        }
    }

    internal class CarouselViewAdapter : PagerAdapter
    {
        private CarouselViewControl element;

        /// <summary>
        /// With no element or no items, the carousel is empty instead of throwing.
        /// </summary>
        public override int Count => Element?.ItemsSource?.Count ?? 0;

        public CarouselViewControl Element
        {
            get { return element; }
            set
            {
                // Reassigning the same element skips the refresh; a different one makes the pager
                // re-read Count and its pages.
                if (value == element)
                    return;
                element = value;
                NotifyDataSetChanged();
            }
        }

        public override float GetPageWidth(int position)
        {
            // Each page takes 70% of the pager width, so part of the next card stays visible.
            return 0.7f;
        }

        public override bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object @object)
        {
            // InstantiateItem returns the page view itself as the key object, so an identity
            // comparison matches them.
            return view == @object;
        }

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            var content = Element.ItemTemplate.CreateContent();
            var itemSource = Element.ItemsSource[position];

            var viewCell = new ViewCell
            {
                View = (Xamarin.Forms.View)content,
                Parent = Element,
                BindingContext = itemSource
            };

            var layout = new ViewCellContainer(container.Context, container, viewCell);

            container.AddView(layout);

            Element.ItemCriado(itemSource, (Xamarin.Forms.View)content);


            return layout;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            container.RemoveView((global::Android.Views.View)@object);
        }

        public override int GetItemPosition(Java.Lang.Object @object)
        {
            // PositionNone tells the ViewPager to destroy and re-create every page on each
            // data-set change.
            return PositionNone;
        }
    }

    class CarouselEffectTransformer : Java.Lang.Object, ViewPager.IPageTransformer
    {
        private ViewPager viewPager;

        int maxTranslateOffsetX;

        public CarouselEffectTransformer(Context context)
        {
            maxTranslateOffsetX = (int)context.ToPixels(180);
        }

        public void TransformPage(global::Android.Views.View view, float position)
        {
            // The owning pager is taken once, from the parent of the first page transformed.
            if (viewPager == null)
            {
                viewPager = (ViewPager)view.Parent;
            }
        }
    }
}
