using System.Windows;

// The default styles of the controls (ImagePopup, OnOffButton, PageTransition, RichTextEditor,
// RequiredFieldIndicator) are in this assembly's Themes/Generic.xaml.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
