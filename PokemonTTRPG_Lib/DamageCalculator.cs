using System;
using System.Linq;

namespace PokemonTTRPG_Lib {
    public class DamageCalculator {
        /// <summary>
        /// The damage base chart: row n - 1 holds the dice count, die sides and bonus of damage
        /// base n, e.g. damage base 6 rolls 2d6+8.
        /// </summary>
        private static readonly (int Dice, int Sides, int Bonus)[] DamageBaseChart = {
            (1, 6, 1), (1, 6, 3), (1, 6, 5), (1, 8, 6), (1, 8, 8), (2, 6, 8), (2, 6, 10),
            (2, 8, 10), (2, 10, 10), (3, 8, 10), (3, 10, 10), (3, 12, 10), (4, 10, 10), (4, 10, 15),
            (4, 10, 20), (5, 10, 20), (5, 12, 25), (6, 12, 25), (6, 12, 30), (6, 12, 35), (6, 12, 40),
            (6, 12, 45), (6, 12, 50), (6, 12, 55), (6, 12, 60), (7, 12, 65), (8, 12, 70), (8, 12, 80)
        };

        /// <summary>
        /// Total of the most recent CalculateAttack.
        /// </summary>
        public int TotalDamage { get; private set; }

        /// <summary>
        /// STAB adds 2 to the damage base and a critical hit doubles the dice and the bonus. The
        /// attacking stat is added and the defending stat subtracted once, then the sum is
        /// multiplied by the effectiveness and rounded down, to at least 1 unless immune (0).
        /// Throws ArgumentException when the damage base has no row in the chart.
        /// </summary>
        public string CalculateAttack(Pokemon attacker, Pokemon defender, Move move) {
            int damageBase = move.Stab ? move.DamageBase + 2 : move.DamageBase;
            if (damageBase < 1 || damageBase > DamageBaseChart.Length) {
                throw new ArgumentException("Damage base " + damageBase + " has no damage dice.", nameof(move));
            }
            (int dice, int sides, int bonus) = DamageBaseChart[damageBase - 1];
            if (move.Critical) {
                dice *= 2;
                bonus *= 2;
            }
            int[] rolls = new int[dice];
            for (int i = 0; i < dice; i++) {
                rolls[i] = Random.Shared.Next(1, sides + 1);
            }
            int attack = (move.Special ? attacker.SpAttack : attacker.Attack) ?? 0;
            int defense = (move.Special ? defender.SpDefense : defender.Defense) ?? 0;
            string attackName = move.Special ? "Sp. Attack" : "Attack";
            string defenseName = move.Special ? "Sp. Defense" : "Defense";
            double damage = Math.Floor((rolls.Sum() + bonus + attack - defense) * move.Effectiveness);
            TotalDamage = move.Effectiveness == 0 ? 0 : (int)Math.Max(1, damage);
            return dice + "d" + sides + "+" + bonus + " (rolled " + string.Join(", ", rolls) + ") + " + attack + " " + attackName
                + " - " + defense + " " + defenseName + ", x" + move.Effectiveness + " = " + TotalDamage;
        }
    }
}
