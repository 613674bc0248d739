using System.Windows;

namespace PokemonTTRPG {
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application {

    }
}
