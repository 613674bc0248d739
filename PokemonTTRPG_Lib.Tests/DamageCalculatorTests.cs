/*
 * Tests DamageCalculator through Roll, which builds an attacker and a defender with only the
 * chosen stats set, runs one CalculateAttack, and returns its TotalDamage with its text. Dice are
 * random, so the tests check ranges of totals and the dice formula at the start of the text
 * instead of exact values.
 */
using System;
using PokemonTTRPG_Lib;
using Xunit;

namespace PokemonTTRPG_Lib.Tests {
    public class DamageCalculatorTests {
        private static (int Total, string Text) Roll(Move move, int attack = 0, int spAttack = 0, int defense = 0, int spDefense = 0) {
            DamageCalculator calc = new DamageCalculator();
            string text = calc.CalculateAttack(new Pokemon("A", 50, 10, attack, spAttack, 0, 0),
                new Pokemon("D", 50, 10, 0, 0, defense, spDefense), move);
            return (calc.TotalDamage, text);
        }

        [Fact]
        public void RollGivesTheRowsDiceWithStatsAppliedAndShowsTheTotal() {
            (int total, string text) = Roll(new Move(6, 1, false, false, false), attack: 20, defense: 5);
            // Damage base 6 rolls 2d6+8, so the dice give 2 to 12, and the other 15 is bonus 8
            // plus attack 20 minus defense 5.
            Assert.InRange(total, 2 + 8 + 15, 12 + 8 + 15);
            Assert.StartsWith("2d6+8 ", text);
            Assert.EndsWith("= " + total, text);
        }

        [Fact]
        public void StabCriticalAndSpecialChangeTheRoll() {
            (int total, string text) = Roll(new Move(4, 1, false, true, false));
            Assert.StartsWith("2d6+8 ", text);
            Assert.InRange(total, 10, 20);

            (total, text) = Roll(new Move(6, 1, false, false, true));
            Assert.StartsWith("4d6+16 ", text);
            Assert.InRange(total, 20, 40);

            (total, _) = Roll(new Move(1, 1, true, false, false), attack: 100, spAttack: 10, spDefense: 5);
            Assert.InRange(total, 2 + 5, 7 + 5);
        }

        [Fact]
        public void EffectivenessRoundsDownWithMinimumOneAndImmunityZero() {
            // Damage base 1 gives 2 to 7, and halving gives 1 to 3.5, floored to 1 to 3; many
            // repeats cover most rolls.
            for (int i = 0; i < 200; i++) {
                Assert.InRange(Roll(new Move(1, 0.5, false, false, false)).Total, 1, 3);
            }
            // 8d12+80 is at most 176, so minus 500 is negative and is raised to the minimum of 1.
            Assert.Equal(1, Roll(new Move(28, 1, false, false, false), defense: 500).Total);
            Assert.Equal(0, Roll(new Move(28, 0, false, false, false), attack: 500).Total);
        }

        [Fact]
        public void DamageBaseWithoutRowThrows() {
            // STAB turns 27 into 29, which is past the chart's 28 rows.
            Assert.Throws<ArgumentException>(() => Roll(new Move(27, 1, false, true, false)));
        }
    }
}
