/*
 * Central character contract. It holds the current SkylessCharacter and creates characters and new
 * saves. It saves and loads games and avatars by lineage folder name. It builds
 * PossessionPresentation lists for the UI from qualities, categories, quests and unslotted
 * equipment. It also covers armament lookup, slot setup and legacy location data.
 */
using System.Collections.Generic;
using Priderel.Core;
using Priderel.Interfaces;
using Priderel.Interfaces.Enums;
using Priderel.Presentation.PresentationData;
using Skyless.Assets.Code.Skyless.Data;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Game.Data;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
    public interface ICharacterService
    {
        SkylessCharacter CurrentCharacter { get; }
        void SetCurrentCharacter ( SkylessCharacter character );
        /// <summary>
        /// majorPort defaults to false. LoadSave and GetSave take a matching majorSave flag, so the
        /// major choice appears on both the saving and the loading side.
        /// </summary>
        void Save( bool majorPort = false );
        SkylessCharacter CreateCharacter( string characterName, bool legacyMode = false );
        void CreateNewSave( string characterName, bool legacyMode );
        void SaveAvatar( string lineageFolderName );
        Texture2D LoadAvatar( string lineageFolderName );
        void LoadSave( string lineageFolderName, bool majorSave = false );
		void LoadMostRecentSave();
		void AttemptToLoadSave(SaveFileSnippet saveSnippet);

		PossessionPresentation GetEquippedQuality( Quality quality );
		List<PossessionPresentation> GetPossessionsForSlot( Quality quality);
	    PossessionPresentation GetQuality( Quality quality );
		/// <summary>
		/// With params, callers can pass any number of categories, including none, or an array.
		/// </summary>
		List<PossessionPresentation> GetPossessionsForCategories(params Category[] categories);
		List<PossessionPresentation> CreatePossessionPresentationForUnslottedEquipment(
			Dictionary<int, int> unslottedEquipment);

		List<PossessionPresentation> GetObjectivesForQuest(int questId);
        List<PossessionPresentation> GetCharacterFacets();

		SkylessCharacter GetSave(string lineageFolderName, bool majorSave);
		SkylessCharacter GetMostRecentSave();

		IEquipment GetArmament(SlotType type);
	    /// <summary>
	    /// Returns a type nested in CharacterService, so this interface depends on that concrete
	    /// class.
	    /// </summary>
	    CharacterService.LegacyLocationData ReturnLegacyLocationData(string lineageFolder);

		void EnsureCorrectSlotsAreActive();
		void AssignStartingWeapons();
	    void MarkPlayerAtDeathScreen(string lineageFolder);
	    IEquipment ReturnScoutEquipment(SkylessCharacter character);
	    IEquipment ReturnFirstSmallWeapon(SkylessCharacter character);
	    void AddRecentHiddenMustEvent(string title);
	}
}
