using System.Linq;
using Xunit;

namespace Skyless.Tests
{
    /// <summary>A captain's life in port, played through the host from a new game docked at Home Port.</summary>
    public class PortLifeTests : HostSession
    {
        public PortLifeTests()
        {
            Begin();
            Dock();
        }

        /// <summary>
        /// Without money the shop refuses; the bank opens once an account is opened, takes two deposits and
        /// gives one back; another entry of the index closes the bank or shipyard open; the errand, the mate and the pass fill the journal, officers and possessions; a
        /// fitted Deck Gun raises Iron; a facet chosen spends the level and applies its effects.
        /// </summary>
        [Fact]
        public void AtHomePortTheCaptainBanksTakesWorkFitsAGunAndChoosesAFacet()
        {
            Run("click Chandlery");
            Assert.Contains("Availability(Clone)/Button: [button, disabled]", Screen());
            Run("click Availability(Clone)/Button");
            Assert.Equal(10, Level(Qualities.Fuel()));
            Run("click Shop(Clone)/CloseButton");

            Assert.DoesNotContain("text \"Bank\"", Screen());
            Storylet("Hallidges Counting House");
            Run("click Bank", "click HoldGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem",
                "click HoldGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem");
            Assert.Equal(2, Character.BankedItems.Values.Sum());
            Run("click BankGrid/SlotPresenter(Clone)/Container/ThingPresentor(Clone)/MoveItem");
            Assert.Equal(1, Character.BankedItems.Values.Sum());
            Assert.Contains("Bank(Clone)/HoldBarText: text \"Hold: 15/20\"", Screen());

            // choosing another entry of the index closes the one open: the bank, then the shipyard
            Storylet("The Harbourmaster's Office");
            Assert.DoesNotContain("Bank(Clone)", Screen());
            Run("click Shipyard");
            Storylet("The Seamen's Mission");
            Assert.DoesNotContain("[button, disabled]", Screen());
            Run("click JournalButton");
            Assert.Contains("Name: text \"The Harbourmaster's Errand\"", Screen());
            Run("click JournalButton", "click PossessionsButton");
            Assert.Contains("QualityPreview(Clone)/Icon: [image harbour_pass]", Screen());
            Run("click PossessionsButton", "click OfficersButton", "click Officers(Clone)/ThingPresentor(Clone)/MoveItem", "click OfficersButton", "click FirstOfficerBtn");
            Assert.Contains("Title: text \"Mister Quint's Counsel\"", Screen());
            // then back to the storylets of the port area the captain is in
            Run("click Panel-Full(Clone)/CloseButton", "click Panel-Full(Clone)/CloseButton");

            // the Deck Gun the locomotive carries, taken off its slot and fitted again
            var iron = Level(Qualities.Iron());
            Run("click HoldButton", "click Weapon1/EquipmentSlotPresenter(Clone)/EquipmentContainer/EquipmentPresenter(Clone)/MoveItem");
            Assert.Equal(iron - 1, Level(Qualities.Iron()));
            Run("click HoldGrid/SlotPresenter(Clone)/Container/EquipmentPresenter(Clone)/MoveItem", "click Weapon1/EquipmentSlotPresenter(Clone)/Button");
            Assert.Equal(iron, Level(Qualities.Iron()));
            Run("click HoldButton");

            Run("click CharProgArrowButton", "click AvailableFacet(Clone)/Button", "click FacetTwistPresenter(Clone)/Button");
            Assert.Equal(1, Level(Qualities.LevelSpend()));
            Assert.Equal(1, Character.GetUnmodifiedQualityLevel(204));
            Assert.True(Level(Qualities.Iron()) > iron);
            Assert.DoesNotContain("AvailableFacet(Clone)", Screen());
        }

        /// <summary>
        /// The hold counts the goods bought and the prompt for an over-full hold throws two overboard; the
        /// prospect accepted at Home Port is delivered at Orchard Halt, the minor port north of it, where a
        /// bargain is bought.
        /// </summary>
        [Fact]
        public void ProspectsTakenAtHomePortAreDeliveredAtOrchardHaltWhereBargainsAreSold()
        {
            Storylet("The Harbourmaster's Office");
            Run("click Bazaar", "click BazaarItemPresenter(Clone)/Button", "wait 2", "click BazaarItemPresenter(Clone)/Button", "wait 2");
            Assert.All(Character.PlayerProspects, x => Assert.Equal(30, x.DestinationSetting.Id));
            Run("click Panel-Full(Clone)/CloseButton", "click Wine Merchant");
            for (var i = 0; i < 6; i++) Run("click MoreButton");
            Run("click Availability(Clone)/Button", "click Shop(Clone)/CloseButton");
            var screen = Screen();
            Assert.Contains("HoldValueText: text \"23/20\"", screen);
            Assert.Contains("JettisonUI(Clone)/HoldText: text \"Hold: 23/20\"", screen);
            for (var i = 0; i < 3; i++) Run("click JettisonUI(Clone)/Hold/ThingPresentor(Clone)/MoveItem");
            Run("click ConfirmJettisonButton");
            Assert.Contains("HoldValueText: text \"20/20\"", Screen());
            Assert.Equal(7, Level(Qualities.Fuel()));

            Run("axis Vertical 1", "wait 20.5", "axis Vertical 0", "wait 2");
            Assert.Equal(30, Character.Setting.Id);
            Run("click Bazaar", "wait 1");
            var sovereigns = Level(Qualities.Sovereigns());
            Run("click BazaarItemPresenter(Clone)/Button" + Row("Wine for Orchard Halt"), "wait 1");
            for (var i = 0; i < 4; i++) Run("click BazaarAvailability(Clone)/MoreButton");
            Run("click BazaarAvailability(Clone)/Button", "wait 1");
            Assert.Equal(sovereigns + 200, Level(Qualities.Sovereigns()));
            Assert.Equal(2, Character.GetUnmodifiedQualityLevel(200));

            Run("wait 1");
            var bargain = Character.PlayerBargains.Single(x => x.Setting.Id == 30);
            var offered = Character.GetUnmodifiedQualityLevel(bargain.Bargain.Offer);
            Run("click BazaarItemPresenter(Clone)/Button" + Row(bargain.Bargain.Name), "wait 1", "click BazaarAvailability(Clone)/Button");
            Assert.Equal(offered + 1, Character.GetUnmodifiedQualityLevel(bargain.Bargain.Offer));
            Assert.Equal(bargain.Bargain.Stock - 1, bargain.StockLeft);
        }

        /// <summary>"#n" for the bazaar's row that shows the name: its place among the rows on screen.</summary>
        string Row(string name)
        {
            var rows = Screen().Split('\n').Where(x => x.Contains("BazaarItemPresenter(Clone)/Name: ")).ToList();
            return "#" + (rows.FindIndex(x => x.EndsWith("text \"" + name + "\"")) + 1);
        }
    }
}
