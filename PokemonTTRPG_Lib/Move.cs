namespace PokemonTTRPG_Lib {
    /// <summary>
    /// The move being rolled: its damage base (1 to 28), the type effectiveness multiplier, and
    /// whether it is special, gets STAB or is a critical hit.
    /// </summary>
    public class Move {
        public int DamageBase { get; }
        public double Effectiveness { get; }
        public bool Special { get; }
        public bool Stab { get; }
        public bool Critical { get; }

        public Move(int damageBase, double effectiveness, bool special, bool stab, bool critical) {
            DamageBase = damageBase;
            Effectiveness = effectiveness;
            Special = special;
            Stab = stab;
            Critical = critical;
        }
    }
}
