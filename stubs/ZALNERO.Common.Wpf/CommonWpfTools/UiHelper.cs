// Stand-in for the maker's ZALNERO.Common.CommonWpfTools.UiHelper (library not in this repository).
using System.Globalization;
using System.Windows;
using System.Windows.Markup;

namespace ZALNERO.Common.CommonWpfTools
{
    public static class UiHelper
    {
        private static bool cultureSet;

        /// <summary>Makes WPF format and parse bound values in the current culture (WPF uses en-US otherwise).
        /// The default language of a type can be set once per process; later calls do nothing.</summary>
        public static void SetCultureInfo()
        {
            if (cultureSet)
                return;
            cultureSet = true;
            FrameworkElement.LanguageProperty.OverrideMetadata(typeof(FrameworkElement),
                new FrameworkPropertyMetadata(XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag)));
        }
    }
}
