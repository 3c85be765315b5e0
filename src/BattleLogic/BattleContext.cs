/*
 * Holds the battle service and a random generator seeded from Seed, so equal seeds give equal roll
 * sequences.
 */
namespace BattleLogic {
    public class BattleContext {
        public BattleService Service;
        public int Seed;
        public System.Random RanGen;
        public BattleContext(BattleService service, int seed) {
            Service = service;
            Seed = seed;
            RanGen = new System.Random(Seed);
        }
    }
}
