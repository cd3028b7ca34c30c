using System;
using System.IO;
using Priderel.Core;
using Priderel.Core.Provider;
using Skyless.Assets.Code.Skyless.Game.Services;
using Skyless.Game.Data;
using Skyless.Host;
using UnityEngine;
using Xunit;
using Zenject;

namespace Skyless.Tests
{
    /// <summary>
    /// A test that plays the game through the host, typing what a player types, over a fresh data folder. At its end
    /// the program stops, the folder goes, and no exception may have shown.
    /// </summary>
    public abstract class HostSession : IDisposable
    {
        protected readonly StringWriter Output = new StringWriter();
        protected readonly string Data = Path.Combine(Path.GetTempPath(), "skyless-tests-" + Guid.NewGuid().ToString("N"));
        protected GameHost Host;

        protected HostSession()
        {
            Host = new GameHost(Output, Data);
        }

        public virtual void Dispose()
        {
            Time.timeScale = 1f;
            Host.Stop();
            if (Directory.Exists(Data)) Directory.Delete(Data, true);
            Assert.DoesNotContain("Exception", Output.ToString());
        }

        protected static T Get<T>() { return ProjectContext.Instance.Container.Resolve<T>(); }

        protected static SkylessCharacter Character { get { return Get<ICharacterService>().CurrentCharacter; } }

        protected static IWellKnownQualityProvider Qualities { get { return Get<IWellKnownQualityProvider>(); } }

        protected static int Level(Quality quality) { return Character.GetEffectiveQualityLevel(quality); }

        protected void Run(params string[] lines)
        {
            foreach (var line in lines) Host.Execute(line);
        }

        /// <summary>What the screen command shows now.</summary>
        protected string Screen()
        {
            var start = Output.GetStringBuilder().Length;
            Host.Execute("screen");
            return Output.ToString().Substring(start);
        }

        /// <summary>Ends the program; Host.Start() or Begin() then starts it again over the same data folder.</summary>
        protected void Quit()
        {
            Host.Stop();
            Host = new GameHost(Output, Data);
        }

        /// <summary>From the title, a new merciful game, a random captain and the voyage's opening storylet.</summary>
        protected void Begin()
        {
            Host.Start();
            Run("wait 2", "click 新游戏", "wait 1", "click 仁慈战役", "wait 1");
            MakeCaptain();
            Run("click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton");
        }

        /// <summary>The captain's making, each stage chosen at random, until the ship is at sea.</summary>
        protected void MakeCaptain()
        {
            for (int i = 0; i < 6 && UnityEngine.Object.FindObjectOfType<PlayerController>() == null; i++)
                Run("click RandomButton", "click NextButton");
            Run("wait 2");
        }

        /// <summary>From the start of a voyage, north into Home Port, where the ship docks.</summary>
        protected void Dock()
        {
            Run("axis Vertical 1", "wait 3", "axis Vertical 0", "wait 2");
        }

        /// <summary>The one storylet that a port area (or at sea the notifier) opens, taken by its one branch.</summary>
        protected void Storylet(string area)
        {
            Run("click " + area, "click EventPreviewPresenter(Clone)/Button", "click BranchPresenter(Clone)/Button", "click Panel-Full(Clone)/CloseButton");
        }
    }
}
