/*
 * Resolves a XAML key to localized text: ProvideValue looks the key up in the AppResource strings
 * for the current culture, falls back to the Common strings, then turns HTML-like tags and escaped
 * newlines into platform newlines.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileAlert.Resx
{
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
          
        /// <summary>
        /// Base names of the resource sets, loaded from this class's assembly.
        /// </summary>
        const string ResourceId = "MobileAlert.Resx.AppResource";
        const string CommonResourceId = "MobileAlert.Resx.Common";

        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
                return null;

            ResourceManager resourceManager = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

            string translation = resourceManager.GetString(Text, CultureInfo.CurrentCulture);

            // An empty translation counts as missing, so Common is also tried then.
            if (string.IsNullOrEmpty(translation))
            {
                ResourceManager commonResourceManager = new ResourceManager(CommonResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

                translation = commonResourceManager.GetString(Text, CultureInfo.CurrentCulture);
                if (string.IsNullOrEmpty(translation))
                {
                    // This fixed message is returned in place of the text.
                    return "String not found in AppResource and Common";
                }
            }
            
            // Order matters: literal "\n" becomes a newline before stray backslashes are stripped,
            // and "</p><p>" is handled before "<p>" and "</p>", so "A</p><p>B" yields one newline,
            // not two.
            translation = translation.Replace("\\n", System.Environment.NewLine)
                .Replace(@"<br/>", "")
                .Replace(@"<br>", "")
                .Replace(@"<strong>", "")
                .Replace(@"</strong>", System.Environment.NewLine)
                .Replace(@"</p><p>", System.Environment.NewLine)
                .Replace(@"<p>", System.Environment.NewLine)
                .Replace(@"</p>", System.Environment.NewLine)
                .Replace(@"\", @"");

            return translation;
        }
    }
}
