/*
 * Runs a damage calculator for two teams. Each side has an array of Pokemon slots, a selected
 * index and a panel of text boxes that shows the selected slot. Switching slots, swapping teams
 * and closing the window first read the panel back into the selected slot, so edits are kept only
 * through those paths. If a panel fails to parse, the action is either blocked or goes on without
 * the edits, depending on config. Rolling reads both panels, passes them with a Move to
 * DamageCalculator and keeps the total, which Apply Damage subtracts from the defender's HP. Data
 * loads in the constructor and saves on close, and update checks run on background threads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using PokemonTTRPG_Lib;
using System.Threading;

namespace PokemonTTRPG
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window {
        /// <summary>
        /// Replaced as a whole by LoadData; the selected-slot properties index its two arrays
        /// directly, so both indices must stay within them.
        /// </summary>
        public PokemonData Data { get; set; }
        public AppConfig Config { get; set; }
        /// <summary>
        /// Reads or writes the slot at SelectedAttackingPokemonIndex in whichever array
        /// Data.AttackingPokemon currently holds, so after a swap it points into the other team's
        /// array.
        /// </summary>
        public Pokemon SelectedAttackingPokemon { get { return Data.AttackingPokemon[SelectedAttackingPokemonIndex]; } set { Data.AttackingPokemon[SelectedAttackingPokemonIndex] = value; } }
        /// <summary>
        /// Zero-based; button Ids 1 to 6 map to 0 to 5.
        /// </summary>
        public int SelectedAttackingPokemonIndex { get; set; }
        public Pokemon SelectedDefendingPokemon { get { return Data.DefendingPokemon[SelectedDefendingPokemonIndex]; } set { Data.DefendingPokemon[SelectedDefendingPokemonIndex] = value; } }
        /// <summary>
        /// Zero-based; button Ids 7 and up map to 0 and up by subtracting 7.
        /// </summary>
        public int SelectedDefendingPokemonIndex { get; set; }
        /// <summary>
        /// Total from the last successful roll; it stays 0 until then and is not reset by Apply
        /// Damage, so applying twice subtracts it twice.
        /// </summary>
        public int LastAttackDamage { get; set; }

        public MainWindow() {
            Config = new AppConfig();
            // A message is shown when LoadConfig returns true.
            if (Config.LoadConfig())
                ShowOkMessageBox("Error loading config file. Config options reset to default.", "Error");
            Data = new PokemonData();
            LoadData();
            SelectedAttackingPokemonIndex = 0;
            SelectedDefendingPokemonIndex = 0;
            LastAttackDamage = 0;
            Loaded += MainWindow_Loaded;
            Closing += MainWindow_Closing;
            InitializeComponent();

            // These lines run after InitializeComponent because the named controls exist only
            // after it; slot 1 on each side starts highlighted to match the zero indices set
            // above.
            AP_Btn_1.Background = GetHexColor("#c30928");
            DP_Btn_1.Background = GetHexColor("#c30928");
            STAB_Checkbox.IsChecked = false;
            SpAttackCheckbox.IsChecked = false;
            CriticalCheckbox.IsChecked = false;
        }

        /// <summary>
        /// Fills both panels from their stored slot 0 and starts the Git check on a separate thread
        /// so the window is not held up.
        /// </summary>
        private void MainWindow_Loaded(object sender, RoutedEventArgs e) {
            SetAttackingPokemonText(SelectedAttackingPokemon);
            SetDefendingPokemonText(SelectedDefendingPokemon);
            Thread versionCheck = new Thread(CheckGitInstalledThreaded);
            versionCheck.Start();
        }

        /// <summary>
        /// SaveData returns false when a panel failed to parse and the user chose Cancel, so the
        /// window stays open with the edits still in place.
        /// </summary>
        private void MainWindow_Closing(object? sender, System.ComponentModel.CancelEventArgs e) {
            if (!SaveData()) {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Walks the visual tree depth-first and yields each match before searching its
        /// descendants, so a match nested inside another match is returned too; a null root yields
        /// nothing.
        /// </summary>
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject {

            if (depObj != null) {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++) {
                    DependencyObject ithChild = VisualTreeHelper.GetChild(depObj, i);
                    if (ithChild == null) continue;
                    if (ithChild is T t) yield return t;
                    foreach (T childOfChild in FindVisualChildren<T>(ithChild)) yield return childOfChild;
                }
            }
            else {
                yield break;
            }
        }
        /// <summary>
        /// True only for OK; any other result counts as cancel.
        /// </summary>
        public bool ShowOkCancelMessageBox(string message, string title) {
            return MessageBox.Show(message, title, MessageBoxButton.OKCancel) == MessageBoxResult.OK;
        }
        public void ShowOkMessageBox(string message, string title) {
            System.Windows.MessageBox.Show(message, title, MessageBoxButton.OK);
        }

        /// <summary>
        /// Parses a string such as "#c30928" into a new brush; "#c30928" marks the selected slot
        /// button and "#dc0a2d" the unselected ones.
        /// </summary>
        public SolidColorBrush GetHexColor(string color) {
           
            return new SolidColorBrush((Color)ColorConverter.ConvertFromString(color));
        }

        /// <summary>
        /// IsChecked is null only in the indeterminate state; that case is reported and read as
        /// unchecked.
        /// </summary>
        public bool GetCheckBoxValue(CheckBox checkBox) {
            if (checkBox.IsChecked.HasValue) {
                return checkBox.IsChecked.Value;
            }
            ShowOkMessageBox("Error evaluating checkbox value.", "Error");
            return false;
        }

        /// <summary>
        /// False when a stat field holds text that is not a number; an empty field is a stat
        /// without a value.
        /// </summary>
        public bool AreStatsValid(params TextBox[] statBoxes) {
            // For example, "" and "  " pass but "12a" fails, so one bad field rejects the whole
            // panel.
            foreach (TextBox statBox in statBoxes) {
                if (!string.IsNullOrWhiteSpace(statBox.Text) && !int.TryParse(statBox.Text, out _))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Runs off the UI thread. If Git is found, the version check starts on a further thread;
        /// if it is missing, the user can open the download page instead.
        /// </summary>
        void CheckGitInstalledThreaded() {
            if(!VersionChecker.IsGitInstalled()) {
                if(ShowOkCancelMessageBox("Git is required for automatic updates. Click OK to be directed to the Git download page.", "Missing Dependency!")) {
                    VersionChecker.StartProcess("https://git-scm.com/downloads");
                    return;
                }
            }
            else {
                Thread versionCheck = new Thread(CheckVersionThreaded);
                versionCheck.Start();
            }
        }

        /// <summary>
        /// Update runs only when the version is outdated and the user picks OK. Shutdown must run
        /// on the UI thread, so it goes through the dispatcher. MessageBoxOnParseFail is cleared
        /// first so that SaveData in the Closing handler goes through without a parse prompt that
        /// could cancel the shutdown.
        /// </summary>
        void CheckVersionThreaded() {
            if (!VersionChecker.IsLatestVersion()) {
                if (System.Windows.MessageBox.Show("Update now?", "Update needed!", MessageBoxButton.OKCancel) == MessageBoxResult.OK) {
                    VersionChecker.Update();
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => {
                        Config.MessageBoxOnParseFail = false;
                        System.Windows.Application.Current.Shutdown();
                    }));
                }
            }
        }

        /// <summary>
        /// Replaces the whole PokemonData object with the one PokemonData.LoadData returns.
        /// </summary>
        public void LoadData() {
            Data = PokemonData.LoadData();
        }

        public bool SaveData() {
            // Each call stores its panel into the selected slot and keeps the same index; && stops
            // after a refused attacking panel, so then neither side is stored and nothing is
            // written.
            if (SetAttackingPokemonText(SelectedAttackingPokemonIndex) && SetDefendingPokemonText(SelectedDefendingPokemonIndex)) {
                PokemonData.SaveData(Data);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks run in order: damage base, effectiveness, both panels, then the stats the move
        /// type needs. The first failure shows its message and stops. The panels are read here but
        /// not stored into their slots.
        /// </summary>
        private void RollBtn_Click(object sender, RoutedEventArgs e) {
            if (int.TryParse(DamageBaseTextBox.Text, out int damageBase)) {
                // Both bounds are exclusive, so 1 to 28 pass and 0 and 29 are rejected.
                if (damageBase > 0 && damageBase < 29) {
                    // Any number parses, including 0 or negative values; no range is checked.
                    if (double.TryParse(EffectivenessTextBox.Text, out double effectiveness)) {
                        Pokemon? attacker = GetAttackingPokemonFromText();
                        Pokemon? defender = GetDefendingPokemonFromText();
                        if (attacker != null && defender != null) {
                            // A special move needs Sp. Attack on the attacker and Sp. Defense on
                            // the defender, and a physical move needs Attack and Defense; other
                            // stats may be empty.
                            if (GetCheckBoxValue(SpAttackCheckbox)) {
                                if (attacker.SpAttack != null && defender.SpDefense != null) {
                                    try {
                                        DamageCalculator calc = new DamageCalculator();
                                        // The third Move argument is true here for a special move;
                                        // the STAB and critical flags come straight from the
                                        // checkboxes.
                                        string result = calc.CalculateAttack(attacker, defender, new Move(damageBase, effectiveness, true, GetCheckBoxValue(STAB_Checkbox), GetCheckBoxValue(CriticalCheckbox)));
                                        ResultLabel.Content = result;
                                        // Kept for Apply Damage; a failed calculation leaves the
                                        // previous value in place.
                                        LastAttackDamage = calc.TotalDamage;
                                    }
                                    catch (ArgumentException) {
                                        // An ArgumentException from the calculation is reported as
                                        // a damage-dice conversion failure; any other exception
                                        // shows its own message.
                                        ShowOkMessageBox("Error calculating damage: Damage base could not be converted to damage dice.", "Error");
                                    }
                                    catch (Exception ex) {
                                        ShowOkMessageBox("An error occurred while calculating damage: " + ex.Message, "Error");
                                    }
                                }
                                else {
                                    ShowOkMessageBox("Error parsing pokemon special attack/defense stats. Entering valid stats is required for damage calculation.", "Error");
                                }
                            }
                            else {
                                // Physical path: the same steps as above, with false as the
                                // special flag.
                                if (attacker.Attack != null && defender.Defense != null) {
                                    try {
                                        DamageCalculator calc = new DamageCalculator();
                                        string result = calc.CalculateAttack(attacker, defender, new Move(damageBase, effectiveness, false, GetCheckBoxValue(STAB_Checkbox), GetCheckBoxValue(CriticalCheckbox)));
                                        ResultLabel.Content = result;
                                        LastAttackDamage = calc.TotalDamage;
                                    }
                                    catch (ArgumentException) {
                                        ShowOkMessageBox("Error calculating damage: Damage base could not be converted to damage dice.", "Error");
                                    }
                                    catch (Exception ex) {
                                        ShowOkMessageBox("An error occurred while calculating damage: " + ex.Message, "Error");
                                    }
                                }
                                else {
                                    ShowOkMessageBox("Error parsing pokemon attack/defense stats. Entering valid stats is required for damage calculation.", "Error");
                                }
                            }
                        }
                        else {
                            ShowOkMessageBox("A major error occurred while parsing Pokemon data. Please verify all fields and try again.", "Error");
                        }
                    }
                    else {
                        ShowOkMessageBox("Error parsing effectiveness. Please verify field and try again.", "Error");
                    }
                }
                else {
                    ShowOkMessageBox("Invalid damage base entered. Damage base must be greater than 0 and less than 29.", "Error");
                }
            }
            else {
                ShowOkMessageBox("Error parsing damage base. Please verify field and try again.", "Error");
            }

        }
        /// <summary>
        /// True resets Ids below 7 and false resets Ids above 6, matching the two sides' button
        /// ranges.
        /// </summary>
        public void ResetButtonBackgrounds(bool Attacking = true) {
            SolidColorBrush brush = GetHexColor("#dc0a2d");
            foreach (PokemonButton button in FindVisualChildren<PokemonButton>(this)) {
                if (Attacking && button.Id < 7)
                    button.Background = brush;
                else if (!Attacking && button.Id > 6)
                    button.Background = brush;
            }
        }
        private void PokemonButton_Click(object sender, RoutedEventArgs e) {
            PokemonButton button = (PokemonButton)sender;

            int id = 0;
            // Ids 1 to 6 pick attacking slots, so Id 3 gives index 2; higher Ids pick defending
            // slots, so Id 9 gives index 2.
            if (button.Id <= 6) {
                id = button.Id - 1;
                // The highlight moves only if the current panel was stored or the user chose to
                // continue.
                if (SetAttackingPokemonText(id)) {
                    ResetButtonBackgrounds(true);
                    button.Background = GetHexColor("#c30928");
                }
            }
            else {
                id = button.Id - 7;
                if (SetDefendingPokemonText(id)) {
                    ResetButtonBackgrounds(false);
                    button.Background = GetHexColor("#c30928");
                }
            }
        }

        /// <summary>
        /// Both panels are stored first; if either is refused, nothing is swapped.
        /// </summary>
        private void SwapBtn_Click(object sender, RoutedEventArgs e) {
            if (SetAttackingPokemonText(SelectedAttackingPokemonIndex) && SetDefendingPokemonText(SelectedDefendingPokemonIndex)) {
                // Swaps the array references, so each team moves to the other side along with its
                // stored slots.
                Pokemon[] temp = Data.DefendingPokemon;
                Data.DefendingPokemon = Data.AttackingPokemon;
                Data.AttackingPokemon = temp;

                // The indices swap as well, so the same Pokemon stay selected on their new sides.
                int tempIndex = SelectedDefendingPokemonIndex;
                SelectedDefendingPokemonIndex = SelectedAttackingPokemonIndex;
                SelectedAttackingPokemonIndex = tempIndex;

                SetAttackingPokemonText(SelectedAttackingPokemon);
                SetDefendingPokemonText(SelectedDefendingPokemon);

                // The highlights follow the swapped indices.
                ResetButtonBackgrounds(true);
                ResetButtonBackgrounds(false);
                foreach (PokemonButton button in FindVisualChildren<PokemonButton>(this)) {
                    // Attacking index i maps back to Id i+1 and defending index i to Id i+7. For
                    // example, after indices 0 and 2 swap, Ids 3 and 7 light up.
                    if (button.Id == SelectedAttackingPokemonIndex + 1 || button.Id == SelectedDefendingPokemonIndex + 7)
                        button.Background = GetHexColor("#c30928");
                }
            }
        }

        private void EffectivenessBtn_Click(object sender, RoutedEventArgs e) {
            VersionChecker.StartProcess("https://pokemondb.net/type");
        }

        private void InfoBtn_Click(object sender, RoutedEventArgs e) {
            ShowOkMessageBox("Damage Base: the move's damage base, 1 to 28.\n"
                + "Effectiveness: the type effectiveness as a multiplier, e.g. 2, 0.5 or 0 (see Effectiveness).\n"
                + "Special Attack: the move uses Sp. Attack against Sp. Defense instead of Attack against Defense.\n"
                + "STAB: same type attack bonus, +2 damage base.\n"
                + "Critical: rolls the damage dice and adds the bonus twice.\n\n"
                + "Roll shows the damage; Apply Damage then subtracts it from the defending Pokemon's HP.\n"
                + "The buttons 1 to 6 choose a team slot on each side, and Swap swaps the two teams.\n"
                + "Both teams are saved when the window closes.", "Info");
        }

        private void ClearAttackingBtn_Click(object sender, RoutedEventArgs e) {
            // Clears only the panel. The slot keeps its stored Pokemon until the next store writes
            // the empty panel, which becomes a Pokemon with an empty name and every stat null.
            SetAttackingPokemonText(null);
        }

        private void ClearDefendingBtn_Click(object sender, RoutedEventArgs e) {
            SetDefendingPokemonText(null);
        }

        private void ApplyAttackDamageBtn_Click(object sender, RoutedEventArgs e) {
            // Current panel text is written into the selected slot before damage is applied, so
            // manual HP edits count. Text that cannot be read leaves the slot as stored.
            Pokemon? defender = GetDefendingPokemonFromText();
            if (defender == null) {
                ShowOkMessageBox("A major error occurred while parsing Pokemon data. Please verify all fields and try again.", "Error");
                return;
            }
            SelectedDefendingPokemon = defender;
            // A null HP means the HP field was empty.
            if (SelectedDefendingPokemon.Health != null) {
                // For example, HP 30 with LastAttackDamage 42 gives -12, which is raised to 0.
                SelectedDefendingPokemon.Health -= LastAttackDamage;

                if (SelectedDefendingPokemon.Health < 0) {
                    SelectedDefendingPokemon.Health = 0;
                }

                // Redisplays the panel so it shows the reduced HP.
                SetDefendingPokemonText(SelectedDefendingPokemon);
            }
            else {
                ShowOkMessageBox("Error parsing defending Pokemon HP. Entering valid HP is required for applying damage.", "Error");
            }
        }
        /// <summary>
        /// Stores the panel into the current slot, then moves to index and shows that slot. On a
        /// parse failure the panel edits are dropped: with MessageBoxOnParseFail set the user
        /// decides whether to go on, otherwise it goes on without asking. Returns false only when
        /// the user cancels.
        /// </summary>
        public bool SetAttackingPokemonText(int index) {
            Pokemon? pokemon = GetAttackingPokemonFromText();
            if (pokemon != null) {
                // Written to the old index, because the index changes only on the next line.
                SelectedAttackingPokemon = pokemon;
                SelectedAttackingPokemonIndex = index;
                SetAttackingPokemonText(SelectedAttackingPokemon);
                return true;
            }
            else {
                if (Config.MessageBoxOnParseFail) {
                    if (ShowOkCancelMessageBox("Error parsing attacking Pokemon stats. Continue with operation anyways?", "Error")) {
                        SelectedAttackingPokemonIndex = index;
                        SetAttackingPokemonText(SelectedAttackingPokemon);
                        return true;
                    }
                }
                else {
                    SelectedAttackingPokemonIndex = index;
                    SetAttackingPokemonText(SelectedAttackingPokemon);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Empty fields become null stats and the name is taken as typed; a non-numeric stat gives
        /// null.
        /// </summary>
        public Pokemon? GetAttackingPokemonFromText() {
            // A bad number makes the whole read fail instead of turning that one stat into null.
            if (!AreStatsValid(AP_HP, AP_Speed, AP_Attack, AP_SpAttack, AP_Defense, AP_SpDefense))
                return null;
            return new Pokemon(AP_Name.Text,
                int.TryParse(AP_HP.Text, out int result) ? result : null,
                int.TryParse(AP_Speed.Text, out result) ? result : null,
                int.TryParse(AP_Attack.Text, out result) ? result : null,
                int.TryParse(AP_SpAttack.Text, out result) ? result : null,
                int.TryParse(AP_Defense.Text, out result) ? result : null,
                int.TryParse(AP_SpDefense.Text, out result) ? result : null);
        }

        /// <summary>
        /// A null Pokemon blanks every field. A null stat's ToString gives an empty string, so
        /// empty fields read back as null again.
        /// </summary>
        public void SetAttackingPokemonText(Pokemon? pokemon) {
            if (pokemon != null) {
                AP_Name.Text = pokemon.Name;
                AP_HP.Text = pokemon.Health.ToString();
                AP_Speed.Text = pokemon.Speed.ToString();
                AP_Attack.Text = pokemon.Attack.ToString();
                AP_SpAttack.Text = pokemon.SpAttack.ToString();
                AP_Defense.Text = pokemon.Defense.ToString();
                AP_SpDefense.Text = pokemon.SpDefense.ToString();
            }
            else {
                AP_Name.Text = string.Empty;
                AP_HP.Text = string.Empty;
                AP_Speed.Text = string.Empty;
                AP_Attack.Text = string.Empty;
                AP_SpAttack.Text = string.Empty;
                AP_Defense.Text = string.Empty;
                AP_SpDefense.Text = string.Empty;
            }
        }

        /// <summary>
        /// Same as the attacking version, for the defending panel and slot.
        /// </summary>
        public bool SetDefendingPokemonText(int index) {
           Pokemon? pokemon = GetDefendingPokemonFromText();
            if (pokemon != null) {
                SelectedDefendingPokemon = pokemon;
                SelectedDefendingPokemonIndex = index;
                SetDefendingPokemonText(SelectedDefendingPokemon);
                return true;
            }
            else {
                if (Config.MessageBoxOnParseFail) {
                    if (ShowOkCancelMessageBox("Error parsing defending Pokemon stats. Continue with operation anyways?", "Error")) {
                        SelectedDefendingPokemonIndex = index;
                        SetDefendingPokemonText(SelectedDefendingPokemon);
                        return true;
                    }
                    return false;
                }
                else {
                    SelectedDefendingPokemonIndex = index;
                    SetDefendingPokemonText(SelectedDefendingPokemon);
                    return true;
                }
            }
        }

        /// <summary>
        /// Empty fields become null stats and the name is taken as typed; a non-numeric stat gives
        /// null.
        /// </summary>
        public Pokemon? GetDefendingPokemonFromText() {
            if (!AreStatsValid(DP_HP, DP_Speed, DP_Attack, DP_SpAttack, DP_Defense, DP_SpDefense))
                return null;
            return new Pokemon(DP_Name.Text,
                int.TryParse(DP_HP.Text, out int result) ? result : null,
                int.TryParse(DP_Speed.Text, out result) ? result : null,
                int.TryParse(DP_Attack.Text, out result) ? result : null,
                int.TryParse(DP_SpAttack.Text, out result) ? result : null,
                int.TryParse(DP_Defense.Text, out result) ? result : null,
                int.TryParse(DP_SpDefense.Text, out result) ? result : null);
        }

        /// <summary>
        /// Mirrors SetAttackingPokemonText for the defending panel; empty text reads back as null
        /// stats.
        /// </summary>
        public void SetDefendingPokemonText(Pokemon? pokemon) {
            if (pokemon != null) {
                DP_Name.Text = pokemon.Name;
                DP_HP.Text = pokemon.Health.ToString();
                DP_Speed.Text = pokemon.Speed.ToString();
                DP_Attack.Text = pokemon.Attack.ToString();
                DP_SpAttack.Text = pokemon.SpAttack.ToString();
                DP_Defense.Text = pokemon.Defense.ToString();
                DP_SpDefense.Text = pokemon.SpDefense.ToString();
            }
            else {
                DP_Name.Text = string.Empty;
                DP_HP.Text = string.Empty;
                DP_Speed.Text = string.Empty;
                DP_Attack.Text = string.Empty;
                DP_SpAttack.Text = string.Empty;
                DP_Defense.Text = string.Empty;
                DP_SpDefense.Text = string.Empty;
            }
        }
    }
}
