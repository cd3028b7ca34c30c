/*
 * Applies character changes both over time, through the deltaTime methods, and on events: fuel,
 * supplies, terror, heat, overheating, time, death and victory. Initialise receives the character
 * and equipment services.
 */
using Priderel.Core.QAssoc;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface ICharacterUpdateHandler
	{
		void Initialise(ICharacterService characterService, IEquipmentService equipmentService);
		void QualityLevelChange( CharacterQPossession characterQPossession );
		void PlayerHasDied();
	    void PlayerHasWon();
		void TimeIncrement();
		void SupplyReduce();
	    void FuelReduction( float deltaTime );
		void TerrorIncrease( float deltaTime, int terrorState, bool lightsOn );
		void TerrorIncrease( int terrorIncrease );
		/// <summary>
		/// This is the only mutator that returns a bool, unlike both void TerrorIncrease overloads.
		/// </summary>
		bool HeatIncrease( int heatIncrease );
		void ResetTerror();
        void OverheatStateUpdate( float deltaTime );
		int GetTerrorState();
		bool IsPlayerOverheated();
	    bool IsPlayerRecovering();
	    void SetHaloSuppliesModifier( float newPercent );
	    float HaloSuppliesMultiplier { get; }
	}
}
