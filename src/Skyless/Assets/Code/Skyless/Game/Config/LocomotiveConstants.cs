/*
 * Holds a static pool of candidate names as a plain string array, with no selection logic of its
 * own.
 */
namespace Skyless.Assets.Code.Skyless.Game.Config
{
    public static class LocomotiveConstants
    {
        /// <summary>
        /// The array holds 65 entries, so valid indices run from 0 to 64; the blank lines in the
        /// initializer only group the text and add no elements. Two entries contain a space. The
        /// field is public, static and not readonly, so any code can replace the array or edit its
        /// shared elements.
        /// </summary>
        static public string[] StartingNames = new string[]
        {
            "Charlotte", "Maenad", "Naufragiste",
            "Matilda Briggs", "Iphigenia", "Hecuba",
            "Asymptomatic", "Plucky", "Vagabond",

            "Baskerville", "Melancholia", "Innisfree",
            "Flecker", "Samarkand", "Pilgrim",

            "Theseus", "Zahir", "Byzantium",
            "Coccodrillo", "Phoenix", "Ineluctable",

            "Azure", "Cinnabar", "Beatrice",
            "Topaz", "Bathory", "Kilgore",

            "Murgatroyd", "Coromandel", "Pavane",
            "Asterion", "Dromedary", "Temperance",

            "Rubedo", "Candid", "Tigerish",
            "Indelible", "Cocksure", "Sorceror",

            "Sepulchrave", "Aleph", "Creedmoor",
            "Circe", "Zenith", "Solitude",

            "Gloriana", "Adrasteia", "Chipping Norton",
            "Clytemnestra", "Hesperidean", "Exactitude",

            "Nocturnal", "Iscariot", "Sylph",
            "Salamander", "Undine","Lorelei",

            "Nereid","Serpentine","Sojourner",
            "Hope","Pandora","Prometheus",
            "Knossos","Luminous"
        };
    }
}
