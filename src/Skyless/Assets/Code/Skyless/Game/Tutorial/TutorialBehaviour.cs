/*
 * Shows a tutorial prompt only while the tutorial service says it should be displayed. A shown
 * prompt has its input tokens replaced for the current input device, and ids 1 to 3 under a
 * gamepad get fixed gamepad text instead. Touching the player marks the prompt read, and it is
 * hidden the next time it leaves the camera view.
 */
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.PlayerInput;
using Skyless.Assets.Code.Skyless.Game.Services;
using TMPro;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Tutorial
{
    public class TutorialBehaviour : MonoBehaviour
    {
        [Inject] private ITutorialService _tutorialService;

        [Inject] private IPlayerInput _playerInput;

        [Inject] private IGameState _gameState;

        public int TutorialId;
        public TextMeshPro Text;
        private bool _hasBeenRead;

        private void Awake()
        {
            // A prompt already read is not shown again.
            if (!_tutorialService.ShouldDisplayTutorial(TutorialId))
                gameObject.SetActive(false);
        }

        private void Start()
        {
            // Token replacement runs first, but with a gamepad active, ids 1 to 3 discard its
            // result for the fixed texts below; other ids keep it.
            Text.text = InputHelper.ReplaceInputTokens(
                Text.text, _playerInput,
                _gameState.GamepadActive.Value);

            if (TutorialId == 1 && _gameState.GamepadActive.Value)
                Text.text = GamepadMovementText();

            else if (TutorialId == 2 && _gameState.GamepadActive.Value)
                Text.text = GamepadCombatText();

            else if (TutorialId == 3 && _gameState.GamepadActive.Value)
                Text.text = GamepadScoutText();
        }

        /// <summary>
        /// Fixed text with TextMeshPro sprite tags for controller buttons; the \r\n splits it over
        /// two lines.
        /// </summary>
        private static string GamepadMovementText()
        {
            return
                "前进: <sprite name=\"xbox_rt\"> 后退: <sprite name=\"xbox_lt\"> 左转: <sprite name=\"xbox_lsleftright\"> 右转: <sprite name=\"xbox_lsleftright\"> \r\n" +
                "左平移: <sprite name=\"xbox_lb\"> 右平移: <sprite name=\"xbox_rb\"> 巡航模式: <sprite name=\"xbox_b\">";
        }

        private static string GamepadCombatText()
        {
            return
                "主武器开火: <sprite name=\"xbox_a\"> \r\n" +
                "副武器开火: <sprite name=\"xbox_x\">";
        }

        private static string GamepadScoutText()
        {
            return
                "按 <sprite name=\"xbox_rightstickin\"> 派遣侦查员 \r\n" +
                "(costs Supplies)";
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.HasTag(TagName.Player))
            {
                _tutorialService.MarkTutorialAsRead(TutorialId);
                // The flag only drives hiding; the read state itself is stored by the service.
                _hasBeenRead = true;
            }
        }

        private void OnBecameInvisible()
        {
            // Hiding waits until the prompt is off screen, so it never disappears while visible.
            if (_hasBeenRead) gameObject.SetActive(false);
        }
    }
}
