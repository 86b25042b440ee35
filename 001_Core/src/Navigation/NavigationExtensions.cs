/*
 * Attaches one argument object to a Page through a ConditionalWeakTable, so the argument lives
 * only as long as the page and needs no field on it.
 */
using System.Runtime.CompilerServices;
using Xamarin.Forms;

namespace Core.Navigation
{
    public static class NavigationExtensions
    {
        static ConditionalWeakTable<Page, object> arguments = new ConditionalWeakTable<Page, object>();

        public static object GetNavigationArgs(this Page page)
        {
            object args;
            arguments.TryGetValue(page, out args);
            return args;
        }

        public static void SetNavigationArgs(this Page page, object args)
        {
            // ConditionalWeakTable.Add throws when the page already has an entry, so set arguments
            // once per page.
            arguments.Add(page, args);
        }
    }
}
