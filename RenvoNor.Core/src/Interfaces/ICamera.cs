/*
 * Declares a single parameterless Record operation that returns nothing.
 */
namespace RenvoNor.Core.Interfaces
{
    public interface ICamera
    {
        void Record();
    }
}
