using System;
using System.IO;
using System.Text.Json;

namespace PokemonTTRPG_Lib {
    /// <summary>
    /// Both teams of six slots; an empty slot is null. Saved as data.json beside the program.
    /// </summary>
    public class PokemonData {
        private static readonly string DataPath = Path.Combine(AppContext.BaseDirectory, "data.json");

        public Pokemon[] AttackingPokemon { get; set; } = new Pokemon[6];
        public Pokemon[] DefendingPokemon { get; set; } = new Pokemon[6];

        /// <summary>
        /// Reads the teams that SaveData wrote; before the first save both teams are empty.
        /// </summary>
        public static PokemonData LoadData() {
            if (!File.Exists(DataPath)) {
                return new PokemonData();
            }
            return JsonSerializer.Deserialize<PokemonData>(File.ReadAllText(DataPath)) ?? new PokemonData();
        }

        public static void SaveData(PokemonData data) {
            File.WriteAllText(DataPath, JsonSerializer.Serialize(data));
        }
    }
}
