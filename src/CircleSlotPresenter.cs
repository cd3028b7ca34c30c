using Candlelight.UI;
using DG.Tweening;
using Priderel.Interfaces.Enums;
using Skyless.Assets.Code.Skyless.Game.Data;
using Skyless.Assets.Code.Skyless.UI.BaseClasses;
using Skyless.Assets.Code.Skyless.Utilities;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Skyless.Assets.Code.Skyless.Game.Services;
using Priderel.Interfaces;
using UniRx.Async;
using Priderel.Presentation.PresentationData;

/// <summary>
/// Empty MonoBehaviour; Start and Update do nothing, so it has no effect beyond being attached.
/// </summary>
public class CircleSlotPresenter : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
