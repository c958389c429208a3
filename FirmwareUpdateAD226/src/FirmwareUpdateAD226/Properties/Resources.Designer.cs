namespace FirmwareUpdateAD226.Properties
{
    /// <summary>
    ///   Klasa zasobu o znacznikach dla kontroli itd. przeznaczona do wyszukiwania zlokalizowanych ciągów itd.
    /// </summary>
    // Klasa ta została wygenerowana automatycznie za pomocą narzędzia takiego jak ResGen lub Visual Studio.
    // Aby dodać lub usunąć element, edytuj plik rsg i ponownie uruchom narzędzie ResGen z opcją /str lub ponownie utwórz projekt VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources()
        {
        }

        /// <summary>
        ///   Zwraca buforowaną instancję ResourceManager używaną przez tę klasę.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FirmwareUpdateAD226.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Nadpisuje właściwość CurrentUICulture bieżącego wątku dla wszystkich
        ///   przypadków przeszukiwania zasobów przy użyciu tej silnie typizowanej klasy zasobów.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Wyszukuje zlokalizowany zasób typu System.Byte[].
        /// </summary>
        internal static byte[] AD226
        {
            get
            {
                object obj = ResourceManager.GetObject("AD226", resourceCulture);
                return ((byte[])(obj));
            }
        }

        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Firmware Updated.
        /// </summary>
        internal static string Form1_buttonUpgrade_Click_Firmware_Updated
        {
            get
            {
                return ResourceManager.GetString("Form1_buttonUpgrade_Click_Firmware_Updated", resourceCulture);
            }
        }

        /// <summary>
        ///   Wyszukuje zlokalizowany ciąg podobny do Firmware Upgraded  successfuly.
        /// </summary>
        internal static string Form1_buttonUpgrade_Click_Firmware_Upgraded___successfuly
        {
            get
            {
                return ResourceManager.GetString("Form1_buttonUpgrade_Click_Firmware_Upgraded___successfuly", resourceCulture);
            }
        }
    }
}
