/*
 * Callbacks for the four swipe directions, each given the view that was swiped.
 */
using Xamarin.Forms;

namespace Core.Ui
{
    public interface ISwipeGesturesActions
    {
        void OnSwipeLeft(View view);
        
        void OnSwipeRight(View view);
        
        void OnSwipeUp(View view);
        
        void OnSwipeDown(View view);
    }
}
