// Stand-in for Rewired's Unity UI integration (Rewired.Integration.UnityUI): an input module that moves the event
// system's selection and submits/cancels from Rewired players' actions.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Rewired.Integration.UnityUI
{
    public class RewiredStandaloneInputModule : PointerInputModule
    {
        float nextMoveTime;
        bool moving;

        public int[] RewiredPlayerIds { get; set; } = { 0 };
        public bool UseAllRewiredGamePlayers { get; set; }
        public string horizontalAxis { get; set; } = "UIHorizontal";
        public string verticalAxis { get; set; } = "UIVertical";
        public string submitButton { get; set; } = "UISubmit";
        public string cancelButton { get; set; } = "UICancel";
        public float inputActionsPerSecond { get; set; } = 10f;
        public float repeatDelay { get; set; } = 0.5f;
        public bool moveOneElementPerAxisPress { get; set; }
        public bool allowMouseInput { get; set; } = true;

        IEnumerable<Player> Players()
        {
            if (UseAllRewiredGamePlayers) return ReInput.players.Players;
            return (RewiredPlayerIds ?? new int[0]).Select(id => ReInput.players.GetPlayer(id)).Where(p => p != null);
        }

        static bool Known(string action) { return !string.IsNullOrEmpty(action) && ReInput.mapping.GetAction(action) != null; }

        /// <summary>
        /// Handles only submit, cancel and move from the Rewired players; allowMouseInput is stored
        /// but no mouse or touch pointer events are processed, unlike Rewired's module, which also
        /// feeds pointer input to the UI when mouse input is allowed.
        /// </summary>
        public override void Process()
        {
            var es = eventSystem;
            if (es == null || !es.sendNavigationEvents) return;
            var players = Players().ToList();
            foreach (var p in players)
            {
                if (Known(submitButton) && p.GetButtonDown(submitButton) && es.currentSelectedGameObject != null)
                    ExecuteEvents.Execute(es.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.submitHandler);
                if (Known(cancelButton) && p.GetButtonDown(cancelButton) && es.currentSelectedGameObject != null)
                    ExecuteEvents.Execute(es.currentSelectedGameObject, GetBaseEventData(), ExecuteEvents.cancelHandler);
            }
            SendMove(es, players);
        }

        void SendMove(EventSystem es, List<Player> players)
        {
            float x = 0f, y = 0f;
            bool justPressed = false;
            foreach (var p in players)
            {
                if (Known(horizontalAxis))
                {
                    x += p.GetAxis(horizontalAxis);
                    justPressed |= p.GetButtonDown(horizontalAxis) || p.GetNegativeButtonDown(horizontalAxis);
                }
                if (Known(verticalAxis))
                {
                    y += p.GetAxis(verticalAxis);
                    justPressed |= p.GetButtonDown(verticalAxis) || p.GetNegativeButtonDown(verticalAxis);
                }
            }
            if (x == 0f && y == 0f) { moving = false; return; }
            if (!justPressed && (moveOneElementPerAxisPress || Time.unscaledTime < nextMoveTime)) return;
            nextMoveTime = Time.unscaledTime + (moving && !justPressed ? 1f / Mathf.Max(inputActionsPerSecond, 0.01f) : repeatDelay);
            moving = true;
            var data = GetAxisEventData(x, y, 0.6f);
            if (data.moveDir != MoveDirection.None && es.currentSelectedGameObject != null)
                ExecuteEvents.Execute(es.currentSelectedGameObject, data, ExecuteEvents.moveHandler);
        }
    }
}
