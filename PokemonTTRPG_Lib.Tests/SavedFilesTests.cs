/*
 * Checks that teams and settings survive a trip through data.json and config.json beside the test
 * binary. The tests write and delete those real files, so each test first sets the file state it
 * needs.
 */
using System;
using System.IO;
using PokemonTTRPG_Lib;
using Xunit;

namespace PokemonTTRPG_Lib.Tests {
    public class PokemonDataTests {
        [Fact]
        public void SavedTeamsLoadBack() {
            PokemonData data = new PokemonData();
            data.AttackingPokemon[0] = new Pokemon("Pikachu", 35, 90, 55, 50, 40, 50);
            // Onix's speed is null, to show that a stat with no value stays null after loading.
            data.DefendingPokemon[5] = new Pokemon("Onix", 35, null, 45, 30, 160, 45);
            PokemonData.SaveData(data);

            PokemonData loaded = PokemonData.LoadData();
            Assert.Equal("Pikachu", loaded.AttackingPokemon[0].Name);
            Assert.Equal(90, loaded.AttackingPokemon[0].Speed);
            Assert.Equal(160, loaded.DefendingPokemon[5].Defense);
            Assert.Null(loaded.DefendingPokemon[5].Speed);
            // Slots that were never filled come back as null and not as empty Pokemon.
            Assert.Null(loaded.AttackingPokemon[1]);
            Assert.Null(loaded.DefendingPokemon[0]);
        }

        [Fact]
        public void NoFileGivesEmptyTeams() {
            // Deleting a file that is not there does not throw, so this works whether or not an
            // earlier test saved.
            File.Delete(Path.Combine(AppContext.BaseDirectory, "data.json"));
            PokemonData data = PokemonData.LoadData();
            Assert.Equal(new Pokemon?[6], data.AttackingPokemon);
            Assert.Equal(new Pokemon?[6], data.DefendingPokemon);
        }
    }

    public class AppConfigTests {
        private static readonly string ConfigPath = Path.Combine(AppContext.BaseDirectory, "config.json");

        [Fact]
        public void BrokenConfigIsResetToDefault() {
            // Invalid JSON makes deserializing throw JsonException, which LoadConfig catches
            // before it resets to the defaults and rewrites the file.
            File.WriteAllText(ConfigPath, "{ broken");
            AppConfig config = new AppConfig();
            Assert.True(config.LoadConfig());
            Assert.True(config.MessageBoxOnParseFail);
            // The first load rewrote the file with valid defaults, so a fresh load now succeeds
            // and returns false.
            Assert.False(new AppConfig().LoadConfig());
        }

        [Fact]
        public void ValidConfigLoads() {
            File.WriteAllText(ConfigPath, "{ \"MessageBoxOnParseFail\": false }");
            AppConfig config = new AppConfig();
            Assert.False(config.LoadConfig());
            Assert.False(config.MessageBoxOnParseFail);
        }
    }
}
