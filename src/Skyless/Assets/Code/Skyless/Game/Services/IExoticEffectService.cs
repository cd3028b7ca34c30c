/*
 * Processes exotic effects from an Event or from a string, the string form with an
 * IStoryletController, and hands back actions for game end and return.
 */
using Priderel.Core;
using Priderel.Core.Result;
using Skyless.Assets.Code.Skyless.UI.Interfaces;
using System;

namespace Skyless.Assets.Code.Skyless.Game.Services
{
	public interface IExoticEffectService
	{
		void Init();
		CoreResultInfo ProcessExoticEffects( Event theEvent );
		void ProcessExoticEffectsString( string exoticEffect, IStoryletController storyletController );
		Action ReturnGameEndEffect();
		Action ReturnReturnAction();
    }
}
