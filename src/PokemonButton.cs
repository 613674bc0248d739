/*
 * A Button with an integer Id dependency property, default 0, which the window reads to know which
 * team and slot it selects.
 */
using System.Windows;
using System.Windows.Controls;

namespace PokemonTTRPG {
    public class PokemonButton : Button {
        public static readonly DependencyProperty ButtonIdProperty =
        DependencyProperty.Register("Id", typeof(int),
        typeof(PokemonButton), new PropertyMetadata(0));

        public int Id {
            get { return (int)GetValue(ButtonIdProperty); }
            set { SetValue(ButtonIdProperty, value); }
        }
    }
}
