using Priderel.Core.QAssoc;

namespace Priderel.Core.Interfaces.Observer
{
    /// <summary>
    /// Told about changes to a character: the character reports its quality and status changes,
    /// the game reports the running values it keeps outside qualities.
    /// </summary>
    public interface ICharacterObserver
    {
        void QualityLevelChange(CharacterQPossession characterQPossession);
        void StatusChange(CharacterStatus status);
        void SuppliesChange(float percentage);
        void FuelChange(float percentage);
        void HeatChange(int heat);
        void DockingChange(bool docked);
    }
}
