using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Seldavex.Common.CalibrationUiWpf
{
    public static class ResourceLibrary
    {
        public static ImageSource GetImage(string filename)
        {
            var bitmapImage = new BitmapImage(new Uri("pack://application:,,,/CalibrationUiWpf;component/Resources/" + filename, UriKind.Absolute));

            return bitmapImage;
        }
    }
}
