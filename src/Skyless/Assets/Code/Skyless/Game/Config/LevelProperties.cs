/*
 * Serializable row of four integer values for one level, stored in LevelProgression's array.
 */
using System;

namespace Skyless.Assets.Code.Skyless.Game.Config
{
    [Serializable]
    public class LevelProperties
    {
        public int Stature;
        public int ExpRequired;
        public int TotalExpRequired;
        public int ExpOnDeath;
    }
}
