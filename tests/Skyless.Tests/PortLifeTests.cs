using System.IO;
using System.Linq;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>A captain's life in port, played through the host from a new game docked at Home Port.</summary>
    public class PortLifeTests
    {
        /// <summary>
        /// Without money the shop refuses; the bank opens once an account is opened, takes two deposits and
        /// gives one back; the errand, the mate and the pass fill the journal, officers and possessions; a
        /// fitted Deck Gun raises Iron; a facet chosen spends the level and applies its effects.
        /// </summary>
        [Fact]
        public void AtHomePortTheCaptainBanksTakesWorkFitsAGunAndChoosesAFacet()
        {
            Run((host, output, character, qualities) =>
            {
                host.Execute("click Chandlery");
                Assert.Contains("Availability(Clone)/Button: [button, disabled]", Screen(host, output));
                host.Execute("click Availability(Clone)/Button");
                Assert.Equal(10, character.GetEffectiveQualityLevel(qualities.Fuel()));
                host.Execute("click Shop(Clone)/CloseButton");

                Assert.DoesNotContain("text \"Bank\"", Screen(host, output));
                Storylet(host, "Hallidges Counting House");
                host.Execute("click Bank");
                host.Execute("click HoldGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem");
                host.Execute("click HoldGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem");
                Assert.Equal(2, character.BankedItems.Values.Sum());
                host.Execute("click BankGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem");
                Assert.Equal(1, character.BankedItems.Values.Sum());
                Assert.Equal(15, character.GetEffectiveQualityLevel(qualities.OccupiedHold()));
                host.Execute("click Bank(Clone)/CloseButton");

                Storylet(host, "The Harbourmaster's Office");
                Storylet(host, "The Seamen's Mission");
                host.Execute("click JournalButton");
                Assert.Contains("Name: text \"The Harbourmaster's Errand\"", Screen(host, output));
                host.Execute("click JournalButton");
                host.Execute("click PossessionsButton");
                Assert.Contains("QualityPreview(Clone)/Icon: [image harbour_pass]", Screen(host, output));
                host.Execute("click PossessionsButton");
                host.Execute("click OfficersButton");
                host.Execute("click Officers(Clone)/ThingPresentor(Clone)/MoveItem");
                host.Execute("click OfficersButton");
                host.Execute("click FirstOfficerBtn");
                Assert.Contains("Title: text \"Mister Quint's Counsel\"", Screen(host, output));
                host.Execute("click Panel-Full(Clone)/CloseButton");
                // back to the storylets of the port area the captain is in
                host.Execute("click Panel-Full(Clone)/CloseButton");

                // the Deck Gun the locomotive carries, taken off its slot and fitted again
                var iron = character.GetEffectiveQualityLevel(qualities.Iron());
                host.Execute("click HoldButton");
                host.Execute("click Weapon1/EquipmentSlotPresenter(Clone)/EquipmentContainer/EquipmentPresenter(Clone)/MoveItem");
                Assert.Equal(iron - 1, character.GetEffectiveQualityLevel(qualities.Iron()));
                host.Execute("click HoldGrid/SlotPresenter(Clone)/Container/EquipmentPresenter(Clone)/MoveItem");
                host.Execute("click Weapon1/EquipmentSlotPresenter(Clone)/Button");
                Assert.Equal(iron, character.GetEffectiveQualityLevel(qualities.Iron()));
                host.Execute("click HoldButton");

                host.Execute("click CharProgArrowButton");
                host.Execute("click AvailableFacet(Clone)/Button");
                host.Execute("click FacetTwistPresenter(Clone)/Button");
                Assert.Equal(1, character.GetEffectiveQualityLevel(qualities.LevelSpend()));
                Assert.Equal(1, character.GetUnmodifiedQualityLevel(204));
                Assert.True(character.GetEffectiveQualityLevel(qualities.Iron()) > iron);
                Assert.DoesNotContain("AvailableFacet(Clone)", Screen(host, output));
            });
        }

        /// <summary>
        /// The hold counts the goods bought and the prompt for an over-full hold throws two overboard; the
        /// prospect accepted at Home Port is delivered at Orchard Halt, the minor port north of it, where a
        /// bargain is bought.
        /// </summary>
        [Fact]
        public void ProspectsTakenAtHomePortAreDeliveredAtOrchardHaltWhereBargainsAreSold()
        {
            Run((host, output, character, qualities) =>
            {
                Storylet(host, "The Harbourmaster's Office");
                host.Execute("click Bazaar");
                host.Execute("click BazaarItemPresenter(Clone)/Button");
                host.Execute("wait 2");
                host.Execute("click BazaarItemPresenter(Clone)/Button");
                host.Execute("wait 2");
                Assert.All(character.PlayerProspects, x => Assert.Equal(30, x.DestinationSetting.Id));
                host.Execute("click Panel-Full(Clone)/CloseButton");

                host.Execute("click Wine Merchant");
                for (var i = 0; i < 6; i++) host.Execute("click MoreButton");
                host.Execute("click Availability(Clone)/Button");
                host.Execute("click Shop(Clone)/CloseButton");
                Assert.Contains("HoldValueText: text \"23/20\"", Screen(host, output));
                Assert.Contains("JettisonUI(Clone)/HoldText: text \"Hold: 23/20\"", output.ToString());
                for (var i = 0; i < 3; i++) host.Execute("click JettisonUI(Clone)/Hold/ThingPresentor(Clone)/MoveItem");
                host.Execute("click ConfirmJettisonButton");
                Assert.Contains("HoldValueText: text \"20/20\"", Screen(host, output));
                Assert.Equal(7, character.GetEffectiveQualityLevel(qualities.Fuel()));

                host.Execute("axis Vertical 1");
                host.Execute("wait 1");
                host.Execute("axis Vertical 0");
                host.Execute("wait 30");
                Assert.Equal(30, character.Setting.Id);
                host.Execute("click Bazaar");
                host.Execute("wait 1");
                var sovereigns = character.GetEffectiveQualityLevel(qualities.Sovereigns());
                ClickBeside("Wine for Orchard Halt", "Button");
                host.Execute("wait 1");
                for (var i = 0; i < 4; i++) host.Execute("click BazaarAvailability(Clone)/MoreButton");
                host.Execute("click BazaarAvailability(Clone)/Button");
                host.Execute("wait 1");
                Assert.Equal(sovereigns + 200, character.GetEffectiveQualityLevel(qualities.Sovereigns()));
                Assert.Equal(2, character.GetUnmodifiedQualityLevel(200));

                host.Execute("wait 1");
                var bargain = character.PlayerBargains.Single(x => x.Setting.Id == 30);
                var offered = character.GetUnmodifiedQualityLevel(bargain.Bargain.Offer);
                ClickBeside(bargain.Bargain.Name, "Button");
                host.Execute("wait 1");
                host.Execute("click BazaarAvailability(Clone)/Button");
                Assert.Equal(offered + 1, character.GetUnmodifiedQualityLevel(bargain.Bargain.Offer));
                Assert.Equal(bargain.Bargain.Stock - 1, bargain.StockLeft);
            });
        }

        static void Run(System.Action<GameHost, StringWriter, Skyless.Game.Data.SkylessCharacter, IWellKnownQualityProvider> play)
        {
            var output = new StringWriter();
            var data = Path.Combine(Path.GetTempPath(), "skyless-portlife-" + System.Guid.NewGuid().ToString("N"));
            var host = new GameHost(output, data);
            try
            {
                host.Start();
                Voyage.Begin(host);
                host.Execute("axis Vertical 1");
                host.Execute("wait 1");
                host.Execute("axis Vertical 0");
                host.Execute("wait 2");
                var container = ProjectContext.Instance.Container;
                play(host, output, container.Resolve<ICharacterService>().CurrentCharacter, container.Resolve<IWellKnownQualityProvider>());
                Assert.DoesNotContain("Exception", output.ToString());
            }
            finally
            {
                Time.timeScale = 1f;
                host.Stop();
                if (Directory.Exists(data)) Directory.Delete(data, true);
            }
        }

        static string Screen(GameHost host, StringWriter output)
        {
            output.GetStringBuilder().Clear();
            host.Execute("screen");
            return output.ToString();
        }

        /// <summary>The port area's one storylet, taken by its one branch.</summary>
        static void Storylet(GameHost host, string area)
        {
            host.Execute("click " + area);
            host.Execute("click EventPreviewPresenter(Clone)/Button");
            host.Execute("click BranchPresenter(Clone)/Button");
            host.Execute("click Panel-Full(Clone)/CloseButton");
        }

        /// <summary>Clicks the button of the row that shows the text (the host's click takes the first row only).</summary>
        static void ClickBeside(string text, string button)
        {
            var label = Object.FindObjectsOfType<Transform>().Where(t => t.parent == null)
                .SelectMany(t => t.GetComponentsInChildren<Candlelight.UI.HyperText>())
                .First(x => x.gameObject.activeInHierarchy && x.text == text);
            UIStandIn.Click(label.transform.parent.Find(button).gameObject, () => EngineLoop.Frame(GameHost.FrameTime));
            EngineLoop.Run(GameHost.SettleTime, GameHost.FrameTime);
        }
    }
}
