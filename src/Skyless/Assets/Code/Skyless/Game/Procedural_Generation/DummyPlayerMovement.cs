/*
 * Moves the player ship toward the last point clicked with the left mouse button, and handles a
 * docking mode in which the ship eases toward DockAtPosition until it is within DistanceToDock.
 * Docked and ReachedDock together form the state. An undocked ship follows the mouse, a docked
 * ship moves to the dock and ignores clicks until it arrives, and a click after arrival leaves the
 * dock. Every change to Docked is reported to ICharacterObservable.
 */
using Skyless.Assets.Code.Skyless.Game.Helpers;
using Skyless.Assets.Code.Skyless.Game.Services;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation
{
    public class DummyPlayerMovement : MonoBehaviour
    {
        [Inject]
        private IUnityTime _time;        
        [Inject]
        private ICharacterObservable _characterObservable;

        public Vector3 start;
        public float Speed = 5;
        public float DockSpeed = 0.5f;
        public float PosZ = -2f;
        private Vector3 Pos;
        public bool FreezePositionUpdate;
        public Vector2 DockAtPosition = new Vector2(0f, 0f);
        [HideInInspector] public int DistanceToDock = 30;
        private bool _docked;
        public bool ReachedDock;

        public bool Docked
        {
            get { return _docked; }
            set
            {
                _docked = value;
                _characterObservable.DockingChange(value);
            }
        }

        private void Start()
        {
            // Both the start point and the target begin at the current position on the PosZ plane,
            // so the ship stays still until the first click.
            start = new Vector3(transform.position.x, transform.position.y, PosZ);
            Pos = new Vector3(transform.position.x, transform.position.y, PosZ);
        }

        private void Update()
        {
            if (Input.GetMouseButton(0))
            {                         
                    // While docked but still travelling to the dock, clicks are ignored.
                    if (!Docked || ReachedDock)
                    {                      
                        if (ReachedDock)
                        {
                            PlayerLeavingDock();

                        }
                        RecordMousePosition();                    
                    }      
            }

            if (!FreezePositionUpdate && !Docked)
            {
                UpdatePlayerPosition(_time.DeltaTime());
            }

            if (Docked && !ReachedDock)
            {
                MoveshipToDock(_time.DeltaTime());
            }         
        }

        public void MoveshipToDock(float time)
        {
            // Lerping by DockSpeed times delta time moves a fixed share of the remaining distance
            // each frame: 0.5 * 0.02 closes 1% per frame, so the approach slows as it nears the
            // dock.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, PosZ), new Vector3(DockAtPosition.x, DockAtPosition.y, 0), DockSpeed * time);

            // Distance is measured in x and y only; with DistanceToDock at 30 the ship counts as
            // arrived while still 30 units away.
            if (Vector2.Distance(transform.position, DockAtPosition) <= DistanceToDock)
            {
                Debug.Log("Reached dock!");
                ReachedDock = true;               
            }
        }

        public void UpdatePlayerPosition(float time)
        {
            // Same easing as docking: Speed 5 with a 0.02 delta time closes 10% of the gap each
            // frame.
            transform.position = Vector3.Lerp(new Vector3(transform.position.x, transform.position.y, PosZ), new Vector3(Pos.x, Pos.y, PosZ), Speed * time);
        }

        public void PlayerLeavingDock()
        {
            Docked = false;
            ReachedDock = false;
           Debug.Log("Leaving dock!");
        }

        public void RecordMousePosition()
        {
            Pos = Input.mousePosition;
            Pos.z = PosZ;
            // ScreenToWorldPoint reads the z set above as the distance from the camera;
            // UpdatePlayerPosition then uses PosZ for z regardless.
            Pos = Camera.main.ScreenToWorldPoint(Pos);
        }
    }
}
