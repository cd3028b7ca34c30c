/*
 * Evaluates arithmetic expressions that embed bracketed tokens for a quality possessor, and
 * converts quality tokens between names and ids. During evaluation, relationship, effective-level,
 * unmodified-level and dice tokens are replaced with numbers in that order. The plain text then
 * goes to MathParser and is rounded to an int. The evaluation replacers emit "0" for unparseable
 * ids, while the name/id converters throw on anything they cannot resolve.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Plugins.MathosParser;
using Priderel.Core.Arbiters;
using Priderel.Core.DataInterfaces;
using Priderel.Core.Interfaces;
using Priderel.Core.QAssoc.Interfaces;

namespace Priderel.Core.QAssocExtensions
{
    public static class QAssocExpressionParser
    {
        const string INFINITY_RESULT = "Infinity";

        /// <summary>
        /// Math.Round uses its default to-even midpoint rule before the cast, so 2.5 gives 2 and
        /// 3.5 gives 4.
        /// </summary>
        public static int Evaluate(string expression)
        {
            var parser = new MathParser(true, true, true);
            var result = parser.Parse(expression);
            return (int)Math.Round(result);
        } 

        /// <summary>
        /// Evaluates the effect's ChangeByAdvanced text against the possessor; null when that text
        /// is empty or fails to evaluate.
        /// </summary>
        public static int? GetAdvancedChangedBy(this IQEffect qEffect, IPossessesQualities possessesQualities)
        {
            return possessesQualities.TryGetExpressionResultForQualityPossessor(qEffect.ChangeByAdvanced);
        }

        /// <summary>
        /// Same as GetAdvancedChangedBy, but for the SetToExactlyAdvanced text.
        /// </summary>
        public static int? GetAdvancedSetToExactly(this IQEffect qEffect, IPossessesQualities possessesQualities)
        {
            return possessesQualities.TryGetExpressionResultForQualityPossessor(qEffect.SetToExactlyAdvanced);
        }

        /// <summary>
        /// Null means either no expression or a failure, and callers cannot tell which. Any
        /// exception from substitution or parsing is logged through Unity and swallowed.
        /// </summary>
        public static int? TryGetExpressionResultForQualityPossessor(this IPossessesQualities possessesQualities, string expression)
        {
            if (String.IsNullOrEmpty(expression))
                return null;
            try
            {
                // Example: with effective level 3 for quality 5 and a roll of 4, "[q:5]*2+[d:6]"
                // becomes "3*2+4", which evaluates to 10.
                expression = expression.ReplaceQAssocExpressionIdsForRelationshipLevel(possessesQualities);
                expression = expression.ReplaceQAssocExpressionIdsForEffectiveLevels(possessesQualities);
                expression = expression.ReplaceQAssocExpressionIdsForUnmodifiedLevels(possessesQualities);
                expression = expression.ReplaceQAssocExpressionRandomNumbers();
                return Evaluate(expression);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Problem parsing expression: " + e.Message);
                return null;
            }

		}

		public static string ReplaceQAssocExpressionIdsForRelationshipLevel(this string textToReplaceTokensIn, IPossessesQualities possessesQualities)
		{
			// Matches [rs:ID] and [ro:ID] alike; group 2 holds the id, and both prefixes resolve
			// the same way.
			Regex rgxRelationship = new Regex(@"\[(rs|ro):([^\]]+)\]");
			return rgxRelationship.Replace(textToReplaceTokensIn, match =>
			{
				if (match.Groups.Count < 2)
					return "0"; // Malformed, just return "0"

				string idSubString = match.Groups[2].Value.Trim();
				int qualityId;

				if (!int.TryParse(idSubString, out qualityId))
					return "0"; // invalid id string, just return "0";

				// Emits the Level of the first possessed quality with this id; no match or a
				// non-integer id yields "0". For example, "[rs:7]" with quality 7 at level 4
				// becomes "4".
				var quality = possessesQualities.QualitiesPossessed.FirstOrDefault(x => x.AssociatedQuality.Id == qualityId);

				if (quality != null)
					return quality.Level.ToString();

				//We are here because the character is not in a relationship based on the quality id provided, so return "0"
				return "0";
			});
		}


		/// <summary>
		/// Replaces each [d:N] with Dice.Instance.RollDice(N), so repeated evaluations of the same
		/// text can differ; a non-integer N yields "0".
		/// </summary>
		public static string ReplaceQAssocExpressionRandomNumbers(this string textToReplaceTokensIn)
        {
            Regex rgxDice = new Regex(@"\[d:([^\]]+)\]");
            try
            {
                return rgxDice.Replace(textToReplaceTokensIn, match =>
                {
                    if (match.Groups.Count < 2)
                        return "0"; // Malformed, just return "0"

                    string idSubString = match.Groups[1].Value.Trim();
                    int diceMax;

                    if (!int.TryParse(idSubString, out diceMax))
                        return "0"; // invalid id string, just return "0";

                    return Dice.Instance.RollDice(diceMax).ToString();
                });
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("ReplaceQAssoc Exception: " + e.Message);
            }
            // Reached only after an exception, since the try returns on success; the failure
            // surfaces as null instead of text.
            return null;
        }


		/// <summary>
		/// Replaces [qb:ID] with GetUnmodifiedQualityLevel for that id; a non-integer id gives "0".
		/// </summary>
		public static string ReplaceQAssocExpressionIdsForUnmodifiedLevels(this string textToReplaceTokensIn, IPossessesQualities possessesQualities)
        {
            Regex rgxUnmodified = new Regex(@"\[qb:([^\]]+)\]");
            return rgxUnmodified.Replace(textToReplaceTokensIn, match =>
            {
                if (match.Groups.Count < 2)
                    return "0"; // Malformed, just return "0"

                string idSubString = match.Groups[1].Value.Trim();
                int qualityId;

                if (!int.TryParse(idSubString, out qualityId))
                    return "0"; // invalid id string, just return "0";

                return possessesQualities.GetUnmodifiedQualityLevel(qualityId).ToString();
            });
        }

        /// <summary>
        /// Replaces [q:ID] with GetEffectiveQualityLevel for that id. The pattern needs a colon
        /// right after q, so [qb:...] tokens are never matched here.
        /// </summary>
        public static string ReplaceQAssocExpressionIdsForEffectiveLevels(this string textToReplaceTokensIn, IPossessesQualities possessesQualities)
        {
            Regex rgxEffective = new Regex(@"\[q:([^\]]+)\]");
            return rgxEffective.Replace(textToReplaceTokensIn, match =>
            {
                if (match.Groups.Count < 2)
                    return "0"; // Malformed, just return "0"

                string idSubString = match.Groups[1].Value.Trim();
                int qualityId;

                if (!int.TryParse(idSubString, out qualityId))
                    return "0"; // invalid id string, just return "0";

                return possessesQualities.GetEffectiveQualityLevel(qualityId).ToString();
            });
        }

        /// <summary>
        /// Turns [q:Name] or [qb:Name] into [q:Id] or [qb:Id], keeping the prefix. For example,
        /// "[q: Wit ]" becomes "[q:12]" if the repository returns id 12 for "Wit". An unknown name
        /// throws, and other token kinds pass through untouched.
        /// </summary>
        public static string ReplaceQAssocExpressionNamesForIds(this string textToReplaceTokensIn, IQualityRepository qualityRepository, World world)
        {
            if (string.IsNullOrEmpty(textToReplaceTokensIn))
                return null;

            Regex rgxQuality = new Regex(@"\[(qb?):([^\]]+)\]");
            return rgxQuality.Replace(textToReplaceTokensIn, match =>
            {
                if (match.Groups.Count < 3)
                    throw new Exception("malformed quality token in expression");

                string nameSubString = match.Groups[2].Value.Trim();
                string chunkType = match.Groups[1].Value.Trim();

                var quality = qualityRepository.GetByName(nameSubString);
                if (quality == null)
                    throw new Exception("unhandled quality name in expression");

                return "[" + chunkType + ":" + quality.Id + "]";
            });
        }

        /// <summary>
        /// Inverse of ReplaceQAssocExpressionNamesForIds: [q:12] becomes [q:Name] using the
        /// repository's name for 12. A non-integer id, or a null quality from the repository,
        /// throws.
        /// </summary>
        public static string ReplaceQAssocExpressionIdsForNames(this string textToReplaceTokensIn, IQualityRepository qualityRepository)
        {
            if (string.IsNullOrEmpty(textToReplaceTokensIn))
                return null;

            Regex rgxQuality = new Regex(@"\[(qb?):([^\]]+)\]");
            return rgxQuality.Replace(textToReplaceTokensIn, match =>
            {
                if (match.Groups.Count < 3)
                    throw new Exception("malformed quality token in expression");

                string idSubString = match.Groups[2].Value.Trim();
                string chunkType = match.Groups[1].Value.Trim();
                int qualityId;

                if (!int.TryParse(idSubString, out qualityId))
                    throw new Exception("invalid id string in expression");

                var quality = qualityRepository.Get(qualityId);
                if (quality == null)
                    throw new Exception("unhandled quality id in expression");

                return "[" + chunkType + ":" + quality.Name + "]";
            });
        }

        /// <summary>
        /// Returns the supplied expression if it parses correctly against the supplied quality possessor, and null if there is an expression error
        /// </summary>
        /// <param name="expression"></param>
        /// <param name="qualityPossessor"></param>
        /// <returns></returns>
        public static string TestExpression(this string expression, IPossessesQualities qualityPossessor)
        {
            if (string.IsNullOrEmpty(expression))
                return null;
            // Runs the full evaluation, dice included, and discards the number; only success or
            // failure matters here.
            return (qualityPossessor.TryGetExpressionResultForQualityPossessor(expression) != null ? expression : null);
        }
    }
}
