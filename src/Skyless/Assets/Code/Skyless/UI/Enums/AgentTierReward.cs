/*
 * Maps agent reward tiers to experience amounts stored as Description text on each enum member;
 * GetRewardExperience reads that attribute by reflection and parses it as an integer.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Skyless.Assets.Code.Skyless.UI.Enums
{
    public class AgentTierReward
    {

        [Description("Interaction")]
        public enum Type
        {
            [Description("57")]
            Tier1Exp57 = 1,
            [Description("114")]
            Tier2Exp114 = 2,
            [Description("171")]
            Tier3Exp171 = 3, 

            [Description("229")]
            Tier4Exp229 = 4, 
            [Description("286")]
            Tier5Exp286 = 5,
            [Description("343")]
            Tier6Exp343 = 6, 
            [Description("400")]
            Tier7Exp400 = 7
        }

        /// <summary>
        /// Example: Tier3Exp171 gives field Tier3Exp171, description "171" and result 171. Members
        /// without a Description give 57, and description text that is not an integer makes Parse
        /// throw.
        /// </summary>
        public static int GetRewardExperience(Enum e)
        {
            string targetValue = e.ToString();

            System.Type enumType = e.GetType();
            FieldInfo field = enumType.GetField(targetValue);
            DescriptionAttribute attribute = Attribute.GetCustomAttribute(field, typeof (DescriptionAttribute)) as DescriptionAttribute;

            return attribute != null ? Int32.Parse(attribute.Description) : 57;
        }
    }
}
