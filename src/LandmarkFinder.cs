using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using UnityEngine;
using Zenject;

using Skyless.Assets.Code.Skyless.Game.Config;

/// <summary>
/// Marks landmarks discovered when they enter a trigger of radius ChartUpdateRadius.
/// </summary>
public class LandmarkFinder : MonoBehaviour
{
    [Inject]
    private IChartController _chartController;

    [Inject]
    private IConfiguration _configuration;

    public CircleCollider2D collider;
    public void Start()
    {
        collider.radius = _configuration.ChartUpdateRadius;
    }
    //Discovers landmarks that the player enters proximity with.
    public void OnTriggerEnter2D(Collider2D col)
    {
        LandmarkBehaviour landmark = col.GetComponent<LandmarkBehaviour>();

        // Exact type checks, so subclasses of these behaviours are not treated as labels or
        // discoveries.
        if(landmark != null && landmark.GetType() != typeof(LabelBehavior)) //Ignore label objects (should not be activated other than in initial chart setup.
        {
            landmark.IsDiscovered.SetValueAndForceNotify(true);

            //"Transient" discovery points are less well known and are removed from the chart when found (a scout needed to update their position)
            if(landmark.GetType() == typeof (DiscoveryBehaviour))
            {
                DiscoveryBehaviour discovery = landmark as DiscoveryBehaviour;

                if (discovery.Transient)
                {
                    //Figure out if it's already on the chart

                    var lmgo = _chartController.GetTransientLandmark(landmark);

                    if (lmgo == null)
                    {
                        discovery.TransientFound = true;
                        //add a ghost (scout with default number of turns=1)
                        _chartController.ScoutDiscoverTransient(new System.Collections.Generic.List<LandmarkBehaviour>(){landmark},1,true);
                    }
                    else //already on the chart, mark it as accurately scouted
                    {
                        lmgo.ScoutAccurately();
                    }
                }
            }

        }
    }

}
