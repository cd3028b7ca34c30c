/*
 * Lists the ways a discovery can be interacted with, and turns any enum value into its Description
 * text for prompts.
 */
using System.ComponentModel;
using System;
using System.Reflection;

namespace Skyless.Assets.Code.Skyless.UI.Enums
{
    public class DiscoveryInteraction
    {
		[Description("Interaction")]
		public enum Type
		{
			[Description("Interact")]
			Interact,
			[Description("Loot")]
			Loot,
			[Description("Break Open")]
			BreakOpen,
			[Description("Smash through")]
			SmashThrough
		}

	    /// <summary>
	    /// Example: SmashThrough gives "Smash through"; members without a DescriptionAttribute fall
	    /// back to their ToString name.
	    /// </summary>
	    public static string GetHumanReadableName(Enum e)
	    {
		    string name = e.ToString();
		    System.Type type = e.GetType();
		    FieldInfo fi = type.GetField(name);
		    DescriptionAttribute attr = Attribute.GetCustomAttribute(fi, typeof(DescriptionAttribute)) as DescriptionAttribute;
		    return attr != null ? attr.Description : name;
	    }
    }
}
