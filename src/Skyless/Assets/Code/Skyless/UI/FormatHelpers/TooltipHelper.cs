/*
 * Builds rich-text tooltip strings for a quality or a possession, using tags such as <b>, <color>
 * and the descriptive tags that the UI text renders. Both public overloads take the same path.
 * They start from the description and look up equipment by the same id. Armaments add damage,
 * range, heat and slot lines. Enhancements other than the occupied-hold quality are listed as
 * coloured, signed effects. Equipment that is not an armament adds its slot line, and any
 * equipment adds one Requires line per required quality. The private helpers name, colour and
 * space out the individual pieces.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Provider;
using Priderel.Core.QAssoc;
using Priderel.Presentation.Interfaces;
using Priderel.Presentation.PresentationData;
using ModestTree;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.Game.Weapons;
using UnityEngine;
using UnityEngine.UI;

namespace Skyless.Assets.Code.Skyless.UI.FormatHelpers
{
	public class TooltipHelper : ITooltipHelper
	{
		private readonly IEquipmentLibrary _equipmentLibrary;
		private readonly IWellKnownQualityProvider _wellKnownQualityProvider;
		private readonly IQualityRepository _qualityRepository;
		private readonly IStoryFormatter _storyFormatter;

		public TooltipHelper(IEquipmentLibrary equipmentLibrary, IWellKnownQualityProvider wellKnownQualityProvider, IQualityRepository qualityRepository)
		{
			_equipmentLibrary = equipmentLibrary;
			_wellKnownQualityProvider = wellKnownQualityProvider;
			_qualityRepository = qualityRepository;
		}

		public string GetTooltipDescription(Quality quality)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(quality.Description);

			// Equipment lookup is keyed by the quality id; when it yields nothing, both the
			// armament block and the final slot and requirements block are skipped.
			IEquipment equipment = _equipmentLibrary.GetByQualityId(quality.Id);
			Armament armament = equipment as Armament;

			if (armament != null)
			{
				sb.Append("\n\n");
				sb.Append("<b>");
				// Shown damage is per-projectile damage times projectile count, e.g. 4 damage with
				// 3 projectiles reads "Damage: 12".
				sb.Append("Damage: " + ((armament.Damage) * armament.NumberOfProjectiles));
				sb.Append("\n");
				sb.Append("Range: " + armament.MaximumRange);
				sb.Append("\n");
				sb.Append("Heat: " + armament.HeatIncrease);
				sb.Append("</b>");
				sb.Append("\n");
				sb.Append("\n");
				sb.Append("<b>Slot:</b> " + AddSpaceIfCapitalSeparated(quality.Category.ToString()));
			}
			
			// Enhancements on the occupied-hold quality are never listed. The same filter is used
			// for Any, Count and the loop, so the separator count matches the items iterated, and
			// if every enhancement is filtered out no Effects heading is written.
			if (quality.Enhancements.Any(x => x.AssociatedQuality.Id != _wellKnownQualityProvider.OccupiedHold().Id))
			{
				sb.Append("\n\n");

				// count advances only when a separator is written, so it equals shownCount exactly
				// at the last item; with 3 shown effects, separators follow the first and second
				// only.
				int count = 1;
				int shownCount = quality.Enhancements.Count(x => x.AssociatedQuality.Id != _wellKnownQualityProvider.OccupiedHold().Id);
				sb.Append("<b>Effects: </b>");
				foreach (QEnhancement enhancement in from x in quality.Enhancements where x.AssociatedQuality.Id != _wellKnownQualityProvider.OccupiedHold().Id select x)
				{
					sb.Append("<b>");
					sb.Append("<color=" + GetColorForEnhancement(enhancement.Level) + ">");
					// Positive levels get an explicit plus; negative levels already carry their
					// minus sign from the number itself, and zero shows as plain 0.
					if (enhancement.Level > 0)
					{
						sb.Append("+");
					}
					sb.Append(enhancement.Level + " " + GetEnhancementName(enhancement.AssociatedQuality));
					sb.Append("</color>");
					sb.Append("</b>");

					//Appends a seperator unless it's the final enhancement on the list
					if (count != shownCount)
					{
						count++;
						sb.Append(" ● ");
					}
				}
			}

            if (equipment != null)
			{
                // Armaments already wrote their slot line above, so only other equipment adds it
                // here.
                if (armament == null)
				{
					sb.Append("\n");
					sb.Append("<b>Slot:</b> " + AddSpaceIfCapitalSeparated(quality.Category.ToString()));
				}

				if (equipment.QualitiesRequired.Any())
				{
					sb.Append("\n");
					// Each requirement resolves its display name through the quality repository by
					// id and ends with its own newline, e.g. "Requires: <name> at 5+".
					equipment.QualitiesRequired.ForEach(x => sb.Append("<b>Requires: </b><descriptivebold>" + _qualityRepository.Get(x.AssociatedQuality.Id).Name + "</descriptivebold> <descriptiveplain>at</descriptiveplain> <descriptivebold>" + x.MinLevel + "+</descriptivebold>\n"));
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// The max-hull and max-hold qualities get short labels; any other quality falls back to
		/// its own Name.
		/// </summary>
		private string GetEnhancementName(Quality quality)
		{
			if (quality.Id == _wellKnownQualityProvider.MaxHull().Id)
			{
				return "Armour";
			}
			if (quality.Id == _wellKnownQualityProvider.MaxHold().Id)
			{
				return "Hold";
			}
			return quality.Name;
		}

		public string GetTooltipDescription(PossessionPresentation possession)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append(possession.Description);

			// The possession id is used as a quality id for the lookup, and the slot category
			// comes from the equipment's associated quality rather than from the possession.
			IEquipment equipment = _equipmentLibrary.GetByQualityId(possession.Id);
            Armament armament = equipment as Armament;

            if (armament != null)
            {
                sb.Append("\n\n");
                sb.Append("<b>");
                sb.Append("Damage: " + ((armament.Damage) * armament.NumberOfProjectiles));
                sb.Append("\n");
                sb.Append("Range: " + armament.MaximumRange);
                sb.Append("\n");
                sb.Append("Heat: " + armament.HeatIncrease);
                sb.Append("</b>");
                sb.Append("\n");
                sb.Append("\n");
                sb.Append("<b>Slot:</b> " + AddSpaceIfCapitalSeparated(equipment.AssociatedQuality.Category.ToString()));
            }

            // Enhancements here are quality-to-level pairs, with Key as the quality and Value as
            // the level; filtering and separators work as in the quality overload.
            if (possession.Enhancements.Any(x => x.Key.Id != _wellKnownQualityProvider.OccupiedHold().Id))
			{
				sb.Append("\n\n");

				int count = 1;
				int shownCount = possession.Enhancements.Count(x => x.Key.Id != _wellKnownQualityProvider.OccupiedHold().Id);
				sb.Append("<b>Effects: </b>");
				foreach (KeyValuePair<Quality, int> enhancement in from x in possession.Enhancements where x.Key.Id != _wellKnownQualityProvider.OccupiedHold().Id select x)
				{
					sb.Append("<b>");
					sb.Append("<color=" + GetColorForEnhancement(enhancement.Value) + ">");
					if (enhancement.Value > 0)
					{
						sb.Append("+");
					}
					sb.Append(enhancement.Value + " " + GetEnhancementName(enhancement.Key));
					sb.Append("</color>");
					sb.Append("</b>");

					//Appends a seperator unless it's the final enhancement on the list
					if (count != shownCount)
					{
						count++;
						sb.Append(" ● ");
					}
				}
			}

            if (equipment != null)
            {
                if (armament == null)
                {
                    sb.Append("\n");
                    // This overload puts a blank line before the non-armament slot line, where the
                    // quality overload uses a single newline.
                    sb.Append("\n");
                    sb.Append("<b>Slot:</b> " + AddSpaceIfCapitalSeparated(equipment.AssociatedQuality.Category.ToString()));
                }

                if (equipment.QualitiesRequired.Any())
                {
                    sb.Append("\n");
                    equipment.QualitiesRequired.ForEach(x => sb.Append("<b>Requires: </b><descriptivebold>" + _qualityRepository.Get(x.AssociatedQuality.Id).Name + "</descriptivebold> <descriptiveplain>at</descriptiveplain> <descriptivebold>" + x.MinLevel + "+</descriptivebold>\n"));
                }
            }

            return sb.ToString();
		}

		/// <summary>
		/// Returns an RGBA hex colour for &lt;color&gt; tags: one for negative values, another for
		/// zero and positive ones.
		/// </summary>
		public string GetColorForEnhancement(int value)
		{
			if (value < 0)
			{
				return "#FF4444FF";
			}

            return "#83d978FF";
		}

        /// <summary>
        /// Inserts a space before each uppercase character after the first unless the previous
        /// character is a space, e.g. "HeavyDeck" becomes "Heavy Deck" and "ABC" becomes "A B C".
        /// Null or empty input returns an empty string. The doubled capacity covers the worst case
        /// of a space before every character.
        /// </summary>
        private string AddSpaceIfCapitalSeparated(String text)
        {
            if (String.IsNullOrEmpty(text))
            {
                return String.Empty;
            }
            StringBuilder newText = new StringBuilder(text.Length * 2);
            newText.Append(text[0]);
            for (int i = 1; i < text.Length; i++)
            {
                if (Char.IsUpper(text[i]) && text[i - 1] != ' ')
                {
                    newText.Append(' ');
                }

                newText.Append(text[i]);
            }
            return newText.ToString();
        }

    }
}
