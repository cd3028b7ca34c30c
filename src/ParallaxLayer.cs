/*
 * Moves and scales a background layer so it drifts relative to the player, which gives a parallax
 * effect. EstablishPosition records the layer's resting point and calls Setup with the stored
 * preference. Setup shrinks the layer by Depth and enlarges its children by the inverse, so they
 * keep their size on screen. SetActive re-runs Setup on every layer in the scene when parallax is
 * toggled. LateUpdate then places the layer each frame between its resting point and the player,
 * weighted by Depth.
 */
using UnityEngine;
using Skyless.Assets.Code.Skyless.Game.Services;
using Zenject;

public class ParallaxLayer : MonoBehaviour
{
    [Inject]
    private ILocomotiveService _player;

	[Inject]
	private IPreferencesService _preferences;

	[Inject]
	private IGameState _gameState;

    public float Depth = 0.1f;

    public string SortingLayer = string.Empty; //empty string for default layer
    public int SortingLayerIndex = -1;

    public Color FogColor;

	private Vector3 _initalPosition;

    public void InitPosition()
    {
        EstablishPosition(transform.position);
    }

    public void EstablishPosition(Vector3 pos)
    {
        _initalPosition = new Vector3(pos.x, pos.y, transform.position.z);

        Setup(_preferences.ParallaxEnabled);
    }

    /// <summary>
    /// Total descendant count seen on the last frame, used outside play mode to notice children
    /// being added or removed.
    /// </summary>
    private int _lastChildCount = 0;

    private bool _paralaxActive;
    /// <summary>
    /// Child scale factor currently applied, so Setup can divide it back out before applying a new
    /// one.
    /// </summary>
    private float _appliedChildScale = 1f;
    public bool hasSetup = false;
    /// <summary>
    /// Example with Depth 0.1 and a child at scale 1: the layer goes to 0.9, outScale is about
    /// 1.111 and childFactor is 1.111 / 1, so the child becomes 1.111. Disabling later gives a
    /// childFactor of 1 / 1.111, which returns the child to 1 while the layer resets to 1.
    /// </summary>
    private void Setup(bool active)
    {
        _paralaxActive = active;

        // Outside play mode only the active flag is recorded: scales are left alone and hasSetup
        // stays unchanged.
        if ( !Application.isPlaying )
        {
            return;
        }

        // A Depth of 1 makes inScale zero, and the division below then gives an infinite scale.
        var inScale = 1f - (Depth);

        if ( !active )
        {
            transform.transform.localScale = Vector3.one;
        }
        else
        {
            transform.transform.localScale = new Vector3(inScale, inScale, inScale);
        }

        var outScale = 1f / inScale;

        if ( !active )
        {
            outScale = 1f;    
        }

        var childFactor = outScale / _appliedChildScale;

        for ( int i = 0; i < transform.childCount; i++ )
        {
            var childScale = transform.GetChild(i).localScale;
            // Multiplies the current child scale by the change from the last applied factor,
            // so repeated calls do not compound and disabling restores the original scale.
            childScale.Scale(new Vector3(childFactor, childFactor, childFactor));
            transform.GetChild(i).localScale = childScale;
        }

        _appliedChildScale = outScale;

        hasSetup = true;
    }

    static public void SetActive(bool a)
    {
        var layers = FindObjectsOfType<ParallaxLayer>();
        foreach ( var layer in layers )
        {
            layer.Setup(a);
        }
    }

    static public bool GetActive()
    {
        return true;
    }

    void LateUpdate()
    {
        // Nothing moves while returning to the title screen or while no player transform exists.
        if ( _gameState.ReturningToTitleScreen.Value || _player.PlayerTransform == null )
        {
            return;
        }

        if ( hasSetup )
        {
            if ( !Application.isPlaying )
            {
                // Outside play mode, sprite sorting layers are reapplied whenever the descendant
                // count changes.
                var childCount = ChildCount(transform);
                if ( _lastChildCount != childCount )
                {
                    var sprites = gameObject.GetComponentsInChildren<SpriteRenderer>();
                    foreach ( var sprite in sprites )
                    {
                        sprite.sortingLayerName = SortingLayer;
                    }
                }
                _lastChildCount = childCount;
            }
            else
            {
                if ( _paralaxActive )
                {
                    // Example: with Depth 0.1, a resting point at x = 0 and the player at x = 100,
                    // the layer sits at x = 10 and follows a tenth of the player's movement.
                    transform.position = (_player.PlayerTransform.position - _initalPosition) * Depth + _initalPosition;
                }
                else
                {
                    transform.position = _initalPosition;
                }               
            }
        }
    }

    /// <summary>
    /// Counts all descendants recursively, not just direct children.
    /// </summary>
    int ChildCount(Transform trans)
    {
        var c = trans.childCount;

        for ( var i = 0; i < trans.childCount; i++ )
        {
            c += ChildCount(trans.GetChild(i));
        }

        return c;
    }

}
