using System.Windows;

// Die Standard-Stile der Steuerelemente stehen in Themes/Generic.xaml dieser Assembly.
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]
