using Skyless.Assets.Code.Skyless.Game.Player;
using Skyless.Host;
using UnityEngine;

namespace Skyless.Tests
{
    /// <summary>What a player types to begin a voyage from the title: a new merciful game, a random captain, the opening storylet.</summary>
    public static class Voyage
    {
        public static void Begin(GameHost host)
        {
            host.Execute("wait 2");
            host.Execute("click 新游戏");
            host.Execute("wait 1");
            host.Execute("click 仁慈战役");
            host.Execute("wait 1");
            for (int i = 0; i < 6 && Object.FindObjectOfType<PlayerController>() == null; i++)
            {
                host.Execute("click RandomButton");
                host.Execute("click NextButton");
            }
            host.Execute("wait 2");
            host.Execute("click BranchPresenter(Clone)/Button");
            host.Execute("click Panel-Full(Clone)/CloseButton");
        }
    }
}
