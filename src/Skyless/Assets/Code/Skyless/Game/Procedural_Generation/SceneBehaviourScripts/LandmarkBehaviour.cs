/*
 * A scene component holding a landmark's name, description, icon and zone, plus reactive
 * discovered and scouted flags.
 */
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes;
using Skyless.Assets.Code.Skyless.Procgen;
using Skyless.Assets.Code.Skyless.Game.Services;
using UniRx;
using Priderel.Core;
using Priderel.Core.DataInterfaces;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts
{
    public class LandmarkBehaviour : MonoBehaviour
    {
	    public string LandmarkName;
	    public string LandmarkDescription;
		public eIconType IconType;
	    [HideInInspector] public string InstanceId;
	    public NodeZone NodeZone;
	    
		
	    private ReactiveProperty<bool> _isDiscovered = new BoolReactiveProperty();
	    private ReactiveProperty<bool> _isScouted = new BoolReactiveProperty();

	    public ReactiveProperty<bool> IsDiscovered
	    {
		    get { return _isDiscovered; }
		    set { _isDiscovered = value; }
	    }

	    /// <summary>
	    /// Writes through the current ReactiveProperty, so subscribers are notified; replacing
	    /// IsDiscovered through its setter leaves earlier subscribers on the old property.
	    /// </summary>
	    public void SetDiscoveryOnSceneLoad(bool persistedValue)
	    {
		    _isDiscovered.Value = persistedValue;
	    }
    }
}
