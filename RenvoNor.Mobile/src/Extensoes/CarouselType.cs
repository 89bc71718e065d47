/*
 * Lists carousel styles as long-backed values numbered from 0 (Linear) to 11 (Custom) in
 * declaration order.
 */
using Xamarin.Forms;

namespace RenvoNor.Mobile.Extensoes
{
    public enum CarouselType : long
    {
        Linear,
        Rotary,
        InvertedRotary,
        Cylinder,
        InvertedCylinder,
        Wheel,
        InvertedWheel,
        CoverFlow,
        CoverFlow2,
        TimeMachine,
        InvertedTimeMachine,
        Custom
    }

}
