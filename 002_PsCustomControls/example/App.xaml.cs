using System.Windows;

namespace PsCustomControls.Example;

public partial class App : Application
{
}
