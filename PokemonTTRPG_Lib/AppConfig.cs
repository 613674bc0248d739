using System;
using System.IO;
using System.Text.Json;

namespace PokemonTTRPG_Lib {
    /// <summary>
    /// Options read from config.json beside the program.
    /// </summary>
    public class AppConfig {
        private static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "config.json");

        public bool MessageBoxOnParseFail { get; set; } = true;

        /// <summary>
        /// Returns false when the file loaded. When it is missing or cannot be read, the defaults
        /// are set and written back to the file, and true is returned.
        /// </summary>
        public bool LoadConfig() {
            try {
                AppConfig? loaded = JsonSerializer.Deserialize<AppConfig>(File.ReadAllText(ConfigPath));
                if (loaded != null) {
                    MessageBoxOnParseFail = loaded.MessageBoxOnParseFail;
                    return false;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is JsonException) {
            }
            MessageBoxOnParseFail = true;
            File.WriteAllText(ConfigPath, JsonSerializer.Serialize(this));
            return true;
        }
    }
}
