/*
 * View model contract exposing commands to pop to root, go back, and handle back callbacks.
 */
using System.Windows.Input;

namespace Core.Ui.Base
{
    public interface INavigatableViewModel
    {        
        ICommand PopToRootCommand { get; }
        
        ICommand GoBackCommand { get; }
        
        ICommand OnBackCallbackCommand { get; }
    }
}
