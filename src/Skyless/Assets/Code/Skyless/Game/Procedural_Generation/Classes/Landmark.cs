/*
 * Serializable save state for one landmark, keyed by instance id. The empty constructor leaves
 * every flag false. Built from LandmarkData it copies only the id, and from a live
 * LandmarkBehaviour it also copies the current discovered value.
 */
using System;
using Skyless.Assets.Code.Skyless.Game.Procedural_Generation.SceneBehaviourScripts;

namespace Skyless.Assets.Code.Skyless.Game.Procedural_Generation.Classes
{
    [Serializable]
    public class Landmark
    {
        public string InstanceId;
        public bool IsDiscovered;
        public bool IsDark;
        public bool IsAccuratelyScouted;

        public Landmark()
        {

        }
        public Landmark(LandmarkData landmark)
        {
            InstanceId = landmark.ID;
        }

        public Landmark(LandmarkBehaviour landmarkBehaviour)
        {
            InstanceId = landmarkBehaviour.InstanceId;
            IsDiscovered = landmarkBehaviour.IsDiscovered.Value;
        }
    }

}
