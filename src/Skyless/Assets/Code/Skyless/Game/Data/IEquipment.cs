/*
 * Equipment contract with quality requirements, a settable associated Quality, and its scene
 * GameObject.
 */
using Priderel.Core;
using Priderel.Core.Interfaces;
using UnityEngine;

namespace Skyless.Assets.Code.Skyless.Game.Data
{
	public interface IEquipment : IRequiresQualities
	{
		Quality AssociatedQuality { get; set; }
		GameObject GameObject { get; }
	}
}
