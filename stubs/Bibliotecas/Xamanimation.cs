// Stand-in for Xamanimation: the heart animation of the buy buttons. Nothing moves; Animate
// finishes after the animation's duration.
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamanimation
{
    public class HeartAnimation
    {
        /// <summary>Milliseconds, as text.</summary>
        public string Duration { get; set; }
    }

    public static class AnimationExtension
    {
        public static Task Animate(this VisualElement element, HeartAnimation animation) =>
            Task.Delay(int.TryParse(animation.Duration, out var ms) ? ms : 0);
    }
}
