using System;
using System.Collections.Generic;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Assets.Code.Skyless.Installers;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using Skyless.Assets.Code.Skyless.UI.Presenters.Bank;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic;
using Skyless.Assets.Code.Skyless.UI.Presenters.Generic.Forms;
using Skyless.Assets.Code.Skyless.UI.Presenters.TitleScreen;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// The views: presenters made by their factories from the views under Resources, and what the
    /// controllers read and click on them.
    /// </summary>
    public class UiViewsTests : IDisposable
    {
        private readonly GameObject _installerObject = new GameObject("ViewsInstaller");
        private readonly GameObject _root = new GameObject("UI root");
        private readonly DiContainer _container = new DiContainer();

        public UiViewsTests()
        {
            var installer = _installerObject.AddComponent<ViewsInstaller>();
            _container.Inject(installer);
            installer.InstallBindings();
            _container.Bind<IGameState>().To<GameState>().AsSingle();
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(_root);
            UnityEngine.Object.DestroyImmediate(_installerObject);
        }

        private T Open<T>() where T : class
        {
            return _container.Resolve<IPresenterFactory<T>>().Create(_root.transform);
        }

        [Fact]
        public void PanelFactoryOpensTheViewAndItsCloseButtonIsObserved()
        {
            var panel = Open<IScrollPanelPresenter>();
            var closes = 0;
            panel.OnCloseClick.Subscribe(x => closes++);

            panel.Title = "Hold";
            panel.Description = string.Empty;

            var view = (ScrollPanelPresenter)panel;
            Assert.Equal(_root.transform, panel.Trans.parent);
            Assert.Equal("Hold", view.Title.text);
            Assert.False(view.Description.gameObject.activeSelf);
            Assert.True(UIStandIn.Click(view.CloseButton));
            Assert.Equal(1, closes);

            panel.CloseDisabled(true);
            Assert.False(UIStandIn.Click(view.CloseButton));
        }

        [Fact]
        public void BankViewShowsHowFullTheHoldIs()
        {
            var bank = Open<IBankPresenter>();

            bank.SetOccupiedHold(3, 12);

            var view = (BankPresenter)bank;
            Assert.Equal(0.25f, view.HoldBar.value, 3);
            Assert.Equal("Hold: 3/12", view.HoldBarText.text);
            Assert.Same(view.BankGrid, bank.GetBankContainer());
        }

        [Fact]
        public void HidingAPanelClosesItThroughItsControllerElseOnlyHidesIt()
        {
            var panel = Open<IScrollPanelPresenter>();
            var art = Open<IArtPanelPresenter>();
            var closed = new List<string>();
            panel.SetToggleFunctions(() => closed.Add("show"), () => closed.Add("hide"));

            panel.Hide();
            art.Hide();

            Assert.Equal(new[] { "hide" }, closed);
            Assert.True(panel.Trans.gameObject.activeSelf);
            Assert.False(art.Trans.gameObject.activeSelf);
            Assert.NotNull(panel.ReturnHideAction());
            Assert.Null(art.ReturnHideAction());
        }

        [Fact]
        public void DisposingAPresenterRemovesItsView()
        {
            var menu = Open<IGenericMenu>();
            var button = _container.Resolve<IPresenterFactory<IMenuButtonPresenter>>().Create(menu.ButtonContainer);
            var view = menu.Trans.gameObject;

            menu.Dispose();
            EngineLoop.Frame(0.02f);

            Assert.True(view == null);
            Assert.True(button.Button == null);
        }

        [Fact]
        public void OptionsSliderReportsThePlayersChangesButNotTheMenusOwn()
        {
            var slider = Open<ISliderFieldPresenter>();
            var values = new List<float>();
            slider.Init("Music volume", 0f, 1f, 0.5f, values.Add);

            ((Slider)slider.SliderProperty).value = 0.8f;
            slider.UpdateSlider(2f, 1.5f);

            Assert.Equal(new[] { 0.8f }, values);
            Assert.Equal(1.5f, ((Slider)slider.SliderProperty).value);
            Assert.Equal("1.50", ((SliderFieldPresenter)slider).ValueText.text);
        }

        [Fact]
        public void TitleButtonReportsClicksAndSelectionByItsLabel()
        {
            var button = Open<ITitlescreenButtonPresenter>();
            var clicks = 0;
            var selections = 0;
            button.WhenClickButton.Subscribe(x => clicks++);
            button.WhenSelectButton.Subscribe(x => selections++);
            button.ButtonText = "New game";

            var view = (TitlescreenButtonPresenter)button;
            EventSystem.current.SetSelectedGameObject(button.Trans.gameObject);
            Assert.True(UIStandIn.Click(view.Button));
            button.SetInteractable(false);
            Assert.False(UIStandIn.Click(view.Button));

            Assert.Equal(1, clicks);
            Assert.True(selections >= 1);
            Assert.Contains(view.Button.GetComponentsInChildren<Candlelight.UI.HyperText>(), t => t.text == "New game");
        }

        [Fact]
        public void GlowLightsWhileItsViewIsSelected()
        {
            var thing = Open<IThingPossessionPresenter>();
            var glow = ((ThingPossessionPresenter)thing).GlowScript;
            glow.Init(false);

            EventSystem.current.SetSelectedGameObject(thing.Button.gameObject);
            EngineLoop.Frame(0.02f);
            var lit = glow.Glow.color.a;
            EventSystem.current.SetSelectedGameObject(null);
            EngineLoop.Frame(0.02f);

            Assert.Equal(1f, lit);
            Assert.Equal(0f, glow.Glow.color.a);
        }

        [Fact]
        public void AFactoryWithoutItsViewSaysWhichViewIsMissing()
        {
            var factory = new Skyless.Assets.Code.Skyless.UI.Factories.PresenterFactory<IGenericMenu>(_container, "Prefabs/UI/Views/Generic/GenericMenu");

            var error = Assert.Throws<InvalidOperationException>(() => factory.Create(_root.transform, "-missing"));

            Assert.Contains("Prefabs/UI/Views/Generic/GenericMenu-missing", error.Message);
        }
    }
}
