namespace Skyless.Assets.Code.Skyless.Game.Config
{
    /// <summary>
    /// The content ids of the qualities the game's code refers to by role. The content's quality
    /// data keeps these ids.
    /// </summary>
    public static class WellKnownQualityIds
    {
        public const int Sovereigns = 1;
        public const int Fuel = 2;
        public const int Supplies = 3;
        public const int Hull = 4;
        public const int MaxHull = 5;
        public const int Crew = 6;
        public const int Quarters = 7;
        public const int MaxHold = 8;
        public const int OccupiedHold = 9;
        public const int Terror = 10;
        public const int Condition = 11;
        public const int Hunger = 12;
        public const int HungerPangs = 13;
        public const int SupplyConsumption = 14;
        public const int Date = 15;
        public const int Level = 16;
        public const int LevelSpend = 17;
        public const int CurrentLocomotive = 18;
        public const int EngineProblems = 19;
        public const int BankStorage = 20;
        public const int Iron = 21;
        public const int Hearts = 22;
        public const int Mirrors = 23;
        public const int Veils = 24;
        public const int Scout = 25;
        public const int KeyOfDreams = 26;
        public const int CyclopeanOwl = 27;
        public const int GrantedOwl = 28;
        public const int ObviouslyDeliciousRabbit = 29;
        public const int GrantedRabbit = 30;

        /// <summary>
        /// The locomotive every new captain starts with, equipped as the current locomotive.
        /// </summary>
        public const int StartingLocomotive = 40;

        /// <summary>
        /// The officer slots (the qualities officers are equipped into).
        /// </summary>
        public static readonly int[] Officers = { 31, 32, 33, 34 };
    }
}
