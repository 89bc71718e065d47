/*
 * Declares an empty view model with a parameterless constructor and no state or behavior.
 */
namespace RenvoNor.Mobile.ViewModels
{
    public class PrincipalViewModel
    {
        public PrincipalViewModel()
        {
           
        }
    }
}
