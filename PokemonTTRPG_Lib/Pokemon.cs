/*
 * Holds one slot's name and six stats as nullable ints, so a missing stat is saved and loaded as
 * null. DamageCalculator treats a null attack or defense as 0.
 */
namespace PokemonTTRPG_Lib {
    /// <summary>
    /// One team slot's stats; a stat without a value is null.
    /// </summary>
    public class Pokemon {
        public string Name { get; set; }
        public int? Health { get; set; }
        public int? Speed { get; set; }
        public int? Attack { get; set; }
        public int? SpAttack { get; set; }
        public int? Defense { get; set; }
        public int? SpDefense { get; set; }

        /// <summary>
        /// Callers pass stats by position in this order, so reordering the parameters would quietly
        /// swap stats.
        /// </summary>
        public Pokemon(string name, int? health, int? speed, int? attack, int? spAttack, int? defense, int? spDefense) {
            Name = name;
            Health = health;
            Speed = speed;
            Attack = attack;
            SpAttack = spAttack;
            Defense = defense;
            SpDefense = spDefense;
        }
    }
}
