/*
 * Records which DLC items the player owns and grants their in-game rewards. Ownership lives in a
 * dictionary keyed by DlcItems values, filled either by CheckSystemForDlc, which looks on disk for
 * a per-item folder holding a matching .dlc file, or by InitDlcDictionary plus FlagDlcAsOwned
 * calls. AssignDlcItems then reads the dictionary and, for owned Logo and RabbitMascot entries,
 * gives the current character the item together with a granted-flag quality.
 */
namespace Skyless.Assets.Code.Skyless.Game.Services
{
	using global::Skyless.Assets.Code.Skyless.Game.Data;
	using global::Skyless.Assets.Code.Skyless.Game.Enums;
	using System;
	using System.Collections.Generic;
	using System.Runtime.Serialization;
	using System.Runtime.Serialization.Formatters.Binary;
	using System.Reflection;
	using System.IO;
    using UnityEngine;
    using global::Priderel.Core;
    using global::Priderel.Core.Provider;
    using System.Linq;
    using Zenject;

    /// <summary>
    /// DLC Service - Used to check if the player owns a DLC or not and if so will unlock the content from that DLC.
    /// </summary>
    public class DlcService : IDlcService
    {
        public const string SaveExt = ".dlc";
        /// <summary>
        /// Filled by Zenject field injection after construction, so these are not usable inside the
        /// constructor.
        /// </summary>
        [Inject] private ICharacterService _characterService;
        [Inject] private IWellKnownQualityProvider _wellKnownQualityProvider;

        /// <summary>
        /// Replaced wholesale by InitDlcDictionary and CheckSystemForDlc.
        /// </summary>
        Dictionary<DlcItems, bool> DlcOwnership = new Dictionary<DlcItems, bool>();

        DlcItems _dlcItems;

        public DlcService()
        {

        }

        /// <summary>
        /// Initialises the dlc dictionary.
        /// </summary>
        public void InitDlcDictionary()
        {
            DlcOwnership = new Dictionary<DlcItems, bool>();
            // Starts from a new dictionary, so calling it again resets every item to not owned.
            foreach (DlcItems items in Enum.GetValues(typeof(DlcItems)))
                DlcOwnership.Add(items, false);
        }

        /// <summary>
        /// Flag DLC as owned in the dictionary.
        /// </summary>
        public void FlagDlcAsOwned(DlcItems item)
        {
            Debug.Log("flagging as owned: " + item);
            // The indexer adds the key if InitDlcDictionary has not run.
            DlcOwnership[item] = true;

        }

        /// <summary>
        /// Checks the system for DLC in the root directory.
        /// </summary>
        public void CheckSystemForDlc()
        {
            DlcOwnership = new Dictionary<DlcItems, bool>();
            // Resolves the folder against the working directory: DLC Binaries in the editor, dlc
            // in a build.
            string dlcPath = Path.GetFullPath((Application.isEditor) ? @".\DLC Binaries\" : @".\dlc\");
            // Strips leftover dot prefixes, collapses mixed or doubled separators and finally
            // turns every backslash into a forward slash, keeping the trailing separator so item
            // names can be appended directly.
            dlcPath = dlcPath.Replace(".\\", string.Empty);
            dlcPath = dlcPath.Replace("./", string.Empty);
            dlcPath = dlcPath.Replace(@"\\", @"\");
            dlcPath = dlcPath.Replace(@"\\", @"\");
            dlcPath = dlcPath.Replace(@"\/", @"\");
            dlcPath = dlcPath.Replace(@"/\", @"\");
            dlcPath = dlcPath.Replace(@"//", @"\");
            dlcPath = dlcPath.Replace(@"\", @"/");

            foreach (DlcItems item in Enum.GetValues(typeof(DlcItems))
            )
            {
                // Example: item Logo gives .../dlc/Logo, which IsDlcValid checks for
                // .../dlc/Logo/Logo.dlc.
                string tempPath = dlcPath + "" + item;

                DlcOwnership[item] = IsDlcValid(tempPath, item.ToString());
            }
        }

        /// <summary>
        /// Checks if the DLC is valid at the inspected path.
        /// </summary>
        private bool IsDlcValid(string path, string nameCheck)
        {
            string tempPath = path;

            // An item counts as owned only if its folder exists, holds a file named after the item
            // with SaveExt, and that file deserialises to data whose Name equals the item name;
            // every other case returns false.
            if (Directory.Exists(tempPath))
            {
                tempPath = tempPath + @"\" + nameCheck + SaveExt;
                tempPath = tempPath.Replace(@"\", @"/");
                if (File.Exists(tempPath))
                {
                    BinaryFormatter formatter = new BinaryFormatter();
                    // The binder limits deserialisation to DlcItemData and the types of its
                    // fields.
                    formatter.Binder = new DlcItemDataBinder();
                    FileStream file = File.Open(tempPath, FileMode.Open);

                    DlcItemData dlcData = formatter.Deserialize(file) as DlcItemData;
                    file.Close();

                    if (dlcData.Name != null)
                        return dlcData.Name == nameCheck;
                }
            }

            return false;
        }

        /// <summary>
        /// Only lets the dlc item data and the types of its fields be read from a dlc file.
        /// </summary>
        private sealed class DlcItemDataBinder : SerializationBinder
        {
            /// <summary>
            /// Resolves names only within DlcItemData's assembly, ignoring assemblyName; anything
            /// unresolved or not allowed throws SerializationException, which aborts Deserialize.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = typeof(DlcItemData).Assembly.GetType(typeName);
                if (type == null || !IsDlcItemDataType(type))
                    throw new SerializationException("Unexpected type in dlc file: " + typeName);
                return type;
            }

            private static bool IsDlcItemDataType(Type type)
            {
                if (type == typeof(DlcItemData))
                    return true;
                // Allows a type only if some instance field of DlcItemData, public or not, is
                // declared as exactly that type.
                return typeof(DlcItemData)
                    .GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .Any(f => f.FieldType == type);
            }
        }

        /// <summary>
        /// Assigns the DLC items.
        /// </summary>
        public void AssignDlcItems()
        {
            string _dlcDebug = "Dlc Owned:\n";

            // With an empty dictionary every item is set to not owned, so nothing is granted on
            // this call.
            if (DlcOwnership.Count <= 0)
            {
                if (!Application.isEditor)
                    Debug.Log("Warning! Dlc Dictionary Wasn't Initialised!");

                InitDlcDictionary();
            }

            foreach (KeyValuePair<DlcItems, bool> pair in DlcOwnership)
            {
                // Logo grants the owl and RabbitMascot the rabbit; other entries are ignored here.
                if (pair.Key == DlcItems.Logo && pair.Value)
                {
                    _dlcDebug += pair.Key + "\n";
                    OwlDlc();
                }
                if (pair.Key == DlcItems.RabbitMascot && pair.Value)
                {
                    _dlcDebug += pair.Key + "\n";
                    RabbitDlc();
                }
            }

            //Update the Debugger
            Debug.Log(_dlcDebug);
        }

        /// <summary>
        /// Needs a current character. The granted flag stops a lost or used owl from being given
        /// again; an owl that is only banked and not flagged triggers neither branch.
        /// </summary>
        private void OwlDlc()
        {
            //Player has the owl in inventory but it isn't flagged as granted
            if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.CyclopeanOwl()) && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedOwl()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedOwl(), 1);
            }

            //No owl held, banked or granted - Generate Owl
            if (!_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.CyclopeanOwl())
                && !_characterService.CurrentCharacter.BankedItems.ContainsKey(_wellKnownQualityProvider.CyclopeanOwl())
                && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedOwl()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.CyclopeanOwl(), 1);
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedOwl(), 1);
            }
        }

        /// <summary>
        /// Same two checks as OwlDlc, applied to the rabbit and its granted flag.
        /// </summary>
        private void RabbitDlc()
        {
            //Player has the rabbit in inventory but it isn't flagged as granted
            if (_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.ObviouslyDeliciousRabbit()) && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedRabbit()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedRabbit(), 1);
            }

            //No rabbit held, banked or granted - Generate Rabbit
            if (!_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.ObviouslyDeliciousRabbit())
                && !_characterService.CurrentCharacter.BankedItems.ContainsKey(_wellKnownQualityProvider.ObviouslyDeliciousRabbit())
                && !_characterService.CurrentCharacter.HasQualityAtAll(_wellKnownQualityProvider.GrantedRabbit()))
            {
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.ObviouslyDeliciousRabbit(), 1);
                _characterService.CurrentCharacter.AcquireQualityAtExplicitLevel(_wellKnownQualityProvider.GrantedRabbit(), 1);
            }
        }
    }
}
