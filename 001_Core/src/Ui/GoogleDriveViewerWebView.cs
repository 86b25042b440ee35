/*
 * A WebView that adds a bindable string Uri property, which other code can bind and read.
 */
using System;
using Xamarin.Forms;

namespace Core.Ui
{
    public class GoogleDriveViewerWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), 
            typeof(GoogleDriveViewerWebView));

        public string Uri
        {
            get => (string)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }
    }
}
