/*
 * Gives the game's code the qualities it works with by role, so it can ask for Fuel or Hull
 * without knowing their content ids.
 */
namespace Priderel.Core.Provider
{
    /// <summary>
    /// The qualities the game's code refers to by role rather than by content id.
    /// </summary>
    public interface IWellKnownQualityProvider
    {
        Quality BankStorage();
        Quality Condition();
        Quality Crew();
        Quality CurrentLocomotive();
        Quality CyclopeanOwl();
        Quality Date();
        Quality EngineProblems();
        Quality Fuel();
        Quality GrantedOwl();
        Quality GrantedRabbit();
        Quality Hearts();
        Quality Hull();
        Quality Hunger();
        Quality HungerPangs();
        Quality Iron();
        Quality KeyOfDreams();
        Quality Level();
        Quality LevelSpend();
        Quality MaxHold();
        Quality MaxHull();
        Quality Mirrors();
        Quality ObviouslyDeliciousRabbit();
        Quality OccupiedHold();
        /// <summary>
        /// The only role filled by several qualities, so it returns a list where each other member
        /// returns one Quality.
        /// </summary>
        System.Collections.Generic.IList<Quality> Officers();
        Quality Quarters();
        Quality Scout();
        Quality Sovereigns();
        Quality Supplies();
        Quality SupplyConsumption();
        Quality Terror();
        Quality Veils();
    }
}
