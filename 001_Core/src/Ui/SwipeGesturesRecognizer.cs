/*
 * Sorts a finished pan on a view into a left, right, up or down swipe and reports it to an
 * ISwipeGesturesActions handler. The constructor attaches a new PanGestureRecognizer to the view
 * and subscribes to its updates. Offsets stored while the pan runs decide the direction when it
 * completes.
 */
using System;
using Xamarin.Forms;

namespace Core.Ui
{
    public class SwipeGesturesRecognizer : PanGestureRecognizer
    {
        /// <summary>
        /// Last TotalX and TotalY seen while the pan was running.
        /// </summary>
        private double x;
        private double y;
        private readonly ISwipeGesturesActions swipeGesturesActions;

        public SwipeGesturesRecognizer(View view, ISwipeGesturesActions swipeGesturesActions)
        {
            this.swipeGesturesActions = swipeGesturesActions;
            var panGestureRecognizer = new PanGestureRecognizer();
            panGestureRecognizer.PanUpdated += PanGestureOnPanUpdated;
            view.GestureRecognizers.Add(panGestureRecognizer);
        }

        private void PanGestureOnPanUpdated(object sender, PanUpdatedEventArgs panUpdatedEventArgs)
        {
            var view = (View)sender;

            if (panUpdatedEventArgs.StatusType == GestureStatus.Running)
            {
                // Offsets are taken while the pan runs, then compared when it completes.
                x = panUpdatedEventArgs.TotalX;
                y = panUpdatedEventArgs.TotalY;
            }

            if (panUpdatedEventArgs.StatusType == GestureStatus.Completed)
            {
                // The larger axis wins: x = -80, y = 20 gives a left swipe, while x = 30, y = -30
                // matches no branch, so equal offsets report nothing.
                if (x < 0 && Math.Abs(x) > Math.Abs(y))
                {
                    swipeGesturesActions.OnSwipeLeft(view);
                    return;
                }

                if (x > 0 && x > Math.Abs(y))
                {
                    swipeGesturesActions.OnSwipeRight(view);
                    return;
                }

                if (y < 0 && Math.Abs(y) > Math.Abs(x))
                {
                    swipeGesturesActions.OnSwipeUp(view);
                    return;
                }

                if (y > 0 && y > Math.Abs(x))
                {
                    swipeGesturesActions.OnSwipeDown(view);
                }
            }
        }
    }
}
